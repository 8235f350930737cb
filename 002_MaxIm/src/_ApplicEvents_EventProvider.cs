using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace MaxIm;

internal sealed partial class _ApplicEvents_EventProvider : _ApplicEvents_Event, IDisposable
{
	private IConnectionPointContainer m_ConnectionPointContainer;

	private ArrayList? m_aEventSinkHelpers;

	private IConnectionPoint? m_ConnectionPoint;

	/// <summary>
	/// Binds the application event connection point on demand; add_Notify calls it whenever
	/// m_ConnectionPoint is null.
	/// </summary>
	private void Init()
	{
		IConnectionPoint? pCP = null;
		Guid riid = new Guid(new byte[] { 181, 12, 43, 228, 40, 46, 67, 66, 137, 212, 42, 14, 80, 238, 139, 66 });
		m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCP);
		m_ConnectionPoint = pCP;
		m_aEventSinkHelpers = new ArrayList();
	}

	public void add_Notify(_ApplicEvents_NotifyEventHandler handler)
	{
		lock (this)
		{
			if (m_ConnectionPoint == null)
			{
				Init();
			}

			_ApplicEvents_SinkHelper obj = new _ApplicEvents_SinkHelper();
			int pdwCookie = 0;
			// Advise must succeed before the sink is stored, so a failed Advise leaves the list
			// unchanged.
			m_ConnectionPoint!.Advise(obj, out pdwCookie);
			obj.m_dwCookie = pdwCookie;
			obj.m_NotifyDelegate = handler;
			m_aEventSinkHelpers!.Add(obj);
		}
	}

	public void remove_Notify(_ApplicEvents_NotifyEventHandler handler)
	{
		lock (this)
		{
			if (m_aEventSinkHelpers == null)
			{
				return;
			}

			int count = m_aEventSinkHelpers.Count;
			int index = 0;
			if (0 >= count)
			{
				return;
			}

			while (true)
			{
				_ApplicEvents_SinkHelper? obj = (_ApplicEvents_SinkHelper?)m_aEventSinkHelpers[index];
				if (obj!.m_NotifyDelegate != null && obj.m_NotifyDelegate.Equals(handler))
				{
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint!.Unadvise(obj.m_dwCookie);
					if (count > 1)
					{
						// count is the size before RemoveAt; with other sinks left, the connection
						// stays open.
						break;
					}
					// The last sink is gone, so the connection is released and the next add starts
					// over with Init.
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
					break;
				}

				index++;
				if (index >= count)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// C# keeps the names add_Notify and remove_Notify for event accessors, so the interface's
	/// event is implemented explicitly and its accessors hand over to those methods.
	/// </summary>
	event _ApplicEvents_NotifyEventHandler _ApplicEvents_Event.Notify
	{
		add { add_Notify(value); }
		remove { remove_Notify(value); }
	}

#pragma warning disable CS0465
	/// <summary>
	/// Called by Dispose: unadvises every sink still held and releases the connection point, so
	/// a second call finds nothing to do. The name is the one Dispose calls; it is not a
	/// destructor.
	/// </summary>
	public void Finalize()
	{
		lock (this)
		{
			if (m_ConnectionPoint == null)
			{
				return;
			}

			foreach (_ApplicEvents_SinkHelper obj in m_aEventSinkHelpers!)
			{
				m_ConnectionPoint.Unadvise(obj.m_dwCookie);
			}

			Marshal.ReleaseComObject(m_ConnectionPoint);
			m_ConnectionPoint = null;
			m_aEventSinkHelpers = null;
		}
	}
#pragma warning restore CS0465

	public _ApplicEvents_EventProvider(object container)
	{
		m_ConnectionPointContainer = (IConnectionPointContainer)container;
	}

	public void Dispose()
	{
		Finalize();
		GC.SuppressFinalize(this);
	}
}
