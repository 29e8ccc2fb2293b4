/*
 * Lets .NET code subscribe to the nine events of the ISX850Event2 COM interface by attaching one
 * sink object per handler to the source's connection point. The constructor keeps only the
 * connection point container. The first add call runs Init to look up the connection point and
 * create the sink list, and later adds reuse them. Each add advises a fresh sink and records its
 * cookie. Each remove finds the first sink holding an equal delegate and unadvises it; if that was
 * the last sink, it releases the connection point so the next add starts over. Every add and
 * remove locks on this object, which guards the shared fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace SX850Lib {
internal sealed partial class ISX850Event2_EventProvider :
	ISX850Event2_Event, IDisposable
{
	/// <summary>
	/// Source object handed to the constructor, kept for the object's lifetime so Init can look up
	/// the connection point again after the last handler is removed.
	/// </summary>
	private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
	/// <summary>
	/// One sink per subscribed handler, in subscription order. It is null before the first add and
	/// again after the last remove, and the remove methods treat null as nothing to remove.
	/// </summary>
	private ArrayList m_aEventSinkHelpers;
	/// <summary>
	/// Connection point for the event interface. Null means it was never initialized or was
	/// released after the last sink was removed; the add methods treat null as the trigger to call
	/// Init.
	/// </summary>
	private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

	/// <summary>
	/// Called from the add methods under the object lock whenever m_ConnectionPoint is null. It
	/// creates a new empty sink list, and that state only occurs when no sinks are registered.
	/// </summary>
	private void Init()
	{
		System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
		// IID of the event interface, built from a fixed 16-byte array in Guid byte order;
		// FindConnectionPoint takes it by reference as its COM signature requires.
		Guid IID_ISX850Event2 = new Guid(new Byte[] { 0x8c,0xaa,0xa4,0x56,0x95,0xc9,0xd6,0x49,0xbe,0xe,0xf1,0xaf,0x93,0xef,0xa1,0xd1 });
		// If the container does not offer this interface, the COM call fails and the interop layer
		// throws. The assignments below are not reached, so m_ConnectionPoint stays null and a
		// later add retries.
		m_ConnectionPointContainer.FindConnectionPoint( ref IID_ISX850Event2, out pConnectionPoint);
		m_ConnectionPoint = pConnectionPoint;
		m_aEventSinkHelpers = new ArrayList();
	}

	/// <summary>
	/// Subscribes handler to AlarmStatus by advising a new sink and storing the returned cookie and
	/// the handler in it. Adding the same handler twice creates two sinks, and each needs its own
	/// remove.
	/// </summary>
	public void add_AlarmStatus(ISX850Event2_AlarmStatusEventHandler handler)
	{
		ISX850Event2_SinkHelper sinkHelper;
		int cookie;
		bool lockTaken = false;
		try
		{
			// This overload sets lockTaken only once the lock is held, so the finally block exits
			// only a lock that was actually taken.
			System.Threading.Monitor.Enter(this, ref lockTaken);
			if (m_ConnectionPoint == null)
			{
				Init();
			}
			sinkHelper = new ISX850Event2_SinkHelper();
			cookie = 0;
			// The connection point returns a cookie identifying this sink's connection; the remove
			// methods pass it back to Unadvise.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_AlarmStatusDelegate = handler;
			// The sink is listed only after Advise succeeded, so if Advise throws, the list holds
			// no entry without a valid cookie.
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	/// <summary>
	/// Unsubscribes handler from AlarmStatus. It scans sinks in subscription order and removes only
	/// the first whose AlarmStatus delegate equals handler; an unknown handler, a null list or an
	/// empty list leaves everything unchanged.
	/// </summary>
	public void remove_AlarmStatus(ISX850Event2_AlarmStatusEventHandler handler)
	{
		int index, count;
		ISX850Event2_SinkHelper sinkHelper;
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				// count is the list size before any removal and decides below whether the removed
				// sink was the last one.
				count = m_aEventSinkHelpers.Count;
				index = 0;
				if (0 < count)
				{
					do
					{
						sinkHelper = (ISX850Event2_SinkHelper)m_aEventSinkHelpers[index];
						// Sinks registered for other events have a null AlarmStatus delegate and
						// are skipped. Delegate equality compares target and method, so a new
						// delegate built from the same method on the same object also matches.
						if (null != sinkHelper.m_AlarmStatusDelegate &&
							 true == sinkHelper.m_AlarmStatusDelegate.Equals(handler) )
						{
							m_aEventSinkHelpers.RemoveAt(index);
							// Unadvise uses the cookie saved by the add method to detach exactly
							// this sink from the COM source.
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							// With three sinks, count is 3, so removing one leaves two and the
							// connection point stays open. With one sink, count is 1, so the code
							// falls through and tears down.
							if (count > 1)
							{
								break;
							}
							// Releases the runtime callable wrapper's reference to the connection
							// point. Both fields then become null, so the next add calls Init and
							// looks the connection point up again from the container.
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						// The list is modified only right before a break, so indexing up to the
						// original count stays in range.
						index += 1;
					}
					while (index < count);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Same pattern as add_AlarmStatus, storing the handler in the sink's DBChanged delegate field;
	/// each sink carries one event's delegate, so each event kind is removed independently.
	/// </summary>
	public void add_DBChanged(ISX850Event2_DBChangedEventHandler handler)
	{
		ISX850Event2_SinkHelper sinkHelper;
		int cookie;
		bool lockTaken = false;
		try
		{
			System.Threading.Monitor.Enter(this, ref lockTaken);
			if (m_ConnectionPoint == null)
			{
				Init();
			}
			sinkHelper = new ISX850Event2_SinkHelper();
			cookie = 0;
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_DBChangedDelegate = handler;
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	public void remove_DBChanged(ISX850Event2_DBChangedEventHandler handler)
	{
		int index, count;
		ISX850Event2_SinkHelper sinkHelper;
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				count = m_aEventSinkHelpers.Count;
				index = 0;
				if (0 < count)
				{
					do
					{
						sinkHelper = (ISX850Event2_SinkHelper)m_aEventSinkHelpers[index];
						// Matching looks only at the DBChanged field, so the same delegate
						// subscribed to a different event is not touched here.
						if (null != sinkHelper.m_DBChangedDelegate &&
							 true == sinkHelper.m_DBChangedDelegate.Equals(handler) )
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							// An AlarmStatus sink and a DBChanged sink give count 2. Removing the
							// DBChanged one breaks here, and the AlarmStatus subscription keeps
							// the connection point open.
							if (count > 1)
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						index += 1;
					}
					while (index < count);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Subscribes a DInputStatus handler. The lock serializes this with every other add and remove,
	/// because all of them share the sink list and the connection point.
	/// </summary>
	public void add_DInputStatus(ISX850Event2_DInputStatusEventHandler handler)
	{
		ISX850Event2_SinkHelper sinkHelper;
		int cookie;
		bool lockTaken = false;
		try
		{
			System.Threading.Monitor.Enter(this, ref lockTaken);
			if (m_ConnectionPoint == null)
			{
				Init();
			}
			sinkHelper = new ISX850Event2_SinkHelper();
			cookie = 0;
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_DInputStatusDelegate = handler;
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	/// <summary>
	/// Removes the first matching DInputStatus sink; because the list is in subscription order,
	/// duplicate subscriptions are removed oldest first.
	/// </summary>
	public void remove_DInputStatus(ISX850Event2_DInputStatusEventHandler handler)
	{
		int index, count;
		ISX850Event2_SinkHelper sinkHelper;
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				count = m_aEventSinkHelpers.Count;
				index = 0;
				if (0 < count)
				{
					do
					{
						sinkHelper = (ISX850Event2_SinkHelper)m_aEventSinkHelpers[index];
						if (null != sinkHelper.m_DInputStatusDelegate &&
							 true == sinkHelper.m_DInputStatusDelegate.Equals(handler) )
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						index += 1;
					}
					while (index < count);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Subscribes an ErrorState handler through its own sink and cookie, independent of any other
	/// subscription.
	/// </summary>
	public void add_ErrorState(ISX850Event2_ErrorStateEventHandler handler)
	{
		ISX850Event2_SinkHelper sinkHelper;
		int cookie;
		bool lockTaken = false;
		try
		{
			System.Threading.Monitor.Enter(this, ref lockTaken);
			if (m_ConnectionPoint == null)
			{
				Init();
			}
			sinkHelper = new ISX850Event2_SinkHelper();
			cookie = 0;
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_ErrorStateDelegate = handler;
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	/// <summary>
	/// Removes one ErrorState subscription; if it was the only sink of any kind, the connection
	/// point is released as well.
	/// </summary>
	public void remove_ErrorState(ISX850Event2_ErrorStateEventHandler handler)
	{
		int index, count;
		ISX850Event2_SinkHelper sinkHelper;
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				count = m_aEventSinkHelpers.Count;
				index = 0;
				if (0 < count)
				{
					do
					{
						sinkHelper = (ISX850Event2_SinkHelper)m_aEventSinkHelpers[index];
						if (null != sinkHelper.m_ErrorStateDelegate &&
							 true == sinkHelper.m_ErrorStateDelegate.Equals(handler) )
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						index += 1;
					}
					while (index < count);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Subscribes a NumberOfPFW handler. Like every add, it can throw from Init or Advise, and in
	/// that case the sink list does not gain an entry.
	/// </summary>
	public void add_NumberOfPFW(ISX850Event2_NumberOfPFWEventHandler handler)
	{
		ISX850Event2_SinkHelper sinkHelper;
		int cookie;
		bool lockTaken = false;
		try
		{
			System.Threading.Monitor.Enter(this, ref lockTaken);
			if (m_ConnectionPoint == null)
			{
				Init();
			}
			sinkHelper = new ISX850Event2_SinkHelper();
			cookie = 0;
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_NumberOfPFWDelegate = handler;
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	/// <summary>
	/// Removes a NumberOfPFW handler. Only one sink goes per call, so a handler added twice needs
	/// two removes.
	/// </summary>
	public void remove_NumberOfPFW(ISX850Event2_NumberOfPFWEventHandler handler)
	{
		int index, count;
		ISX850Event2_SinkHelper sinkHelper;
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				count = m_aEventSinkHelpers.Count;
				index = 0;
				if (0 < count)
				{
					do
					{
						sinkHelper = (ISX850Event2_SinkHelper)m_aEventSinkHelpers[index];
						if (null != sinkHelper.m_NumberOfPFWDelegate &&
							 true == sinkHelper.m_NumberOfPFWDelegate.Equals(handler) )
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						index += 1;
					}
					while (index < count);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Subscribes a SequenceStatus handler; on first use, or after a full teardown, Init runs
	/// before Advise.
	/// </summary>
	public void add_SequenceStatus(ISX850Event2_SequenceStatusEventHandler handler)
	{
		ISX850Event2_SinkHelper sinkHelper;
		int cookie;
		bool lockTaken = false;
		try
		{
			System.Threading.Monitor.Enter(this, ref lockTaken);
			if (m_ConnectionPoint == null)
			{
				Init();
			}
			sinkHelper = new ISX850Event2_SinkHelper();
			cookie = 0;
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_SequenceStatusDelegate = handler;
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	/// <summary>
	/// Removes the first SequenceStatus sink whose delegate equals handler, matching by delegate
	/// equality rather than by reference.
	/// </summary>
	public void remove_SequenceStatus(ISX850Event2_SequenceStatusEventHandler handler)
	{
		int index, count;
		ISX850Event2_SinkHelper sinkHelper;
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				count = m_aEventSinkHelpers.Count;
				index = 0;
				if (0 < count)
				{
					do
					{
						sinkHelper = (ISX850Event2_SinkHelper)m_aEventSinkHelpers[index];
						if (null != sinkHelper.m_SequenceStatusDelegate &&
							 true == sinkHelper.m_SequenceStatusDelegate.Equals(handler) )
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						index += 1;
					}
					while (index < count);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Subscribes a SystemStatus handler through a new sink and its own cookie.
	/// </summary>
	public void add_SystemStatus(ISX850Event2_SystemStatusEventHandler handler)
	{
		ISX850Event2_SinkHelper sinkHelper;
		int cookie;
		bool lockTaken = false;
		try
		{
			System.Threading.Monitor.Enter(this, ref lockTaken);
			if (m_ConnectionPoint == null)
			{
				Init();
			}
			sinkHelper = new ISX850Event2_SinkHelper();
			cookie = 0;
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_SystemStatusDelegate = handler;
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	/// <summary>
	/// Removes one SystemStatus subscription; a null list means nothing is subscribed and the call
	/// does nothing.
	/// </summary>
	public void remove_SystemStatus(ISX850Event2_SystemStatusEventHandler handler)
	{
		int index, count;
		ISX850Event2_SinkHelper sinkHelper;
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				count = m_aEventSinkHelpers.Count;
				index = 0;
				if (0 < count)
				{
					do
					{
						sinkHelper = (ISX850Event2_SinkHelper)m_aEventSinkHelpers[index];
						if (null != sinkHelper.m_SystemStatusDelegate &&
							 true == sinkHelper.m_SystemStatusDelegate.Equals(handler) )
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						index += 1;
					}
					while (index < count);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Subscribes a Termination handler through a new sink and its own cookie.
	/// </summary>
	public void add_Termination(ISX850Event2_TerminationEventHandler handler)
	{
		ISX850Event2_SinkHelper sinkHelper;
		int cookie;
		bool lockTaken = false;
		try
		{
			System.Threading.Monitor.Enter(this, ref lockTaken);
			if (m_ConnectionPoint == null)
			{
				Init();
			}
			sinkHelper = new ISX850Event2_SinkHelper();
			cookie = 0;
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_TerminationDelegate = handler;
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	/// <summary>
	/// Removes one Termination subscription using the same scan, unadvise and last-sink teardown as
	/// the other removes.
	/// </summary>
	public void remove_Termination(ISX850Event2_TerminationEventHandler handler)
	{
		int index, count;
		ISX850Event2_SinkHelper sinkHelper;
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				count = m_aEventSinkHelpers.Count;
				index = 0;
				if (0 < count)
				{
					do
					{
						sinkHelper = (ISX850Event2_SinkHelper)m_aEventSinkHelpers[index];
						if (null != sinkHelper.m_TerminationDelegate &&
							 true == sinkHelper.m_TerminationDelegate.Equals(handler) )
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							// After this teardown a later add re-runs Init on the same container,
							// so the provider can be reused after its last handler is gone.
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						index += 1;
					}
					while (index < count);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Subscribes a VLossStatus handler through a new sink and its own cookie.
	/// </summary>
	public void add_VLossStatus(ISX850Event2_VLossStatusEventHandler handler)
	{
		ISX850Event2_SinkHelper sinkHelper;
		int cookie;
		bool lockTaken = false;
		try
		{
			System.Threading.Monitor.Enter(this, ref lockTaken);
			if (m_ConnectionPoint == null)
			{
				Init();
			}
			sinkHelper = new ISX850Event2_SinkHelper();
			cookie = 0;
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_VLossStatusDelegate = handler;
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			if (lockTaken)
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}

	/// <summary>
	/// Removes one VLossStatus subscription; if no sink holds an equal delegate, the loop ends
	/// without changes.
	/// </summary>
	public void remove_VLossStatus(ISX850Event2_VLossStatusEventHandler handler)
	{
		int index, count;
		ISX850Event2_SinkHelper sinkHelper;
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				count = m_aEventSinkHelpers.Count;
				index = 0;
				if (0 < count)
				{
					do
					{
						sinkHelper = (ISX850Event2_SinkHelper)m_aEventSinkHelpers[index];
						if (null != sinkHelper.m_VLossStatusDelegate &&
							 true == sinkHelper.m_VLossStatusDelegate.Equals(handler) )
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}
						index += 1;
					}
					while (index < count);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}

	/// <summary>
	/// Keeps only the container, and the connection point is not looked up until the first add. The
	/// cast throws InvalidCastException if obj does not expose IConnectionPointContainer.
	/// </summary>
	public ISX850Event2_EventProvider(Object obj)
	{
		m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)obj;
	}

	/// <summary>
	/// Calls Finalize directly, then GC.SuppressFinalize so the garbage collector does not also run
	/// the finalizer for this object.
	/// </summary>
	public void Dispose()
	{
		Finalize();
		GC.SuppressFinalize(this);
	}
}
}
