/*
 * Sets up one monitor window process. The last command-line argument plus one gives the window
 * number, which picks the registry value that stores the log folder. Registry settings then set
 * the culture, the date and time formats, the playback values and the OSD font sizes. After
 * InitializeComponent it creates the dispatcher timers, the per-view state arrays, the
 * redundant-recording tables, a client channel and MAX_COUNT_VIEW UserView controls wired to this
 * window's handlers, then sends a start message whose failure ends the process. The two handlers
 * at the end take play-status reports from a view and update its marks, its play icon, the CGI
 * play state and the synchronized-playback lists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using System.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Data;
using CALRIVEX.Lib.EvApi;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using CALRIVEX.Lib.ipropsapi;

namespace CALRIVEX.monitor {
    public partial class FrmMonitor : Window {
        private Dictionary<string, int> SyncPlayManageIPAddr = new Dictionary<string, int>();
        private Dictionary<string, string> MaskTable = new Dictionary<string, string>();
        private Dictionary<string, int> LiveHDRManageIPA = new Dictionary<string, int>();
        private Dictionary<string, int> LiveHDRManageUID = new Dictionary<string, int>();
        /// <summary>
        /// Each resolution and stream-number array holds four int slots, which stay 0 until
        /// assigned.
        /// </summary>
        private int[] m_JpegResolution = new int[4];
        private int[] m_Mpeg4Resolution = new int[4];
        private int[] m_H264Resolution = new int[4];
        private int[] m_H264StreamNo = new int[4];
        /// <summary>
        /// Filled in the constructor from the registry values DIV1, DIV4, DIV9 and DIV16, at
        /// indexes 0 to 3 in that order.
        /// </summary>
        private int[] _intOsdFontSize = new int[4];

        /// <summary>
        /// View indexes for synchronized playback. View_MyUserViewPlayStatus moves a view from
        /// OnSyncPlayViewList to SyncPlayReadyViewList, and its Contains checks keep each index in
        /// a list at most once.
        /// </summary>
        List<int> OnSyncPlayViewList = new List<int>();
        List<int> SyncPlayReadyViewList = new List<int>();

        /// <summary>
        /// Starts at -1, which lies outside the 0-based view indexes used for UserViewCtrls.
        /// </summary>
        private int NowSelectViewNum = -1;

        /// <summary>
        /// Keyed by view number. A view with an entry here is not moved to the ready list when it
        /// reports status 1.
        /// </summary>
        Dictionary<int, string> nextDateDic = new Dictionary<int, string>();

        private double[] NE_DIV_Height_Array = new double[2];
        private double[] NE_DIV_Width_Array = new double[2];

        private List<int> AudioStateError = new List<int>() { -2319, -2320 };

        /// <summary>
        /// Both settings objects are loaded through LoadSettings in the constructor before any view
        /// is created.
        /// </summary>
        ImageWindow.ClsVisibilityEnhancementSettings VESettings = new ImageWindow.ClsVisibilityEnhancementSettings();
        ImageWindow.ClsIniSettings IniSettings = new ImageWindow.ClsIniSettings();

        /// <summary>
        /// Fixed lists of numeric codes. VEFatalErrorCode is a subset of this list, since both
        /// -2385 and -2392 also appear here.
        /// </summary>
        List<int> VEErrorCode = new List<int>() { -2385, -2386, -2387, -2388, -2389, -2390, -2391, -2392, -2393, -2394, -2395, -2396 };
        List<int> VEFatalErrorCode = new List<int>() { -2385, -2392 };
        List<int> VEFatalErrorCodeDetail = new List<int>() { 50, 52, 51 };

        List<int> CroppingErrorCode = new List<int>() { -2779, -2780, -2781, -2782, -2783, -2784, -2785, -2786, -2787 };
        Dictionary<string, ImageCorrectCropInfo> FisheyeCropInfo = new Dictionary<string, ImageCorrectCropInfo>();
        
        private int[] _osVersion = new int[3];
        public FrmMonitor() {
            // 最後の引数からMonitorWindowNumberを受け取る
            string[] args = Environment.GetCommandLineArgs();
            // args[0] is the executable path, so the window index is read from the last element.
            // For example, a final argument of "2" gives MonitorWindowNumber 3. This parse runs
            // before the try block below.
            int index = args.Length - 1;
            MonitorWindowNumber = int.Parse(args[index]) + 1;

            // モニタログ初期化
            OutputLog = new WriteLog.ClsOutputLog(MonitorWindowNumber);
            // The logger is built from the window number before anything else, so every later
            // step, including the catch block, can write to it.
            OutputLog.OutputLog("/////MonitorWindowNumber:" + MonitorWindowNumber.ToString(), CALRIVEX.Lib.WriteLog.LogLevel.Normal);

            // モニタログのフォルダパスをレジストリに書き込む。
            if (!string.IsNullOrEmpty(OutputLog.getToolLogDir())) {
                Lib.RegistryAccess.ClsRegAccess regMonitorLogDir = new Lib.RegistryAccess.ClsRegAccess();
                if (!string.IsNullOrEmpty(OutputLog.getToolLogDir())) {
                    // Windows 2, 3 and 4 each write their own value name. Window 1 and any other
                    // number share MonitorLogDir, so each monitor process records its own log
                    // folder.
                    switch (MonitorWindowNumber) {
                        case 2:
                            regMonitorLogDir.setRegistString("SOFTWARE\\Lorvolin\\ASM970\\System", "MonitorLogDir_2", OutputLog.getToolLogDir());
                            break;
                        case 3:
                            regMonitorLogDir.setRegistString("SOFTWARE\\Lorvolin\\ASM970\\System", "MonitorLogDir_3", OutputLog.getToolLogDir());
                            break;
                        case 4:
                            regMonitorLogDir.setRegistString("SOFTWARE\\Lorvolin\\ASM970\\System", "MonitorLogDir_4", OutputLog.getToolLogDir());
                            break;
                        default:
                            regMonitorLogDir.setRegistString("SOFTWARE\\Lorvolin\\ASM970\\System", "MonitorLogDir", OutputLog.getToolLogDir());
                            break;
                    }
                }
                regMonitorLogDir = null;
            }

            // Everything up to GetOSVersion runs inside this one try. Any exception is logged by
            // its message only and ends the process with exit code -1.
            try {
                //-----------------------------------------------
                // UnhandledExceptionイベントハンドラ作成
                //-----------------------------------------------
                this.Dispatcher.UnhandledException += Dispatcher_UnhandledException;

                //-----------------------------------------------
                // 設定値の取得
                //-----------------------------------------------
                Lib.RegistryAccess.ClsRegAccess clsRegAccess = new Lib.RegistryAccess.ClsRegAccess();

                int lang = clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Language",
                                                   0, 0, 3);

                // ChgCalutureName takes the registry Language value. Both thread cultures are then
                // set from m_CaltureName, which every view also copies in the loop below, so this
                // step must come before the views are built.
                ChgCalutureName(lang);
                Thread.CurrentThread.CurrentCulture =
                    CultureInfo.CreateSpecificCulture(m_CaltureName);
                Thread.CurrentThread.CurrentUICulture =
                    Thread.CurrentThread.CurrentCulture;

                m_DayFormat = clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Day Format",
                                                      0, 0, 4);
                m_TimeFormat = clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Time Format",
                                                       0, 0, 1);

                if (MonitorWindowNumber == 1) {
                    // Only window 1 reads SmoothFastPlayback. Other windows keep whatever
                    // mSmoothFastPlay already holds.
                    mSmoothFastPlay = clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor", "SmoothFastPlayback",
                                                              0, 1, 16);
                }

                mSmoothFastLive = clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor", "ASR500SmoothLive",
                                                          9, 0, 16);

                mDecBufferNum = clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor", "DecBufferNum",
                                                        0, 0, 20);

                // Later used as a count of seconds. A value of 0 or below means
                // RestartPlayLiveTimer is never created or started.
                int interval = clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor", "RestartPlayLiveTimerInterval",
                                                        0, -1, 31622400);

                // VIパラメータ取得
                VESettings.LoadSettings();
                // INIファイルパラメータ取得
                IniSettings.LoadSettings();

                // OSD表示文字サイズ取得
                string subkey = "SOFTWARE\\Lorvolin\\ASM970\\Monitor\\OsdFontSize";
                // All four font sizes are read here, yet each view still starts at size 20 in the
                // loop below.
                _intOsdFontSize[0] = clsRegAccess.getRegData(subkey, "DIV1",
                                         20, 10, 200);
                _intOsdFontSize[1] = clsRegAccess.getRegData(subkey, "DIV4",
                                         20, 10, 200);
                _intOsdFontSize[2] = clsRegAccess.getRegData(subkey, "DIV9",
                                         11, 10, 200);
                _intOsdFontSize[3] = clsRegAccess.getRegData(subkey, "DIV16",
                                         11, 10, 200);

                clsRegAccess = null;

                //-----------------------------------------------
                // ウィンドウ設定
                //-----------------------------------------------
                InitializeComponent();

                this.Topmost = false;

                Btn_SnapshotIsEnable = false;

                this.Title = Properties.Resources.msg0000;

                //-----------------------------------------------
                // タイマ設定
                //-----------------------------------------------
                // CGI制御用
                processTimer = new DispatcherTimer();
                // DispatcherTimer ticks run on this window's UI thread, so their handlers can
                // touch controls directly. This constructor starts only RetryTimer,
                // chkMonStatusTimer and RestartPlayLiveTimer.
                processTimer.Interval = TimeSpan.FromMilliseconds(1000);
                processTimer.Tick += new EventHandler(processTimer_Tick);

                // TCP/IPのReceiveのリトライ用
                RetryTimer = new DispatcherTimer();
                RetryTimer.Interval = TimeSpan.FromMilliseconds(Retry_TIMER_INTERVAL);
                RetryTimer.Tick += new EventHandler(RetryTimer_Tick);

                // CGI制御用(モニタ終了状態チェック)
                chkMonStatusTimer = new DispatcherTimer();
                // 10000 ms, ten times the one-second interval used by the other CGI and notice
                // timers.
                chkMonStatusTimer.Interval = TimeSpan.FromMilliseconds(10000);
                chkMonStatusTimer.Tick += new EventHandler(chkMonTimer_Tick);

                NoticeMonitorTimer = new DispatcherTimer();
                NoticeMonitorTimer.Tick += new EventHandler(NoticeMonitorTimer_Tick);
                NoticeMonitorTimer.Interval = TimeSpan.FromMilliseconds(1000);

                SyncPlayTimer = new DispatcherTimer();
                SyncPlayTimer.Tick += new EventHandler(SyncPlayTimer_Tick);
                SyncPlayTimer.Interval = TimeSpan.FromMilliseconds(1000);

                RecRddControlTimer = new DispatcherTimer();
                RecRddControlTimer.Tick += new EventHandler(RecRddControlTimer_Tick);
                RecRddControlTimer.Interval = TimeSpan.FromMilliseconds(1000);

                // For example, an interval of 3600 gives a restart tick once an hour.
                if (interval > 0) {
                    RestartPlayLiveTimer = new DispatcherTimer();
                    RestartPlayLiveTimer.Tick += new EventHandler(RestartPlayLiveTimer_Tick);
                    RestartPlayLiveTimer.Interval = TimeSpan.FromSeconds(interval);
                }

                //-----------------------------------------------
                // 内部変数初期化
                //-----------------------------------------------
                UsrViewVisible = new int[MAX_COUNT_VIEW];
                // One int per view index, from 0 to MAX_COUNT_VIEW-1, all starting at 0.
                UsrViewConnecting = new int[MAX_COUNT_VIEW];
                UsrViewSync = new int[MAX_COUNT_VIEW];
                UsrViewPlayState = new int[MAX_COUNT_VIEW];
                UserViewPlayStep = new int[MAX_COUNT_VIEW];
                UsrViewTourStatus = new int[MAX_COUNT_VIEW];

                _mpeg4PortNumber = new int[MAX_COUNT_VIEW];

                initializeMpeg4H264Port();

                OutputLog.OutputLog("[CALL]FrmMonitor", CALRIVEX.Lib.WriteLog.LogLevel.Detail);

                _HlsChkIPAPortList = new Dictionary<int, string>();
                _HlsChkRecStatusList = new Dictionary<string, int>();
                _MainRecorderList = new Dictionary<string, int>();
                // History rows hold main and backup address, port and credential columns as
                // strings, next to typed unit, recording type and start and end times.
                _RecRddHistoryTable = new DataTable();
                _RecRddHistoryTable.Columns.Add("UnitID", typeof(short));
                _RecRddHistoryTable.Columns.Add("RecType", typeof(short));
                _RecRddHistoryTable.Columns.Add("RecIDLID", typeof(string));
                _RecRddHistoryTable.Columns.Add("LinkedLID", typeof(string));
                _RecRddHistoryTable.Columns.Add("StartTime", typeof(DateTime));
                _RecRddHistoryTable.Columns.Add("EndTime", typeof(DateTime));
                _RecRddHistoryTable.Columns.Add("MainIPA", typeof(string));
                _RecRddHistoryTable.Columns.Add("MainPort", typeof(string));
                _RecRddHistoryTable.Columns.Add("MainUsername", typeof(string));
                _RecRddHistoryTable.Columns.Add("MainPassword", typeof(string));
                _RecRddHistoryTable.Columns.Add("BackupIPA", typeof(string));
                _RecRddHistoryTable.Columns.Add("BackupPort", typeof(string));
                _RecRddHistoryTable.Columns.Add("BackupUsername", typeof(string));
                _RecRddHistoryTable.Columns.Add("BackupPassword", typeof(string));

                // Status rows pair a logical ID and a short redundant status with the main and
                // backup address and port.
                _RecRddStatusTable = new DataTable();
                _RecRddStatusTable.Columns.Add("UnitID", typeof(short));
                _RecRddStatusTable.Columns.Add("LogicalID", typeof(string));
                _RecRddStatusTable.Columns.Add("RedundantStatus", typeof(short));
                _RecRddStatusTable.Columns.Add("MainIPA", typeof(string));
                _RecRddStatusTable.Columns.Add("MainPort", typeof(string));
                _RecRddStatusTable.Columns.Add("BackupID", typeof(string));
                _RecRddStatusTable.Columns.Add("BackupIPA", typeof(string));
                _RecRddStatusTable.Columns.Add("BackupPort", typeof(string));


                _RecRddPlaybackList = new List<ClsPlaybackList>();

                // One ClsPlaybackList per view, each spanning DateTime.MinValue to
                // DateTime.MaxValue, so a list index matches a view index.
                for (int index2 = 0; index2 < MAX_COUNT_VIEW; index2++) {
                    ClsPlaybackList _List = new ClsPlaybackList();
                    _List.fromDateTime = new DateTime();
                    _List.toDateTime = new DateTime();
                    _List.fromDateTime = DateTime.MinValue;
                    _List.toDateTime = DateTime.MaxValue;
                    _RecRddPlaybackList.Add(_List);
                }

                // The start message sent below goes through this same client, so its channel is
                // made first.
                mc = new RemoteTransObject.ClsClient();
                mc.MonitorWindowNumber = MonitorWindowNumber;
                mc.make_client_channel();

                string[] args2 = Environment.GetCommandLineArgs();
                // Runs only when at least one argument follows the executable path. With exactly
                // one such argument, args2[1] is also the value parsed into the window number
                // above.
                if (args2.Length > 1) {
                    ms_Setup(args2[1]);
                }
                args2 = null;

                UserViewCtrls = new List<ImageWindow.UserView>();

                // Each view gets the name UserView1, UserView2 and so on, a viewNum equal to its
                // loop index, and every event handler of this window.
                for (int i = 0; i < MAX_COUNT_VIEW; i++) {
                    ImageWindow.UserView View = new ImageWindow.UserView(MonitorWindowNumber);
                    View.Name = "UserView" + (i + 1).ToString();

                    // The handlers read viewNum and index UserViewCtrls[viewNum] with it, so it
                    // must match the view's position in UserViewCtrls.
                    View.viewNum = i;
                    View.MyOnError += new ImageWindow.MyRecvHandler(FrmMonitor_MyOnError);
                    View.MyUserViewClicked += new EventHandler<OnMouseArgs>(FrmMonitor_MyUserViewClicked);
                    View.MyUserViewRButtonClicked += new EventHandler<OnMouseArgs>(FrmMonitor_MyUserViewRButtonClicked);
                    View.MyUserDblClicked += new EventHandler<OnMouseArgs>(FrmMonitor_MyUserViewDblClicked);
                    View.OnInforBarClick += new EventHandler<RoutedEventArgs>(FrmMonitor_OnInforBarClick);
                    View.OnStopLive += new EventHandler(FrmMonitor_OnStopLive);
                    View.MyUserViewPlayStatus += new EventHandler<OnStatusArgs>(View_MyUserViewPlayStatus);
                    View.MyUserRecordStates += new EventHandler<OnRecordStatusArg>(View_MyUserRecordStates);
                    View.MyPopupMenu += new ImageWindow.MyPopupMenuHandler(View_MyPopupMenuEvent);
                    View.MyUserViewMouseWheel += new EventHandler<OnMouseWArgs>(FrmMonitor_MyUserViewMouseWheel);
                    View.MyPlayStatusConfirm += new ImageWindow.MyPlayStatusConfirmHandler(View_MyPlayStatusConfirm);
                    View.MyDragZoom += new EventHandler<Lib.RemoteTransObject.ClsDragZoom>(View_MyDragZoom);
                    View.FaceTrackingEndEvent += new EventHandler(View_FaceTrackingEndEvent);
                    View.FaceThumbOperateEventHandler += new ImageWindow.UCSetFaceImageCallDelegate(View_FaceThumbOperateEventHandler);
                    View.MyUserViewImageRefresh += new EventHandler<NONEArgs>(FrmMonitor_MyUserViewImageRefresh);
                    View.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    View.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                    View.SettingDisp = false;
                    View.DispCH = DEFAULT_DISP_CH;
                    View.ConnectFlg = false;
                    View.BeforeConnectFlg = false;
                    View.m_CaltureName = m_CaltureName;
                    View.m_DayFormat = m_DayFormat;
                    View.m_TimeFormat = m_TimeFormat;
                    View.osdFontSize = 20;     //起動時の初期表示はOSD表示サイズ20（デフォルト)
                    // Every view starts at the grid's current actual size, with its formats and
                    // culture copied from the values read above.
                    View.Width = MonitorGrid.ActualWidth;
                    View.Height = MonitorGrid.ActualHeight;

                    View.evPlayLive += new EventHandler<EventArgs>(ASR500_PlayLive);
                    View.evPlayControl += new EventHandler<ImageWindow.PlayControlArgs>(ASR500_PlayControl);
                    View.evMonitorInfoUpdate += new EventHandler<EventArgs>(ASR500_MonitorInfoUpdate);
                    View.evGetPicturePosition += new EventHandler<EventArgs>(ASR500_GetPicturePosition);
                    View.evSaveImage += new EventHandler<ImageWindow.EventArgsString>(ASR500_SaveImage);
                    View.evClearImage += new EventHandler<EventArgs>(ASR500_ClearImage);
                    View.evCheckMonitorInfoRegisterd += new EventHandler<EventArgs>(ASR500_CheckMonitorInfoRegisterd);
                    View.evMute += new EventHandler<EventArgs>(ASR500_Mute);
                    View.MyOccuredChangeResolution += new EventHandler<EventArgs>(FrmMonitor_MyOccuredChangeResolution);

                    // Each view is added to the list and to the grid in the same order, so
                    // UserViewCtrls[i] and the i-th grid child are the same control.
                    UserViewCtrls.Add(View);
                    MonitorGrid.Children.Add(View);
                }
                ASR500MultiLiveCtrls = new Dictionary<string, Lib.EvApi.UserEvAPI>();
                // setPSAPIInstance is called only after every view has been added to the grid.
                foreach (ImageWindow.UserView viewPanel in MonitorGrid.Children) {
                    viewPanel.setPSAPIInstance();
                }
                readRegistFirst();

                opeStartServer();

                Lib.RemoteTransObject.EventObj eo = new Lib.RemoteTransObject.EventObj();
                eo.EventNo = 0;
                eo.FunctionNo = 0;
                eo.IniFileDirPath = GetIniFileDirPath();
                eo.MonitorWindowNumber = MonitorWindowNumber;
                // EventNo 0 and FunctionNo 0 carry the ini directory and this window number. A
                // false return logs Monitor_Start_Error and exits with -1 before any timer starts.
                bool isSended = mc.sendmessage(eo);
                if (isSended == false) {
                    OutputLog.OutputLog("Monitor_Start_Error", Lib.WriteLog.LogLevel.Normal);
                    System.Environment.Exit(-1);
                }
                eo = null;

                // TCP/IPのReceiveのリトライタイマ起動
                RetryTimer.Start();
                chkMonStatusTimer.Start();
                // Null here exactly when the registry interval was 0 or below.
                if (RestartPlayLiveTimer != null) {
                    RestartPlayLiveTimer.Start();
                }

                PlaybackController ccc = new PlaybackController();
                ccc = null;
            } catch (Exception er) {
                OutputLog.OutputLog(er.Message, CALRIVEX.Lib.WriteLog.LogLevel.Normal);
                System.Environment.Exit(-1);
            }

            // Reached only when setup did not end the process.
            GetOSVersion();
        }

        #region "Playstatus confirm"
        void View_MyUserViewPlayStatus(object sender, OnStatusArgs data) {
            OutputLog.OutputLog("[EVENT]View_MyUserViewPlayStatus", CALRIVEX.Lib.WriteLog.LogLevel.Normal);

            // A sender that is not a UserView is ignored.
            ImageWindow.UserView v = sender as ImageWindow.UserView;
            if (v != null) {
                int viewNum = v.viewNum;

                OutputLog.OutputLog(string.Format("playStatus in MonitorWindow vieNum[{0}] data.Status[{1}]", viewNum, data.status), CALRIVEX.Lib.WriteLog.LogLevel.Normal);

                // Status -1 is ignored entirely. Any other status hides a visible error mark and
                // marks the view connected.
                if (data.status != -1) {
                    if (v.ErrorMarkVisible == Visibility.Visible)
                        v.ErrorMarkVisible = Visibility.Hidden;
                    v.ConnectFlg = true;
                    // Status 1 sets play icon state (3, 0) and records CGIPLAYStatus[3] for this
                    // view in CgiDecoeder.
                    if (data.status == 1) {
                        v.setPlayIconState(3, 0);
                        CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[3]);
                        // Only a view showing the sync mark and without a nextDateDic entry moves
                        // from the on-sync list to the ready list. The ready-list Contains check
                        // makes repeated status-1 reports harmless.
                        if (v.getSyncMarkVisible == Visibility.Visible && !nextDateDic.ContainsKey(v.viewNum)) {
                            if (OnSyncPlayViewList.Contains(v.viewNum)) {
                                OnSyncPlayViewList.Remove(v.viewNum);
                                OutputLog.OutputLog("Remove viewNum[" + v.viewNum + "] to OnSyncPlayList", CALRIVEX.Lib.WriteLog.LogLevel.Normal);
                            }
                            if (!SyncPlayReadyViewList.Contains(v.viewNum)) {
                                SyncPlayReadyViewList.Add(v.viewNum);
                                OutputLog.OutputLog("Add viewNum[" + v.viewNum + "] from SyncPlayReadyList", CALRIVEX.Lib.WriteLog.LogLevel.Normal);
                            }
                        }
                        // viewNum is a local copy, so the queued action targets this view.
                        // BeginInvoke runs it after this handler returns: it calls VEStart for the
                        // view and reapplies the crop style the view already reports.
                        Action ClearErrSts_Act = () => {
                            VEStart(viewNum, true);
                            UserViewCtrls[viewNum].SetFCropStyle(UserViewCtrls[viewNum].GetFCropStyle());
                        };
                        this.Dispatcher.BeginInvoke(ClearErrSts_Act);
                    }
                    // Status 3 shows the connecting mark. Every other status except -1 hides it,
                    // so status 1, for example, ends with the mark hidden.
                    if (data.status == 3) {
                        v.ConnectingMarkShow();
                    } else {
                        v.ConnectingMarkHide();
                    }
                }
            }
        }

        /// <summary>
        /// For state 1 this does the same icon and CGI play-state update as status 1 in
        /// View_MyUserViewPlayStatus, without the error mark, the sync lists or the queued VEStart.
        /// Other states and non-UserView senders do nothing.
        /// </summary>
        void View_MyPlayStatusConfirm(object sender, int state) {
            ImageWindow.UserView v = sender as ImageWindow.UserView;
            if (v != null) {
                if (state == 1) {
                    v.setPlayIconState(3, 0);//プレイアイコン：再生
                    CgiDecoeder.setPlayState(v.viewNum, CgiDecoeder.CGIPLAYStatus[3]);
                }
            }
        }
        #endregion
    }
}
