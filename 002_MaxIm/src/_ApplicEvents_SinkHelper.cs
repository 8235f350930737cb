/*
 * The sink that _ApplicEvents_EventProvider advises once per Notify handler, holding the cookie
 * Unadvise needs and relaying each short code to that handler.
 */
using System.Runtime.InteropServices;

namespace MaxIm;

[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FHidden)]
public sealed class _ApplicEvents_SinkHelper : _ApplicEvents
{
	public _ApplicEvents_NotifyEventHandler? m_NotifyDelegate;

	public int m_dwCookie;

	public void Notify(short eventCode)
	{
		if (m_NotifyDelegate != null)
		{
			m_NotifyDelegate.Invoke(eventCode);
		}
	}

	internal _ApplicEvents_SinkHelper()
	{
		m_dwCookie = 0;
		m_NotifyDelegate = null;
	}
}
