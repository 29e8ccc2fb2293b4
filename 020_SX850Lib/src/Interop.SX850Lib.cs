/*
 * Relays COM connection-point events to .NET delegates, using one advised sink object for each
 * subscribed handler. On the first subscription the provider looks up the connection point on the
 * container. Each subscription then creates a sink, advises it, records its cookie and keeps it in
 * a list. Unsubscribing finds the first sink that holds an equal delegate and unadvises it, and
 * the connection point is released when the last sink goes. Every change to the list and the
 * connection point happens under a lock on the provider, and each sink forwards an incoming COM
 * call to its stored delegate only when one is set.
 */
namespace SX850Lib {
    internal sealed class ISX850Event3_EventProvider : ISX850Event3_Event, System.IDisposable {
        /// <summary>
        /// Set once by the constructor and reused by each Init call, so the connection point can be
        /// looked up again after it has been released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds sinks in subscription order; it is null before the first subscription and again
        /// after the last removal or Dispose.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A null value means "not connected", and AddSink uses that as the signal to call Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Finds the connection point for the events interface and starts an empty sink list; it
        /// runs only from AddSink, under its lock.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = null;
            System.Guid eventsInterfaceId = new System.Guid("53FA6E2A-7BC6-4FFC-AB0A-41500ABCDB93");
            // A failing HRESULT surfaces as an exception, which leaves m_ConnectionPoint null so
            // the next subscription retries the lookup.
            m_ConnectionPointContainer.FindConnectionPoint(ref eventsInterfaceId, out connectionPoint);
            m_ConnectionPoint = connectionPoint;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Every subscription gets its own sink and its own Advise call, so adding the same handler
        /// twice yields two sinks and two deliveries of each event.
        /// </summary>
        private void AddSink(System.Action<ISX850Event3_SinkHelper> assign) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                ISX850Event3_SinkHelper helper = new ISX850Event3_SinkHelper();
                int cookie = 0;
                // If Advise throws, the helper is never stored, so the list only holds sinks that
                // have a valid cookie.
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                assign(helper);
                m_aEventSinkHelpers.Add(helper);
            }
        }
        /// <summary>
        /// Removes only the first matching sink; a handler that was never added, or a call made
        /// while no list exists, is silently ignored.
        /// </summary>
        private void RemoveSink(System.Func<ISX850Event3_SinkHelper, bool> matches) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                // The count is read before RemoveAt, so count <= 1 means the sink just removed was
                // the last one. With 3 sinks, for example, one removal keeps the connection point;
                // with 1 sink, the removal releases it. The loop breaks right after RemoveAt, so
                // the stale count is never used as an index.
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++) {
                    ISX850Event3_SinkHelper helper = (ISX850Event3_SinkHelper)m_aEventSinkHelpers[index];
                    if (matches(helper)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1) {
                            // After the release, a later subscription goes through Init again and
                            // gets a fresh connection point and list.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Every event below follows this pattern. Add stores the handler in one delegate field of
        /// a new sink. Remove matches through Delegate.Equals, which compares target and method, so
        /// a separately created delegate for the same method unsubscribes as well.
        /// </summary>
        public event ISX850Event3_AlarmStatusEventHandler AlarmStatus {
            add {
                AddSink(helper => helper.m_AlarmStatusDelegate = value);
            }
            remove {
                RemoveSink(helper => helper.m_AlarmStatusDelegate != null && helper.m_AlarmStatusDelegate.Equals(value));
            }
        }
        public event ISX850Event3_DBChangedEventHandler DBChanged {
            add {
                AddSink(helper => helper.m_DBChangedDelegate = value);
            }
            remove {
                RemoveSink(helper => helper.m_DBChangedDelegate != null && helper.m_DBChangedDelegate.Equals(value));
            }
        }
        public event ISX850Event3_DInputStatusEventHandler DInputStatus {
            add {
                AddSink(helper => helper.m_DInputStatusDelegate = value);
            }
            remove {
                RemoveSink(helper => helper.m_DInputStatusDelegate != null && helper.m_DInputStatusDelegate.Equals(value));
            }
        }
        public event ISX850Event3_ErrorStateEventHandler ErrorState {
            add {
                AddSink(helper => helper.m_ErrorStateDelegate = value);
            }
            remove {
                RemoveSink(helper => helper.m_ErrorStateDelegate != null && helper.m_ErrorStateDelegate.Equals(value));
            }
        }
        public event ISX850Event3_NumberOfPFWEventHandler NumberOfPFW {
            add {
                AddSink(helper => helper.m_NumberOfPFWDelegate = value);
            }
            remove {
                RemoveSink(helper => helper.m_NumberOfPFWDelegate != null && helper.m_NumberOfPFWDelegate.Equals(value));
            }
        }
        public event ISX850Event3_SequenceStatusEventHandler SequenceStatus {
            add {
                AddSink(helper => helper.m_SequenceStatusDelegate = value);
            }
            remove {
                RemoveSink(helper => helper.m_SequenceStatusDelegate != null && helper.m_SequenceStatusDelegate.Equals(value));
            }
        }
        public event ISX850Event3_SystemStatusEventHandler SystemStatus {
            add {
                AddSink(helper => helper.m_SystemStatusDelegate = value);
            }
            remove {
                RemoveSink(helper => helper.m_SystemStatusDelegate != null && helper.m_SystemStatusDelegate.Equals(value));
            }
        }
        public event ISX850Event3_TerminationEventHandler Termination {
            add {
                AddSink(helper => helper.m_TerminationDelegate = value);
            }
            remove {
                RemoveSink(helper => helper.m_TerminationDelegate != null && helper.m_TerminationDelegate.Equals(value));
            }
        }
        public event ISX850Event3_VLossStatusEventHandler VLossStatus {
            add {
                AddSink(helper => helper.m_VLossStatusDelegate = value);
            }
            remove {
                RemoveSink(helper => helper.m_VLossStatusDelegate != null && helper.m_VLossStatusDelegate.Equals(value));
            }
        }
        /// <summary>
        /// The cast throws InvalidCastException when the object does not implement
        /// IConnectionPointContainer. No connection is made until the first subscription.
        /// </summary>
        public ISX850Event3_EventProvider(object connectionPointContainer) {
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)connectionPointContainer;
        }
        /// <summary>
        /// Unadvises every sink by its cookie and releases the connection point; when nothing was
        /// ever subscribed there is nothing to do. A later subscription reconnects through Init.
        /// </summary>
        public void Dispose() {
            lock (this) {
                if (m_ConnectionPoint != null) {
                    if (m_aEventSinkHelpers != null) {
                        foreach (ISX850Event3_SinkHelper helper in m_aEventSinkHelpers) {
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        }
                        m_aEventSinkHelpers = null;
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                }
            }
            System.GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// This object is passed to Advise, and the COM source calls its interface methods.
    /// ClassInterfaceType.None exposes only the implemented interface to COM, and FHidden hides the
    /// class from type-library browsers.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class ISX850Event2_SinkHelper : ISX850Event2 {
        public ISX850Event2_AlarmStatusEventHandler m_AlarmStatusDelegate;
        public ISX850Event2_DBChangedEventHandler m_DBChangedDelegate;
        public ISX850Event2_DInputStatusEventHandler m_DInputStatusDelegate;
        public ISX850Event2_ErrorStateEventHandler m_ErrorStateDelegate;
        public ISX850Event2_NumberOfPFWEventHandler m_NumberOfPFWDelegate;
        public ISX850Event2_SequenceStatusEventHandler m_SequenceStatusDelegate;
        public ISX850Event2_SystemStatusEventHandler m_SystemStatusDelegate;
        public ISX850Event2_TerminationEventHandler m_TerminationDelegate;
        public ISX850Event2_VLossStatusEventHandler m_VLossStatusDelegate;
        /// <summary>
        /// The cookie returned by Advise, which identifies this sink when it is unadvised; it stays
        /// 0 until it is assigned.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Each event method calls its delegate only when one is set, so a sink whose matching
        /// field is null drops that event.
        /// </summary>
        public void AlarmStatus(tagFLD_REQ request, ushort number, ref tagALM alarm) {
            if (m_AlarmStatusDelegate != null) {
                // Arguments declared ref are passed on by reference, so values a handler writes
                // into them go back to the caller.
                m_AlarmStatusDelegate(request, number, ref alarm);
            }
        }
        public void DBChanged(ushort number, ref tagFLD_16 field) {
            if (m_DBChangedDelegate != null) {
                m_DBChangedDelegate(number, ref field);
            }
        }
        public void DInputStatus(tagFLD_REQ request, ushort number, ref tagDI input) {
            if (m_DInputStatusDelegate != null) {
                m_DInputStatusDelegate(request, number, ref input);
            }
        }
        public void ErrorState(tagFLD_16 field, tagFLD_REQ request) {
            if (m_ErrorStateDelegate != null) {
                m_ErrorStateDelegate(field, request);
            }
        }
        public void NumberOfPFW(tagFLD_REQ request, ushort number) {
            if (m_NumberOfPFWDelegate != null) {
                m_NumberOfPFWDelegate(request, number);
            }
        }
        public void SequenceStatus(ref tagSEQ sequence, ushort number, ref tagSTEP step) {
            if (m_SequenceStatusDelegate != null) {
                m_SequenceStatusDelegate(ref sequence, number, ref step);
            }
        }
        public void SystemStatus(ref tagSYS2 system) {
            if (m_SystemStatusDelegate != null) {
                m_SystemStatusDelegate(ref system);
            }
        }
        public void Termination(tagFLD_16 field) {
            if (m_TerminationDelegate != null) {
                m_TerminationDelegate(field);
            }
        }
        public void VLossStatus(tagFLD_REQ request, ushort number, ref tagVL videoLoss) {
            if (m_VLossStatusDelegate != null) {
                m_VLossStatusDelegate(request, number, ref videoLoss);
            }
        }
        /// <summary>
        /// Internal, so only this assembly can create sinks. A new sink has no cookie and no
        /// handlers, and it ignores every event until a delegate field is assigned.
        /// </summary>
        internal ISX850Event2_SinkHelper() {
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
