using System;

namespace CALRIVEX.Lib.RemoteTransObject
{
    /// <summary>
    /// Handler of a message received over the remote transfer interface.
    /// </summary>
    /// <param name="eventMsg">received message</param>
    public delegate void CallEventHandler(EventObj eventMsg);

    /// <summary>
    /// Remote transfer object that the monitor and the controller publish to each other
    /// (.NET Remoting over IPC, URI "message1").
    /// </summary>
    public class CommonRemote : MarshalByRefObject
    {
        /// <summary>
        /// Raised for every message that a peer hands to DataTrance.
        /// </summary>
        public event CallEventHandler SendReceiveMessage;

        /// <summary>
        /// Data transfer: called by the peer through its proxy.
        /// </summary>
        /// <param name="eventMsg">message</param>
        public void DataTrance(EventObj eventMsg)
        {
            CallEventHandler handler = SendReceiveMessage;
            if (handler != null)
            {
                handler(eventMsg);
            }
        }

        /// <summary>
        /// The published object lives as long as its channel: its lease never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
