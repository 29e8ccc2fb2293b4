/*
 * Gives a monitor process the sending side of an IPC remoting link to the object published as
 * message1 on the controller_channel port. make_client_channel sets up the channel and proxy
 * fields, sendmessage pushes an EventObj through the proxy, and Delete_Client drops both again.
 * make_client_channel must therefore run before sendmessage can succeed. Each step logs through
 * OutputLog, whose target log follows MonitorWindowNumber.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels.Ipc;

using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.WriteLog;

namespace CALRIVEX.monitor.RemoteTransObject
{
    public class ClsClient
    {
        #region - class define -
        /// <summary>
        /// Monitor interface definition.
        /// </summary>
        private CommonRemote MonitorClient = null;

 
        /// <summary>
        /// Remote transfer object definition.
        /// </summary>
        private IpcClientChannel ClientChannel_Monitor = null;
        #endregion


        #region - public variables define -
        /// <summary>
        /// Set by the caller to choose the log file: 2, 3 and 4 map to their own logs, and any
        /// other value, including the default 0, goes to monitor1_log.
        /// </summary>
        public int MonitorWindowNumber;
        #endregion

        #region - class public function -
        /// <summary>
        /// Make Remote transfer interface.
        /// </summary>
        public void make_client_channel()
        {
            try
            {
                OutputLog("[CALL]make_client_channel", LogLevel.DEBUG);

                // Client
                ClientChannel_Monitor = new IpcClientChannel();
                ChannelServices.RegisterChannel(ClientChannel_Monitor, false);
                // Activator.GetObject only builds a proxy without contacting the server, so an
                // unreachable endpoint is not reported here but by the first remote call in
                // sendmessage.
                MonitorClient = (CommonRemote)Activator.GetObject(typeof(CommonRemote), "ipc://controller_channel/message1");
            }
            catch (Exception ex)
            {
                OutputLog("[ERROR]make_client_channel" + ex.Message, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Data transfer.
        /// </summary>
        /// <param name="message"></param>
        public bool sendmessage(EventObj message)
        {
            try
            {
                // Returns false without logging when no proxy exists, as before
                // make_client_channel or after Delete_Client.
                if (MonitorClient == null)
                {
                    return false;
                }
                MonitorClient.DataTrance(message);
                message = null;
            }
            catch (Exception ex)
            {
                // Any exception from the remote call is logged and turned into a false result
                // rather than propagated.
                OutputLog("[ERROR]sendmessage " + ex.Message, LogLevel.ERROR);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete IPC client.
        /// </summary>
        public void Delete_Client()
        {
            try
            {
                OutputLog("[CALL]Delete_Client", LogLevel.DEBUG);
                if (ClientChannel_Monitor != null)
                {
                    // The channel is unregistered first, and the proxy is then dropped so that
                    // later sendmessage calls return false instead of using a dead channel.
                    ChannelServices.UnregisterChannel(ClientChannel_Monitor);
                    ClientChannel_Monitor = null;
                    OutputLog("ClientChannel_Monitor=null", LogLevel.DEBUG);
                }
                if (MonitorClient != null)
                {
                    MonitorClient = null;
                    OutputLog("MonitorClient=null", LogLevel.DEBUG);
                }
            }
            catch (Exception ex)
            {
                OutputLog("[ERROR]Delete_Client " + ex.Message, LogLevel.ERROR);
            }
        }
        #endregion

        #region - private function -
        private void OutputLog(string strLog, LogLevel logLevel)
        {
            string logID = "";
            // Maps the window number to a log ID: for example 3 yields monitor3_log, while 0 or 7
            // both fall to monitor1_log.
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
