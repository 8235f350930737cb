using System.Runtime.InteropServices;

namespace MaxIm;

/// <summary>
/// The managed face of the application's _ApplicEvents source: adding a handler to Notify goes to
/// _ApplicEvents_EventProvider, which advises a sink on the connection point.
/// </summary>
[ComEventInterface(typeof(_ApplicEvents), typeof(_ApplicEvents_EventProvider))]
[ComVisible(false)]
public interface _ApplicEvents_Event
{
	event _ApplicEvents_NotifyEventHandler Notify;
}
