/*
 * Turns .NET event subscriptions on the SX850Lib event interface into COM connection-point
 * advisories on the component passed to the constructor. Each add locks the provider and finds the
 * connection point through Init the first time. It then creates a fresh sink helper, Advises it,
 * stores the returned cookie and the handler in that sink, and keeps the sink in a shared list.
 * Each remove finds the first sink whose handler for that event equals the one given, Unadvises
 * its cookie and drops it from the list. Removing the last sink releases the connection point and
 * clears the list, so the next add starts over with Init.
 */
using System;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using System.Collections;
namespace SX850Lib
{
    internal sealed partial class _ICOSX850DispEvents_EventProvider : SX850Lib._ICOSX850DispEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor, and Init queries it for the connection point, so it must be
        /// non-null before any add runs.
        /// </summary>
        private ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per subscription across all eight events, in add order. It is null
        /// before the first add and again after the last remove, which is why each remove checks it
        /// for null first.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until the first add and again after the last remove; add uses a null value here as
        /// the signal to run Init.
        /// </summary>
        private ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point for the outgoing event interface identified by the GUID
        /// below and starts an empty sink list. It is called only under the lock, from an add, when
        /// m_ConnectionPoint is null. If FindConnectionPoint fails it throws, m_ConnectionPoint
        /// stays null, and the next add tries again.
        /// </summary>
        private void Init()
        {
            ComTypes.IConnectionPoint pICP = null;
            Guid connectionPointGuid = new Guid("71E2042F-17A4-11D4-BD73-0008C70A81C1");
            this.m_ConnectionPointContainer.FindConnectionPoint(ref connectionPointGuid, out pICP);
            this.m_ConnectionPoint = pICP;
            // Because the list is created here and not in the constructor, a remove before any add
            // returns early on the null check.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each handler added gets its own sink and its own Advise cookie, so the component holds
        /// one registration per subscribed handler, not one per event.
        /// </summary>
        public event SX850Lib._ICOSX850DispEvents_AlarmStatusEventHandler AlarmStatus
        {
            add
            {
                // Locking the provider makes the lazy Init, the Advise and the list update a
                // single step against concurrent adds and removes of any of the eight events,
                // which share the list and the connection point.
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    SX850Lib._ICOSX850DispEvents_SinkHelper oSink = new SX850Lib._ICOSX850DispEvents_SinkHelper();
                    int dwCookie = 0;
                    // Advise hands the sink to the component and returns the cookie that remove
                    // later needs for Unadvise. If Advise throws, the sink is never added to the
                    // list.
                    this.m_ConnectionPoint.Advise(oSink, out dwCookie);
                    oSink.m_dwCookie = dwCookie;
                    // Only the AlarmStatus slot is filled, so the other seven slots of this sink
                    // stay null and never match in their own removes.
                    oSink.m_AlarmStatusDelegate = value;
                    m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    // A remove with no adds yet, or after the last sink was removed, does nothing.
                    if (m_aEventSinkHelpers == null)
                    {
                        return;
                    }
                    // count is taken before RemoveAt, so count == 1 below means the sink being
                    // removed was the only one left for all events.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        SX850Lib._ICOSX850DispEvents_SinkHelper oSink = (SX850Lib._ICOSX850DispEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Matching uses delegate Equals, so a handler built from the same target
                        // and method matches. If that handler was added twice, one remove drops
                        // only the first sink, and the other stays advised.
                        if (null != oSink.m_AlarmStatusDelegate && oSink.m_AlarmStatusDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise runs after RemoveAt, so if it throws, the sink is already
                            // gone from the list and the connection point is not released.
                            this.m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            // Example: adding AlarmStatus handler A and then DBChanged handler B
                            // gives [sinkA, sinkB]. Removing B sees count 2 and keeps the
                            // connection point; removing A afterwards sees count 1 and releases
                            // it.
                            if (count == 1)
                            {
                                // Releasing the runtime wrapper and nulling both fields returns
                                // the provider to its starting state, so a later add calls Init
                                // again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Stopping right after RemoveAt is required because count no longer
                            // matches the shortened list and the later indices have shifted.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes and unsubscribes exactly like AlarmStatus, but stores the handler in the
        /// DBChanged slot of a new sink, so its removes match only DBChanged handlers.
        /// </summary>
        public event SX850Lib._ICOSX850DispEvents_DBChangedEventHandler DBChanged
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    SX850Lib._ICOSX850DispEvents_SinkHelper oSink = new SX850Lib._ICOSX850DispEvents_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out dwCookie);
                    oSink.m_dwCookie = dwCookie;
                    oSink.m_DBChangedDelegate = value;
                    m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                    {
                        return;
                    }
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        SX850Lib._ICOSX850DispEvents_SinkHelper oSink = (SX850Lib._ICOSX850DispEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (null != oSink.m_DBChangedDelegate && oSink.m_DBChangedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as AlarmStatus, but the handler goes in the DInputStatus slot.
        /// </summary>
        public event SX850Lib._ICOSX850DispEvents_DInputStatusEventHandler DInputStatus
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    SX850Lib._ICOSX850DispEvents_SinkHelper oSink = new SX850Lib._ICOSX850DispEvents_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out dwCookie);
                    oSink.m_dwCookie = dwCookie;
                    oSink.m_DInputStatusDelegate = value;
                    m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                    {
                        return;
                    }
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        SX850Lib._ICOSX850DispEvents_SinkHelper oSink = (SX850Lib._ICOSX850DispEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Sinks made for other events have this slot null and are skipped here,
                        // even if they hold the same delegate object.
                        if (null != oSink.m_DInputStatusDelegate && oSink.m_DInputStatusDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for ErrorState. Removing a handler that was never added leaves the list and
        /// the connection point untouched, since no sink matches.
        /// </summary>
        public event SX850Lib._ICOSX850DispEvents_ErrorStateEventHandler ErrorState
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    SX850Lib._ICOSX850DispEvents_SinkHelper oSink = new SX850Lib._ICOSX850DispEvents_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out dwCookie);
                    oSink.m_dwCookie = dwCookie;
                    oSink.m_ErrorStateDelegate = value;
                    m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                    {
                        return;
                    }
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        SX850Lib._ICOSX850DispEvents_SinkHelper oSink = (SX850Lib._ICOSX850DispEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (null != oSink.m_ErrorStateDelegate && oSink.m_ErrorStateDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for NumberOfPFW. Its subscribers share the single connection point and list
        /// with the other events, so while any of them remains, the connection point stays held for
        /// all.
        /// </summary>
        public event SX850Lib._ICOSX850DispEvents_NumberOfPFWEventHandler NumberOfPFW
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    SX850Lib._ICOSX850DispEvents_SinkHelper oSink = new SX850Lib._ICOSX850DispEvents_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out dwCookie);
                    oSink.m_dwCookie = dwCookie;
                    oSink.m_NumberOfPFWDelegate = value;
                    m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                    {
                        return;
                    }
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        SX850Lib._ICOSX850DispEvents_SinkHelper oSink = (SX850Lib._ICOSX850DispEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (null != oSink.m_NumberOfPFWDelegate && oSink.m_NumberOfPFWDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for SequenceStatus. Each add makes one Advise call on the component, so N
        /// handlers mean N registered sinks.
        /// </summary>
        public event SX850Lib._ICOSX850DispEvents_SequenceStatusEventHandler SequenceStatus
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    SX850Lib._ICOSX850DispEvents_SinkHelper oSink = new SX850Lib._ICOSX850DispEvents_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out dwCookie);
                    oSink.m_dwCookie = dwCookie;
                    oSink.m_SequenceStatusDelegate = value;
                    m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                    {
                        return;
                    }
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        SX850Lib._ICOSX850DispEvents_SinkHelper oSink = (SX850Lib._ICOSX850DispEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (null != oSink.m_SequenceStatusDelegate && oSink.m_SequenceStatusDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for SystemStatus. Removing the last remaining sink releases the connection
        /// point here, even if Init was first triggered by another event's add.
        /// </summary>
        public event SX850Lib._ICOSX850DispEvents_SystemStatusEventHandler SystemStatus
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    SX850Lib._ICOSX850DispEvents_SinkHelper oSink = new SX850Lib._ICOSX850DispEvents_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out dwCookie);
                    oSink.m_dwCookie = dwCookie;
                    oSink.m_SystemStatusDelegate = value;
                    m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                    {
                        return;
                    }
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        SX850Lib._ICOSX850DispEvents_SinkHelper oSink = (SX850Lib._ICOSX850DispEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (null != oSink.m_SystemStatusDelegate && oSink.m_SystemStatusDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for Termination. Subscribing takes a separate sink and does not reuse one
        /// already advised for another event.
        /// </summary>
        public event SX850Lib._ICOSX850DispEvents_TerminationEventHandler Termination
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    SX850Lib._ICOSX850DispEvents_SinkHelper oSink = new SX850Lib._ICOSX850DispEvents_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out dwCookie);
                    oSink.m_dwCookie = dwCookie;
                    oSink.m_TerminationDelegate = value;
                    m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                    {
                        return;
                    }
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        SX850Lib._ICOSX850DispEvents_SinkHelper oSink = (SX850Lib._ICOSX850DispEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (null != oSink.m_TerminationDelegate && oSink.m_TerminationDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for VLossStatus, the last of the eight events sharing m_aEventSinkHelpers
        /// and m_ConnectionPoint.
        /// </summary>
        public event SX850Lib._ICOSX850DispEvents_VLossStatusEventHandler VLossStatus
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                    {
                        Init();
                    }
                    SX850Lib._ICOSX850DispEvents_SinkHelper oSink = new SX850Lib._ICOSX850DispEvents_SinkHelper();
                    int dwCookie = 0;
                    this.m_ConnectionPoint.Advise(oSink, out dwCookie);
                    oSink.m_dwCookie = dwCookie;
                    oSink.m_VLossStatusDelegate = value;
                    m_aEventSinkHelpers.Add(oSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                    {
                        return;
                    }
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        SX850Lib._ICOSX850DispEvents_SinkHelper oSink = (SX850Lib._ICOSX850DispEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (null != oSink.m_VLossStatusDelegate && oSink.m_VLossStatusDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the component only, and no lookup happens until the first add. The cast throws
        /// InvalidCastException if container does not implement IConnectionPointContainer.
        /// </summary>
        public _ICOSX850DispEvents_EventProvider(Object container)
        {
            m_ConnectionPointContainer = (ComTypes.IConnectionPointContainer)container;
        }

        // IDisposable.Dispose
        public void Dispose()
        {
            // Calls the finalizer logic directly; SuppressFinalize then keeps the garbage
            // collector from running it again on this object.
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
