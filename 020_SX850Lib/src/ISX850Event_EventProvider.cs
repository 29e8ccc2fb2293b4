/*
 * Lets callers subscribe to the component's events by keeping one sink object per attached
 * handler, each registered with the component's connection point. The constructor only stores the
 * container. Init creates the connection point and the sink list on the first add. Each add method
 * creates a sink, calls Advise, and records the cookie and handler. Each remove method finds the
 * first sink whose delegate for that event equals the handler, calls Unadvise with its cookie and,
 * after the last sink, releases the connection point so the next add starts over. Every add and
 * remove runs under a lock on the provider instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace SX850Lib
{
    internal sealed partial class ISX850Event_EventProvider : ISX850Event_Event, IDisposable
    {
        /// <summary>
        /// Supplied by the constructor and kept for the provider's lifetime. Init asks it for the
        /// connection point each time the provider goes from no subscriptions to one.
        /// </summary>
        private ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds every live sink in the order it was added, whatever event it forwards. It is null
        /// before the first add and after the last remove, which is why the remove methods test it
        /// before use.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null here doubles as the "not set up" flag. Add methods call Init when it is null, and
        /// remove methods set it back to null after releasing it when the last sink goes away.
        /// </summary>
        private ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Must run under the lock and only while m_ConnectionPoint is null, because it replaces
        /// the sink list with an empty one; calling it with sinks still listed would lose their
        /// cookies. The GUID is the interface ID passed to FindConnectionPoint and picks which of
        /// the container's connection points receives the sinks. A failure there surfaces as an
        /// exception that leaves through the calling add method, whose finally still releases the
        /// lock.
        /// </summary>
        private void Init()
        {
            ComTypes.IConnectionPoint connectionPoint = null;
            Guid iID_ISX850Event = new Guid("{A2C12840-DB0A-11D3-BD73-0008C70A81C1}");
            m_ConnectionPointContainer.FindConnectionPoint(ref iID_ISX850Event, out connectionPoint);
            m_ConnectionPoint = connectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call registers a separate sink even if the same handler was added before. A handler
        /// added twice is therefore invoked twice per event and must be removed twice. Example: two
        /// add_AlarmStatus(h) calls give two sinks with, say, cookies 1 and 2; one
        /// remove_AlarmStatus(h) unadvises cookie 1, and h stays attached through cookie 2.
        /// </summary>
        public void add_AlarmStatus(ISX850Event_AlarmStatusEventHandler handler)
        {
            // Locking on the instance serializes every add and remove on this provider, so Init,
            // Advise and the list changes never interleave between threads.
            Monitor.Enter(this);
            try
            {
                // True on the very first subscription, and again after a remove has released the
                // connection point for the last sink.
                if (m_ConnectionPoint == null)
                    Init();
                ISX850Event_SinkHelper item = new ISX850Event_SinkHelper();
                int dwCookie = 0;
                // Advise runs before the cookie, delegate and list entry are stored. If it throws,
                // nothing is recorded and the finally still releases the lock. An event fired
                // before the delegate is stored reaches a sink whose delegate is null and is
                // dropped.
                m_ConnectionPoint.Advise(item, out dwCookie);
                item.m_dwCookie = dwCookie;
                item.m_AlarmStatusDelegate = handler;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes only the first sink whose AlarmStatus delegate equals the handler, using
        /// delegate equality (same method and same target). A handler that was never added, or a
        /// call made while no sinks exist, changes nothing. Sinks created for other events have a
        /// null AlarmStatus delegate and fail the null check.
        /// </summary>
        public void remove_AlarmStatus(ISX850Event_AlarmStatusEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    // count is read once and not refreshed. The loop can use it because the loop
                    // stops right after its single RemoveAt.
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < count)
                    {
                        do
                        {
                            ISX850Event_SinkHelper iSX850Event_SinkHelper = (ISX850Event_SinkHelper)m_aEventSinkHelpers[i];
                            if (iSX850Event_SinkHelper.m_AlarmStatusDelegate != null && iSX850Event_SinkHelper.m_AlarmStatusDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                // The cookie saved at add time tells the component to drop exactly
                                // this sink and keep the others.
                                m_ConnectionPoint.Unadvise(iSX850Event_SinkHelper.m_dwCookie);
                                // count is the size before removal, so count <= 1 means the list
                                // is now empty. Example: with one sink, count is 1; the sink is
                                // removed and unadvised, the connection point's runtime wrapper is
                                // released, and both fields become null, so the next add calls
                                // Init again. With three sinks, count is 3 and the connection
                                // point stays.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            i++;
                        }
                        while (i < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as add_AlarmStatus, with the handler stored in m_DBChangedDelegate. Every
        /// advised sink receives every callback the component fires, but this sink passes on only
        /// DBChanged.
        /// </summary>
        public void add_DBChanged(ISX850Event_DBChangedEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                ISX850Event_SinkHelper item = new ISX850Event_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(item, out dwCookie);
                item.m_dwCookie = dwCookie;
                item.m_DBChangedDelegate = handler;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches on m_DBChangedDelegate only, so this method cannot detach a sink that was
        /// created by another add method.
        /// </summary>
        public void remove_DBChanged(ISX850Event_DBChangedEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < count)
                    {
                        do
                        {
                            ISX850Event_SinkHelper iSX850Event_SinkHelper = (ISX850Event_SinkHelper)m_aEventSinkHelpers[i];
                            if (iSX850Event_SinkHelper.m_DBChangedDelegate != null && iSX850Event_SinkHelper.m_DBChangedDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(iSX850Event_SinkHelper.m_dwCookie);
                                // The last-sink test counts sinks of all events together, so the
                                // connection point is kept while a handler of any kind remains.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            i++;
                        }
                        while (i < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the handler in m_DInputStatusDelegate. The sink hands the tagDI argument on by
        /// reference, so the handler works on the sink's own parameter rather than a fresh copy.
        /// </summary>
        public void add_DInputStatus(ISX850Event_DInputStatusEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                ISX850Event_SinkHelper item = new ISX850Event_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(item, out dwCookie);
                item.m_dwCookie = dwCookie;
                item.m_DInputStatusDelegate = handler;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Detaches the first sink holding an equal DInputStatus handler. Any later duplicates of
        /// that handler stay registered.
        /// </summary>
        public void remove_DInputStatus(ISX850Event_DInputStatusEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < count)
                    {
                        do
                        {
                            ISX850Event_SinkHelper iSX850Event_SinkHelper = (ISX850Event_SinkHelper)m_aEventSinkHelpers[i];
                            if (iSX850Event_SinkHelper.m_DInputStatusDelegate != null && iSX850Event_SinkHelper.m_DInputStatusDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(iSX850Event_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            i++;
                        }
                        while (i < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Creates a separate sink for ErrorState. Even when a handler of another event was just
        /// added, the two get different cookies and are removed independently.
        /// </summary>
        public void add_ErrorState(ISX850Event_ErrorStateEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                ISX850Event_SinkHelper item = new ISX850Event_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(item, out dwCookie);
                item.m_dwCookie = dwCookie;
                item.m_ErrorStateDelegate = handler;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// A failed match leaves the list, the cookies and the connection point untouched.
        /// </summary>
        public void remove_ErrorState(ISX850Event_ErrorStateEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < count)
                    {
                        do
                        {
                            ISX850Event_SinkHelper iSX850Event_SinkHelper = (ISX850Event_SinkHelper)m_aEventSinkHelpers[i];
                            if (iSX850Event_SinkHelper.m_ErrorStateDelegate != null && iSX850Event_SinkHelper.m_ErrorStateDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(iSX850Event_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            i++;
                        }
                        while (i < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Registers a sink that forwards only Termination. This is the same lazy-Init and Advise
        /// sequence as the other add methods.
        /// </summary>
        public void add_Termination(ISX850Event_TerminationEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                ISX850Event_SinkHelper item = new ISX850Event_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(item, out dwCookie);
                item.m_dwCookie = dwCookie;
                item.m_TerminationDelegate = handler;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Releasing the connection point depends on the total sink count, not on how many
        /// Termination handlers there were.
        /// </summary>
        public void remove_Termination(ISX850Event_TerminationEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < count)
                    {
                        do
                        {
                            ISX850Event_SinkHelper iSX850Event_SinkHelper = (ISX850Event_SinkHelper)m_aEventSinkHelpers[i];
                            if (iSX850Event_SinkHelper.m_TerminationDelegate != null && iSX850Event_SinkHelper.m_TerminationDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(iSX850Event_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            i++;
                        }
                        while (i < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the handler for SystemStatus. The tagSYS argument reaches the handler by
        /// reference through the sink.
        /// </summary>
        public void add_SystemStatus(ISX850Event_SystemStatusEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                ISX850Event_SinkHelper item = new ISX850Event_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(item, out dwCookie);
                item.m_dwCookie = dwCookie;
                item.m_SystemStatusDelegate = handler;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removing one SystemStatus handler leaves sinks for other events registered under their
        /// own cookies.
        /// </summary>
        public void remove_SystemStatus(ISX850Event_SystemStatusEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < count)
                    {
                        do
                        {
                            ISX850Event_SinkHelper iSX850Event_SinkHelper = (ISX850Event_SinkHelper)m_aEventSinkHelpers[i];
                            if (iSX850Event_SinkHelper.m_SystemStatusDelegate != null && iSX850Event_SinkHelper.m_SystemStatusDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(iSX850Event_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            i++;
                        }
                        while (i < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Adds a sink that forwards SequenceStatus. Both structure arguments are handed on by
        /// reference, and the step number is passed by value.
        /// </summary>
        public void add_SequenceStatus(ISX850Event_SequenceStatusEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                ISX850Event_SinkHelper item = new ISX850Event_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(item, out dwCookie);
                item.m_dwCookie = dwCookie;
                item.m_SequenceStatusDelegate = handler;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Detaches the first matching SequenceStatus sink. When it was the only sink left, the
        /// connection point is released and the list is dropped.
        /// </summary>
        public void remove_SequenceStatus(ISX850Event_SequenceStatusEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < count)
                    {
                        do
                        {
                            ISX850Event_SinkHelper iSX850Event_SinkHelper = (ISX850Event_SinkHelper)m_aEventSinkHelpers[i];
                            if (iSX850Event_SinkHelper.m_SequenceStatusDelegate != null && iSX850Event_SinkHelper.m_SequenceStatusDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(iSX850Event_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            i++;
                        }
                        while (i < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Registers a sink that forwards only VLossStatus. Its cookie is stored before the sink
        /// joins the list, so every listed sink carries the cookie its remove needs.
        /// </summary>
        public void add_VLossStatus(ISX850Event_VLossStatusEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                ISX850Event_SinkHelper item = new ISX850Event_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(item, out dwCookie);
                item.m_dwCookie = dwCookie;
                item.m_VLossStatusDelegate = handler;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches on m_VLossStatusDelegate. Example: with sinks [AlarmStatus h1, VLossStatus h2]
        /// and h2 passed, index 0 fails the null check, index 1 matches, and the count of 2 keeps
        /// the connection point.
        /// </summary>
        public void remove_VLossStatus(ISX850Event_VLossStatusEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < count)
                    {
                        do
                        {
                            ISX850Event_SinkHelper iSX850Event_SinkHelper = (ISX850Event_SinkHelper)m_aEventSinkHelpers[i];
                            if (iSX850Event_SinkHelper.m_VLossStatusDelegate != null && iSX850Event_SinkHelper.m_VLossStatusDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(iSX850Event_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            i++;
                        }
                        while (i < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Last of the add methods, with the same lazy Init. The handler is stored in
        /// m_NumberOfPFWDelegate.
        /// </summary>
        public void add_NumberOfPFW(ISX850Event_NumberOfPFWEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                ISX850Event_SinkHelper item = new ISX850Event_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(item, out dwCookie);
                item.m_dwCookie = dwCookie;
                item.m_NumberOfPFWDelegate = handler;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same search-and-detach loop, keyed on m_NumberOfPFWDelegate. An empty or null list makes
        /// the call a no-op.
        /// </summary>
        public void remove_NumberOfPFW(ISX850Event_NumberOfPFWEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    if (0 < count)
                    {
                        do
                        {
                            ISX850Event_SinkHelper iSX850Event_SinkHelper = (ISX850Event_SinkHelper)m_aEventSinkHelpers[i];
                            if (iSX850Event_SinkHelper.m_NumberOfPFWDelegate != null && iSX850Event_SinkHelper.m_NumberOfPFWDelegate.Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(iSX850Event_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            i++;
                        }
                        while (i < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Casts the container right away, so an object that lacks IConnectionPointContainer fails
        /// here with an InvalidCastException rather than on the first add. No connection point is
        /// looked up yet.
        /// </summary>
        public ISX850Event_EventProvider(object container)
        {
            m_ConnectionPointContainer = (ComTypes.IConnectionPointContainer)container;
        }

        /// <summary>
        /// Calls Finalize directly, then GC.SuppressFinalize keeps the runtime from running it
        /// again when the provider is collected.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
