/*
 * Color map modes for COM: linear is 0, logarithmic 1.
 */
using System.Runtime.InteropServices;

namespace MaxIm;

[Guid("E9E68EF8-0630-4797-ADAD-775A7F22AF06")]
public enum ColorMapType
{
	mxLinearCM,
	mxLogarithmicCM
}
