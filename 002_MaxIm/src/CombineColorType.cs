/*
 * Color combine modes for COM, valued 0 through 3 in order.
 */
using System.Runtime.InteropServices;

namespace MaxIm;

[Guid("E7C31551-3B83-47BB-80E2-9DA3D752ACC4")]
public enum CombineColorType
{
	mxRGB,
	mxLRGB,
	mxCMY,
	mxLCMY
}
