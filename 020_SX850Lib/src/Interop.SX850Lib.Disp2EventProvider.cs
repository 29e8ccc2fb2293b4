/*
 * Connects managed event handlers to a COM object's connection point and passes COM callbacks on
 * to those handlers. The event provider wraps an object cast to IConnectionPointContainer. The
 * first subscription to any event looks up one connection point by interface ID. Every add then
 * creates its own sink helper, advises it on that connection point and keeps the returned cookie
 * in a shared list. Removing a handler finds its helper by delegate equality, unadvises with the
 * stored cookie and, when that helper was the last one, releases the connection point so a later
 * add starts over; the ISX850Event2a sink class receives COM calls and passes each to its matching
 * delegate when one is set.
 */
namespace SX850Lib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using ComTypes = System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _ICOSX850Disp2Events_EventProvider : _ICOSX850Disp2Events_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and never cleared. Init asks it for the connection point
        /// each time one must be found again, including after a full release.
        /// </summary>
        private ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per successful add, across all nine events. It is null before the
        /// first add and again after the last helper is removed. Its count decides when the
        /// connection point is released.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until the first add and again after the last remove. Every add accessor tests it to
        /// decide whether Init must run first.
        /// </summary>
        private ComTypes.IConnectionPoint m_ConnectionPoint;


        /// <summary>
        /// Looks up the connection point for the ID below and starts an empty helper list. Callers
        /// hold the lock and call it only while m_ConnectionPoint is null, which is also the only
        /// state in which the list is null. If FindConnectionPoint throws, neither field is
        /// assigned and the next add tries again.
        /// </summary>
        private void Init()
        {
            ComTypes.IConnectionPoint tmpConnectionPoint = null;
            // Identifies the outgoing interface whose connection point is requested from the
            // container.
            Guid echeckEventID = new Guid("{61155A55-7034-4E8F-9C6B-DE7C80647D34}");

            // The ID is passed by ref because the interface signature requires it. The result goes
            // into a local first and reaches the field only after the call returns.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref echeckEventID, out tmpConnectionPoint);
            this.m_ConnectionPoint = tmpConnectionPoint;
            this.m_aEventSinkHelpers = new ArrayList();
        }
        #region	_ICOSX850Disp2Events_Event Members

        /// <summary>
        /// Custom accessors replace the usual delegate field. Each handler gets its own COM
        /// connection instead of being merged into one multicast delegate.
        /// </summary>
        public event _ICOSX850Disp2Events_AlarmStatusEventHandler AlarmStatus
        {
            add
            {
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;
                int cookie = 0;

                // Locking the provider itself makes every add and remove of every event run one at
                // a time, since they all share m_ConnectionPoint and m_aEventSinkHelpers.
                lock (this)
                {
                    // Connects lazily on the first subscription, or reconnects after a remove
                    // released the connection point.
                    if (m_ConnectionPoint == null)
                        Init();
                    tmpSinkHelper = new _ICOSX850Disp2Events_SinkHelper();
                    // Advise registers the new helper with the COM object and returns the cookie
                    // that Unadvise needs later. If Advise throws, the helper never reaches the
                    // list.
                    this.m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                    tmpSinkHelper.m_dwCookie = cookie;
                    // Only this event's delegate field is set. Each helper therefore carries one
                    // event type, and remove can identify it by that field alone.
                    tmpSinkHelper.m_AlarmStatusDelegate = value;
                    this.m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                int delIndex, delCount;
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;

                // Uses the same lock as every add, so the list cannot change while it is being
                // searched.
                lock (this)
                {
                    // A null list means no subscription is active on any event. Removing then does
                    // nothing, just as removing a handler that was never added does nothing.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // Read before any removal. The count covers helpers of all events, not
                        // only AlarmStatus.
                        delCount = this.m_aEventSinkHelpers.Count;
                        for (delIndex = 0; delIndex < delCount; delIndex++)
                        {
                            tmpSinkHelper = (_ICOSX850Disp2Events_SinkHelper)this.m_aEventSinkHelpers[delIndex];

                            // Helpers created for other events have a null AlarmStatus delegate
                            // and are skipped. Delegate Equals matches the same method on the same
                            // target, so a handler added twice loses one entry per remove, the
                            // first match first.
                            if ((tmpSinkHelper.m_AlarmStatusDelegate != null) && tmpSinkHelper.m_AlarmStatusDelegate.Equals(value))
                            {
                                // The helper leaves the list before Unadvise runs. If Unadvise
                                // throws, the list no longer holds the helper and the loop does
                                // not resume.
                                this.m_aEventSinkHelpers.RemoveAt(delIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                                // A delCount of 1 means the list is now empty. Example: handlers A
                                // and B, on any events, give a count of 2. Removing A unadvises
                                // its cookie and keeps the connection point. Removing B then sees
                                // a count of 1 and releases it, so the next add calls Init again.
                                if (delCount == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Stops right after RemoveAt, so the shifted indices and the stale
                                // delCount are never used.
                                break;
                            }
                        }
                    }
                }
            }
        }
        public event _ICOSX850Disp2Events_DBChangedEventHandler DBChanged
        {
            add
            {
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;
                int cookie = 0;

                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    tmpSinkHelper = new _ICOSX850Disp2Events_SinkHelper();
                    this.m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                    tmpSinkHelper.m_dwCookie = cookie;
                    // Stores the handler in m_DBChangedDelegate. Removal compares only that field.
                    tmpSinkHelper.m_DBChangedDelegate = value;
                    this.m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                int delIndex, delCount;
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;

                lock (this)
                {
                    // Same shared list as every other event. A DBChanged remove can therefore be
                    // the one that empties it and drops the connection for all events.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        delCount = this.m_aEventSinkHelpers.Count;
                        for (delIndex = 0; delIndex < delCount; delIndex++)
                        {
                            tmpSinkHelper = (_ICOSX850Disp2Events_SinkHelper)this.m_aEventSinkHelpers[delIndex];

                            if ((tmpSinkHelper.m_DBChangedDelegate != null) && tmpSinkHelper.m_DBChangedDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(delIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                                if (delCount == 1)
                                {
                                    // Drops the runtime's reference to the connection point.
                                    // m_ConnectionPointContainer is kept so Init can look the
                                    // connection point up again.
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        public event _ICOSX850Disp2Events_DInputStatusEventHandler DInputStatus
        {
            add
            {
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;
                int cookie = 0;

                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    tmpSinkHelper = new _ICOSX850Disp2Events_SinkHelper();
                    this.m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                    tmpSinkHelper.m_dwCookie = cookie;
                    // Stores the handler in m_DInputStatusDelegate. Removal compares only that
                    // field.
                    tmpSinkHelper.m_DInputStatusDelegate = value;
                    this.m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                int delIndex, delCount;
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;

                lock (this)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        delCount = this.m_aEventSinkHelpers.Count;
                        for (delIndex = 0; delIndex < delCount; delIndex++)
                        {
                            tmpSinkHelper = (_ICOSX850Disp2Events_SinkHelper)this.m_aEventSinkHelpers[delIndex];

                            if ((tmpSinkHelper.m_DInputStatusDelegate != null) && tmpSinkHelper.m_DInputStatusDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(delIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                                if (delCount == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    // Nulling the list as well as the connection point restores
                                    // the state that existed before the first add.
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        public event _ICOSX850Disp2Events_ErrorStateEventHandler ErrorState
        {
            add
            {
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;
                int cookie = 0;

                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    tmpSinkHelper = new _ICOSX850Disp2Events_SinkHelper();
                    this.m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                    tmpSinkHelper.m_dwCookie = cookie;
                    // Stores the handler in m_ErrorStateDelegate. Removal compares only that
                    // field.
                    tmpSinkHelper.m_ErrorStateDelegate = value;
                    this.m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                int delIndex, delCount;
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;

                lock (this)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        delCount = this.m_aEventSinkHelpers.Count;
                        for (delIndex = 0; delIndex < delCount; delIndex++)
                        {
                            tmpSinkHelper = (_ICOSX850Disp2Events_SinkHelper)this.m_aEventSinkHelpers[delIndex];

                            if ((tmpSinkHelper.m_ErrorStateDelegate != null) && tmpSinkHelper.m_ErrorStateDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(delIndex);
                                // The cookie saved at add time tells the COM object which single
                                // connection to end, so the other handlers keep receiving calls.
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                                if (delCount == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        public event _ICOSX850Disp2Events_NumberOfPFWEventHandler NumberOfPFW
        {
            add
            {
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;
                int cookie = 0;

                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    tmpSinkHelper = new _ICOSX850Disp2Events_SinkHelper();
                    this.m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                    tmpSinkHelper.m_dwCookie = cookie;
                    // Stores the handler in m_NumberOfPFWDelegate. Removal compares only that
                    // field.
                    tmpSinkHelper.m_NumberOfPFWDelegate = value;
                    this.m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                int delIndex, delCount;
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;

                lock (this)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        delCount = this.m_aEventSinkHelpers.Count;
                        for (delIndex = 0; delIndex < delCount; delIndex++)
                        {
                            tmpSinkHelper = (_ICOSX850Disp2Events_SinkHelper)this.m_aEventSinkHelpers[delIndex];

                            if ((tmpSinkHelper.m_NumberOfPFWDelegate != null) && tmpSinkHelper.m_NumberOfPFWDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(delIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                                if (delCount == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        public event _ICOSX850Disp2Events_SequenceStatusEventHandler SequenceStatus
        {
            add
            {
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;
                int cookie = 0;

                lock (this)
                {
                    // Like the other add accessors, this needs m_ConnectionPoint and
                    // m_aEventSinkHelpers to be both set or both null.
                    if (m_ConnectionPoint == null)
                        Init();
                    tmpSinkHelper = new _ICOSX850Disp2Events_SinkHelper();
                    this.m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                    tmpSinkHelper.m_dwCookie = cookie;
                    // Stores the handler in m_SequenceStatusDelegate. Removal compares only that
                    // field.
                    tmpSinkHelper.m_SequenceStatusDelegate = value;
                    this.m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                int delIndex, delCount;
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;

                lock (this)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        delCount = this.m_aEventSinkHelpers.Count;
                        for (delIndex = 0; delIndex < delCount; delIndex++)
                        {
                            tmpSinkHelper = (_ICOSX850Disp2Events_SinkHelper)this.m_aEventSinkHelpers[delIndex];

                            if ((tmpSinkHelper.m_SequenceStatusDelegate != null) && tmpSinkHelper.m_SequenceStatusDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(delIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                                if (delCount == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        public event _ICOSX850Disp2Events_SystemStatusEventHandler SystemStatus
        {
            add
            {
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;
                int cookie = 0;

                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    tmpSinkHelper = new _ICOSX850Disp2Events_SinkHelper();
                    this.m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                    tmpSinkHelper.m_dwCookie = cookie;
                    // Stores the handler in m_SystemStatusDelegate. Removal compares only that
                    // field.
                    tmpSinkHelper.m_SystemStatusDelegate = value;
                    this.m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                int delIndex, delCount;
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;

                lock (this)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        delCount = this.m_aEventSinkHelpers.Count;
                        for (delIndex = 0; delIndex < delCount; delIndex++)
                        {
                            tmpSinkHelper = (_ICOSX850Disp2Events_SinkHelper)this.m_aEventSinkHelpers[delIndex];

                            if ((tmpSinkHelper.m_SystemStatusDelegate != null) && tmpSinkHelper.m_SystemStatusDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(delIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                                if (delCount == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        public event _ICOSX850Disp2Events_TerminationEventHandler Termination
        {
            add
            {
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;
                int cookie = 0;

                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    tmpSinkHelper = new _ICOSX850Disp2Events_SinkHelper();
                    this.m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                    tmpSinkHelper.m_dwCookie = cookie;
                    // Stores the handler in m_TerminationDelegate. Removal compares only that
                    // field.
                    tmpSinkHelper.m_TerminationDelegate = value;
                    this.m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                int delIndex, delCount;
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;

                lock (this)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        delCount = this.m_aEventSinkHelpers.Count;
                        for (delIndex = 0; delIndex < delCount; delIndex++)
                        {
                            tmpSinkHelper = (_ICOSX850Disp2Events_SinkHelper)this.m_aEventSinkHelpers[delIndex];

                            if ((tmpSinkHelper.m_TerminationDelegate != null) && tmpSinkHelper.m_TerminationDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(delIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                                if (delCount == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Only one entry is removed per call, even if more helpers hold an
                                // equal Termination delegate.
                                break;
                            }
                        }
                    }
                }
            }
        }
        public event _ICOSX850Disp2Events_VLossStatusEventHandler VLossStatus
        {
            add
            {
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;
                int cookie = 0;

                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    tmpSinkHelper = new _ICOSX850Disp2Events_SinkHelper();
                    this.m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                    tmpSinkHelper.m_dwCookie = cookie;
                    // Stores the handler in m_VLossStatusDelegate. Removal compares only that
                    // field.
                    tmpSinkHelper.m_VLossStatusDelegate = value;
                    this.m_aEventSinkHelpers.Add(tmpSinkHelper);
                }
            }
            remove
            {
                int delIndex, delCount;
                _ICOSX850Disp2Events_SinkHelper tmpSinkHelper;

                lock (this)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        delCount = this.m_aEventSinkHelpers.Count;
                        for (delIndex = 0; delIndex < delCount; delIndex++)
                        {
                            tmpSinkHelper = (_ICOSX850Disp2Events_SinkHelper)this.m_aEventSinkHelpers[delIndex];

                            if ((tmpSinkHelper.m_VLossStatusDelegate != null) && tmpSinkHelper.m_VLossStatusDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(delIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                                if (delCount == 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // As in the other remove accessors, a handler that matches nothing
                                // lets the loop end with no change.
                                break;
                            }
                        }
                    }
                }
            }
        }

        #endregion



        /// <summary>
        /// Casting here means an object without IConnectionPointContainer fails at construction,
        /// not at the first subscription. No connection is made until the first add.
        /// </summary>
        public _ICOSX850Disp2Events_EventProvider(Object connectionPointContainer)
        {
            this.m_ConnectionPointContainer = (ComTypes.IConnectionPointContainer)connectionPointContainer;
        }


        /// <summary>
        /// Runs the finalizer logic directly, then tells the garbage collector not to run it again
        /// for this object.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// FHidden marks the type as hidden in type library browsers. ClassInterfaceType.None stops the
    /// runtime from generating a class interface, so COM sees only the ISX850Event2a interface.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class ISX850Event2a_SinkHelper : ISX850Event2a
    {
        /// <summary>
        /// Each callback below forwards to one of these fields. A null field makes that callback
        /// return without doing anything.
        /// </summary>
        public ISX850Event2a_AlarmStatusEventHandler m_AlarmStatusDelegate = null;
        public ISX850Event2a_DBChangedEventHandler m_DBChangedDelegate = null;
        public ISX850Event2a_DInputStatusEventHandler m_DInputStatusDelegate = null;
        public ISX850Event2a_ErrorStateEventHandler m_ErrorStateDelegate = null;
        public ISX850Event2a_NumberOfPFWEventHandler m_NumberOfPFWDelegate = null;
        public ISX850Event2a_SequenceStatusEventHandler m_SequenceStatusDelegate = null;
        public ISX850Event2a_SystemStatusEventHandler m_SystemStatusDelegate = null;
        public ISX850Event2a_TerminationEventHandler m_TerminationDelegate = null;
        public ISX850Event2a_VLossStatusEventHandler m_VLossStatusDelegate = null;

        /// <summary>
        /// Meant to hold the cookie returned by Advise, which Unadvise needs to end this sink's
        /// connection. It is zero until assigned.
        /// </summary>
        public int m_dwCookie = 0;

        /// <summary>
        /// Internal, so only code in this assembly can create sinks.
        /// </summary>
        internal ISX850Event2a_SinkHelper()
        {
        }

        /// <summary>
        /// Called by the COM object. AlarmStatusData is passed on by ref, so changes the handler
        /// makes to the struct reach the caller.
        /// </summary>
        public void AlarmStatus(tagFLD_REQ TesterIndex, ushort MessageIndex, ref tagALM AlarmStatusData)
        {
            if (m_AlarmStatusDelegate != null) m_AlarmStatusDelegate(TesterIndex, MessageIndex, ref AlarmStatusData);
        }
        /// <summary>
        /// TesterIndex is a ref struct here, unlike most callbacks, so the handler's changes to it
        /// flow back.
        /// </summary>
        public void DBChanged(ushort Index, ref tagFLD_16 TesterIndex)
        {
            if (m_DBChangedDelegate != null) m_DBChangedDelegate(Index, ref TesterIndex);
        }
        public void DInputStatus(tagFLD_REQ TesterIndex, ushort MessageIndex, ref tagDI2 DInputStatusData)
        {
            if (m_DInputStatusDelegate != null) m_DInputStatusDelegate(TesterIndex, MessageIndex, ref DInputStatusData);
        }
        /// <summary>
        /// Both arguments are passed by value, so nothing the handler does reaches the caller.
        /// </summary>
        public void ErrorState(tagFLD_16 TesterIndex, tagFLD_REQ ErrorState__1)
        {
            if (m_ErrorStateDelegate != null) m_ErrorStateDelegate(TesterIndex, ErrorState__1);
        }
        public void NumberOfPFW(tagFLD_REQ TesterIndex, ushort ProcessNo)
        {
            if (m_NumberOfPFWDelegate != null) m_NumberOfPFWDelegate(TesterIndex, ProcessNo);
        }
        /// <summary>
        /// Both ref structs are passed straight through, and StepIndex is copied.
        /// </summary>
        public void SequenceStatus(ref tagSEQ MessageIndex, ushort StepIndex, ref tagSTEP SequenceData)
        {
            if (m_SequenceStatusDelegate != null) m_SequenceStatusDelegate(ref MessageIndex, StepIndex, ref SequenceData);
        }
        /// <summary>
        /// The single ref argument lets the handler read and change the caller's status struct.
        /// </summary>
        public void SystemStatus(ref tagSYS2 MessageIndex)
        {
            if (m_SystemStatusDelegate != null) m_SystemStatusDelegate(ref MessageIndex);
        }
        /// <summary>
        /// Forwards only the tester value and returns nothing to the caller.
        /// </summary>
        public void Termination(tagFLD_16 TesterIndex)
        {
            if (m_TerminationDelegate != null) m_TerminationDelegate(TesterIndex);
        }
        /// <summary>
        /// Same shape as AlarmStatus and DInputStatus: a tester value, a message index and one ref
        /// data struct.
        /// </summary>
        public void VLossStatus(tagFLD_REQ TesterIndex, ushort MessageIndex, ref tagVL VLStatusData)
        {
            if (m_VLossStatusDelegate != null) m_VLossStatusDelegate(TesterIndex, MessageIndex, ref VLStatusData);
        }
    }
}
