/*
 * The monitors' peer. It serves 039's CommonRemote at ipc://controller_channel/message1 on one
 * two-way IpcChannel (Mono refuses a server and a client channel in one process), starts a monitor
 * per window as "<monitor exe> <channel suffix> <window index>" and reaches the monitor of window
 * n (index + 1) at ipc://monitor_channel<suffix>/message1.
 * Messages from a monitor are handled off the remoting thread: 0 (EventNo 0; an error notice comes
 * as EventNo 1 with FunctionNo 0) is answered with the start-up notice, one notice at a time as
 * they share the camera-ID tables, 23 with the health states (25); a division that a message
 * carries is kept as that window's (024 MonitorState) and sent back with the next start-up notice;
 * after 1 (the monitor closed) the window is forgotten, so that raising Monitor Enabled starts it
 * again. Every message is then handed on through MessageReceived (time 15, capture 44, cropping
 * check 46, window number 47, state, selection, division, error and end notices, playback commands).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using System.Xml.Linq;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control
{
    public class ClsMonitorPeer : IDisposable
    {
        public const string PORT_NAME = "controller_channel";
        public const int MAX_MONITOR_WINDOW = 4;

        private IpcChannel _channel;
        private CommonRemote _remote;
        private readonly string _monitorExe;
        private readonly ControllerSettings _settings;
        /// <summary>window number (1-4) → channel suffix of its monitor</summary>
        private readonly Dictionary<int, string> _suffix = new Dictionary<int, string>();
        /// <summary>held while a start-up notice is serialised</summary>
        private readonly object _startNotice = new object();

        /// <summary>each window's division, as the monitors last told it</summary>
        public MonitorState Division = new MonitorState();

        #region start-up notice
        public ClsLogon Logon;
        public string OpeLogFolderPath;
        public List<ClsPrivacyMask> PrivacyMask;
        public DataTable ASR500CamID;
        public DataTable VISVRCamID;
        public Dictionary<string, ClsCroppingInfo> CroppingInfos;
        public ClsCroppingCommonSettingBase CroppingCommonInfo;
        public ClsLicence Licence;
        #endregion

        /// <summary>every message of a monitor, after the peer's own answer (on a pool thread)</summary>
        public event CallEventHandler MessageReceived;

        public ClsMonitorPeer(ControllerSettings settings, string monitorExe)
        {
            _settings = settings;
            _monitorExe = monitorExe;
            // a window whose division no monitor has told yet opens in four
            for (int i = 0; i < MAX_MONITOR_WINDOW; i++)
            {
                Division.ViewDiv[i] = 4;
            }
        }

        /// <summary>the windows whose monitor runs</summary>
        public int[] Windows
        {
            get { lock (_suffix) return _suffix.Keys.ToArray(); }
        }

        public void Start()
        {
            IDictionary props = new Hashtable();
            props["portName"] = PORT_NAME;
            BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
            server.TypeFilterLevel = TypeFilterLevel.Low;
            _channel = new IpcChannel(props, new BinaryClientFormatterSinkProvider(), server);
            ChannelServices.RegisterChannel(_channel, false);
            _remote = new CommonRemote();
            _remote.SendReceiveMessage += e => ThreadPool.QueueUserWorkItem(_ => Receive(e));
            RemotingServices.Marshal(_remote, "message1", typeof(CommonRemote));
        }

        /// <summary>Starts the monitors of windows 1 to count and finishes those above it.</summary>
        public void SetMonitorCount(int count)
        {
            for (int window = 1; window <= MAX_MONITOR_WINDOW; window++)
            {
                bool running;
                lock (_suffix) running = _suffix.ContainsKey(window);
                if (window <= count && !running)
                {
                    string suffix = Process.GetCurrentProcess().Id + "_" + window;
                    lock (_suffix) _suffix[window] = suffix;
                    ProcessStartInfo info = new ProcessStartInfo(_monitorExe, suffix + " " + (window - 1));
                    info.UseShellExecute = false;
                    info.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(_monitorExe));
                    try
                    {
                        Process.Start(info);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("ClsMonitorPeer: " + _monitorExe + ": " + ex.Message);
                        lock (_suffix) _suffix.Remove(window);
                    }
                }
                else if (window > count && running)
                {
                    Send(window, new EventObj { FunctionNo = EventObj.FNC_FINISH_NOTIFICATION });
                    lock (_suffix) _suffix.Remove(window);
                }
            }
        }

        /// <summary>Logout: every monitor gets the finish notice; the channel closes.</summary>
        public void Finish()
        {
            SetMonitorCount(0);
            Dispose();
        }

        public void Dispose()
        {
            if (_channel != null)
            {
                RemotingServices.Disconnect(_remote);
                ChannelServices.UnregisterChannel(_channel);
                _channel = null;
            }
        }

        #region requests
        /// <summary>time request (15): the answer carries the play time of view chNo</summary>
        public void RequestTime(int window, int syncMode, int chNo)
        {
            Send(window, new EventObj { FunctionNo = EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION, PlayTimeNotice = new clsTimeNotification { SyncMode = syncMode, chNo = chNo } });
        }

        /// <summary>division request (17)</summary>
        public void RequestDivision(int window)
        {
            Send(window, new EventObj { FunctionNo = EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE });
        }

        /// <summary>capture request (44) of view pos</summary>
        public void RequestCapture(int window, int pos, int snapShotMode)
        {
            Send(window, new EventObj { FunctionNo = EventObj.FNC_CAPTURE_RESPONSE, MonitorImageSnapShot = new ClsMonitorImageSnapShot { MonitorPos = pos, SnapShotMode = snapShotMode } });
        }

        /// <summary>cropping check (46) of view pos, or of the selected view where pos is negative</summary>
        public void CheckCropping(int window, int pos)
        {
            Send(window, new EventObj { FunctionNo = EventObj.FNC_BEFORECREATE_CROPPING_INFO, MonitorImageSnapShot = pos < 0 ? null : new ClsMonitorImageSnapShot { MonitorPos = pos } });
        }

        /// <summary>the changed cropping settings (45) to every monitor</summary>
        public void SendCroppingInfos(Dictionary<string, ClsCroppingInfo> infos)
        {
            CroppingInfos = infos;
            SendAll(new EventObj { FunctionNo = EventObj.FNC_CROPPING_INFO_CONTROL, CroppingInfos = infos });
        }

        /// <summary>a changed registry value (4), or the list of them, to every monitor</summary>
        public void SendRegistry(string name, List<string> names)
        {
            SendAll(new EventObj { FunctionNo = EventObj.FNC_REFLECTION_OF_CHANGE_REGISTRY_NAME_RESPONSE, RegistryName = name, RegistryNameList = names });
        }
        #endregion

        public void SendAll(EventObj msg)
        {
            foreach (int window in Windows)
            {
                Send(window, msg);
            }
        }

        /// <summary>Sends to the monitor of the window; false where it is not reached.</summary>
        public bool Send(int window, EventObj msg)
        {
            string suffix;
            lock (_suffix)
            {
                if (!_suffix.TryGetValue(window, out suffix))
                {
                    return false;
                }
            }
            msg.MonitorWindowNumber = window;
            try
            {
                ((CommonRemote)Activator.GetObject(typeof(CommonRemote), "ipc://monitor_channel" + suffix + "/message1")).DataTrance(msg);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ClsMonitorPeer.Send " + window + ": " + ex.Message);
                return false;
            }
        }

        private void Receive(EventObj e)
        {
            int window = e.MonitorWindowNumber;
            if (e.FunctionNo == EventObj.FNC_STARTUP_RESPONSE && e.EventNo == EventObj.EVENT_RECV)
            {
                lock (_startNotice)
                {
                    Send(window, StartNotice(window));
                }
            }
            else if (e.FunctionNo == 23 && e.GetHealthStatusReq != null)
            {
                Send(window, new EventObj
                {
                    FunctionNo = EventObj.FNC_HEALTH_CHECK_COMP_RESPONSE,
                    HealthStatusNoticeList = e.GetHealthStatusReq.IPAPortList.Select(p => new ClsHealthStatus { IPAPort = p, HlsState = HealthOf(p) }).ToList(),
                });
            }
            else if (e.MonDivNotice != null && 0 < window && window <= MAX_MONITOR_WINDOW)
            {
                Division.ViewDiv[window - 1] = e.MonDivNotice.MonitorDivID;
                Division.DispPatern[window - 1] = e.MonDivNotice.MonitorDispPattern;
            }
            if (e.FunctionNo == EventObj.FNC_FINISH_NOTIFICATION)
            {
                lock (_suffix) _suffix.Remove(window);
            }
            CallEventHandler handler = MessageReceived;
            if (handler != null)
            {
                handler(e);
            }
        }

        private EventObj StartNotice(int window)
        {
            EventObj msg = new EventObj();
            msg.FunctionNo = EventObj.FNC_STARTUP_RESPONSE;
            msg.StartNotice = new clsStartNotification
            {
                PortNo = _settings.CgiPort + window - 1,
                LocalIPAddress = _settings.LocalIPA,
                ASC970ServerIPAddress = _settings.MainIPA,
                UserID = Logon.UserID,
            };
            msg.OperationLogParam = Logon.OperationLogParam;
            msg.OpeLogFolderPath = OpeLogFolderPath;
            msg.PrivacyMask = PrivacyMask ?? new List<ClsPrivacyMask>();
            msg.ASR500CamID = ASR500CamID;
            msg.VISVRCamID = VISVRCamID;
            msg.CroppingInfos = CroppingInfos;
            msg.CroppingCommonInfo = CroppingCommonInfo;
            msg.IsFace = msg.IsFaceSearch = msg.IsFaceReg = msg.IsFaceKnowWho = Licence.Face;
            msg.IsFisheyeCamera = Licence.Fisheye;
            msg.IsVisibilityEnhancementLicense = msg.IsVisibilityEnhancementAuthority = Licence.VisibilityEnhancement;
            if (0 < window && window <= MAX_MONITOR_WINDOW)
            {
                msg.MonDivNotice = new clsMonitorDivNotification { MonitorDivID = Division.ViewDiv[window - 1], MonitorDispPattern = Division.DispPatern[window - 1] };
            }
            return msg;
        }

        /// <summary>health state of a camera or recorder "IPA:port" (024 DEVICEHEALTH: 0 normal, 1 offline, -1 unknown)</summary>
        private int HealthOf(string ipaPort)
        {
            XMLServerInfo info = Logon.Info;
            foreach (short unit in ClsServerTables.Units(info))
            {
                foreach (getInfoList kind in new[] { getInfoList.CAMERA, getInfoList.RECORDER })
                {
                    ResultDat list = info.getStructureList((int)kind, 0, unit);
                    XElement dev = list.ErrorCode != 0 ? null : XElement.Parse(list.XmlData).Elements()
                        .FirstOrDefault(d => (string)d.Attribute("IPA") + ":" + (string)d.Attribute("Port") == ipaPort);
                    int status;
                    if (dev != null && (kind == getInfoList.CAMERA ? info.getHlsStsCamFromXML(unit, (int)dev.Attribute("LogicalID"), out status)
                                                                    : info.getHlsStsRecFromXML(unit, (int)dev.Attribute("LogicalID"), out status)) == 0)
                    {
                        return status;
                    }
                }
            }
            return -1;
        }
    }
}
