/*
 * The sink that _CameraEvents_EventProvider advises once per Notify handler; it keeps the Advise
 * cookie that remove_Notify later passes to Unadvise, and relays each short event code to its
 * handler.
 */
namespace MaxIm;

[global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
public sealed class _CameraEvents_SinkHelper : _CameraEvents
{
	public _CameraEvents_NotifyEventHandler? m_NotifyDelegate;

	public int m_dwCookie;

	public void Notify(short eventCode)
	{
		// With no handler set, the event is dropped.
		if (m_NotifyDelegate != null)
		{
			m_NotifyDelegate(eventCode);
		}
	}

	internal _CameraEvents_SinkHelper()
	{
		m_dwCookie = 0;
		m_NotifyDelegate = null;
	}
}
