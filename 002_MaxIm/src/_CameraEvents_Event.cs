using System.Runtime.InteropServices;

namespace MaxIm;

/// <summary>
/// The managed face of the camera's _CameraEvents source: adding a handler to Notify goes to
/// _CameraEvents_EventProvider, which advises a sink on the connection point.
/// </summary>
[ComEventInterface(typeof(_CameraEvents), typeof(_CameraEvents_EventProvider))]
[ComVisible(false)]
public interface _CameraEvents_Event
{
	event _CameraEvents_NotifyEventHandler Notify;
}
