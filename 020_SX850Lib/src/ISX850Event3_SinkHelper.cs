/*
 * Forwards callbacks of the component's ISX850Event3 interface to delegates in the same way as the
 * ISX850Event sink. Each instance serves one subscription with one delegate set, and the null ones
 * make their callbacks do nothing. It differs in argument types: DInputStatus carries a tagDI2 and
 * SystemStatus a tagSYS3, so handlers written for the other interface's versions of these two
 * events do not fit here.
 */
using System.Runtime.InteropServices;

namespace SX850Lib
{
    /// <summary>
    /// COM reaches the object only through the ISX850Event3 methods, since no class interface is
    /// generated. The type is also hidden in the type library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class ISX850Event3_SinkHelper : ISX850Event3
    {
        public ISX850Event3_AlarmStatusEventHandler m_AlarmStatusDelegate;

        public ISX850Event3_DBChangedEventHandler m_DBChangedDelegate;

        public ISX850Event3_DInputStatusEventHandler m_DInputStatusDelegate;

        public ISX850Event3_ErrorStateEventHandler m_ErrorStateDelegate;

        public ISX850Event3_NumberOfPFWEventHandler m_NumberOfPFWDelegate;

        public ISX850Event3_SequenceStatusEventHandler m_SequenceStatusDelegate;

        public ISX850Event3_SystemStatusEventHandler m_SystemStatusDelegate;

        public ISX850Event3_TerminationEventHandler m_TerminationDelegate;

        public ISX850Event3_VLossStatusEventHandler m_VLossStatusDelegate;

        /// <summary>
        /// Zero until the registering code stores the cookie from Advise. Unadvise needs this value
        /// to detach this instance.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Forwards only when the delegate is set. An instance registered for a different event
        /// drops this callback without error.
        /// </summary>
        public void AlarmStatus(tagFLD_REQ a, ushort b, ref tagALM c)
        {
            if (m_AlarmStatusDelegate != null)
            {
                m_AlarmStatusDelegate(a, b, ref c);
                return;
            }
        }

        public void DBChanged(ushort a, ref tagFLD_16 b)
        {
            if (m_DBChangedDelegate != null)
            {
                m_DBChangedDelegate(a, ref b);
                return;
            }
        }

        /// <summary>
        /// Hands the tagDI2 argument on by reference, so the handler works on the sink's own
        /// parameter instead of a copy.
        /// </summary>
        public void DInputStatus(tagFLD_REQ a, ushort b, ref tagDI2 c)
        {
            if (m_DInputStatusDelegate != null)
            {
                m_DInputStatusDelegate(a, b, ref c);
                return;
            }
        }

        public void ErrorState(tagFLD_16 a, tagFLD_REQ b)
        {
            if (m_ErrorStateDelegate != null)
            {
                m_ErrorStateDelegate(a, b);
                return;
            }
        }

        public void NumberOfPFW(tagFLD_REQ a, ushort b)
        {
            if (m_NumberOfPFWDelegate != null)
            {
                m_NumberOfPFWDelegate(a, b);
                return;
            }
        }

        public void SequenceStatus(ref tagSEQ a, ushort b, ref tagSTEP c)
        {
            if (m_SequenceStatusDelegate != null)
            {
                m_SequenceStatusDelegate(ref a, b, ref c);
                return;
            }
        }

        /// <summary>
        /// tagSYS3 arrives and is passed on by reference. With no delegate set, the status update
        /// is dropped.
        /// </summary>
        public void SystemStatus(ref tagSYS3 a)
        {
            if (m_SystemStatusDelegate != null)
            {
                m_SystemStatusDelegate(ref a);
                return;
            }
        }

        public void Termination(tagFLD_16 a)
        {
            if (m_TerminationDelegate != null)
            {
                m_TerminationDelegate(a);
                return;
            }
        }

        public void VLossStatus(tagFLD_REQ a, ushort b, ref tagVL c)
        {
            if (m_VLossStatusDelegate != null)
            {
                m_VLossStatusDelegate(a, b, ref c);
                return;
            }
        }

        /// <summary>
        /// The constructor is internal and sets every field to its empty value. A new instance
        /// forwards nothing until a delegate is assigned and a cookie is recorded.
        /// </summary>
        internal ISX850Event3_SinkHelper()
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
