/*
 * Camera event codes for COM, numbered from 0 in declared order: ceExposureStarted is 0 and
 * ceGuiderCalCompleted, the last of twenty, is 19.
 */
using System.Runtime.InteropServices;

namespace MaxIm;
[Guid("2AF0D7CC-DC18-4F63-8152-B437E3A93F80")]
public enum CameraEventCode
{
	ceExposureStarted,
	ceExposureCompleted,
	ceExposureAborted,
	ceSequenceStarted,
	ceSequenceCompleted,
	ceSequenceAborted,
	ceGuiderTrackingStarted,
	ceGuiderTrackingStopped,
	ceGuiderExposureCompleted,
	ceGuiderExposureStarFaded,
	ceGuideCorrectionStarted,
	ceGuideCorrectionCompleted,
	ceFilterWheelMoving,
	ceFilterWheelStopped,
	ceConnected,
	ceDisconnected,
	ceExposurePaused,
	ceExposureResumed,
	ceExposureReadoutCompleted,
	ceGuiderCalCompleted
}
