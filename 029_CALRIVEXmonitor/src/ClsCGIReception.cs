/*
 * The monitor's CGI listener. ClsCGIDecode starts it on the local address and port of the
 * controller's start-up notice; the central server (ASC970, IPAddr) then drives the tiles with HTTP
 * requests "GET /cgi-bin/<script>?key=value&..." (a POST's body is taken as its query). Each request
 * line goes to MyRecved, where ClsCGIDecode parses it; a request from another address than the
 * server's, where one is set, is refused. The answer tells the server the division and the play
 * state of each tile that ClsCGIDecode keeps here (MonDivInfo, MonStatus).
 * The code does not show the script names nor the answer; both are this project's own:
 * /cgi-bin/live.cgi, playback.cgi, avmd.cgi and asmctrl.cgi, and a text/plain body of the lines
 * SCREEN=<n>, PATTERN=<n> and STATUS1=<state> ... STATUS16=<state>.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.monitor.WriteLog;

namespace CALRIVEX.monitor
{
    #region Delegate
    public delegate void MyRecvHandler(object sender, string RecvCGI);
    public delegate void MyErrorHandler(object sender, EventObj sendMes);
    public delegate void MyPSAPISetHandler(object sender, Dictionary<int, ImageWindow.ClsPSAPISetting> PSAPISettingList);
    public delegate void MyMonitorSetHandler(object sender, clsCGIParts MonDivState);
    public delegate void MyMonitorInfoHandler(object sender, Dictionary<int, clsMonDisp> MonDispList);
    public delegate void MySyncPlayInfoHandler(object sender, clsSyncPlayInfo SyncPlayInfo);
    public delegate void MyAVMDInfoHandler(object sender, clsAVMDInfo AVMDInfo);
    public delegate void MyMonitorOffHandler(object sender, List<int> OffMonList);
    public delegate void MyAudioHandler(object sender, clsAudio AudioInfo);
    public delegate void MyTourStatusHandler(object sender, Dictionary<int, string> TourStatusList);
    public delegate void MyMonSelDispHandler(object sender, Dictionary<int, string> SelColorList);
    #endregion

    #region Enum
    /// <summary>Kind of CGI request</summary>
    public enum State
    {
        Live,
        Play,
        AVMD,
        Sync,
    }

    /// <summary>Device type of a tile from its model; the PS-API types are 0, 1, 4 and 6, the web ones follow</summary>
    public enum deviceType
    {
        AEs = 0,
        AEsEncorder = 1,
        AEsRecorder = 4,
        NDRecorder = 6,
        multiWeb,
        nxWeb,
    }

    /// <summary>VCODEC of a tile, the PS-API StreamFormat</summary>
    public enum StreamEnum
    {
        JPEG = 0,
        MPEG4 = 1,
        H264 = 2,
        H265 = 3,
    }

    /// <summary>HEALTH of a tile: "OK" is 0, as UserView plays only then</summary>
    public enum HlsEnum
    {
        Hls = 0,
        Nomal = 1,
    }

    /// <summary>INETMODE of a tile, the PS-API InternetMode (0 off, as multicast sets it)</summary>
    public enum INETEnum
    {
        OFF = 0,
        ON = 1,
    }
    #endregion

    public class ClsCGIReception
    {
        private const int MAX_VIEW = 16;

        public event MyRecvHandler MyRecved;
        public event MyErrorHandler OnError;

        public string LIVEMES { get { return "/cgi-bin/live.cgi"; } }
        public string PLAYMES { get { return "/cgi-bin/playback.cgi"; } }
        public string AVMDMES { get { return "/cgi-bin/avmd.cgi"; } }
        public string ASMCTRLMES { get { return "/cgi-bin/asmctrl.cgi"; } }

        /// <summary>Port to listen on; after Start, the port listened on (0 lets the system choose)</summary>
        public int PortNum { get; set; }
        /// <summary>Address of the central server, the only client served when set</summary>
        public string IPAddr { get; set; }
        /// <summary>Local address to listen on (all when empty)</summary>
        public string localAddr { get; set; }
        /// <summary>Play state of each tile (ClsCGIDecode.CGIPLAYStatus)</summary>
        public string[] MonStatus = new string[MAX_VIEW];
        /// <summary>Division of the window</summary>
        public clsCGIParts MonDivInfo { get; set; }

        private ClsOutputLog OutputLog;
        private TcpListener listener;
        /// <summary>Context of the thread that started the listener (the UI thread), where MyRecved is raised</summary>
        private SynchronizationContext uiContext;

        public ClsCGIReception(int monitorWindowNumber)
        {
            OutputLog = new ClsOutputLog(monitorWindowNumber);
            MonDivInfo = new clsCGIParts();
        }

        /// <summary>
        /// Listens on localAddr:PortNum until stop
        /// </summary>
        public void Start()
        {
            OutputLog.OutputLog("[CALL-CGIReception]Start " + localAddr + ":" + PortNum, LogLevel.DEBUG);
            stop();
            uiContext = SynchronizationContext.Current;
            try
            {
                IPAddress addr = string.IsNullOrEmpty(localAddr) ? IPAddress.Any : IPAddress.Parse(localAddr);
                TcpListener lsn = new TcpListener(addr, PortNum);
                lsn.Start();
                PortNum = ((IPEndPoint)lsn.LocalEndpoint).Port;
                listener = lsn;
                Thread th = new Thread(acceptLoop);
                th.IsBackground = true;
                th.Start(lsn);
            }
            catch (Exception ex)
            {
                raiseError("CGI reception cannot listen on " + localAddr + ":" + PortNum + " " + ex.Message);
            }
        }

        /// <summary>
        /// Stops listening
        /// </summary>
        public void stop()
        {
            TcpListener lsn = listener;
            listener = null;
            if (lsn != null)
            {
                lsn.Stop();
            }
        }

        private void acceptLoop(object state)
        {
            TcpListener lsn = (TcpListener)state;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = lsn.AcceptTcpClient();
                }
                catch (Exception ex)
                {
                    if (lsn == listener)
                    {
                        raiseError("CGI reception stopped: " + ex.Message);
                    }
                    return;
                }
                using (client)
                {
                    try
                    {
                        receive(client);
                    }
                    catch (Exception ex)
                    {
                        OutputLog.OutputLog("[Error-CGIReception]" + ex.Message, LogLevel.ERROR);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one request, hands its request line on and answers it
        /// </summary>
        private void receive(TcpClient client)
        {
            client.ReceiveTimeout = 10000;
            NetworkStream stream = client.GetStream();
            string requestLine = readLine(stream);
            if (string.IsNullOrEmpty(requestLine))
            {
                return;
            }
            int length = 0;
            string header;
            while (!string.IsNullOrEmpty(header = readLine(stream)))
            {
                if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                {
                    int.TryParse(header.Substring("Content-Length:".Length).Trim(), out length);
                }
            }
            string[] parts = requestLine.Split(' ');
            if (length > 0 && parts.Length == 3)
            {
                byte[] body = new byte[length];
                int read = 0;
                int n;
                while (read < length && (n = stream.Read(body, read, length - read)) > 0)
                {
                    read += n;
                }
                parts[1] += (parts[1].Contains("?") ? "&" : "?") + Encoding.ASCII.GetString(body, 0, read);
                requestLine = string.Join(" ", parts);
            }

            string status = "200 OK";
            string remote = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
            if (!string.IsNullOrEmpty(IPAddr) && remote != IPAddr)
            {
                OutputLog.OutputLog("[Error-CGIReception]refused " + remote, LogLevel.ERROR);
                status = "403 Forbidden";
            }
            else if (MyRecved != null)
            {
                try
                {
                    if (uiContext != null)
                    {
                        uiContext.Send(delegate { MyRecved(this, requestLine); }, null);
                    }
                    else
                    {
                        MyRecved(this, requestLine);
                    }
                }
                catch (Exception ex)
                {
                    raiseError("CGI request failed: " + ex.Message);
                    status = "500 Internal Server Error";
                }
            }

            StringBuilder text = new StringBuilder();
            text.Append("SCREEN=" + MonDivInfo.SCREEN + "\r\nPATTERN=" + MonDivInfo.PATTERN + "\r\n");
            for (int i = 0; i < MAX_VIEW; i++)
            {
                text.Append("STATUS" + (i + 1) + "=" + MonStatus[i] + "\r\n");
            }
            byte[] content = Encoding.ASCII.GetBytes(text.ToString());
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
        }

        private static string readLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int c;
            while ((c = stream.ReadByte()) != -1 && c != '\n')
            {
                if (c != '\r')
                {
                    line.Append((char)c);
                }
            }
            return line.ToString();
        }

        private void raiseError(string mes)
        {
            OutputLog.OutputLog("[Error-CGIReception]" + mes, LogLevel.ERROR);
            // an error notice as the tiles send theirs (UserView: EventNo 1, OccurredError 1)
            EventObj sendMes = new EventObj();
            sendMes.EventNo = 1;
            sendMes.ErrorNotice = new clsErrorNotification();
            sendMes.ErrorNotice.OccurredError = 1;
            sendMes.ErrorNotice.ErrorCode = -1;
            sendMes.ErrorNotice.ErrorMes = mes;
            if (OnError != null)
            {
                OnError(this, sendMes);
            }
        }
    }
}
