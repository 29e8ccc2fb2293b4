/*
 * The controller's main window: the information bar (003) on top; the left panel (004), the map
 * (005, with the search results 015, the operation-log results 006 and the fire panel 002 over it)
 * and the right panel (027) in the middle; camera control (031) or playback (007) below; the
 * messages (017) at the bottom. It makes each panel's set-up calls in the order their code needs
 * and joins the panels' events to each other, to the monitors (ClsMonitorPeer: their answers, error
 * notices, logout and the commands of their playback controller) and to the server's information
 * and databases. The commands that go to the system server (camera, monitor and
 * recorder selection, PTZ, presets, sequences, alarm actions, playback control) and the server's
 * alarms and status are joined in ControllerWindow.Control.cs; alarms that reach the controller
 * are handed to the map and the right panel by AlarmReceived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using CALRIVEX.control.GUI.FRPanel;
using CALRIVEX.control.GUI.LPanel;
using CALRIVEX.control.GUI.MapCtrl;
using CALRIVEX.control.GUI.PBPanel;
using CALRIVEX.control.GUI.RPanel;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.ClsPostgreSQL;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.OpeLogSearch;
using CALRIVEX.Lib.OperationLog;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.XML;
using PersonRegist;

namespace CALRIVEX.control
{
    public partial class ControllerWindow : Window
    {
        /// <summary>
        /// The operation-log image converter that the information bar's converter button starts
        /// from the program's folder through Start, with the logon's operation-log parameter and
        /// the monitors' operation-log folder as its two quoted arguments.
        /// </summary>
        public const string CONVERTER_EXE = "NorlalioConvertTool.exe";
        /// <summary>the controller's help file, beside the program</summary>
        public const string HELP_FILE = "ASM970Controller.chm";
        /// <summary>schedule and motion recordings (the recorders' search bits 0x4 and 0x100)</summary>
        private const int SEARCH_SCH_VMD = 0x104;
        /// <summary>the recorder models in the order of their search device types (as 027's download)</summary>
        private static readonly string[] SearchTargetType = { "RT4", "HD7", "HD6", "HD3", "ASR5", "VideoInsight", "NX4" };
        /// <summary>
        /// The database that FireLog connects to on the main server's address, with this user and
        /// password, for each fire panel log query.
        /// </summary>
        private const string DB_NAME = "ASC970DB";
        private const string DB_USER = "TLProcess";
        private const string DB_PASSWORD = "YOUR_DB_PASSWORD";
        /// <summary>036's face settings in the order of CommonUtil.SetAsInt: the FaceMatching values of those names</summary>
        private static readonly string[] FaceSettings = { ClsRegAccess.STR_REG_FACE_DISPFACEMAX, ClsRegAccess.STR_REG_FACE_FACEDECTMAXSIZE,
            ClsRegAccess.STR_REG_FACE_FACEEXCSREG, ClsRegAccess.STR_REG_FACE_FACEIMGEVAL, ClsRegAccess.STR_REG_FACE_EYEMOVE, ClsRegAccess.STR_REG_FACE_EYESDIST,
            ClsRegAccess.STR_REG_FACE_JPEGREG, ClsRegAccess.STR_REG_FACE_JPEGQUAL, ClsRegAccess.STR_REG_FACE_SAVELOAD, ClsRegAccess.STR_REG_FACE_ALARMSENSITIVITY,
            ClsRegAccess.STR_REG_FACE_MOUSE_DISP, ClsRegAccess.STR_REG_FACE_FACEPOS_DISP, ClsRegAccess.STR_REG_FACE_MOUTHMOVE };
        /// <summary>the commands of a monitor's playback controller (029 PlaybackController) as 007's pad codes</summary>
        private static readonly Dictionary<int, ElemNameToCodeMap> MonitorPlayCodes = new Dictionary<int, ElemNameToCodeMap>
        {
            { 33, ElemNameToCodeMap.Play }, { 34, ElemNameToCodeMap.Pause }, { 35, ElemNameToCodeMap.Stop }, { 37, ElemNameToCodeMap.FF }, { 39, ElemNameToCodeMap.Rew },
        };

        /// <summary>
        /// Not readonly: RegistryChanged replaces it with a fresh read after a setup screen has
        /// written the registry, and later reads then see the new values.
        /// </summary>
        private ControllerSettings _settings;
        /// <summary>
        /// The link to the monitor program. Its logon supplies _logon and _info, its licence
        /// decides the face-matching and cropping features, and its MessageReceived event brings in
        /// the monitors' notices.
        /// </summary>
        private readonly ClsMonitorPeer _peer;
        private readonly ClsLogon _logon;
        private readonly XMLServerInfo _info;
        /// <summary>
        /// The shared alarm list. AlarmReceived hands it to the map and the right panel, Timeline
        /// picks the alarms of the timeline's cameras from it, and the setup window and the
        /// suspension screen's reset take it.
        /// </summary>
        private readonly ClsAlarm _alarm;
        private readonly ClsCroppingSettings _cropping;
        /// <summary>
        /// The recorder history table built at start-up. The constructor's set-up calls hand the
        /// same table to the left, right, camera, playback and search panels and to the recording
        /// search.
        /// </summary>
        private readonly DataTable _history;
        private readonly PSAPI_Service _search = new PSAPI_Service();
        private readonly ClsOpeLogSearch _opeLogSearch = new ClsOpeLogSearch();
        /// <summary>
        /// The timeline database access. It answers through onRecordDataReturn and onAlmDataReturn,
        /// and their handlers in SetupBottomPanels post the answers to the UI thread before the
        /// playback panel takes them.
        /// </summary>
        private readonly ClsPostgreSQLAcc _timeline = new ClsPostgreSQLAcc();
        /// <summary>[window, view, monitor/recorder/camera] of the monitors' views, as 007 reads it</summary>
        private readonly int[,,] _monCamDvrStatus = new int[ClsMonitorPeer.MAX_MONITOR_WINDOW, 16, 3];
        /// <summary>the monitor last selected on each monitor window (0: none yet)</summary>
        private readonly short[] _windowMonitor = new short[ClsMonitorPeer.MAX_MONITOR_WINDOW];
        /// <summary>
        /// Set from the right panel's and the search panel's onChangeDownloadStatus (true only when
        /// the sender is a boxed true). While it is set, Logout refuses to close the window.
        /// </summary>
        private bool _downloading;

        /// <summary>
        /// Builds the window from the start-up results and then wires it up. The monitor program
        /// link, the alarm list, the cropping settings and the recorder history are all prepared
        /// before this constructor runs.
        /// </summary>
        public ControllerWindow(ControllerSettings settings, ClsMonitorPeer peer, ClsAlarm alarm, ClsCroppingSettings cropping,
                                ClsCroppingCommonSettings croppingCommon, DataTable history)
        {
            // This must run first: every Setup method below uses the named panels that the XAML
            // creates.
            InitializeComponent();
            _settings = settings;
            _peer = peer;
            _logon = peer.Logon;
            _info = _logon.Info;
            _alarm = alarm;
            _cropping = cropping;
            _history = history;
            // The stored position and size are applied before the maximized state, so restoring
            // the window returns to these bounds.
            Left = settings.Disp.Left;
            Top = settings.Disp.Top;
            Width = settings.Disp.Width;
            Height = settings.Disp.Height;
            WindowState = settings.Maximize ? WindowState.Maximized : WindowState.Normal;

            // The set-up order matters. SetupMap reads the left panel's camera table and
            // simple-operation settings, SetupBottomPanels gives the camera panel the information
            // bar, and ApplyFormats needs every panel already set up.
            SetupInfoPanel();
            SetupLeftPanel(croppingCommon);
            SetupMap();
            SetupRightPanel();
            SetupBottomPanels();
            SetupCentrePanels();
            ApplyFormats();
            // Joined only after all panels are set up. Monitor notices come off the UI thread and
            // are posted to it, so MonitorMessage always runs on the UI thread.
            _peer.MessageReceived += e => Dispatcher.BeginInvoke((Action)(() => MonitorMessage(e)));
            LeftPanel.ScreenBuild_AreaPanel();
            ResultDat areas = _info.getStructureList((int)getInfoList.AREA, 0, _info.UnitID);
            // The first area of this unit's area list. If the server reports an error or lists no
            // areas, this is 0.
            short area = areas.ErrorCode != 0 ? (short)0 : XElement.Parse(areas.XmlData).Descendants("Area").Select(a => (short)(int)a.Attribute("AreaID")).FirstOrDefault();
            LeftPanel.selectAreaItem(area);
            // Fills the monitor tree, the sequence lists and the home monitor tables for that
            // area, the same way a later area selection does.
            ShowArea(area);
            // Units returns only this unit when the server's unit list fails, so at least the
            // local unit's HLS status is shown.
            foreach (short unit in ClsServerTables.Units(_info))
            {
                LeftPanel.UpdateHlsStatus(unit);
                Map.UpdateHlsStatus(unit);
            }
        }

        #region set-up
        private void SetupInfoPanel()
        {
            InfoPanel.GlobalCamNumbering = _info.GlobalCamNumbering;
            InfoPanel.DispFireAlarmButton(_info.fireAlarmUnitInfoList.Count > 0);
            InfoPanel.DispFaceMatchingButton(_peer.Licence.Face);
            InfoPanel.DispExternalAppButton(!string.IsNullOrEmpty(_settings.ExtAppPath), _settings.ExtAppTitle, _settings.ExtAppIcon);
            // The camera and playback buttons switch the bottom area between the camera control
            // panel and the playback panel; ShowBottom shows one and collapses the other.
            InfoPanel.onCameraClick += (s, e) => ShowBottom(true);
            InfoPanel.onPlaybackClick += (s, e) => ShowBottom(false);
            InfoPanel.onSearchClick += (s, e) => Search();
            InfoPanel.onSetupClick += (s, e) => OpenSetup();
            InfoPanel.onLogoutClick += (s, e) => Logout();
            // true while a refused command shows Invalid, false when its timer ends
            InfoPanel.onOperatorEnableChange += (s, enable) => Dispatcher.BeginInvoke((Action)(() =>
                LeftPanel.IsEnabled = RightPanel.IsEnabled = CameraPanel.IsEnabled = PlaybackPanel.IsEnabled = !enable));
            // The folder's trailing backslash is trimmed because a backslash just before the
            // closing quote would escape that quote when Windows splits the argument line.
            InfoPanel.onNdImageConverterClick += (s, e) => Start(CONVERTER_EXE, "\"" + _logon.OperationLogParam + "\" \"" + _peer.OpeLogFolderPath.TrimEnd('\\') + "\"");
            InfoPanel.onFireAlarmButtonClick += (s, e) => ShowFirePanel();
            InfoPanel.onFaceMatchingButtonClick += (s, e) => OpenFaceList();
            InfoPanel.onExternalAppButtonClick += (s, e) => Start(_settings.ExtAppPath, "");
            // B_c: maximise and restore, its icon following the window's state
            InfoPanel.setWindowMaxMinIcon(WindowState != WindowState.Maximized);
            StateChanged += (s, e) => InfoPanel.setWindowMaxMinIcon(WindowState != WindowState.Maximized);
            InfoPanel.onOperatorFullClick += (s, e) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            // Shows the program's assembly version in a modal dialog owned by this window.
            InfoPanel.onVersionClick += (s, e) => new msgDialog(iconSelect.Information, null, "OK", null, "ASM970 Controller " + typeof(App).Assembly.GetName().Version) { Owner = this }.ShowDialog();
            InfoPanel.onHelpClick += (s, e) => ShowHelp();
        }

        private void SetupLeftPanel(ClsCroppingCommonSettings croppingCommon)
        {
            LeftPanel.XML_INFO = _info;
            LeftPanel.CCNumber = _logon.ControllerID;
            LeftPanel.CroppingInfos = _cropping.Infos;
            LeftPanel.CroppingCommonSettings = croppingCommon;
            // A delegate and not a value, so the left panel reads the information bar's area
            // number as it is at each call.
            LeftPanel.GetAreaNumberCall = () => InfoPanel.AreaNumber;
            // The camera tree takes its layout from the CameraTree setting, which
            // ControllerSettings.Read limits to 0 through 2.
            LeftPanel.ScreenBuild_CameraTreePanel(_settings.System.CameraTree);
            LeftPanel.SetupOneShotImageObj();
            LeftPanel.SetRecorderHistory(_history);
            LeftPanel.SetASR500CamID(_peer.ASR500CamID);
            LeftPanel.SetVISVRCamID(_peer.VISVRCamID);
            // Rebuilds the local panels for the chosen area. The same event is also joined in
            // JoinControlServer, which sends AreaSelect to the server.
            LeftPanel.onAreaSelect += (s, e) => ShowArea(short.Parse(((AreaItem)s).ID));
            LeftPanel.MapChange += (s, e) => Map.MapViewChgFromMapID(((AreaItem)s).MapID);
            // Marks the monitor locally. JoinControlServer's handler of the same event sends
            // MonitorSelect to the server.
            LeftPanel.onMonitorSelect += (s, e) => SelectMonitor(((MonitorItem)s).LogicalID);
            LeftPanel.onCameraSelect += (s, e) =>
            {
                CameraItem cam = (CameraItem)s;
                SelectCamera(short.Parse(cam.UnitID), cam.CameraLID);
            };
            // Clicking a unit's title shows that unit's map and its camera list on the right
            // panel.
            LeftPanel.onUnitTitleClicked += (s, e) =>
            {
                short unit = ((CameraUnitGroup)s).UnitID;
                Map.setXML(unit);
                RightPanel.showCameraList(unit);
            };
            LeftPanel.onXmlAnalzeException += (s, e) => Log(e.MyMes);
            LeftPanel.onNotifyLogMessage += (s, e) => Log(e.MyMes);
            // The capture request reaches a monitor only if the logical ID is one of the home
            // monitors; otherwise ToHomeMonitor sends nothing.
            LeftPanel.onRequireImage += (s, e) => ToHomeMonitor(e.monitorID, (window, view) => _peer.RequestCapture(window, view, e.mode));
            LeftPanel.onCheckDisplayableCroppingSetting += (s, e) => ToHomeMonitor(e.monitorID, (window, view) => _peer.CheckCropping(window, view));
            // The cropping setting is saved first, then the full updated set of cropping infos is
            // sent to the monitors.
            LeftPanel.onNotifyCroppingSetting += (s, e) =>
            {
                _cropping.Save(e.IPA, e.CH, e.Target);
                _peer.SendCroppingInfos(_cropping.Infos);
            };
        }

        private void SetupMap()
        {
            Map.MapXMLSetup(_info);
            // Needs the left panel's camera tree, which SetupLeftPanel has already built.
            Map.GlobalCamTable = LeftPanel.getCameraDataTable;
            Map.MonitorControlCustomizeSetting = LeftPanel.SimpleOperationWindowMonitorControlSettings.CustomInfo;
            // Only map icons change the view here. Camera and alarm icons select the camera on the
            // server in JoinControlServer.
            Map.MyCamIconClick += (s, e) =>
            {
                if (e.MyIconType == CameraIcon.STR_ICON_TYPE_MAP)
                {
                    Map.MapViewChgFromMapID(e.MyIconID);
                }
            };
            Map.MyMapChange += (s, e) => Map.MapViewChgFromMapID(e.mapid);
            // The left panel fetches the camera's image with a callback. The callback posts to the
            // UI thread, where the image is converted and set on the icon that asked for it.
            Map.requireGetImage += (s, e) =>
            {
                CameraIcon icon = (CameraIcon)s;
                LeftPanel.RequireGetImage(img => Dispatcher.BeginInvoke((Action)(() => icon.SetImage(ToImageSource(img)))), Map.UnitID, icon.CamIconID);
            };
            Map.onNotifyLogMessage += (s, e) => Log(e.MyMes);
        }

        private void SetupRightPanel()
        {
            RightPanel.setInfo(_info);
            RightPanel.XML_INFO = _info;
            RightPanel.setRecorderInfo_AlarmPanel();
            RightPanel.DownloadRight = "0";
            RightPanel.setPSAPI();
            RightPanel.SetRecorderHistory(_history);
            RightPanel.SetASR500CamID(_peer.ASR500CamID);
            RightPanel.SetVISVRCamID(_peer.VISVRCamID);
            RightPanel.onNotifyLogMessage += (s, e) => Log(e.MyMes);
            RightPanel.onFtpMassegeNotify += (s, e) => Log(s as string);
            RightPanel.onDownloadError += (s, e) => Log(e.MyMes);
            // Shares _downloading with the search panel, so the flag holds whichever status either
            // panel reported last.
            RightPanel.onChangeDownloadStatus += (s, e) => _downloading = s is bool && (bool)s;
            // When an alarm is deleted from the list, its camera's map icon goes back to the
            // normal state.
            RightPanel.onDeleteAlarm += (s, e) => Map.opeIconStChg(e.AlarmCamID, (int)CamIconSta.Normal);
            RightPanel.AlarmPopupEvent += (s, e) =>
            {
                // Popups appear only when the alarm popup setting is on. They are modeless, so
                // several alarms can show at once without blocking the window.
                if (_settings.AlarmPopup)
                {
                    new msgDialog(iconSelect.EXECUTE, null, "OK", null, e.dt + " " + e.almData.myStructAlmXML.strDisplay) { Owner = this }.Show();
                }
            };
        }

        private void SetupBottomPanels()
        {
            // The camera panel reads the information bar's state, such as the busy camera, through
            // this reference.
            CameraPanel.InfoPanel = InfoPanel;
            CameraPanel.setInfo(_info);
            CameraPanel.InitCameraList();
            CameraPanel.SetRecorderHistory(_history);
            CameraPanel.SetVISVRCamID(_peer.VISVRCamID);
            CameraPanel.onPBMenu += (s, e) => ShowBottom(false);
            CameraPanel.onChangeStyle_L += (s, e) => CameraPanel.ChangeLongMode(true);
            CameraPanel.onChangeStyle_S += (s, e) => CameraPanel.ChangeLongMode(false);

            PlaybackPanel.isGlobal = _info.isGlobal;
            PlaybackPanel.SetRecorderHistory(_history);
            // Built from the server here: alarm ID to camera LID, and camera number to "unit,IPA"
            // of its recorder. The playback timeline uses both.
            PlaybackPanel.setAlm2CamDic(ClsServerTables.AlarmCameras(_logon));
            PlaybackPanel.setCam2RecIPADic(ClsServerTables.CameraRecorders(_logon));
            PlaybackPanel.onCameraClick += (s, e) => ShowBottom(true);
            PlaybackPanel.onChangeStyle_L += (s, e) => PlaybackPanel.ChangeLongMode(true);
            PlaybackPanel.onChangeStyle_S += (s, e) => PlaybackPanel.ChangeLongMode(false);
            // Asks the monitor window of the first selected monitor for its play time. The answer
            // comes back as FNC_TIME_INFORMATION_REQUEST_NOTIFICATION in MonitorMessage.
            PlaybackPanel.onTLGetTime += mode =>
            {
                int[] monitors = PlaybackPanel.getSelectedMonID(mode);
                if (monitors.Length > 0)
                {
                    ToHomeMonitor(monitors[0].ToString(), (window, view) => _peer.RequestTime(window, mode, view));
                }
            };
            // One handler serves renew, auto-renew and reload, so all three query the same day's
            // recordings and alarms through Timeline.
            onTLDLG timeline = (mode, day) => Timeline(mode, day);
            PlaybackPanel.onTLRenew += timeline;
            PlaybackPanel.onTLAutoRenew += timeline;
            PlaybackPanel.onTLReload += timeline;
            _timeline.onRecordDataReturn += (result, ret, mode, ipa) => Dispatcher.BeginInvoke((Action)(() => PlaybackPanel.setRecordData(result, ret, mode, ipa)));
            _timeline.onAlmDataReturn += (result, ret, mode, ipa) => Dispatcher.BeginInvoke((Action)(() => PlaybackPanel.setAlarmData(result, ret, mode, ipa)));
        }

        private void SetupCentrePanels()
        {
            // The search panel is owned by this window so that its dialogs can center on it.
            SearchPanel.owner = this;
            SearchPanel.DownloadRight = "0";
            SearchPanel.SetRecorderHistory(_history);
            SearchPanel.SetASR500CamID(_peer.ASR500CamID);
            SearchPanel.SetVISVRCamID(_peer.VISVRCamID);
            SearchPanel.onFtpMassegeNotify += (s, e) => Log(s as string);
            SearchPanel.onChangeDownloadStatus += (s, e) => _downloading = s is bool && (bool)s;
            SearchPanel.onProhibit += (s, e) => new msgDialog(iconSelect.ERROR, null, "OK", null, "Download is not permitted.") { Owner = this }.ShowDialog();
            SearchPanel.onCloseWindow += (s, e) => SearchPanel.Visibility = Visibility.Collapsed;
            _search.GlobalCamNumbering = _info.GlobalCamNumbering;
            _search.SetRecorderHistory(_history);
            // Each finished recording search replaces the panel's results and brings the search
            // panel over the map, hiding the other overlay panels.
            _search.onSearchEnd += e => Dispatcher.BeginInvoke((Action)(() =>
            {
                string err = "";
                SearchPanel.Clear();
                SearchPanel.Add(e.Result, ref err);
                ShowCentre(SearchPanel);
            }));
            _search.onErrorEvent += e => Log(e.Result);

            OpeLogPanel.onMessageFromSearchResult += (s, e) => Log(e.Message);
            OpeLogPanel.onCloseWindow += (s, e) => OpeLogPanel.Visibility = Visibility.Collapsed;
            // A finished operation-log search replaces the log panel's items and shows that panel
            // over the map.
            _opeLogSearch.onOpelogSearchEnd += e => Dispatcher.BeginInvoke((Action)(() =>
            {
                OpeLogPanel.Clear();
                OpeLogPanel.AddItemOfResultData(e.Result);
                ShowCentre(OpeLogPanel);
            }));

            // The fire panel reads the server information in SetupDataFromXML, so it has to be set
            // before that call.
            FirePanel.XML_INFO = _info;
            FirePanel.onLogOutput += (s, e) => Log(s as string);
            FirePanel.SetupDataFromXML();
            FirePanel.onHelpClick += (s, e) => ShowHelp();
            FirePanel.ConnectStateChanged += (s, e) => Log("Fire alarm unit " + e.UnitID + (e.Connected ? " connected" : " disconnected"));
            // A change to the fire alarm list always shows the fire alarm button, even when the
            // start-up found no fire alarm units.
            FirePanel.FireAlarmListChanged += (s, e) => Dispatcher.BeginInvoke((Action)(() => InfoPanel.DispFireAlarmButton(true)));
            FirePanel.FRSErrorEvent += (s, e) => Dispatcher.BeginInvoke((Action)(() =>
                new msgDialog(iconSelect.ERROR, null, "OK", null, "Fire log search error " + e.errType) { Owner = this }.ShowDialog()));
            FirePanel.FRSAlarmlogQuery += (s, e) => FireLog(e);
        }

        /// <summary>the day and time formats and the language of the settings, to every panel</summary>
        private void ApplyFormats()
        {
            // Called at start-up and after each registry change, so every panel picks up new day
            // formats, time formats, language and download division time without a restart.
            ASM970SystemData sys = _settings.System;
            OpeLogPanel.SetDayFormat(sys.DayFormat, sys.TimeFormat);
            OpeLogPanel.setCulture(sys.Language);
            PlaybackPanel.LangType = sys.Language;
            PlaybackPanel.TimeFormat = sys.TimeFormat;
            SearchPanel.LangType = sys.Language;
            SearchPanel.DivTime = sys.Download;
            SearchPanel.DayFormat = DayPattern(sys.DayFormat, sys.TimeFormat);
            RightPanel.SetDayFormat(sys.DayFormat);
            RightPanel.SetTimeFormat(sys.TimeFormat);
            RightPanel.SetLanguage(sys.Language);
            RightPanel.setDayTimeFormatAlarm(sys.DayFormat, sys.TimeFormat);
            RightPanel.SetDivTime(sys.Download);
            FirePanel.SetDayFormat(sys.DayFormat, sys.TimeFormat);
            FirePanel.SetCulture(sys.Language);
        }

        /// <summary>
        /// Builds a .NET date-time pattern. For example, day 2 and time 1 give "MM/dd/yyyy hh:mm:ss
        /// tt", and day 4 and time 0 give "yyyy/MM/dd HH:mm:ss". ControllerSettings.Read keeps day
        /// within 0 through 4.
        /// </summary>
        private static string DayPattern(int day, int time)
        {
            string[] days = { "dd/MM/yyyy", "dd/MMM/yyyy", "MM/dd/yyyy", "MMM/dd/yyyy", "yyyy/MM/dd" };
            return days[day] + (time == 0 ? " HH:mm:ss" : " hh:mm:ss tt");
        }
        #endregion

        #region panels
        /// <summary>
        /// Rebuilds everything that depends on the area: the information bar's number, the monitor
        /// tree, the tour, group sequence and group preset lists, and the home monitor tables.
        /// </summary>
        private void ShowArea(short area)
        {
            InfoPanel.AreaNumber = area;
            LeftPanel.ScreenBuild_MonitorTreePanel(area, _settings.System.MonitorTree);
            RightPanel.ScreenBuild_TourSeqPanel(area);
            RightPanel.ScreenBuild_GroupSeqPanel(area);
            RightPanel.ScreenBuild_GroupPrePanel(area);
            // the first monitor of each window of the monitor program, for the playback panel
            for (int i = 0; i < ClsMonitorPeer.MAX_MONITOR_WINDOW; i++)
            {
                // HomeMonitorId counts views from 1. The playback panel gets view 1 of each
                // monitor window as that window's home monitor.
                PlaybackPanel.homeMonitorID[i] = LeftPanel.HomeMonitorId(1, i);
                for (int view = 0; view < 16; view++)
                {
                    // View index 0 through 15 is stored against HomeMonitorId(view + 1). For
                    // example, window 0, view 0 holds HomeMonitorId(1, 0), the same value as
                    // homeMonitorID[0].
                    _monCamDvrStatus[i, view, (int)CamCacheStateIndex.MonitorId] = LeftPanel.HomeMonitorId(view + 1, i);
                }
            }
        }

        /// <summary>
        /// The logical ID must parse as an int for the playback panel. It comes from the left
        /// panel's tree, the server status or a monitor window's selection.
        /// </summary>
        private void SelectMonitor(string logicalID)
        {
            LeftPanel.setMonItemBorderVisibility(logicalID, true, InfoPanel.AreaNumber.ToString());
            InfoPanel.MonitorNumber = logicalID;
            PlaybackPanel.setSelectedMonitorID(int.Parse(logicalID));
        }

        private void SelectCamera(short unit, int camera)
        {
            InfoPanel.setCameraNumber(unit, camera);
            CameraPanel.SetPresetComboBox(unit, camera, InfoPanel.CameraBusy);
            LeftPanel.setCamItemVisibility(camera, -1, unit, true);
            LeftPanel.setCameraSelected();
            // The playback panel numbers cameras globally. Without global numbering, unit 3 camera
            // 12 becomes 3 * 100000 + 12 = 300012.
            PlaybackPanel.setSelectedCameraID(_info.isGlobal ? camera : unit * 100000 + camera);
        }

        private void ShowBottom(bool camera)
        {
            CameraPanel.Visibility = camera ? Visibility.Visible : Visibility.Collapsed;
            PlaybackPanel.Visibility = camera ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>shows one of the panels over the map (none: the map alone)</summary>
        private void ShowCentre(UIElement panel)
        {
            // Shows at most one overlay: the panel passed in is made visible and the others are
            // collapsed. Passing null collapses all three and leaves the map alone.
            foreach (UIElement over in new UIElement[] { SearchPanel, OpeLogPanel, FirePanel })
            {
                over.Visibility = over == panel ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void ShowFirePanel()
        {
            // The fire panel is started before it is shown, each time the fire alarm button is
            // clicked.
            FirePanel.Start();
            ShowCentre(FirePanel);
        }

        /// <summary>
        /// Search: the recordings of the selected camera over the current day through its
        /// recorder (PSAPI_Service, into 015); with no camera selected, the operation log of the
        /// current day (033, into 006).
        /// </summary>
        private void Search()
        {
            short unit;
            int camera;
            InfoPanel.getCameraNumber(out unit, out camera);
            DateTime day = DateTime.Today;
            // A negative camera number from the information bar means no camera is selected, so
            // the operation log is searched instead.
            if (camera < 0)
            {
                // When no backup address is stored, the main address is also given as the backup.
                _opeLogSearch.SetSearchParam(new[] { _settings.MainIPA, _settings.BackupIPA ?? _settings.MainIPA }, _info.UnitID, new ArrayList(), new ArrayList(), new ArrayList());
                // The whole current day, from 00:00:00 to 23:59:59.
                _opeLogSearch.StartSearch(day, day.AddDays(1).AddSeconds(-1));
                return;
            }
            ResultDat res = _info.getStructureList((int)getInfoList.RECORDER, 0, unit);
            // The first video channel of the unit's recorders that carries this camera LID. Its
            // parent element is the recorder searched.
            XElement chnl = res.ErrorCode != 0 ? null : XElement.Parse(res.XmlData).Descendants("VideoChnl").FirstOrDefault(c => (int)c.Attribute("CameraLID") == camera);
            if (chnl == null)
            {
                Log("No recorder records camera " + camera + ".");
                return;
            }
            XElement rec = chnl.Parent;
            string model = (string)rec.Attribute("Model") ?? "";
            // The same camera numbering as the playback panel: the plain LID with global
            // numbering, otherwise unit * 100000 + LID.
            int id = _info.isGlobal ? camera : unit * 100000 + camera;
            _search.ClearSearchInfo();
            // Searches the single channel of this camera. The device type is the index of the
            // first SearchTargetType entry the model contains, so "ASR500" gives 4 through "ASR5";
            // a model matching no entry gives -1.
            _search.AddSearchInfo(new SearchDevice((string)rec.Attribute("IPA"), (string)rec.Attribute("Port"), (string)rec.Attribute("Username"), (string)rec.Attribute("Password"),
                new List<int> { (int)chnl.Attribute("Chnl") }, new Dictionary<string, int> { { id.ToString(), (int)chnl.Attribute("Chnl") } },
                Array.FindIndex(SearchTargetType, model.Contains), SEARCH_SCH_VMD, day, day.AddDays(1).AddSeconds(-1), unit, null, model,
                (string)rec.Attribute("IPA"), _peer.ASR500CamID, _peer.VISVRCamID));
            _search.StartSearch();
        }

        /// <summary>the playback panel's timeline of a day: recordings of its cameras and their alarms (012)</summary>
        private void Timeline(int mode, DateTime day)
        {
            // Empty entries are dropped and the panel's single quotes are trimmed, so each camera
            // ID matches what CameraNumber produces.
            string[] cameras = PlaybackPanel.getSelectedCamID(mode).Where(c => !string.IsNullOrEmpty(c)).Select(c => c.Trim('\'')).ToArray();
            // With no camera selected in that mode, neither the recordings nor the alarms are
            // queried.
            if (cameras.Length == 0)
            {
                return;
            }
            // The recordings are queried from the main server for the day from its midnight to the
            // next midnight.
            _timeline.GetRecordData(cameras, _settings.MainIPA, day.Date, day.Date.AddDays(1), mode, _info.isGlobal);
            // Keeps only the listed alarms whose source camera, numbered by CameraNumber, is one
            // of the timeline's cameras. The alarm query is sent only when at least one alarm
            // matches.
            string[] alarms = _alarm.AlmDataList.Where(a => a.myStructAlmXML != null && cameras.Contains(CameraNumber(a.myStructAlmXML.nSrcLID)))
                                                .Select(a => a.nAlarmID.ToString()).ToArray();
            if (alarms.Length > 0)
            {
                _timeline.GetAimDataAsync(alarms, _info.UnitID, _settings.MainIPA, day.Date, day.Date.AddDays(1), mode, _info.isGlobal);
            }
        }

        /// <summary>
        /// Formats an LID as the timeline numbers cameras. With global numbering, 42 becomes
        /// "0000042". Otherwise this unit's two digits come first, so unit 3 and LID 12 become
        /// "0300012".
        /// </summary>
        private string CameraNumber(int lid)
        {
            return _info.isGlobal ? lid.ToString("D7") : _info.UnitID.ToString("D2") + lid.ToString("D5");
        }

        /// <summary>the fire panel's log search (012) as the <LogItem> XML its lists read</summary>
        private void FireLog(FRSAlarmlogEventArg e)
        {
            // A new connection is made for each fire log query and disposed of at the end of this
            // method.
            ClsPostgreSQLAcc db = new ClsPostgreSQLAcc { ServerIPAddr = _settings.MainIPA, DBName = DB_NAME, UserName = DB_USER, Password = DB_PASSWORD };
            ArrayList rows = new ArrayList();
            // The log is read only when the connection succeeds. If it fails, rows stays empty and
            // the panel gets a count of 0 with an empty FireLog element.
            if (db.PostgreSQLConnect() == 0)
            {
                db.GetFireLogData(e.skind, e.startTime, e.endTime, e.zone, e.addr, out rows);
                db.PostgreSQLDisconnect();
            }
            db.Dispose();
            // Every row becomes a LogItem. Null fields become empty attributes, and UnitID is
            // always this controller's unit.
            XElement log = new XElement("FireLog", rows.Cast<FireLogResult>().Select(r => new XElement("LogItem",
                new XAttribute("DateTime", r.dttm ?? ""), new XAttribute("UnitID", _info.UnitID), new XAttribute("FireUnit", r.fire_unit ?? ""),
                new XAttribute("ZoneArea", r.zone_area ?? ""), new XAttribute("AddrPoint", r.addr_point ?? ""),
                new XAttribute("TextMes", r.textmes ?? ""), new XAttribute("Source", r.source ?? ""))));
            // The log is handed over first, and only then is the query for that kind marked
            // finished.
            FirePanel.UpdateLog(e.skind, rows.Count, log.ToString());
            FirePanel.FinishLogQuery(e.skind);
        }

        private void OpenSetup()
        {
            // Shown modally with the logged-on user and the shared alarm list. Its suspension
            // screen is joined through JoinSuspend.
            SetupWindow setup = new SetupWindow(_logon.UserID, _alarm) { Owner = this };
            JoinSuspend(setup.SuspendPane);
            setup.RegistryChanged += (s, e) => RegistryChanged(e);
            // The setup window's forced logout first cancels both panels' downloads and then calls
            // Logout, which still refuses while _downloading is set.
            setup.ForceLogout += (s, e) =>
            {
                SearchPanel.ForceLogoutDownloadCancel();
                RightPanel.ForceLOutDLCancel();
                Logout();
            };
            setup.ShowDialog();
        }

        /// <summary>a setup screen changed registry values: the monitors reload them, the panels take the formats, the monitors follow Monitor Enabled</summary>
        private void RegistryChanged(RecvArg e)
        {
            // The monitors receive the changed key, plus the list of changed names only when that
            // list is not empty.
            _peer.SendRegistry(e.MyMes, e.MyMesList.Count > 0 ? e.MyMesList : null);
            // The monitor count is taken before the re-read, so the new value can be compared with
            // it afterwards.
            int monitors = _settings.System.Monitor;
            // Every setting is read again, not only the changed ones, and later handlers see the
            // new values.
            _settings = ControllerSettings.Read();
            ApplyFormats();
            if (_settings.System.Monitor != monitors)
            {
                _peer.SetMonitorCount(_settings.System.Monitor);
            }
        }

        private void OpenFaceList()
        {
            // The face list's operation log is given the logon's parameter and the monitors' log
            // folder, joined by ":::" with the folder's trailing backslash removed.
            clsPersonRegistOpeLog.Init(_logon.OperationLogParam + ":::" + _peer.OpeLogFolderPath.TrimEnd('\\'));
            // what 036's requests read: its broker's check key and version, its face settings (the stored
            // FaceMatching values, else 036's own; the alarm sensitivity in hundredths) and the categories
            XmlConfig.ServerInfo broker = XmlConfig.GetBrokerNode();
            JsonUtil.SetCheckKey(broker.IpAddr);
            CommonUtil.FMUnitVersion = CommonUtil.GetServerVersion(broker.IpAddr, broker.Port);
            ClsRegAccess reg = new ClsRegAccess();
            // Each face setting is read from the FaceMatching key, in FaceSettings order, and the
            // values are joined by commas. The default is the face list's own current value; for
            // alarm sensitivity that value is scaled by 100 and rounded, so "0.75" becomes 75.
            CommonUtil.SetAsInt(string.Join(",", FaceSettings.Select(n => reg.getRegData(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_FACE, n,
                n == ClsRegAccess.STR_REG_FACE_ALARMSENSITIVITY ? (int)Math.Round(double.Parse(CommonUtil.GetAsString(n)) * 100) : CommonUtil.GetAsInt(n)))));
            CommonUtil.CategoryList = new SortedList<int, string> { { int.Parse(FaceMatchingConst.CATEGORY_MOST_IMPORTANT), "Most important" },
                { int.Parse(FaceMatchingConst.CATEGORY_IMPORTANT), "Important" }, { int.Parse(FaceMatchingConst.CATEGORY_ATTENTION), "Attention" } };
            UCListRegisterdFaceWindow faces = new UCListRegisterdFaceWindow { Owner = this };
            // 036's languages: the controller's 3 (custom) is its 100 (en-GB), as the other panels take 3
            faces.SetCulture(_settings.System.Language == 3 ? 100 : _settings.System.Language);
            faces.SetDayFormat(_settings.System.DayFormat, _settings.System.TimeFormat);
            // 036 takes the shared operation-log writer: the controller's entries go to their own file again after it
            faces.Closed += (s, e) => clsOperateLogWriter.Instance.OpeLogFileName = clsOperateLogWriter.OPRLOG_FILENAME_CONTROL;
            faces.Show();
        }

        private void Logout()
        {
            // Logging out is refused while a download runs, whether it comes from a button, a
            // forced logout or a monitor's end notice.
            if (_downloading)
            {
                Log("A download is running: log out after it ends.");
                return;
            }
            // Closing the window runs the Closed handler from JoinControlServer, which logs off
            // the server and disposes of the control connection.
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ClsRegAccess reg = new ClsRegAccess();
            string disp = ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_CONTROLL + ClsRegAccess.STR_REG_DISP;
            // RestoreBounds keeps the normal position and size even while the window is maximized.
            // The maximized state is stored separately, and ControllerSettings.Read restores both.
            reg.setRegData(disp, ClsRegAccess.STR_REG_LEFT, (int)RestoreBounds.Left);
            reg.setRegData(disp, ClsRegAccess.STR_REG_TOP, (int)RestoreBounds.Top);
            reg.setRegData(disp, ClsRegAccess.STR_REG_WIDTH, (int)RestoreBounds.Width);
            reg.setRegData(disp, ClsRegAccess.STR_REG_HEIGHT, (int)RestoreBounds.Height);
            reg.setRegData(disp, ClsRegAccess.STR_REG_MAXIMIZE, WindowState == WindowState.Maximized ? 1 : 0);
            // The fire panel is stopped before it is terminated, and the monitor link is finished
            // last.
            FirePanel.Stop();
            FirePanel.Terminate();
            _peer.Finish();
        }
        #endregion

        #region monitors
        /// <summary>
        /// Alarms that reached the alarm list (026 setAlarmState): the map and the right panel
        /// show them.
        /// </summary>
        public void AlarmReceived(long requestID)
        {
            // Passed through a local copy because the map takes the list by ref. Whatever the map
            // assigns there does not replace _alarm, which the right panel then receives.
            ClsAlarm alarm = _alarm;
            // The right panel's selected alarm ID is passed to the map together with the alarm
            // settings.
            Map.setReceivedAlarm(ref alarm, _settings.Alarm, RightPanel.selectedAlmID());
            RightPanel.setReceivedAlarm(requestID, _alarm, _settings.Alarm);
        }

        /// <summary>the monitors' notices and answers, on the UI thread</summary>
        private void MonitorMessage(EventObj e)
        {
            // Monitor window numbers count from 1, which is why the arrays and HomeMonitorId below
            // are indexed with window - 1.
            int window = e.MonitorWindowNumber;
            switch (e.FunctionNo)
            {
                case EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION:
                    if (e.PlayTimeNotice != null)
                    {
                        // chNo is 0-based and HomeMonitorId counts views from 1, so channel 0 of
                        // window 1 is HomeMonitorId(1, 0).
                        PlaybackPanel.setPlayTimeUpdate(LeftPanel.HomeMonitorId(e.PlayTimeNotice.chNo + 1, window - 1), e.PlayTimeNotice.PlayDateTime,
                            e.PlayTimeNotice.PlayMode, e.PlayTimeNotice.SyncMode, _monCamDvrStatus);
                    }
                    break;
                case EventObj.FNC_CAPTURE_RESPONSE:
                    LeftPanel.SetImage(e.MonitorImageSnapShot);
                    break;
                case EventObj.FNC_BEFORECREATE_CROPPING_INFO:
                    // The cropping tab is shown only when the monitor reports that cropping can be
                    // set and the licence includes cropping. Otherwise it is hidden.
                    if (e.IsDisplayableCroppingSetup && _peer.Licence.Crop)
                    {
                        LeftPanel.showSimpleOperationCroppingTab();
                    }
                    else
                    {
                        LeftPanel.hideSimpleOperationCroppingTab();
                    }
                    break;
                case EventObj.FNC_MONITOR_NO_INFORMATION:
                    Log("Monitor " + window + " started.");
                    break;
                case (int)monitor.ClsRemoteNotification.NotificationType.T_C_EndNotice:
                    // A monitor's end notice logs out the whole controller, subject to the
                    // running-download check in Logout.
                    Logout();
                    break;
                default:
                    ElemNameToCodeMap play;
                    // A mapped code, such as 33 for Play, first selects that window's monitor on
                    // the server and then sends the play code. The order makes the command apply
                    // to that monitor.
                    if (MonitorPlayCodes.TryGetValue(e.FunctionNo, out play))
                    {
                        // as 007's pads, for the monitor selected on that window (else its first)
                        _control.Server.MonitorSelect(ConstantManager.MoniSelectType.Number, _windowMonitor[window - 1] > 0 ? _windowMonitor[window - 1] : LeftPanel.HomeMonitorId(1, window - 1));
                        _control.Server.DVRPlayControl((short)play, 0);
                    }
                    if (e.ErrorNotice != null)
                    {
                        Log("Monitor " + window + " " + e.ErrorNotice.IPAddress + ": " + e.ErrorNotice.ErrorMes);
                    }
                    // The selected view becomes that window's monitor here, and the notice is
                    // passed on to all monitor windows.
                    if (e.MonSelectNotice != null)
                    {
                        // the view selected on a monitor window: selected here, and on the other windows cleared
                        _windowMonitor[window - 1] = LeftPanel.HomeMonitorId(e.MonSelectNotice.MonitorCh, window - 1);
                        SelectMonitor(_windowMonitor[window - 1].ToString());
                        _peer.SendAll(new EventObj { FunctionNo = EventObj.FNC_REC_SELECT_NOTIFICATION, MonSelectNotice = e.MonSelectNotice });
                    }
                    if (e.MonitorStateNotice != null)
                    {
                        PlayStatus status;
                        // Only state names that PlayStatus defines update the playback panel. Any
                        // other name is ignored.
                        if (Enum.TryParse(e.MonitorStateNotice.MonitorState, out status))
                        {
                            PlaybackPanel.setPlayStatus(LeftPanel.HomeMonitorId(e.MonitorStateNotice.chNo, window - 1), status);
                        }
                    }
                    break;
            }
        }

        /// <summary>the monitor window and view of a home monitor (004's tree), if it is one</summary>
        private void ToHomeMonitor(string logicalID, Action<int, int> send)
        {
            // A channel of 0 or less means the ID is not a home monitor, so the loop does not run
            // and nothing is sent.
            int channel = LeftPanel.HomeMonitorChannel(logicalID);
            for (int i = 0; channel > 0 && i < ClsMonitorPeer.MAX_MONITOR_WINDOW; i++)
            {
                // Searches the windows for the one whose home monitor at that channel is this ID.
                // A match on window index 1 with channel 3 sends window 2 and view 2, since window
                // is 1-based and view is 0-based.
                if (LeftPanel.HomeMonitorId(channel, i).ToString() == logicalID)
                {
                    send(i + 1, channel - 1);
                    return;
                }
            }
        }
        #endregion

        private void Log(string message)
        {
            // Null or empty messages are dropped, so handlers can pass a sender cast with "as
            // string" without checking it first.
            if (!string.IsNullOrEmpty(message))
            {
                MsgPanel.MessageDisplay(message);
            }
        }

        /// <summary>the controller's help file beside the program (HELP_FILE)</summary>
        private void ShowHelp()
        {
            string help = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HELP_FILE);
            if (File.Exists(help))
            {
                // Opens the help file through the Windows Forms help viewer without an owner
                // window. A missing file is only reported in the messages.
                System.Windows.Forms.Help.ShowHelp(null, help);
            }
            else
            {
                Log(help + " is missing.");
            }
        }

        /// <summary>a program beside the controller, or at the full path given</summary>
        private void Start(string exe, string args)
        {
            try
            {
                // Path.Combine returns exe unchanged when it is already an absolute path, so a
                // full external application path is kept. A bare name is resolved against the
                // program's folder.
                exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);
                // The program starts in its own folder as the working directory. Any failure, such
                // as a missing file, is caught and logged with the combined path.
                Process.Start(new ProcessStartInfo(exe, args) { WorkingDirectory = Path.GetDirectoryName(exe) });
            }
            catch (Exception ex)
            {
                Log(exe + ": " + ex.Message);
            }
        }

        private static BitmapImage ToImageSource(System.Drawing.Image img)
        {
            BitmapImage bmp = new BitmapImage();
            using (MemoryStream stream = new MemoryStream())
            {
                // The drawing image is saved as PNG to memory and rewound, so the bitmap decodes
                // it from the start.
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                bmp.BeginInit();
                // OnLoad decodes the whole image during EndInit. That is why the stream can be
                // disposed of as soon as the using block ends.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = stream;
                bmp.EndInit();
            }
            return bmp;
        }
    }
}
