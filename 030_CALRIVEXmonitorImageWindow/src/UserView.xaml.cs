/*
 * Shows one monitor window's video through three hosted Windows Forms viewers stacked in the same
 * grid cell, with the second and third hidden and given the first one's margin. The constructor
 * builds the layout, a background worker and a set of stopped DispatcherTimers. setPSAPIInstance
 * must be called afterwards to create the viewer controls, apply their settings and subscribe to
 * each viewer's mouse, error, play-status and record-status events. If that call throws, a 500 ms
 * timer runs it again on the UI thread. A polling tick counts elapsed time against the system
 * double-click time and, when no double click was seen, raises either a plain click or a drag-zoom
 * request.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms.Integration;
    using System.Windows.Interop;
    using CALRIVEX.Lib.Common;
    using CALRIVEX.Lib.EvApi;
    using Lib_FaceTracking;
    using CALRIVEX.Lib.ipropsapi;
    using CALRIVEX.Lib.RegistryAccess;
    using CALRIVEX.Lib.RemoteTransObject;
    using CALRIVEX.Lib.ResolveHost;
    using CALRIVEX.monitor.InformationBar;
    using CALRIVEX.monitor.WriteLog;
    using VIApi = CALRIVEX.Lib.VIApi;
    using CALRIVEX.Lib.WriteLog;
    using System.Windows.Threading;

    /// <summary>
    /// ユーザーインターフェース
    /// </summary>
    public partial class UserView : UserControl, IDisposable
    {
        #region member -------------------------------------------------

        private bool _SettingDisp = false;

        /// <summary>
        /// Block、Noiseの表示
        /// </summary>
        private bool _SettingBlackDisp = false;

        /// <summary>
        /// Public Propertyのバックアップ
        /// </summary>
        private int _CH;

        /// <summary>
        /// Public Propertyのバックアップ
        /// </summary>
        private bool _Connect;

        /// <summary>
        /// 録画開始時刻保管　ＹＹＹＹＭＭＤＤＨＨＭＭＳＳ
        /// </summary>
        private string m_RecoderTime;

        /// <summary>
        /// Created before any other step in the constructor, so the constructor's catch block has a
        /// writer to log through.
        /// </summary>
        private ClsOutputLog lOutLog;

        /// <summary>
        /// Worker whose DoWork and RunWorkerCompleted handlers are attached in the constructor;
        /// bgwIsBusy reports its state.
        /// </summary>
        private BackgroundWorker bgw;

        /// <summary>
        /// True from the moment the worker is started until its run has completed, following
        /// BackgroundWorker.IsBusy.
        /// </summary>
        public bool bgwIsBusy
        {
            get { return this.bgw.IsBusy; }
        }

        /// <summary>
        /// Viewer placed in windowsFormsHost2 by setPSAPIInstance; it stays null until that method
        /// has got past its creation.
        /// </summary>
        private UserEvAPI userEvAPI;

        /// <summary>
        /// Viewer placed in windowsFormsHost3 by setPSAPIInstance; the debug values read from the
        /// registry are applied to it there.
        /// </summary>
        private VIApi.UserVIAPI userViAPI;

        /// <summary>
        /// Backing field for ViewPSAPISet; the constructor gives it a fresh instance.
        /// </summary>
        private ClsPSAPISetting l_ViewPSAPISet;

        /// <summary>
        /// 再生タイマ
        /// </summary>
        private System.Windows.Threading.DispatcherTimer playtimer;

        /// <summary>
        /// Timer interval
        /// </summary>
        private const int TIMER_INTERVAL = 1000;

        /// <summary>
        /// 追加機能要件No14
        /// 再生要求を送ってから一定時間おいてPSAPIPLAYSTATUSを返すためのタイマ
        /// </summary>
        private DispatcherTimer playConfirmTimer;

        private int TimeZonePSAPI;

        /// <summary>
        /// ErrorList
        /// </summary>
        private List<int> ErrorList = new List<int>() { -2239, -2201, -2306, -2310, -2281, -2283, -1003, -2238, -2289, -2240, -2307, -2255, -2735, -3644, -2715, -2309, -2733, -2355, -2603 };

        /// <summary>
        /// ErrorList
        /// </summary>
        private List<int> AudioStateErrorList = new List<int>() { -2315, -2316, -2317, -2318 };

        ///	3288
        /// <summary>
        /// オンスクリーンディスプレイの表示、非表示タイマ
        /// </summary>
        private DispatcherTimer TextInfoOSDTimer;

        ///	3288
        /// <summary>
        /// オンスクリーン番号の表示、非表示タイマ
        /// </summary>
        private DispatcherTimer ScreenIDOSDTimer;

        ///	3288
        /// <summary>
        /// カメラタイトルOSDの表示、非表示タイマ
        /// </summary>
        private DispatcherTimer CameraTitleOSDTimer;

        ///	3288
        /// <summary>
        /// マスキングターゲットをマスキング図形で隠すタイマ
        /// </summary>
        private DispatcherTimer MaskHiddenTimer;

        ///	3288
        /// <summary>
        /// CheckInifile時のリトライ回数
        /// </summary>
        private int nTextInfoRetryCount;

        ///	3288
        /// <summary>
        /// CheckInifile時のリトライ回数
        /// </summary>
        private int nScreenIDRetryCount;

        ///	3288
        /// <summary>
        /// CheckInifile時のリトライ回数
        /// </summary>
        private int nCameraTitleRetryCount;

        /// マスキング図形の位置リセットのカウントを格納
        private int nMaskHiddenRetryCount;

        /// <summary>
        /// One-shot retry for setPSAPIInstance: the catch block there starts it, and its tick stops
        /// it before retrying, so each failure schedules exactly one further attempt 500 ms later.
        /// </summary>
        private DispatcherTimer RetrySetPSAITimer;

        /// <summary>
        /// Button recorded for the pending click; the double-click tick acts only when this is 1
        /// and resets it to 0 after a single click.
        /// </summary>
        private short PushedMouseButton;

        /// <summary>
        /// When true, a single click ends a drag-zoom box and raises MyDragZoom instead of
        /// MyUserViewClicked; the tick clears it only when BoxOperation returns 0.
        /// </summary>
        private bool Box1IsVisible;

        private List<MaskingData> MaskData;

        /// <summary>
        /// Visibility flag per mask key; MaskShow is true as soon as any value is true, and false
        /// for an empty dictionary.
        /// </summary>
        private Dictionary<int, bool> MaskVisible;

        private Position mAspectRate;

        public List<string> IproForDragzoom;

        /// <summary>
        /// Cleared by the double-click tick once a single click has been handled.
        /// </summary>
        private bool blnMouseBottunDown;

        /// <summary>
        /// When set during the wait, the tick treats the click as part of a double click, raises
        /// nothing and then clears it.
        /// </summary>
        private bool isDoubleClick;

        /// <summary>
        /// Milliseconds counted by doubleClickTimer ticks since the wait began; compared with
        /// doubleClickInterval and reset to 0 when the wait ends.
        /// </summary>
        private int doubleClickTime;

        /// <summary>
        /// Mouse arguments kept from the first click; the tick passes them to MyUserViewClicked or
        /// opeGetPositoion and then sets this to null.
        /// </summary>
        private OnMouseArgs eTemp;

        private Position MouseDownPoint = new Position();

        /// <summary>
        /// Polling timer for the click wait; the constructor sets it to 100 ms and attaches
        /// doubleClickTimer_Tick.
        /// </summary>
        private DispatcherTimer doubleClickTimer = new DispatcherTimer();

        /// <summary>
        /// Set back to true by the tick whenever a wait finishes, with or without a double click.
        /// </summary>
        private bool isFirstClick = true;

        /// <summary>
        /// System double-click time from Windows Forms, read once when the instance is created, so
        /// later changes to the system setting are not seen.
        /// </summary>
        private int doubleClickInterval = System.Windows.Forms.SystemInformation.DoubleClickTime;

        public const int DeviceType_ASR500 = 500;

        public const int DeviceType_VISVR = 600;

        private string _strHostName;

        private const int TIMER_RESOLVEHOST_VAL = 5000;

        /// <summary>
        /// Replaced by updateASR500CamID with a copy of the caller's table, so later edits to that
        /// table do not show up here.
        /// </summary>
        public DataTable nowASR500CamID;

        private int monitorWindowNumber;

        private int _faceSelectFrameNumber;

        private int _faceTrackInterval;

        private int _faceTrackDuration;

        private int _faceImageThreshold;

        private CMultiCameraTrackingAsm _multiCameraTracking;

        private Collection<DetectResultAsm> _colDetectResult;

        private Collection<int> _colShapeNumber;

        private Collection<DetectResultAsm> _colTrackResult;

        private System.Windows.Forms.Timer _timerFaceTrack;

        private Stopwatch _stopWatch;

        private FaceDetectWindow _faceDetectWindow;

        private bool _isFace;

        private bool _isFaceReg;

        private int _faceSearchMode;

        private ThumbnailListWindow m_frmTlw;

        private System.Drawing.Point m_posFaceSelect;

        private bool _isFisheye;

        private const int MIN_SELECT_FRAME_NUMBER = 1;

        private const int MAX_SELECT_FRAME_NUMBER = 15;

        private const int DEFAULT_SELECT_FRAME_NUMBER = 8;

        private const int MIN_FACE_TRACK_INTERVAL = 200;

        private const int MAX_FACE_TRACK_INTERVAL = 1000;

        private const int DEFAULT_FACE_TRACK_INTERVAL = 200;

        private const int MIN_FACE_TRACK_DURATION = 1000;

        private const int DEFAULT_FACE_TRACK_DURATION = 5000;

        private const int MIN_FACE_IMAGE_THRESHOLD = 0;

        private const int DEFAULT_FACE_IMAGE_THRESHOLD = 0;

        private const int MIN_TIMER_INTERVAL = 10;

        private const int MCT_MAX_DETECT_NUM = 256;

        private const int FACE_DETECT_BORDER = 8388608;

        private bool _isVisibilityEnhancementLicense;

        private bool _isVisibilityEnhancementAuthority;

        private bool _InhibitGetBitmapImage;

        private bool _OccuredChangeResolution;

        private bool m_blnStartFace;

        private int _DeviceType;

        private int _SelectState;

        public UserEvAPI.MonitorInfo ASR500MonitorInfo;

        public bool ASR500MulitLiveMonitorInfoRegisterd;

        public VIApi.UserVIAPI.MonitorInfo VISVRMonitorInfo;

        private bool _QuadPTZSelectAreaVisible;

        private const int SelectAreaColor = 31999;

        private DispatcherTimer SelectAreaFrameDispUpdateTimer;

        private int SelectAreaFrameDispUpdateRetryCount;

        private const int RETRYTIMER_INTERVAL = 1000;

        private const string ModelStr_Fisheye4Stream = "Fisheye:4 Stream";

        private const string ModelStr_4KCropping = "4K:Cropping";

        private InstallationMethodType _InstallationMethod;

        private int _FisheyeImageMode = 12;

        private int _JpegImageType = 1;

        private int _QuadPTZSelectArea = -1;

        /// <summary>
        /// Refers to this control itself; assigned at the start of InitializeComponent.
        /// </summary>
        internal UserView UsrView;

        /// <summary>
        /// Outermost element, set as Content; its child is the two-row layout grid.
        /// </summary>
        internal Border viewBorder;

        /// <summary>
        /// Spans both rows and is added after Dummy_Button, so it draws above the other children;
        /// the constructor hides it right after the layout is built.
        /// </summary>
        internal Border AlarmBorder;

        /// <summary>
        /// Zero-sized, fully transparent button spanning both rows; its Click is routed to
        /// Button_Click.
        /// </summary>
        internal Button Dummy_Button;

        /// <summary>
        /// Sits in row 0, whose height is Auto, and holds UsrViewTitle, so the bar takes only the
        /// title's height.
        /// </summary>
        internal Grid InformationBar;

        internal UserViewTitle UsrViewTitle;

        /// <summary>
        /// Sits in row 1 with star height and takes the rest of the space; the three hosts share
        /// one cell, so a later child draws over an earlier one when both are visible.
        /// </summary>
        internal Grid ImageWindow;

        /// <summary>
        /// Holds the UserPsapi viewer, whose events are subscribed through casts of Child in
        /// setPSAPIInstance.
        /// </summary>
        internal WindowsFormsHost windowsFormsHost1;

        /// <summary>
        /// Holds userEvAPI; starts hidden with host 1's margin.
        /// </summary>
        internal WindowsFormsHost windowsFormsHost2;

        /// <summary>
        /// Holds userViAPI; starts hidden with host 1's margin.
        /// </summary>
        internal WindowsFormsHost windowsFormsHost3;

        #endregion member ----------------------------------------------

        #region public property ----------------------------------------

        /// <summary>
        /// Title
        /// </summary>
        public string strTitle
        { get; set; }

        /// <summary>
        /// Screen ID
        /// </summary>
        public string strScreenID
        { get; set; }

        /// <summary>
        /// カメラタイトル
        /// </summary>
        public string strCamTitle
        { get; set; }

        /// <summary>
        /// OSDフォントサイズ
        /// </summary>
        public int osdFontSize
        { get; set; }

        /// <summary>
        /// Plain pass-through to l_ViewPSAPISet with no check, so null can be assigned.
        /// </summary>
        public ClsPSAPISetting ViewPSAPISet
        {
            get { return l_ViewPSAPISet; }
            set { l_ViewPSAPISet = value; }
        }

        /// <summary>
        /// G9SA 契約時の年月日形式
        /// </summary>
        public int m_DayFormat
        { get; set; }

        /// <summary>
        /// G9SA 契約時の時刻形式
        /// </summary>
        public int m_TimeFormat
        { get; set; }

        /// <summary>
        /// 動画像ファイルの解凍名
        /// </summary>
        public string m_CaltureName
        { get; set; }

        /// <summary>
        /// Read by setPSAPIInstance: view 0 gets audio receive enable and mute ON and every other
        /// view gets both OFF, so it must be set before that call.
        /// </summary>
        public int viewNum
        { get; set; }

        /// <summary>
        /// 連続再生時に再生時刻を持ち回る変数
        /// </summary>
        public string SpecialPlayTime
        { get; set; }

        /// <summary>
        /// SyncConnect状態
        /// </summary>
        public bool SyncConnect
        { get; set; }

        /// <summary>
        /// 設定 true セット中 false 反映済(FALSE = 設定) 何かいじる前にtrueにする
        /// </summary>
        public bool NowSetting
        { get; set; }

        /// <summary>
        /// マルチキャストAuto実行
        /// </summary>
        public clsMultiCastAutoStart m_MultiCastAutoStart
        { get; set; }

        public string Model
        { get; set; }

        /// <summary>
        /// 音声受信情報（WvNeServerApi_Placeのパラメータ）
        /// </summary>
        public Dictionary<string, string> AudioRecep
        { get; set; }

        /// <summary>
        /// 音声送信情報（WvNeServerApi_Placeのパラメータ）
        /// </summary>
        public Dictionary<string, string> AudioTrans
        { get; set; }

        /// <summary>
        /// 表示内のマスキング設定情報
        /// </summary>
        public List<ClsPrivacyMask> PrivacyMaskInView
        { get; set; }

        /// <summary>
        /// With 640 as width, StdResYNormal gives 640:480 = 4:3 and StdResYWide gives 640:360 =
        /// 16:9.
        /// </summary>
        private static int StdResX
        {
            get { return 640; }
        }

        public static int StdResYNormal
        {
            get { return 480; }
        }

        public static int StdResYWide
        {
            get { return 360; }
        }

        /// <summary>
        /// ネットワークモード
        /// </summary>
        public int INetMode
        { get; set; }

        /// <summary>
        /// マスキング反映
        /// </summary>
        public bool MaskShow
        {
            get
            {
                bool retflag = false;
                // Returns on the first true value without scanning further; if there are no values
                // or all are false, the loop ends and false is returned.
                foreach (var value in MaskVisible.Values)
                {
                    retflag |= value;
                    if (retflag)
                    {
                        return retflag;
                    }
                }
                return retflag;
            }
        }

        /// <summary>
        /// NVRディスプレイ映出中フラグ
        /// true：映出中、false：映出中ではない
        /// </summary>
        public int HlsState
        { get; set; }

        /// <summary>
        ///	録画時：VISVRカメラのみ対象　現在表示装置の状態
        /// </summary>
        public bool blackPicture
        { get; set; }

        /// <summary>
        ///	録画時：VISVRカメラのみ対象　現在表示しているカメラiＤ
        /// </summary>
        public int curVISVRCamID
        { get; set; }

        ///	3288 add start
        /// <summary>
        /// 顔サーチで使用する顔検出枠自動作成スレッドアボート用イベント。
        /// </summary>
        public event EventHandler FaceTrackingEndEvent;

        /// <summary>
        /// デリゲート：顔サムネイル押下通知
        /// </summary>
        public event UCSetFaceImageCallDelegate FaceThumbOperateEventHandler;

        ///	3288 add end

        /// <summary>
        /// 顔検出機能用のプロパティ
        /// </summary>
        public bool IsFaceWorking
        {
            // True exactly while _faceDetectWindow is not null; no other state is checked.
            get
            {
                Boolean isFaceWorking = false;
                if (this._faceDetectWindow != null)
                {
                    isFaceWorking = true;
                }
                return isFaceWorking;
            }
        }

        /// <summary>
        /// 顔検出機能用のフラグ
        /// </summary>
        public bool IsFaceKnowWho { get; set; }
        #endregion public property -------------------------------------

        /// <summary>
        /// Monitor Manager UserView Play Status 制御用パブリックイベント
        /// </summary>
        public event EventHandler<OnStatusArgs> MyUserViewPlayStatus;

        /// <summary>
        /// Monitor Manager UserView On Error 制御用パブリックイベント
        /// </summary>
        public event MyRecvHandler MyOnError;

        /// <summary>
        /// Monitor Manager UserView マウスイベント制御用パブリックイベント(Pixel)
        /// </summary>
        public event EventHandler<OnMouseArgs> MyUserViewClicked;

        /// <summary>
        /// Monitor Manager UserView マウスイベント制御用パブリックイベント(Pixel)
        /// </summary>
        public event EventHandler<OnMouseArgs> MyUserViewRButtonClicked;

        /// <summary>
        /// Monitor Manager UserView情報バー制御用パブリックイベント
        /// </summary>
        public event EventHandler<RoutedEventArgs> OnInforBarClick;

        /// <summary>
        /// Monitor Manager UserView ライブ停止制御用パブリックイベント
        /// </summary>
        public event EventHandler OnStopLive;

        /// <summary>
        /// Monitor Manager UserView RECORD STATES 制御用パブリックイベント
        /// </summary>
        public event EventHandler<OnRecordStatusArg> MyUserRecordStates;

        /// <summary>
        /// Monitor Manager UserView PlayStatusConfirm 制御用パブリックイベント
        /// </summary>
        public event MyPlayStatusConfirmHandler MyPlayStatusConfirm;

        public event EventHandler<OnMouseArgs> MyUserDblClicked;

        /// <summary>
        /// Monitor Manager UserView マウスホールスクロールイベント 制御用パブリックイベント
        /// </summary>
        public event EventHandler<OnMouseWArgs> MyUserViewMouseWheel;

        /// <summary>
        /// Monitor Manager UserView DragZoom ズーム操作 制御用パブリックイベント
        /// </summary>
        public event EventHandler<ClsDragZoom> MyDragZoom;
        public event MyPopupMenuHandler MyPopupMenu;


        public event EventHandler<NONEArgs> MyUserViewImageRefresh;

        public event EventHandler<EventArgs> MyOccuredChangeResolution;
        #region constructor -------------------------------------------

        /// <summary>
        /// PSAPI設定・操作 インスタンス設定
        /// </summary>
        /// <param name="monWinNum">monitorWindowNumber</param>
        public UserView(int monWinNum = 0)
        {
            // Exceptions are logged and not rethrown, so the caller gets an instance even when a
            // later step failed.
            try
            {
                this.monitorWindowNumber = monWinNum;
                this.lOutLog = new ClsOutputLog(monitorWindowNumber);

                // Must run before AlarmBorder is used, because AlarmBorder and the other layout
                // fields are created inside it.
                this.InitializeComponent();

                // Hidden rather than Collapsed, so the border keeps its layout slot while it is
                // not drawn and takes no clicks.
                AlarmBorder.Visibility = Visibility.Hidden;

                // Handlers are attached before anything can start the worker, so every run reaches
                // bgw_DoWork and bgw_RunWorkerCompleted.
                bgw = new BackgroundWorker();
                bgw.DoWork += new DoWorkEventHandler(bgw_DoWork);
                bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_RunWorkerCompleted);
                // Gives ViewPSAPISet a fresh instance, so readers find an object rather than null
                // after construction.
                ViewPSAPISet = new ClsPSAPISetting();
                m_MultiCastAutoStart = new clsMultiCastAutoStart();

                // Created stopped at 1000 ms; a DispatcherTimer raises Tick on the dispatcher of
                // the thread that created it, so these handlers run on the UI thread.
                playtimer = new System.Windows.Threading.DispatcherTimer();
                playtimer.Interval = TimeSpan.FromMilliseconds(TIMER_INTERVAL);
                playtimer.Tick += new EventHandler(playtimer_Tick);

                // 500 ms timer, created stopped; its tick handler is playConfirmTimer_Tick.
                playConfirmTimer = new DispatcherTimer();
                playConfirmTimer.Interval = TimeSpan.FromMilliseconds(500);
                playConfirmTimer.Tick += new EventHandler(playConfirmTimer_Tick);

                // The three OSD timers below each use 500 ms and are left stopped here.
                TextInfoOSDTimer = new DispatcherTimer();
                TextInfoOSDTimer.Interval = TimeSpan.FromMilliseconds(500);
                TextInfoOSDTimer.Tick += new EventHandler(TextInfoOSDTimer_Tick);

                ScreenIDOSDTimer = new DispatcherTimer();
                ScreenIDOSDTimer.Interval = TimeSpan.FromMilliseconds(500);
                ScreenIDOSDTimer.Tick += new EventHandler(ScreenIDOSDTimer_Tick);

                CameraTitleOSDTimer = new DispatcherTimer();
                CameraTitleOSDTimer.Interval = TimeSpan.FromMilliseconds(500);
                CameraTitleOSDTimer.Tick += new EventHandler(CameraTitleOSDTimer_Tick);

                // Same 500 ms as the other timers; started only from the catch block of
                // setPSAPIInstance.
                RetrySetPSAITimer = new DispatcherTimer();
                RetrySetPSAITimer.Interval = TimeSpan.FromMilliseconds(500);
                RetrySetPSAITimer.Tick += new EventHandler(RetrySetPSAITimer_Tick);

                // Also left stopped; attached through a method group rather than an explicit
                // EventHandler.
                MaskHiddenTimer = new DispatcherTimer();
                MaskHiddenTimer.Interval = TimeSpan.FromMilliseconds(500);
                MaskHiddenTimer.Tick += MaskHiddenTimer_Tick;

                // Both flags start false.
                SyncConnect = false;
                NowSetting = false;
                // Created here so that MaskShow and the masking code find empty collections rather
                // than null; MaskShow on an empty dictionary returns false.
                MaskData = new List<MaskingData>();
                MaskVisible = new Dictionary<int, bool>();
                mAspectRate = new Position();
                // 100 ms poll step; with a system double-click time of 500 ms, the count runs 100,
                // 200, 300, 400, 500 and the fifth tick ends the wait.
                doubleClickTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                doubleClickTimer.Tick += new EventHandler(doubleClickTimer_Tick);
                doubleClickTime = 0;
                // Starts true at construction.
                blackPicture = true;

                //3288 add start
                PopupWindow popupWindow = new PopupWindow();

                // 顔検出機能の使用設定
                this.IsFaceKnowWho = false;
                //3288 add end
            }
            catch (Exception except)
            {
                // Logs the message and stack trace at Error level; construction then continues as
                // if it had finished.
                lOutLog.OutputLog("[ERROR]UserView message[" + except.Message + "] stackTrace[" + except.StackTrace + "]", LogLevel.Error);
            }
        }

        /// <summary>
        /// 画面レイアウトの構築
        /// </summary>
        private void InitializeComponent()
        {
            this.UsrView = this;

            this.viewBorder = new Border();
            this.AlarmBorder = new Border();
            this.Dummy_Button = new Button();
            this.InformationBar = new Grid();
            this.UsrViewTitle = new UserViewTitle();
            this.ImageWindow = new Grid();
            this.windowsFormsHost1 = new WindowsFormsHost();
            this.windowsFormsHost2 = new WindowsFormsHost();
            this.windowsFormsHost3 = new WindowsFormsHost();

            Grid layoutRoot = new Grid();
            layoutRoot.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            layoutRoot.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            // 情報バー
            this.InformationBar.Children.Add(this.UsrViewTitle);
            Grid.SetRow(this.InformationBar, 0);
            layoutRoot.Children.Add(this.InformationBar);

            // 映像表示領域
            this.ImageWindow.Children.Add(this.windowsFormsHost1);
            this.ImageWindow.Children.Add(this.windowsFormsHost2);
            this.ImageWindow.Children.Add(this.windowsFormsHost3);
            Grid.SetRow(this.ImageWindow, 1);
            layoutRoot.Children.Add(this.ImageWindow);

            // 情報バーのクリック（映像の上はWindowsFormsHostが受ける）
            this.Dummy_Button.Width = 0;
            this.Dummy_Button.Height = 0;
            this.Dummy_Button.Opacity = 0;
            this.Dummy_Button.Click += this.Button_Click;
            Grid.SetRowSpan(this.Dummy_Button, 2);
            layoutRoot.Children.Add(this.Dummy_Button);

            // アラーム枠
            Grid.SetRowSpan(this.AlarmBorder, 2);
            layoutRoot.Children.Add(this.AlarmBorder);

            this.viewBorder.Child = layoutRoot;
            this.Content = this.viewBorder;
            this.SizeChanged += this.UsrView_SizeChanged;
        }

        /// <summary>
        /// PSAPI設定・操作 インスタンス設定
        /// </summary>
        public void setPSAPIInstance()
        {
            // Must be called after the constructor; each call creates new viewer controls and
            // replaces the children of the three hosts.
            try
            {
                // Logs the call together with viewNum, so the log shows which view is being set
                // up.
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + this.viewNum.ToString() + " setPSAPIInstance", LogLevel.Info);

                // Registry reader shared by the debug values and DigitalZoomMode below.
                ClsRegAccess cRegAccess = new ClsRegAccess();

                // Userpsapi インスタンス
                this.windowsFormsHost1.Child = new UserPsapi();
                // Kept in a field as well as in the host, so its events and GapClearImage can be
                // set directly without a cast.
                this.userEvAPI = new UserEvAPI();
                this.windowsFormsHost2.Child = userEvAPI;

                // Copying host 1's margin places hosts 2 and 3 over the same area, so whichever
                // viewer is made visible appears in the same place.
                this.windowsFormsHost2.Margin = windowsFormsHost1.Margin;
                this.windowsFormsHost2.Visibility = Visibility.Hidden;

                this.userViAPI = new VIApi.UserVIAPI();
                this.windowsFormsHost3.Child = this.userViAPI;

                this.windowsFormsHost3.Margin = windowsFormsHost1.Margin;
                windowsFormsHost3.Visibility = Visibility.Hidden;

                // -------------------------- デバック用 ---------------------------
                this.userViAPI.DebuggingDispImageSetInterval = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "DispImageSetInterval", 0);
                // Each debug value is read from the same registry key, with 0 passed as the
                // default argument.
                this.userViAPI.DebuggingDoubleBufferSwitchingInterval = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "DoubleBufferSwitchingInterval", 0);
                this.userViAPI.DebuggingDurationKeyFrameToKeyFrame = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "DurationKeyFrameToKeyFrame", 0);
                this.userViAPI.DebuggingFrameRecvInterval = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "FrameRecvInterval", 0);
                this.userViAPI.DebuggingFrameTimeDiffAndSleep = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "FrameTimeDiffAndSleep", 0);
                this.userViAPI.DebuggingOnNewFrameInterval = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "OnNewFrameInterval", 0);
                this.userViAPI.DebuggingOnNewFrameTimeStamp = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "OnNewFrameTimeStamp", 0);
                this.userViAPI.DebuggingPlay = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "Play", 0);
                this.userViAPI.DebuggingShowImageCallInterval = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "ShowImageCallInterval", 0);
                this.userViAPI.DebuggingShowImageElapsed = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "ShowImageElapsed", 0);
                this.userViAPI.DebuggingSleepingTime = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Debug", "SleepingTime", 0);
                // -------------------------------------------------------------------

                // マルチキャスト配信の自動設定
                this.MulticastAutoConf = (int)PSAPI_MULTICAST_AUTOCONF.PSAPI_MULTICAST_AUTOCONF_YES;

                // PSAPI_EVENT_ONERRORの通知可否
                this.OnErrorEnable = (int)PSAPI_EVENT.PSAPI_ENABLE;
                // PSAPI_EVENT_PLAYSTATUSの通知可否
                this.OnPlayStatusEnable = (int)PSAPI_EVENT.PSAPI_ENABLE;
                // PSAPI_EVENT_MOUSEUPの通知可否
                this.MouseUpEnable = (int)PSAPI_EVENT.PSAPI_ENABLE;
                //PSAPI_EVENT_MOUSEWHEELの通知可否
                this.MouseWheelEnable = (int)PSAPI_EVENT.PSAPI_ENABLE;
                //PSAPI_EVENT_MOUSEDOWNの通知可否
                this.MouseDownEnable = (int)PSAPI_EVENT.PSAPI_ENABLE;
                // PSAPI_EVENT_MOUSEMOVEの通知可否
                this.MouseMoveEnable = (int)PSAPI_EVENT.PSAPI_ENABLE;
                // PSAPI_EVENT_DBLCLICKの通知可否
                this.DblClickEnable = (int)PSAPI_EVENT.PSAPI_ENABLE;
                //レスポンス停止・再開タイムアウト
                this.HttpTimeout = 5;

                (this.windowsFormsHost1.Child as UserPsapi).MouseUp += new EventHandler<OnMouseArgs>(this.psapi_MouseUp);

                (this.windowsFormsHost1.Child as UserPsapi).OnError += new EventHandler<OnErrorArgs>(this.psapi_OnError);
                (this.windowsFormsHost1.Child as UserPsapi).OnPlayStatus += new EventHandler<OnStatusArgs>(this.UserView_OnPlayStatus);

                (this.windowsFormsHost1.Child as UserPsapi).OnRecordStatus += new EventHandler<OnRecordStatusArg>(this.UserView_OnRecordStatus);

                // ---------------------------------------------------------------
                // マウスホールスクロールイベント
                // ---------------------------------------------------------------
                (this.windowsFormsHost1.Child as UserPsapi).MouseWheel += new EventHandler<OnMouseWArgs>(UserView_MouseWheel);

                (this.windowsFormsHost1.Child as UserPsapi).MouseDown += new EventHandler<OnMouseArgs>(UserView_MouseDown);
                (this.windowsFormsHost1.Child as UserPsapi).MouseMove += new EventHandler<OnMouseArgs>(UserView_MouseMove);
                (this.windowsFormsHost1.Child as UserPsapi).DblClick += new EventHandler<OnMouseArgs>(UserView_DblClick);
                (this.windowsFormsHost1.Child as UserPsapi).OnImageRefresh += new EventHandler<NONEArgs>(UserView_OnImageRefresh);

                // ASR500 viewer events go to their own ASR500_ handlers; this set has no MouseMove
                // or image-refresh subscription, unlike the UserPsapi set above.
                this.userEvAPI.evMouseUp += new EventHandler<MouseArgs>(ASR500_MouseUp);
                this.userEvAPI.evError += new EventHandler<ErrorArgs>(ASR500_OnError);
                this.userEvAPI.evPSAPIPlayStatus += new EventHandler<PSAPIPlayStatusArgs>(ASR500_OnPlayStatus);
                this.userEvAPI.evRecordStatus += new EventHandler<RecordStatus>(ASR500_OnRecordStatus);
                this.userEvAPI.evMouseWheel += new EventHandler<MouseArgs>(ASR500_MouseWheel);
                this.userEvAPI.evMouseDown += new EventHandler<MouseArgs>(ASR500_MouseDown);
                this.userEvAPI.evMouseDblclick += new EventHandler<MouseArgs>(ASR500_DblClick);

                // Same seven subscriptions for the VISVR viewer, each routed to a VISVR_ handler
                // with the VIApi argument types.
                this.userViAPI.evMouseUp += new EventHandler<VIApi.MouseArgs>(VISVR_MouseUp);
                this.userViAPI.evError += new EventHandler<VIApi.ErrorArgs>(VISVR_OnError);
                this.userViAPI.evPSAPIPlayStatus += new EventHandler<VIApi.PSAPIPlayStatusArgs>(VISVR_OnPlayStatus);
                this.userViAPI.evRecordStatus += new EventHandler<VIApi.RecordStatus>(VISVR_OnRecordStatus);
                this.userViAPI.evMouseWheel += new EventHandler<VIApi.MouseArgs>(VISVR_MouseWheel);
                this.userViAPI.evMouseDown += new EventHandler<VIApi.MouseArgs>(VISVR_MouseDown);
                this.userViAPI.evMouseDblclick += new EventHandler<VIApi.MouseArgs>(VISVR_DblClick);

                this.userEvAPI.GapClearImage = 1;
                // Only view 0 has audio receive enabled and unmuted; any other viewNum gets OFF
                // for both.
                if (this.viewNum == 0)
                {
                    this.AudioRcvEnable = (int)UI_CTRLS.ON;
                    this.AudioRcvMute = (int)UI_CTRLS.ON;
                }
                else
                {
                    this.AudioRcvEnable = (int)UI_CTRLS.OFF;
                    this.AudioRcvMute = (int)UI_CTRLS.OFF;
                }

                // デジタルズーム方式
                DigitalZoomMode = cRegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor",
                                                                        "DigitalZoomMode", (int)UI_CTRLS.OFF, (int)UI_CTRLS.OFF, (int)UI_CTRLS.ON);
                // DigitalZoomMode is read with OFF as the default and OFF and ON as the last two
                // arguments, then logged with viewNum.
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + this.viewNum.ToString() + " DigitalZoomMode:[" + DigitalZoomMode + "]", LogLevel.Info);

                // リソース配信削減モード
                ResourceReductionMode = (int)UI_CTRLS.ON;

                cRegAccess = null;
            }
            catch (Exception except)
            {
                // The retry runs this whole method again from the top, so hosts, viewers and
                // subscriptions are all created anew on the next attempt.
                lOutLog.OutputLog("[ERROR]UserView setPSAPIInstance ExceptionMessage[" + except.Message + "] stackTrace[" + except.StackTrace + "]", LogLevel.Error);
                RetrySetPSAITimer.Start();

            }
        }
        #endregion constructor ----------------------------------------

        /// <summary>
        /// Runs every 100 ms while a click is pending and decides between a single and a double
        /// click once doubleClickInterval has passed.
        /// </summary>
        private void doubleClickTimer_Tick(object sender, EventArgs e)
        {
            lOutLog.OutputLog("[EVENT][BeforedoubleClickTime]" + doubleClickTime.ToString(), LogLevel.Error);
            // Adds the Milliseconds part of the interval, which is 100 for the 100 ms set in the
            // constructor.
            doubleClickTime += doubleClickTimer.Interval.Milliseconds;

            lOutLog.OutputLog("[doubleClickTime]" + doubleClickTime.ToString(), LogLevel.Error);
            lOutLog.OutputLog("[doubleClickInterval]" + doubleClickInterval.ToString(), LogLevel.Error);
            // Until the accumulated time reaches the system double-click time, nothing happens and
            // the timer keeps ticking.
            if (doubleClickTime >= doubleClickInterval)
            {
                // Stopped first, so this branch runs once per wait.
                doubleClickTimer.Stop();

                //ダブルクリックイベント検出なし→シングルクリックイベントを発生させる
                if (!isDoubleClick)
                {
                    lOutLog.OutputLog("!!!!!!!!!!!!!!!!!!SingleClick!!!!!!!!!!!!!!!!", LogLevel.Error);
                    // Only button 1 leads to an event; any other button just has its click state
                    // reset below.
                    if (PushedMouseButton == 1)
                    {
                        if (!Box1IsVisible)
                        {
                            if (MyUserViewClicked != null)
                            {
                                this.MyUserViewClicked(this, eTemp);
                            }
                        }
                        else
                        {
                            // Box1IsVisible is cleared only when BoxOperation returns 0, so after
                            // any other result the next click takes this branch again.
                            if (BoxOperation(1, 0, 0, 0, 0, 0, 0, 0) == 0)
                            {
                                Box1IsVisible = false;
                            }
                            // MyDragZoom is raised with the position built from eTemp whether or
                            // not BoxOperation succeeded.
                            ClsDragZoom DragSt = opeGetPositoion(eTemp);
                            if (MyDragZoom != null)
                            {
                                MyDragZoom(this, DragSt);
                            }
                        }
                    }

                    // These resets run only when no double click was seen; after a double click,
                    // the button and position values are kept.
                    PushedMouseButton = 0;
                    MouseDownPoint.PosX = 0;
                    MouseDownPoint.PosY = 0;
                    blnMouseBottunDown = false;
                    eTemp = null;
                }
                else //ダブルクリックイベント検出あり→イベントを無効とする。
                {
                    lOutLog.OutputLog("!!!!!!!!!!!!!!!!!!DoubleClick!!!!!!!!!!!!!!!!", LogLevel.Error);
                }

                //処理完了の為、値をリセットする。
                isFirstClick = true;
                // Resets shared by both branches, ready for the next click.
                isDoubleClick = false;
                doubleClickTime = 0;
            }
        }

        /// <summary>
        /// Stores a copy of dt; dt must not be null because Copy is called on it, and the check
        /// before that only drops the old reference.
        /// </summary>
        public void updateASR500CamID(DataTable dt)
        {
            if (nowASR500CamID != null)
            {
                nowASR500CamID = null;
            }
            nowASR500CamID = dt.Copy();
        }

        #region event generation to send to outside -------------------

        private System.Collections.Generic.List<string> inetModeSupportRec = new List<string> { "WJ-ND400",
                                                                                                       "WJ-NV200",
                                                                                                       "WJ-HD716:NW Port",
                                                                                                       "WJ-HD616:NW Port",
                                                                                                       "WJ-HD716",
                                                                                                       "WJ-HD616"
        };

        /// <summary>
        /// マルチキャスト配信設定、解除に対象外のボックス型番
        /// </summary>
        private List<string> uniMultiExceptModel = new List<string>() { "WV-SFN611L", "WV-SFN631L",
                                                                                      "WV-SFV611L", "WV-SFV631L",
                                                                                      "WV-SFR611L", "WV-SFR631L",
                                                                                      "WV-SPN611", "WV-SPN631",
                                                                                      "WV-SFN310", "WV-SFN311",
                                                                                      "WV-SFV310", "WV-SFV311",
                                                                                      "WV-SFR310", "WV-SFR311",
                                                                                      "H.264 4Stream Box/Dome"};

        private ClsResolveHostName libResolveHost = new ClsResolveHostName();

        #endregion event generation to send to outside ----------------

        /// <summary>
        /// ASR500、VISVRのプレイ状態管理
        /// </summary>
        public int ASR500PlayStatus = -1;

        /// <summary>
        /// Starts at -1 like ASR500PlayStatus.
        /// </summary>
        public int VISVRPlayStatus = -1;

        /// <summary>
        /// Retries setPSAPIInstance once per failure; the timer is stopped first so it does not
        /// tick again while the retry runs.
        /// </summary>
        private void RetrySetPSAITimer_Tick(object sender, EventArgs e)
        {
            RetrySetPSAITimer.Stop();
            // A DispatcherTimer tick normally runs on its own dispatcher, so the direct call is
            // the usual path; otherwise Invoke runs the retry synchronously on the UI thread.
            if (this.Dispatcher.CheckAccess())
            {
                setPSAPIInstance();
            }
            else
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    setPSAPIInstance();
                }));
            }
        }
    }
}
