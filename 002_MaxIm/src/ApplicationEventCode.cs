/*
 * Application event codes for COM, starting at 32 and rising by one, so aeTelescopeConnected is 34
 * and the last, aeTelescopeAutoPierFlipCompleted, is 52.
 */
using System.Runtime.InteropServices;

namespace MaxIm;
[Guid("8A4721A8-83D9-41B5-9EFF-D0BF6E4A9A8B")]
public enum ApplicationEventCode
{
	/// <summary>
	/// The explicit start; every later member counts up from here.
	/// </summary>
	aeCmdSequenceStarted = 32,
	aeCmdSequenceCompleted,
	aeTelescopeConnected,
	aeTelescopeDisconnected,
	aeTelescopeSlewStarted,
	aeTelescopeSlewCompleted,
	aeTelescopeDeclinationLimit,
	aeTelescopeHorizonLimit,
	aeAutofocusStarted,
	aeAutofocusFineFocusStarted,
	aeAutofocusCompleted,
	aeAutofocusAborted,
	aeFileOpen,
	aeFileNew,
	aeExit,
	aeTelescopeZenithLimit,
	aeTelescopeMeridianStop,
	aeTelescopeAutoPierFlipStarted,
	aeTelescopeAutoPierFlipImminent,
	aeTelescopeAutoPierFlipSolveFailed,
	aeTelescopeAutoPierFlipCompleted
}
