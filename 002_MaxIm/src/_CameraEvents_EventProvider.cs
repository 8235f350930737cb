using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace MaxIm;

internal sealed partial class _CameraEvents_EventProvider : _CameraEvents_Event, IDisposable
{
	private IConnectionPointContainer m_ConnectionPointContainer;

	private ArrayList? m_aEventSinkHelpers;

	private IConnectionPoint? m_ConnectionPoint;

	/// <summary>
	/// Runs on first subscription only; binds to the camera event connection point and starts an
	/// empty sink list.
	/// </summary>
	private void Init()
	{
		IConnectionPoint? pCP = null;
		Guid riid = new(new byte[] { 224, 20, 20, 245, 197, 113, 70, 74, 158, 219, 208, 234, 0, 67, 142, 165 });
		m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCP);
		m_ConnectionPoint = pCP;
		m_aEventSinkHelpers = new ArrayList();
	}

	public void add_Notify(_CameraEvents_NotifyEventHandler handler)
	{
		lock (this)
		{
			if (m_ConnectionPoint == null)
			{
				Init();
			}

			// One sink and cookie per subscription, so adding the same handler twice needs two
			// removals.
			_CameraEvents_SinkHelper obj = new _CameraEvents_SinkHelper();
			int pdwCookie = 0;
			m_ConnectionPoint!.Advise(obj, out pdwCookie);
			obj.m_dwCookie = pdwCookie;
			obj.m_NotifyDelegate = handler;
			m_aEventSinkHelpers!.Add(obj);
		}
	}

	public void remove_Notify(_CameraEvents_NotifyEventHandler handler)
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
				_CameraEvents_SinkHelper? obj = (_CameraEvents_SinkHelper?)m_aEventSinkHelpers[index];
				if (obj!.m_NotifyDelegate != null && obj.m_NotifyDelegate.Equals(handler))
				{
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint!.Unadvise(obj.m_dwCookie);
					// count was read before RemoveAt, so count 1 means no sinks remain and the
					// connection point is released; the next add calls Init again.
					if (count > 1)
					{
						break;
					}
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
	event _CameraEvents_NotifyEventHandler _CameraEvents_Event.Notify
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

			foreach (_CameraEvents_SinkHelper obj in m_aEventSinkHelpers!)
			{
				m_ConnectionPoint.Unadvise(obj.m_dwCookie);
			}

			Marshal.ReleaseComObject(m_ConnectionPoint);
			m_ConnectionPoint = null;
			m_aEventSinkHelpers = null;
		}
	}
#pragma warning restore CS0465

	public _CameraEvents_EventProvider(object container)
	{
		m_ConnectionPointContainer = (IConnectionPointContainer)container;
	}

	public void Dispose()
	{
		Finalize();
		GC.SuppressFinalize(this);
	}
}
