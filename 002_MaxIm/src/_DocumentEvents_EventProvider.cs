using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace MaxIm;

internal sealed partial class _DocumentEvents_EventProvider : _DocumentEvents_Event, IDisposable
{
	private IConnectionPointContainer m_ConnectionPointContainer;

	private ArrayList? m_aEventSinkHelpers;

	private IConnectionPoint? m_ConnectionPoint;

	/// <summary>
	/// Called only while no connection point is held: finds the document event connection point and
	/// creates an empty sink list.
	/// </summary>
	private void Init()
	{
		IConnectionPoint? pCP = null;
		Guid riid = new(new byte[] { 9, 205, 202, 194, 72, 218, 65, 71, 145, 14, 222, 251, 65, 61, 240, 42 });
		m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCP);
		m_ConnectionPoint = pCP;
		m_aEventSinkHelpers = new ArrayList();
	}

	public void add_Notify(_DocumentEvents_NotifyEventHandler handler)
	{
		lock (this)
		{
			if (m_ConnectionPoint == null)
			{
				Init();
			}

			// Every add advises a fresh sink, so the same handler subscribed twice is called twice
			// per event.
			_DocumentEvents_SinkHelper obj = new _DocumentEvents_SinkHelper();
			int pdwCookie = 0;
			m_ConnectionPoint!.Advise(obj, out pdwCookie);
			obj.m_dwCookie = pdwCookie;
			obj.m_NotifyDelegate = handler;
			m_aEventSinkHelpers!.Add(obj);
		}
	}

	public void remove_Notify(_DocumentEvents_NotifyEventHandler handler)
	{
		lock (this)
		{
			if (m_aEventSinkHelpers == null)
			{
				return;
			}

			// Only the first sink whose delegate equals handler is removed.
			int count = m_aEventSinkHelpers.Count;
			int index = 0;
			if (0 >= count)
			{
				return;
			}

			while (true)
			{
				_DocumentEvents_SinkHelper? obj = (_DocumentEvents_SinkHelper?)m_aEventSinkHelpers[index];
				if (obj!.m_NotifyDelegate != null && obj.m_NotifyDelegate.Equals(handler))
				{
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint!.Unadvise(obj.m_dwCookie);
					if (count > 1)
					{
						break;
					}
					// Last sink gone: the connection point is released and both fields nulled so
					// the next add reconnects.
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
	event _DocumentEvents_NotifyEventHandler _DocumentEvents_Event.Notify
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

			foreach (_DocumentEvents_SinkHelper obj in m_aEventSinkHelpers!)
			{
				m_ConnectionPoint.Unadvise(obj.m_dwCookie);
			}

			Marshal.ReleaseComObject(m_ConnectionPoint);
			m_ConnectionPoint = null;
			m_aEventSinkHelpers = null;
		}
	}
#pragma warning restore CS0465

	public _DocumentEvents_EventProvider(object container)
	{
		m_ConnectionPointContainer = (IConnectionPointContainer)container;
	}

	public void Dispose()
	{
		Finalize();
		GC.SuppressFinalize(this);
	}
}
