/*
 * Relays notifications from a COM automation object to .NET delegates, with compiler warning 1591
 * (missing XML comments) switched off for the whole span. The provider keeps the connection-point
 * container it was built with and, on the first add_ call, looks up one connection point and
 * starts a list of sink helpers that every event kind shares. Each add_ call advises a new sink
 * holding a single delegate and stores the cookie it gets back; each remove_ call unadvises the
 * first sink whose delegate matches. Removing the only sink left releases the connection point and
 * clears the list, so the next add_ looks it up again. The sink helper class forwards each
 * incoming callback to its delegate for that kind, and only when one is set.
 */
#pragma warning disable 1591

namespace SX850Lib
{
    internal sealed partial class ISX850Event2a_EventProvider : ISX850Event2a_Event, System.IDisposable
    {
        /// <summary>
        /// Set once by the constructor and never cleared, so Init can look up the connection point
        /// again after a full release.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink per handler of any event kind, so its Count spans every kind. It is null
        /// before the first add_ and again after the last sink is removed, and every remove_ method
        /// returns early in that case.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// It is null until the first add_ call and again after the last remove_. Every add_ method
        /// tests this field to decide whether Init must run.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs only when m_ConnectionPoint is null. It both finds the connection point and
        /// replaces the sink list, which keeps the two fields non-null or null together.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pOut = null;
            // The interface id of the outgoing event interface that the connection point is looked
            // up by. It is passed by ref because FindConnectionPoint takes it that way.
            System.Guid iid = new System.Guid(new byte[] { 7, 0, 18, 128, 71, 144, 63, 64, 136, 121, 79, 59, 120, 3, 255, 88 });
            m_ConnectionPointContainer.FindConnectionPoint(ref iid, out pOut);
            m_ConnectionPoint = pOut;
            // A new, empty list, so sinks from an earlier connection that was already released are
            // not carried over.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Every add_ method follows the same steps under one lock on this object. It connects
        /// first if needed, then advises a fresh sink, records its cookie, sets one delegate field
        /// and appends the sink. Adding the same handler twice makes two sinks, so the device calls
        /// it twice.
        /// </summary>
        public void add_AlarmStatus(ISX850Event2a_AlarmStatusEventHandler value)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint) Init();
                // A separate sink for each handler means each one has its own cookie and can be
                // unadvised alone without touching the other subscriptions.
                ISX850Event2a_SinkHelper oSink = new ISX850Event2a_SinkHelper();
                // Advise registers the sink with the device and returns the cookie that Unadvise
                // will later need to detach this exact sink.
                int cookie = 0; m_ConnectionPoint.Advise(oSink, out cookie);
                oSink.m_dwCookie = cookie;
                oSink.m_AlarmStatusDelegate = value;
                // The sink goes into the list only after Advise succeeds, so if Advise throws, no
                // entry without a cookie is left behind.
                m_aEventSinkHelpers.Add(oSink);
            }
        }

        /// <summary>
        /// Every remove_ method works the same way. It finds the first sink whose delegate field
        /// for its own kind equals the handler, unadvises it and removes it. Nothing happens if no
        /// sink matches or if nothing was ever added.
        /// </summary>
        public void remove_AlarmStatus(ISX850Event2a_AlarmStatusEventHandler value)
        {
            lock (this)
            {
                // Covers both the case where nothing was ever added and the case where the last
                // sink was already removed and the connection released.
                if (null == m_aEventSinkHelpers) return;
                // Count is read before any removal. It is only safe to use for the loop bound
                // because the loop breaks right after the single removal.
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    ISX850Event2a_SinkHelper oSink = (ISX850Event2a_SinkHelper)m_aEventSinkHelpers[index];
                    // The delegate field is checked for null first, because sinks made for other
                    // event kinds leave this field unset. Equals matches delegates with the same
                    // target and method, so an equal but separately built delegate also matches.
                    if (null != oSink.m_AlarmStatusDelegate && oSink.m_AlarmStatusDelegate.Equals(value))
                    {
                        // Unadvise uses the cookie stored when the sink was added, so the device
                        // stops calling only this sink.
                        m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                        // count is the number of sinks of every kind before the removal. For
                        // example, with an AlarmStatus sink and a DBChanged sink, count is 2, so
                        // removing one breaks here and the connection stays open.
                        if (1 < count)
                            break;
                        // It is reached only when the removed sink was the last one in the list,
                        // so no subscription is left that needs the connection point.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        // Clearing both fields lets the next add_ call run Init again, and makes
                        // later remove_ calls return early.
                        m_ConnectionPoint = null; m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same advise and record steps as add_AlarmStatus. Only the delegate field that the sink
        /// carries differs.
        /// </summary>
        public void add_DBChanged(ISX850Event2a_DBChangedEventHandler value)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint) Init();
                ISX850Event2a_SinkHelper oSink = new ISX850Event2a_SinkHelper();
                int cookie = 0; m_ConnectionPoint.Advise(oSink, out cookie);
                oSink.m_dwCookie = cookie;
                oSink.m_DBChangedDelegate = value;
                m_aEventSinkHelpers.Add(oSink);
            }
        }

        /// <summary>
        /// Matches on m_DBChangedDelegate only. Releases the connection point when the removed sink
        /// was the last of any kind.
        /// </summary>
        public void remove_DBChanged(ISX850Event2a_DBChangedEventHandler value)
        {
            lock (this)
            {
                if (null == m_aEventSinkHelpers) return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    ISX850Event2a_SinkHelper oSink = (ISX850Event2a_SinkHelper)m_aEventSinkHelpers[index];
                    if (null != oSink.m_DBChangedDelegate && oSink.m_DBChangedDelegate.Equals(value))
                    {
                        m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                        if (1 < count)
                            break;
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null; m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods. The sink carries the digital-input handler.
        /// </summary>
        public void add_DInputStatus(ISX850Event2a_DInputStatusEventHandler value)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint) Init();
                ISX850Event2a_SinkHelper oSink = new ISX850Event2a_SinkHelper();
                int cookie = 0; m_ConnectionPoint.Advise(oSink, out cookie);
                oSink.m_dwCookie = cookie;
                oSink.m_DInputStatusDelegate = value;
                m_aEventSinkHelpers.Add(oSink);
            }
        }

        /// <summary>
        /// Matches on m_DInputStatusDelegate. The release rule is the same as in
        /// remove_AlarmStatus.
        /// </summary>
        public void remove_DInputStatus(ISX850Event2a_DInputStatusEventHandler value)
        {
            lock (this)
            {
                if (null == m_aEventSinkHelpers) return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    ISX850Event2a_SinkHelper oSink = (ISX850Event2a_SinkHelper)m_aEventSinkHelpers[index];
                    if (null != oSink.m_DInputStatusDelegate && oSink.m_DInputStatusDelegate.Equals(value))
                    {
                        m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                        if (1 < count)
                            break;
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null; m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods. The sink carries the error-state handler.
        /// </summary>
        public void add_ErrorState(ISX850Event2a_ErrorStateEventHandler value)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint) Init();
                ISX850Event2a_SinkHelper oSink = new ISX850Event2a_SinkHelper();
                int cookie = 0; m_ConnectionPoint.Advise(oSink, out cookie);
                oSink.m_dwCookie = cookie;
                oSink.m_ErrorStateDelegate = value;
                m_aEventSinkHelpers.Add(oSink);
            }
        }

        /// <summary>
        /// Matches on m_ErrorStateDelegate. If several sinks hold the same handler, only the first
        /// one is removed per call.
        /// </summary>
        public void remove_ErrorState(ISX850Event2a_ErrorStateEventHandler value)
        {
            lock (this)
            {
                if (null == m_aEventSinkHelpers) return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    ISX850Event2a_SinkHelper oSink = (ISX850Event2a_SinkHelper)m_aEventSinkHelpers[index];
                    if (null != oSink.m_ErrorStateDelegate && oSink.m_ErrorStateDelegate.Equals(value))
                    {
                        m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                        if (1 < count)
                            break;
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null; m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods. The sink carries the NumberOfPFW handler.
        /// </summary>
        public void add_NumberOfPFW(ISX850Event2a_NumberOfPFWEventHandler value)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint) Init();
                ISX850Event2a_SinkHelper oSink = new ISX850Event2a_SinkHelper();
                int cookie = 0; m_ConnectionPoint.Advise(oSink, out cookie);
                oSink.m_dwCookie = cookie;
                oSink.m_NumberOfPFWDelegate = value;
                m_aEventSinkHelpers.Add(oSink);
            }
        }

        /// <summary>
        /// Matches on m_NumberOfPFWDelegate. The release rule is the same as in remove_AlarmStatus.
        /// </summary>
        public void remove_NumberOfPFW(ISX850Event2a_NumberOfPFWEventHandler value)
        {
            lock (this)
            {
                if (null == m_aEventSinkHelpers) return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    ISX850Event2a_SinkHelper oSink = (ISX850Event2a_SinkHelper)m_aEventSinkHelpers[index];
                    if (null != oSink.m_NumberOfPFWDelegate && oSink.m_NumberOfPFWDelegate.Equals(value))
                    {
                        m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                        if (1 < count)
                            break;
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null; m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods. The sink carries the sequence-status handler.
        /// </summary>
        public void add_SequenceStatus(ISX850Event2a_SequenceStatusEventHandler value)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint) Init();
                ISX850Event2a_SinkHelper oSink = new ISX850Event2a_SinkHelper();
                int cookie = 0; m_ConnectionPoint.Advise(oSink, out cookie);
                oSink.m_dwCookie = cookie;
                oSink.m_SequenceStatusDelegate = value;
                m_aEventSinkHelpers.Add(oSink);
            }
        }

        /// <summary>
        /// Matches on m_SequenceStatusDelegate. The release rule is the same as in
        /// remove_AlarmStatus.
        /// </summary>
        public void remove_SequenceStatus(ISX850Event2a_SequenceStatusEventHandler value)
        {
            lock (this)
            {
                if (null == m_aEventSinkHelpers) return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    ISX850Event2a_SinkHelper oSink = (ISX850Event2a_SinkHelper)m_aEventSinkHelpers[index];
                    if (null != oSink.m_SequenceStatusDelegate && oSink.m_SequenceStatusDelegate.Equals(value))
                    {
                        m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                        if (1 < count)
                            break;
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null; m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods. The sink carries the system-status handler.
        /// </summary>
        public void add_SystemStatus(ISX850Event2a_SystemStatusEventHandler value)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint) Init();
                ISX850Event2a_SinkHelper oSink = new ISX850Event2a_SinkHelper();
                int cookie = 0; m_ConnectionPoint.Advise(oSink, out cookie);
                oSink.m_dwCookie = cookie;
                oSink.m_SystemStatusDelegate = value;
                m_aEventSinkHelpers.Add(oSink);
            }
        }

        /// <summary>
        /// Matches on m_SystemStatusDelegate. The release rule is the same as in
        /// remove_AlarmStatus.
        /// </summary>
        public void remove_SystemStatus(ISX850Event2a_SystemStatusEventHandler value)
        {
            lock (this)
            {
                if (null == m_aEventSinkHelpers) return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    ISX850Event2a_SinkHelper oSink = (ISX850Event2a_SinkHelper)m_aEventSinkHelpers[index];
                    if (null != oSink.m_SystemStatusDelegate && oSink.m_SystemStatusDelegate.Equals(value))
                    {
                        m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                        if (1 < count)
                            break;
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null; m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods. The sink carries the termination handler.
        /// </summary>
        public void add_Termination(ISX850Event2a_TerminationEventHandler value)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint) Init();
                ISX850Event2a_SinkHelper oSink = new ISX850Event2a_SinkHelper();
                int cookie = 0; m_ConnectionPoint.Advise(oSink, out cookie);
                oSink.m_dwCookie = cookie;
                oSink.m_TerminationDelegate = value;
                m_aEventSinkHelpers.Add(oSink);
            }
        }

        /// <summary>
        /// Matches on m_TerminationDelegate. The release rule is the same as in remove_AlarmStatus.
        /// </summary>
        public void remove_Termination(ISX850Event2a_TerminationEventHandler value)
        {
            lock (this)
            {
                if (null == m_aEventSinkHelpers) return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    ISX850Event2a_SinkHelper oSink = (ISX850Event2a_SinkHelper)m_aEventSinkHelpers[index];
                    if (null != oSink.m_TerminationDelegate && oSink.m_TerminationDelegate.Equals(value))
                    {
                        m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                        if (1 < count)
                            break;
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null; m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods. The sink carries the video-loss handler.
        /// </summary>
        public void add_VLossStatus(ISX850Event2a_VLossStatusEventHandler value)
        {
            lock (this)
            {
                if (null == m_ConnectionPoint) Init();
                ISX850Event2a_SinkHelper oSink = new ISX850Event2a_SinkHelper();
                int cookie = 0; m_ConnectionPoint.Advise(oSink, out cookie);
                oSink.m_dwCookie = cookie;
                oSink.m_VLossStatusDelegate = value;
                m_aEventSinkHelpers.Add(oSink);
            }
        }

        /// <summary>
        /// Matches on m_VLossStatusDelegate. This is the last of the remove_ methods, and its
        /// release rule is the same as the others.
        /// </summary>
        public void remove_VLossStatus(ISX850Event2a_VLossStatusEventHandler value)
        {
            lock (this)
            {
                if (null == m_aEventSinkHelpers) return;
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    ISX850Event2a_SinkHelper oSink = (ISX850Event2a_SinkHelper)m_aEventSinkHelpers[index];
                    if (null != oSink.m_VLossStatusDelegate && oSink.m_VLossStatusDelegate.Equals(value))
                    {
                        m_aEventSinkHelpers.RemoveAt(index); m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                        if (1 < count)
                            break;
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null; m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the container. No connection point is looked up until the first handler is
        /// added.
        /// </summary>
        public ISX850Event2a_EventProvider(object ConnectionPointContainer_In)
        {
            // The cast throws InvalidCastException when the object passed in does not implement
            // IConnectionPointContainer.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)ConnectionPointContainer_In;
        }

        /// <summary>
        /// Runs the cleanup directly, then stops the garbage collector from running it a second
        /// time as a finalizer.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// FHidden marks the type hidden in the type library. ClassInterfaceType.None means no class
    /// interface is generated, so COM reaches the object only through the event interface it
    /// implements.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _ICOSX850Disp3Events_SinkHelper : _ICOSX850Disp3Events
    {
        /// <summary>
        /// Set by the provider after Advise and read back when it unadvises. Zero until then.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// The fields are public so the provider can fill them in after building the sink. Each
        /// sink is given at most one delegate, so every other delegate field stays null.
        /// </summary>
        public _ICOSX850Disp3Events_AlarmStatusEventHandler m_AlarmStatusDelegate;

        /// <summary>
        /// Called by the device through the event interface. It does nothing when no AlarmStatus
        /// handler is set, so sinks made for other kinds ignore this notification.
        /// </summary>
        public void AlarmStatus(int nErrorCode, ref System.Array pDOut, ref System.Array pD_UINT, ref System.Array pVal)
        {
            if (m_AlarmStatusDelegate != null)
                m_AlarmStatusDelegate(nErrorCode, ref pDOut, ref pD_UINT, ref pVal);
        }

        /// <summary>
        /// Null unless the sink was created for a DBChanged subscription.
        /// </summary>
        public _ICOSX850Disp3Events_DBChangedEventHandler m_DBChangedDelegate;

        /// <summary>
        /// Both arrays are passed by ref, so if the handler assigns a new array it reaches the
        /// caller's argument.
        /// </summary>
        public void DBChanged(ref System.Array pnErrorCode, ref System.Array pDBNoErrorMessage)
        {
            if (m_DBChangedDelegate != null)
                m_DBChangedDelegate(ref pnErrorCode, ref pDBNoErrorMessage);
        }

        /// <summary>
        /// Null unless the sink was created for a digital-input subscription.
        /// </summary>
        public _ICOSX850Disp3Events_DInputStatusEventHandler m_DInputStatusDelegate;

        public void DInputStatus(int nErrorCode, ref System.Array pD_INT, ref System.Array pD_UINT)
        {
            if (m_DInputStatusDelegate != null)
                m_DInputStatusDelegate(nErrorCode, ref pD_INT, ref pD_UINT);
        }

        public _ICOSX850Disp3Events_ErrorStateEventHandler m_ErrorStateDelegate;

        /// <summary>
        /// The strings and integers are passed through to the handler unchanged.
        /// </summary>
        public void ErrorState(int nMode, string bsUnitName, int nYear, int nDay, string bsMessage)
        {
            if (m_ErrorStateDelegate != null)
                m_ErrorStateDelegate(nMode, bsUnitName, nYear, nDay, bsMessage);
        }

        /// <summary>
        /// Null unless the sink was created for a NumberOfPFW subscription.
        /// </summary>
        public _ICOSX850Disp3Events_NumberOfPFWEventHandler m_NumberOfPFWDelegate;

        public void NumberOfPFW(int nErrorCode, short sCount_PFW)
        {
            if (m_NumberOfPFWDelegate != null)
                m_NumberOfPFWDelegate(nErrorCode, sCount_PFW);
        }

        public _ICOSX850Disp3Events_SequenceStatusEventHandler m_SequenceStatusDelegate;

        /// <summary>
        /// SeqInfo is passed by value, while the five arrays are passed by ref so the handler can
        /// replace them.
        /// </summary>
        public void SequenceStatus(COSEQ_STATUS2 SeqInfo, ref System.Array pD_INT, ref System.Array pD_UINT, ref System.Array pD_LINT, ref System.Array pD_REAL, ref System.Array pD_TIME)
        {
            if (m_SequenceStatusDelegate != null)
                m_SequenceStatusDelegate(SeqInfo, ref pD_INT, ref pD_UINT, ref pD_LINT, ref pD_REAL, ref pD_TIME);
        }

        public _ICOSX850Disp3Events_SystemStatusEventHandler m_SystemStatusDelegate;

        /// <summary>
        /// Forwards the status structure only when a system-status handler is set.
        /// </summary>
        public void SystemStatus(COSYS_STATUS3 SystemStatus)
        {
            if (m_SystemStatusDelegate != null)
                m_SystemStatusDelegate(SystemStatus);
        }

        public _ICOSX850Disp3Events_TerminationEventHandler m_TerminationDelegate;

        /// <summary>
        /// Passes the connection number and unit name straight to the termination handler, if one
        /// is set.
        /// </summary>
        public void Termination(short sConnectNo, string bsUnitName)
        {
            if (m_TerminationDelegate != null)
                m_TerminationDelegate(sConnectNo, bsUnitName);
        }

        public _ICOSX850Disp3Events_VLossStatusEventHandler m_VLossStatusDelegate;

        /// <summary>
        /// The last forwarding method. Like the others, it skips the call when its delegate is
        /// null.
        /// </summary>
        public void VLossStatus(int nErrorCode, ref System.Array p_D_INT, ref System.Array p_D_UINT, ref System.Array p_D_REAL)
        {
            if (m_VLossStatusDelegate != null)
                m_VLossStatusDelegate(nErrorCode, ref p_D_INT, ref p_D_UINT, ref p_D_REAL);
        }

        /// <summary>
        /// Internal, so only this assembly can create sinks. It sets the cookie to zero and every
        /// delegate to null, which are already the field defaults.
        /// </summary>
        internal _ICOSX850Disp3Events_SinkHelper()
        {
            m_dwCookie = 0;
            m_AlarmStatusDelegate = null;
            m_DBChangedDelegate = null;
            m_DInputStatusDelegate = null;
            m_ErrorStateDelegate = null;
            m_NumberOfPFWDelegate = null;
            m_SequenceStatusDelegate = null;
            m_SystemStatusDelegate = null;
            m_TerminationDelegate = null;
            m_VLossStatusDelegate = null;
        }
    }
}

#pragma warning restore 1591
