/*
 * Receives the component's event callbacks and hands each one to a stored delegate. The provider
 * makes one instance per subscription. It registers the instance with the component's connection
 * point, stores the returned cookie in m_dwCookie and sets exactly one delegate field. Each
 * instance therefore forwards a single kind of event, and its other eight callbacks do nothing.
 * The cookie is what later identifies this instance when it is unregistered.
 */
using System.Runtime.InteropServices;

namespace SX850Lib
{
    /// <summary>
    /// ClassInterfaceType.None stops the runtime from generating a class interface, so COM reaches
    /// the object only through the ISX850Event methods it implements. FHidden marks the type as
    /// hidden in the type library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class ISX850Event_SinkHelper : ISX850Event
    {
        public ISX850Event_AlarmStatusEventHandler m_AlarmStatusDelegate;

        public ISX850Event_DBChangedEventHandler m_DBChangedDelegate;

        public ISX850Event_DInputStatusEventHandler m_DInputStatusDelegate;

        public ISX850Event_ErrorStateEventHandler m_ErrorStateDelegate;

        public ISX850Event_TerminationEventHandler m_TerminationDelegate;

        public ISX850Event_SystemStatusEventHandler m_SystemStatusDelegate;

        public ISX850Event_SequenceStatusEventHandler m_SequenceStatusDelegate;

        public ISX850Event_VLossStatusEventHandler m_VLossStatusDelegate;

        public ISX850Event_NumberOfPFWEventHandler m_NumberOfPFWDelegate;

        /// <summary>
        /// Holds the registration cookie returned by Advise. The provider passes it back to
        /// Unadvise to detach this exact instance, so it must stay unchanged while the instance is
        /// registered.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Each callback tests its delegate for null because an instance has only one delegate set.
        /// A callback for any other event is silently ignored, and so is one that arrives before
        /// the provider has stored the delegate.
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

        public void DInputStatus(tagFLD_REQ a, ushort b, ref tagDI c)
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

        public void Termination(tagFLD_16 a)
        {
            if (m_TerminationDelegate != null)
            {
                m_TerminationDelegate(a);
                return;
            }
        }

        public void SystemStatus(ref tagSYS a)
        {
            if (m_SystemStatusDelegate != null)
            {
                m_SystemStatusDelegate(ref a);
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

        public void VLossStatus(tagFLD_REQ a, ushort b, ref tagVL c)
        {
            if (m_VLossStatusDelegate != null)
            {
                m_VLossStatusDelegate(a, b, ref c);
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

        /// <summary>
        /// The constructor is internal, so only code in this assembly creates instances. The zero
        /// cookie and null delegates leave a new object unregistered and forwarding nothing until
        /// the provider fills them in.
        /// </summary>
        internal ISX850Event_SinkHelper()
        {
            m_dwCookie = 0;
            m_AlarmStatusDelegate = null;
            m_DBChangedDelegate = null;
            m_DInputStatusDelegate = null;
            m_ErrorStateDelegate = null;
            m_TerminationDelegate = null;
            m_SystemStatusDelegate = null;
            m_SequenceStatusDelegate = null;
            m_VLossStatusDelegate = null;
            m_NumberOfPFWDelegate = null;
        }
    }
}
