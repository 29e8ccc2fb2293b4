/*
 * Receives events from a COM source through the _ICOSX850DispEvents interface and hands each one
 * to the delegate field for that event, doing nothing when the field is null. Each event has its
 * own field, so a single sink can forward any mix of events. m_dwCookie is a plain field that
 * starts at 0.
 */
namespace SX850Lib
{
    using System;
    using System.Runtime.InteropServices;

    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// ClassInterfaceType.None stops a class interface from being generated, so COM reaches the
    /// sink only through the interfaces it implements. FHidden marks the type as hidden in the type
    /// library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ICOSX850DispEvents_SinkHelper : _ICOSX850DispEvents
    {
        /// <summary>
        /// Each delegate field that is null makes its event a no-op on this sink.
        /// </summary>
        public _ICOSX850DispEvents_AlarmStatusEventHandler m_AlarmStatusDelegate;

        public _ICOSX850DispEvents_DBChangedEventHandler m_DBChangedDelegate;

        public _ICOSX850DispEvents_DInputStatusEventHandler m_DInputStatusDelegate;

        public _ICOSX850DispEvents_ErrorStateEventHandler m_ErrorStateDelegate;

        public _ICOSX850DispEvents_NumberOfPFWEventHandler m_NumberOfPFWDelegate;

        public _ICOSX850DispEvents_SequenceStatusEventHandler m_SequenceStatusDelegate;

        public _ICOSX850DispEvents_SystemStatusEventHandler m_SystemStatusDelegate;

        public _ICOSX850DispEvents_TerminationEventHandler m_TerminationDelegate;

        public _ICOSX850DispEvents_VLossStatusEventHandler m_VLossStatusDelegate;

        /// <summary>
        /// Set to 0 by the constructor; nothing else in this class reads or writes it.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// The three arrays are passed on by reference, so a delegate that assigns a new array
        /// hands that array back through the event call.
        /// </summary>
        public void AlarmStatus(int unitid, ref Array pdwId,
                                ref Array pbFlag,
                                ref Array pbSubstitute)
        {
            // With no delegate set, the event is dropped without any error.
            if (m_AlarmStatusDelegate != null)
            {
                m_AlarmStatusDelegate(unitid, ref pdwId, ref pbFlag,
                    ref pbSubstitute);
            }
        }

        public void DBChanged(ref Array VisualValues, ref Array AlarmValues)
        {
            if (m_DBChangedDelegate != null)
            {
                m_DBChangedDelegate(ref VisualValues, ref AlarmValues);
            }
        }

        /// <summary>
        /// Forwards the unit id by value and both arrays by reference.
        /// </summary>
        public void DInputStatus(int unitid, ref Array pdwId,
                                 ref Array pdwData)
        {
            if (m_DInputStatusDelegate != null)
            {
                m_DInputStatusDelegate(unitid, ref pdwId, ref pdwData);
            }
        }

        /// <summary>
        /// Strings and ints are passed by value, so nothing the delegate changes flows back to the
        /// caller.
        /// </summary>
        public void ErrorState(int ErrorNo, String strFunc, int FuncValue,
                               int LineValue, String strFileName)
        {
            if (m_ErrorStateDelegate != null)
            {
                m_ErrorStateDelegate(ErrorNo, strFunc, FuncValue,
                    LineValue, strFileName);
            }
        }

        /// <summary>
        /// Both retry counts are passed straight through unchanged.
        /// </summary>
        public void NumberOfPFW(int NumberOfSeqPFWRetries,
                                int NumberOfScanPFWRetries)
        {
            if (m_NumberOfPFWDelegate != null)
            {
                m_NumberOfPFWDelegate(NumberOfSeqPFWRetries,
                    NumberOfScanPFWRetries);
            }
        }

        /// <summary>
        /// The status enum is passed by value, while all five arrays pass by reference and can be
        /// replaced by the delegate.
        /// </summary>
        public void SequenceStatus(COSEQ_STATUS State, ref Array adwProgram,
                                   ref Array adwStart, ref Array adwEnd,
                                   ref Array adwStep,
                                   ref Array adwFinalProgram)
        {
            if (m_SequenceStatusDelegate != null)
            {
                m_SequenceStatusDelegate(State, ref adwProgram, ref adwStart,
                    ref adwEnd,
                    ref adwStep, ref adwFinalProgram);
            }
        }

        /// <summary>
        /// Forwards the status enum as received.
        /// </summary>
        public void SystemStatus(COSYS_STATUS wStatus)
        {
            if (m_SystemStatusDelegate != null)
            {
                m_SystemStatusDelegate(wStatus);
            }
        }

        /// <summary>
        /// Passes the short and the string through unchanged.
        /// </summary>
        public void Termination(short ErrorButton, String ErrorDescript)
        {
            if (m_TerminationDelegate != null)
            {
                m_TerminationDelegate(ErrorButton, ErrorDescript);
            }
        }

        /// <summary>
        /// Like AlarmStatus, the unit id is passed by value and the three arrays by reference.
        /// </summary>
        public void VLossStatus(int unitid, ref Array pdwId, ref Array pbState,
                                ref Array Overload)
        {
            if (m_VLossStatusDelegate != null)
            {
                m_VLossStatusDelegate(unitid, ref pdwId, ref pbState,
                    ref Overload);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create a sink. The assignments repeat the
        /// fields' default values, so a new sink forwards no event until a delegate is set.
        /// </summary>
        internal _ICOSX850DispEvents_SinkHelper()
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
