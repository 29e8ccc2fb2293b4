/*
 * Publishes a CommonRemote object over an IPC channel so other processes can deliver EventObj
 * messages here, and forwards each message to this class's SendReceiveMessage subscribers.
 * create_server_channel registers the channel, hooks the remote object's event and marshals the
 * object under the URI message1. Delete_server reverses these steps. Incoming messages are raised
 * asynchronously, with callback completing each call, and the window number in the last received
 * message selects the log that OutputLog writes to.
 */
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.WriteLog;

using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;

using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Threading;

namespace CALRIVEX.monitor.RemoteTransObject
{
    public class ClsServer
    {
        #region - class define -
        /// <summary>
        /// Monitor interface definition.
        /// </summary>
        private CommonRemote Monitor_Server = null;


        /// <summary>
        /// Remote transfer object definition.
        /// </summary>
        private IpcChannel ServerChannel_Monitor = null;

        #endregion


        #region - Private variables define -
        /// <summary>
        /// Not set by callers; it is overwritten from each received message, so logging before the
        /// first message goes to monitor1_log.
        /// </summary>
        private int MonitorWindowNumber;
        #endregion

        /// <summary>
        /// Send receive message event definition to parent class.
        /// </summary>
        public event CallEventHandler SendReceiveMessage;

        #region - class public function -
        /// <summary>
        /// Create server channel
        /// </summary>
        /// <param name="param">number of process</param>
        public void create_server_channel(string param)
        {
            OutputLog("[CALL]create_server_channel", LogLevel.DEBUG);

            IDictionary channelProperties = new Hashtable();
            // With param "2" the port name becomes monitor_channel2, giving each monitor process
            // its own endpoint.
            channelProperties["portName"] = "monitor_channel" + param;
            // authorizedGroup limits channel access to the account name of the current process
            // identity.
            channelProperties["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;

            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            // The Low level restricts which types the binary formatter will deserialize from
            // incoming calls.
            serverProvider.TypeFilterLevel = TypeFilterLevel.Low;

            ServerChannel_Monitor = new IpcChannel(channelProperties, new BinaryClientFormatterSinkProvider(), serverProvider);
            ChannelServices.RegisterChannel(ServerChannel_Monitor, false);
            Monitor_Server = new CommonRemote();
            Monitor_Server.SendReceiveMessage += new CallEventHandler(Monitor_Server_SendReceiveMessage);

            try
            {
                RemotingServices.Marshal(Monitor_Server, "message1", typeof(CommonRemote));
            }
            catch (RemotingException ex)
            {
                OutputLog("[ERROR]create_server_channel" + ex.Message, LogLevel.ERROR);
                throw;
            }
        }

        /// <summary>
        /// Call back to Receive message
        /// </summary>
        /// <param name="eventMsg"></param>
        private void Monitor_Server_SendReceiveMessage(EventObj eventMsg)
        {
            // Recorded first, so later OutputLog calls write to the sender's monitor log.
            MonitorWindowNumber = eventMsg.MonitorWindowNumber;
            if (SendReceiveMessage != null)
                SendReceiveMessage.BeginInvoke(eventMsg, new AsyncCallback(callback), SendReceiveMessage);

            eventMsg = null;
        }
        internal static void callback(IAsyncResult ar)
        {
            // EndInvoke on the same delegate completes the asynchronous call started in
            // Monitor_Server_SendReceiveMessage and rethrows here any exception the handler
            // raised.
            CallEventHandler _myevent = (CallEventHandler)ar.AsyncState;

            if (_myevent != null)
            {
                _myevent.EndInvoke(ar);
            }

            ar = null;
            _myevent = null;
        }

        /// <summary>
        /// server channel and servers unregister.
        /// </summary>
        public void Delete_server()
        {
            OutputLog("[CALL]Delete_server", LogLevel.DEBUG);
            try
            {
                if (ServerChannel_Monitor != null)
                {
                    ChannelServices.UnregisterChannel(ServerChannel_Monitor);
                    ServerChannel_Monitor = null;
                    OutputLog("ServerChannel_Monitor=null", LogLevel.DEBUG);
                }

                if (Monitor_Server != null)
                {
                    bool result = RemotingServices.Disconnect(Monitor_Server);
                    // Disconnect is retried every 100 ms while it fails and the object still has a
                    // URI, so Delete_server blocks until the object is unpublished.
                    while (result == false && RemotingServices.GetObjectUri(Monitor_Server) != null)
                    {
                        Thread.Sleep(100);
                        result = RemotingServices.Disconnect(Monitor_Server);
                    }
                    // Unhooking the handler removes the remote object's reference back to this
                    // instance before the field is cleared.
                    Monitor_Server.SendReceiveMessage -= (Monitor_Server_SendReceiveMessage);
                    Monitor_Server = null;
                    OutputLog("Monitor_Server=null", LogLevel.DEBUG);
                }
            }
            catch (Exception ex)
            {
                OutputLog("[ERROR]Delete_server" + ex.Message, LogLevel.ERROR);
            }
        }
        #endregion

        #region - private function-
        private void OutputLog(string strLog, LogLevel logLevel)
        {
            string logID = "";
            switch (MonitorWindowNumber)
            {
                case 2:
                    logID = "monitor2_log";
                    break;
                case 3:
                    logID = "monitor3_log";
                    break;
                case 4:
                    logID = "monitor4_log";
                    break;
                default:
                    logID = "monitor1_log";
                    break;
            }
            LogWriteClass log = new LogWriteClass(logID);
            log.OutputLog(strLog, logLevel);
            log.Dispose();
        }
        #endregion

    }
}
