/*
 * Lets managed code attach handlers to nine events of a COM source by advising one sink object per
 * handler on a single shared connection point. The connection point is found lazily: the first add
 * call runs Init, which looks it up in the container given to the constructor and creates the sink
 * list. Each add advises a new sink, stores the returned cookie on it and sets only the delegate
 * field for its own event. Each remove finds the first sink whose delegate for that event equals
 * the handler, unadvises it by its cookie, and, if it was the last sink of any event, releases the
 * connection point so the next add starts over. Every add and remove locks the same object, so
 * they never interleave.
 */
namespace SX850Lib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    using ComTypes = System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _ICOSX850Disp3Events_EventProvider : _ICOSX850Disp3Events_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and read only by Init. It is kept after the connection point
        /// is released, so a later add can look the connection point up again.
        /// </summary>
        private ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// One entry per advised sink, for all nine events together, in the order handlers were
        /// added. It is null before the first add and again after the last sink is removed; it is
        /// created and cleared together with the connection point.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null means no subscription is live. Add methods test it to decide whether Init must run,
        /// and remove methods release it and null it when the list empties.
        /// </summary>
        private ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Called only from add methods, inside the lock, and only when no connection point is
        /// held. At that point the list is already null, because both fields are cleared together,
        /// so replacing it drops no advised sink.
        /// </summary>
        private void Init()
        {
            ComTypes.IConnectionPoint tmp;
            // The 16 bytes form the interface ID passed to FindConnectionPoint to pick the
            // connection point for this event interface.
            Guid tmp2 = new Guid(new byte[]{0x48, 0x91, 0xa4,
                                0xf2, 0xa6, 0xb7, 0x9d, 0x4b,
                                0x8b, 0x1a, 0xe7, 0xb0,
                                0xd3, 0x9c, 0xfe, 0xd2});
            // The result comes back through an out parameter, so it lands in a local first. If the
            // lookup fails, the interop call throws, and neither field is set, so the next add
            // tries Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp2, out tmp);
            m_ConnectionPoint = tmp;
            m_aEventSinkHelpers = new ArrayList();
        }

        public void add_AlarmStatus(_ICOSX850Disp3Events_AlarmStatusEventHandler handler)
        {
            // Locking this object serializes every add and remove, so the null test, Init, Advise
            // and the list update happen as one step for other callers.
            lock (this)
            {
                // A null connection point marks the first subscription ever, or the first one
                // after every handler of every event was removed.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Every handler gets its own sink and its own Advise. Adding the same handler
                // twice gives two sinks, and each one needs its own remove.
                _ICOSX850Disp3Events_SinkHelper sinkHelper = new _ICOSX850Disp3Events_SinkHelper();
                int cookie = 0;
                // Advise returns the cookie that identifies this sink on the connection point. It
                // is stored on the sink because Unadvise later needs exactly that value.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only the alarm status field is set here, and remove_AlarmStatus finds the sink
                // by this field alone.
                sinkHelper.m_AlarmStatusDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Tears down one alarm status subscription: the first sink whose alarm status delegate
        /// equals the handler. A handler that was never added leaves everything unchanged.
        /// </summary>
        public void remove_AlarmStatus(_ICOSX850Disp3Events_AlarmStatusEventHandler handler)
        {
            lock (this)
            {
                // A null list means there is no live subscription, so there is nothing to
                // unadvise.
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                // count is taken before removal. The loop breaks right after RemoveAt, so the
                // stale count never indexes past the shortened list.
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; ++index)
                {
                    _ICOSX850Disp3Events_SinkHelper helper = (_ICOSX850Disp3Events_SinkHelper)m_aEventSinkHelpers[index];
                    // Sinks whose alarm status field is null cannot match, and they are skipped
                    // before Equals is called on them.
                    if (helper.m_AlarmStatusDelegate == null)
                    {
                        continue;
                    }
                    // Delegate equality compares the target and the method list. A new delegate
                    // built from the same method and object therefore matches the one that was
                    // added.
                    if (helper.m_AlarmStatusDelegate.Equals(handler))
                    {
                        // The entry leaves the list, then its stored cookie ends that sink's
                        // advise.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        // count is the size before removal, so 1 means the list is now empty.
                        // Example: with one handler, count = 1, so the connection point is
                        // released and both fields become null, and the next add runs Init again.
                        // With count = 3, only this sink is unadvised and the connection point
                        // stays.
                        if (count == 1)
                        {
                            // ReleaseComObject drops the runtime wrapper's reference before the
                            // field is cleared, so the connection point is not left held until
                            // garbage collection.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the alarm status add, but the handler goes into the sink's DBChanged
        /// field, so only remove_DBChanged can find this sink.
        /// </summary>
        public void add_DBChanged(_ICOSX850Disp3Events_DBChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICOSX850Disp3Events_SinkHelper sinkHelper = new _ICOSX850Disp3Events_SinkHelper();
                int cookie = 0;
                // Each handler of each event has its own cookie, so one connection point can carry
                // many advises at once.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_DBChangedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Matches only on the DBChanged field, but the list also holds sinks for other events.
        /// Example: with one alarm status and one DBChanged sink, count = 2, so removing the
        /// DBChanged handler keeps the connection point alive.
        /// </summary>
        public void remove_DBChanged(_ICOSX850Disp3Events_DBChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; ++index)
                {
                    _ICOSX850Disp3Events_SinkHelper helper = (_ICOSX850Disp3Events_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_DBChangedDelegate == null)
                    {
                        continue;
                    }
                    // Equals is only reached for sinks that hold a DBChanged delegate.
                    if (helper.m_DBChangedDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count == 1)
                        {
                            // Reached only when this sink was the last entry of any kind in the
                            // list.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a digital input handler. If the connection point was released by an earlier
        /// remove, Init finds it again before Advise.
        /// </summary>
        public void add_DInputStatus(_ICOSX850Disp3Events_DInputStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICOSX850Disp3Events_SinkHelper sinkHelper = new _ICOSX850Disp3Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Stored after Advise has already returned the cookie, on the sink object that was
                // advised.
                sinkHelper.m_DInputStatusDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first sink holding an equal digital input handler. When no sink matches, the
        /// loop runs to count and nothing is unadvised.
        /// </summary>
        public void remove_DInputStatus(_ICOSX850Disp3Events_DInputStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; ++index)
                {
                    _ICOSX850Disp3Events_SinkHelper helper = (_ICOSX850Disp3Events_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_DInputStatusDelegate == null)
                    {
                        continue;
                    }
                    if (helper.m_DInputStatusDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        // The cookie stored by add_DInputStatus is what identifies this sink to
                        // Unadvise.
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes an error state handler through its own sink and cookie.
        /// </summary>
        public void add_ErrorState(_ICOSX850Disp3Events_ErrorStateEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICOSX850Disp3Events_SinkHelper sinkHelper = new _ICOSX850Disp3Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ErrorStateDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes one error state subscription. A duplicate handler added twice needs two calls,
        /// because of the break after the first match.
        /// </summary>
        public void remove_ErrorState(_ICOSX850Disp3Events_ErrorStateEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; ++index)
                {
                    _ICOSX850Disp3Events_SinkHelper helper = (_ICOSX850Disp3Events_SinkHelper)m_aEventSinkHelpers[index];
                    // Null means this sink was set up for another event, so it cannot match.
                    if (helper.m_ErrorStateDelegate == null)
                    {
                        continue;
                    }
                    if (helper.m_ErrorStateDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count == 1)
                        {
                            // Released only when the list had one entry, which was this error
                            // state sink.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a NumberOfPFW handler. The first add of any event pays for the connection
        /// point lookup.
        /// </summary>
        public void add_NumberOfPFW(_ICOSX850Disp3Events_NumberOfPFWEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICOSX850Disp3Events_SinkHelper sinkHelper = new _ICOSX850Disp3Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_NumberOfPFWDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first matching NumberOfPFW sink. A null list returns at once.
        /// </summary>
        public void remove_NumberOfPFW(_ICOSX850Disp3Events_NumberOfPFWEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; ++index)
                {
                    _ICOSX850Disp3Events_SinkHelper helper = (_ICOSX850Disp3Events_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_NumberOfPFWDelegate == null)
                    {
                        continue;
                    }
                    if (helper.m_NumberOfPFWDelegate.Equals(handler))
                    {
                        // Removing before Unadvise keeps list and connection point in step for
                        // this sink.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a sequence status handler through a newly advised sink.
        /// </summary>
        public void add_SequenceStatus(_ICOSX850Disp3Events_SequenceStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICOSX850Disp3Events_SinkHelper sinkHelper = new _ICOSX850Disp3Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_SequenceStatusDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first sequence status sink whose delegate equals the handler.
        /// </summary>
        public void remove_SequenceStatus(_ICOSX850Disp3Events_SequenceStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; ++index)
                {
                    _ICOSX850Disp3Events_SinkHelper helper = (_ICOSX850Disp3Events_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_SequenceStatusDelegate == null)
                    {
                        continue;
                    }
                    if (helper.m_SequenceStatusDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        // The size before removal decides whether the whole connection is torn
                        // down.
                        if (count == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a system status handler, running Init first when no connection point is held.
        /// </summary>
        public void add_SystemStatus(_ICOSX850Disp3Events_SystemStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICOSX850Disp3Events_SinkHelper sinkHelper = new _ICOSX850Disp3Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_SystemStatusDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first matching system status sink and unadvises its cookie.
        /// </summary>
        public void remove_SystemStatus(_ICOSX850Disp3Events_SystemStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; ++index)
                {
                    _ICOSX850Disp3Events_SinkHelper helper = (_ICOSX850Disp3Events_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_SystemStatusDelegate == null)
                    {
                        continue;
                    }
                    if (helper.m_SystemStatusDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count == 1)
                        {
                            // Released only after the last sink's Unadvise, so no advised sink is
                            // left on a released connection point.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a termination handler with its own sink and cookie.
        /// </summary>
        public void add_Termination(_ICOSX850Disp3Events_TerminationEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICOSX850Disp3Events_SinkHelper sinkHelper = new _ICOSX850Disp3Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_TerminationDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first termination sink whose delegate equals the handler.
        /// </summary>
        public void remove_Termination(_ICOSX850Disp3Events_TerminationEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; ++index)
                {
                    _ICOSX850Disp3Events_SinkHelper helper = (_ICOSX850Disp3Events_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_TerminationDelegate == null)
                    {
                        continue;
                    }
                    if (helper.m_TerminationDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        // Count 1 before removal means this termination sink was the only
                        // subscription left.
                        if (count == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a video loss handler with its own sink and cookie.
        /// </summary>
        public void add_VLossStatus(_ICOSX850Disp3Events_VLossStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ICOSX850Disp3Events_SinkHelper sinkHelper = new _ICOSX850Disp3Events_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_VLossStatusDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes the first video loss sink whose delegate equals the handler. As in the other
        /// removes, the break prevents indexing past the shortened list.
        /// </summary>
        public void remove_VLossStatus(_ICOSX850Disp3Events_VLossStatusEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; ++index)
                {
                    _ICOSX850Disp3Events_SinkHelper helper = (_ICOSX850Disp3Events_SinkHelper)m_aEventSinkHelpers[index];
                    if (helper.m_VLossStatusDelegate == null)
                    {
                        continue;
                    }
                    if (helper.m_VLossStatusDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count == 1)
                        {
                            // After this, both fields are null, and the next add of any event
                            // starts again with Init.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        // The events of _ICOSX850Disp3Events_Event, through the add_ and remove_ methods above
        event _ICOSX850Disp3Events_AlarmStatusEventHandler _ICOSX850Disp3Events_Event.AlarmStatus
        {
            add { add_AlarmStatus(value); }
            remove { remove_AlarmStatus(value); }
        }
        event _ICOSX850Disp3Events_DBChangedEventHandler _ICOSX850Disp3Events_Event.DBChanged
        {
            add { add_DBChanged(value); }
            remove { remove_DBChanged(value); }
        }
        event _ICOSX850Disp3Events_DInputStatusEventHandler _ICOSX850Disp3Events_Event.DInputStatus
        {
            add { add_DInputStatus(value); }
            remove { remove_DInputStatus(value); }
        }
        event _ICOSX850Disp3Events_ErrorStateEventHandler _ICOSX850Disp3Events_Event.ErrorState
        {
            add { add_ErrorState(value); }
            remove { remove_ErrorState(value); }
        }
        event _ICOSX850Disp3Events_NumberOfPFWEventHandler _ICOSX850Disp3Events_Event.NumberOfPFW
        {
            add { add_NumberOfPFW(value); }
            remove { remove_NumberOfPFW(value); }
        }
        event _ICOSX850Disp3Events_SequenceStatusEventHandler _ICOSX850Disp3Events_Event.SequenceStatus
        {
            add { add_SequenceStatus(value); }
            remove { remove_SequenceStatus(value); }
        }
        event _ICOSX850Disp3Events_SystemStatusEventHandler _ICOSX850Disp3Events_Event.SystemStatus
        {
            add { add_SystemStatus(value); }
            remove { remove_SystemStatus(value); }
        }
        event _ICOSX850Disp3Events_TerminationEventHandler _ICOSX850Disp3Events_Event.Termination
        {
            add { add_Termination(value); }
            remove { remove_Termination(value); }
        }
        event _ICOSX850Disp3Events_VLossStatusEventHandler _ICOSX850Disp3Events_Event.VLossStatus
        {
            add { add_VLossStatus(value); }
            remove { remove_VLossStatus(value); }
        }

        /// <summary>
        /// The cast throws InvalidCastException when container does not implement
        /// IConnectionPointContainer. No connection point is requested until the first add.
        /// </summary>
        public _ICOSX850Disp3Events_EventProvider(Object container)
        {
            m_ConnectionPointContainer = (ComTypes.IConnectionPointContainer)container;
        }

        /// <summary>
        /// Runs the type's Finalize method directly, then SuppressFinalize keeps the garbage
        /// collector from running the finalizer again for this object.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
