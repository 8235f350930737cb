/*
 * The sink that _DocumentEvents_EventProvider advises once per Notify handler, holding the cookie
 * Unadvise needs and relaying each short code to that handler.
 */
using System.Runtime.InteropServices;

namespace MaxIm;

[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FHidden)]
public sealed class _DocumentEvents_SinkHelper : _DocumentEvents
{
	public _DocumentEvents_NotifyEventHandler? m_NotifyDelegate;

	public int m_dwCookie;

	public void Notify(short eventCode)
	{
		if (m_NotifyDelegate != null)
		{
			m_NotifyDelegate.Invoke(eventCode);
		}
	}

	internal _DocumentEvents_SinkHelper()
	{
		m_dwCookie = 0;
		m_NotifyDelegate = null;
	}
}
