/*
 * Camera states for COM, numbered from 0 in declared order, so csNoCamera is 0, csIdle is 2 and
 * csExposingVideo is 27.
 */
using System.Runtime.InteropServices;

namespace MaxIm;

[Guid("D45BA231-415C-4F31-9E68-EF97FB6C2872")]
public enum CameraStatusCode
{
	csNoCamera,
	csError,
	csIdle,
	csExposing,
	csReading,
	csDownloading,
	csFlushing,
	csWaitTrigger,
	csWaiting,
	csDelay,
	csExposingAutoDark,
	csExposingBias,
	csExposingDark,
	csExposingFlat,
	csSequence,
	csFilterWheelMoving,
	csTracking,
	csCameraBusy,
	csNoGuideStar,
	csMotors,
	csWaitingForManualShutter,
	csExposingAuto,
	csReadingAuto,
	csDownloadingAuto,
	csExposingRed,
	csExposingGreen,
	csExposingBlue,
	csExposingVideo
}
