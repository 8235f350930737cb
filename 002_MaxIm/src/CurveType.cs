/*
 * Curve kinds for COM, valued 0 through 2 in order.
 */
using System.Runtime.InteropServices;

namespace MaxIm;
[Guid("9813D11B-8E26-4406-8A69-7BF789C99E3C")]
public enum CurveType
{
	mxPiecewiseLinear,
	mxSpline,
	mxModifiedSpline
}
