/*
 * Dark scaling modes, used by CreateCalibrationGroups, valued 0 through 3.
 */
using System.Runtime.InteropServices;

namespace MaxIm;

[Guid("4FC38256-453B-4D8A-9E3B-A564FC1A6222")]
public enum DarkFrameScalingType
{
	dfsNone,
	dfsAutoScale,
	dfsAutoOptimize,
	dfsManual
}
