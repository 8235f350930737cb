using System.Runtime.InteropServices;

namespace MaxIm;

/// <summary>
/// The managed face of the document's _DocumentEvents source: adding a handler to Notify goes to
/// _DocumentEvents_EventProvider, which advises a sink on the connection point.
/// </summary>
[ComEventInterface(typeof(_DocumentEvents), typeof(_DocumentEvents_EventProvider))]
[ComVisible(false)]
public interface _DocumentEvents_Event
{
	event _DocumentEvents_NotifyEventHandler Notify;
}
