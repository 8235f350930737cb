/*
 * COM alignment modes, valued 0 through 5 in declared order.
 */
using System.Runtime.InteropServices;

namespace MaxIm;

[Guid("B97EE406-E8E1-44F9-BBFB-B473B3DBBE82")]
public enum AlignType
{
	mxAutocorrelation,
	mxAutoStarMatch,
	mxNoAlignment,
	mxAstrometric,
	mxPlanetary,
	mxAutoOneStar
}
