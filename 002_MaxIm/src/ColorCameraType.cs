/*
 * Color camera kinds for COM, valued 0 through 7 in order.
 */
using System.Runtime.InteropServices;

namespace MaxIm;
[Guid("88CC7B5E-CDFC-42F8-810C-4C3B7C07E366")]
public enum ColorCameraType
{
	mxLISAA,
	mxMX5C,
	mxMX7CFast,
	mxMX7CInterlaced,
	mxMeadeDSI,
	mxRGGBHighQual,
	mxSSDSI1,
	mxSSDSI2
}
