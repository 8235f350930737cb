/*
 * Combine methods, used by CreateCalibrationGroups, valued 0 through 4.
 */
using System.Runtime.InteropServices;

namespace MaxIm;
[Guid("80CD2F72-9D48-4449-8885-F6AD8AB37D79")]
public enum CombineType
{
	mxSumCombine,
	mxAvgCombine,
	mxMedianCombine,
	mxSigmaClipCombine,
	mcStdDevMaskCombine
}
