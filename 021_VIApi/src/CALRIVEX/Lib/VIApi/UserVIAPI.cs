/*
 * Holds the state of a WinForms control that shows video: connection settings, event switches,
 * playback and search settings, and the working data for frame display. The constructor reads the
 * window handle and routes every mouse event to a forwarding handler. It also builds a black
 * placeholder bitmap, a native critical section and a brush, and sets up a one-shot timer; the
 * finalizer releases these. Each public property marshals to the UI thread with Invoke and then
 * calls a private get or set helper. Some setters check their input and report a ParameterError
 * through setEventError instead of throwing. Credentials pass through b64conv on every read and
 * write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO.Compression;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using VINew = Videoinsight.LIB;

namespace CALRIVEX.Lib.VIApi
{
    public partial class UserVIAPI : UserControl
    {
        /// <summary>
        /// The order matters: the handle is read before any event is attached, and the placeholder
        /// image exists before the resolution values are taken from its size. The playback timer is
        /// configured last and is not started here.
        /// </summary>
        public UserVIAPI()
        {
            InitializeComponent();
            // The out parameter replaces the CRITICAL_SECTION value written by the field
            // initializer, because field initializers run before the constructor body. The
            // finalizer deletes this section as its last step.
            UA.InitializeCriticalSection(out CritDispImage);

            // Reading Handle makes WinForms create the native window now if it does not exist yet.
            // MyHWND therefore holds this control's window handle from construction on, instead of
            // IntPtr.Zero.
            MyHWND = this.Handle;
            // Each mouse event goes to a private handler that passes the MouseEventArgs unchanged
            // to the matching setEvent method. The handlers add no filtering, so any condition on
            // raising the public events lies in those methods.
            this.MouseClick += new MouseEventHandler(UserVIAPI_MouseClick);
            this.MouseDoubleClick += new MouseEventHandler(UserVIAPI_MouseDoubleClick);
            this.MouseDown += new MouseEventHandler(UserVIAPI_MouseDown);
            this.MouseUp += new MouseEventHandler(UserVIAPI_MouseUp);
            this.MouseWheel += new MouseEventHandler(UserVIAPI_MouseWheel);
            this.MouseMove += new MouseEventHandler(UserVIAPI_MouseMove);
            TimerSetup();

            // 初期化する
            DispImageDummy = new Bitmap(10, 10);
            // A 10 x 10 bitmap is filled black over its whole VisibleClipBounds. The Graphics is
            // disposed at once because only the pixels are kept.
            Graphics g = Graphics.FromImage(DispImageDummy);
            g.FillRectangle(Brushes.Black, g.VisibleClipBounds);
            g.Dispose();
            g = null;

            // ResolutionWidth and ResolutionHeight both start at 10, the placeholder's size.
            ResolutionWidth = DispImageDummy.Width;
            ResolutionHeight = DispImageDummy.Height;

            // The handle returned here is kept in blackBrush for the control's lifetime and passed
            // to UA.DeleteObject in the finalizer.
            blackBrush = UA.CreateSolidBrush(0x000000);

            // 再生制御
            TimerPlaybackNeedSleepClear.Interval = TimerPlaybackNeedSleepClear_Interval;
            // SynchronizingObject is not set, so System.Timers.Timer raises Elapsed on a thread
            // pool thread, not on the UI thread. The handler therefore runs concurrently with UI
            // code.
            TimerPlaybackNeedSleepClear.Elapsed += OnElapsed_TimerPlaybackNeedSleepClear;
            // With AutoReset false, each Start() produces a single Elapsed after
            // TimerPlaybackNeedSleepClear_Interval (1000 ms), and then the timer stops until it is
            // started again.
            TimerPlaybackNeedSleepClear.AutoReset = false;
        }

        /// <summary>
        /// Runs on the garbage collector's finalizer thread, not on the UI thread. It releases the
        /// DirectX graphics first, then the brush handle, and deletes CritDispImage last.
        /// </summary>
        ~UserVIAPI()
        {
            ReleaseDirectXGraphicsAll();
            UA.DeleteObject(blackBrush);
            UA.DeleteCriticalSection(ref CritDispImage);
        }

        /// <summary>
        /// On a double click, WinForms raises MouseClick for the first press and MouseDoubleClick
        /// for the second. A double click therefore reaches both setEventClick and setEventDblClk.
        /// </summary>
        private void UserVIAPI_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            setEventDblClk(e);
        }

        private void UserVIAPI_MouseClick(object sender, MouseEventArgs e)
        {
            setEventClick(e);
        }

        private void UserVIAPI_MouseUp(object sender, MouseEventArgs e)
        {
            setEventMouseUp(e);
        }

        private void UserVIAPI_MouseDown(object sender, MouseEventArgs e)
        {
            setEventMouseDown(e);
        }

        private void UserVIAPI_MouseMove(object sender, MouseEventArgs e)
        {
            setEventMouseMove(e);
        }

        /// <summary>
        /// e.Delta is passed on as is; a standard wheel reports a multiple of 120 per notch,
        /// positive away from the user.
        /// </summary>
        private void UserVIAPI_MouseWheel(object sender, MouseEventArgs e)
        {
            setEventMouseWheel(e);
        }

        /// <summary>
        /// Thirteen public events, each null until a subscriber attaches. Each one has an int
        /// switch property with a matching name further down (ErrorEnable, ClickEnable,
        /// DblclickEnable, MouseMoveEnable and so on). FrameStatusEnable is the one switch without
        /// an event of the same name in this list.
        /// </summary>
        public event EventHandler<ErrorArgs> evError;
        public event EventHandler<MouseArgs> evMouseDown;
        public event EventHandler<MouseArgs> evMouseUp;
        public event EventHandler<MouseArgs> evMouseClick;
        public event EventHandler<MouseArgs> evMouseDblclick;
        public event EventHandler<MouseArgs> evMouseWheel;
        public event EventHandler<MouseArgs> evMouseMove;
        public event EventHandler<PlayStatusArgs> evPlayStatus;
        public event EventHandler<PSAPIPlayStatusArgs> evPSAPIPlayStatus;
        public event EventHandler<RecordStatus> evRecordStatus;
        public event EventHandler<DownloadStatus> evDownloadStatus;
        public event EventHandler<AlarmType> evAlarm;
        public event EventHandler<SearchStatus> evSearchStatus;

        /// <summary>
        /// Container for components created at design time; it stays null if nothing assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        ///<summary>BitStreamを取得してVIAPIに入力するVIServerインスタンス</summary>
        VISvr viServer; 
        ///<summary>VIServerに入力するServer情報</summary>
        VINew.ServerInformation viServerInfo;
        ///<summary>Cameraリスト</summary>
        CameraInfo[] cameraInfo;
        ///<summary>Deviceリスト</summary>
        DeviceInfo[] deviceInfo;
        ///<summary>SnapShot</summary>
        private System.Drawing.Bitmap SnapShopBitmap;
        /// <summary>
        /// Black 10 x 10 placeholder built in the constructor; its width and height seed the
        /// resolution values.
        /// </summary>
        private System.Drawing.Bitmap DispImageDummy;
        private MyStateType MyState;
        private SearchInfo MetaDataSearchInfo;
        private System.Timers.Timer TimerDownloadCheck = new System.Timers.Timer();
        /// <summary>
        /// IntPtr.Zero only until the constructor reads Handle; after that it holds this control's
        /// window handle.
        /// </summary>
        private IntPtr MyHWND = IntPtr.Zero;
        /// <summary>
        /// Built with the encoding name "utf-8". UserName and Password go through it on every get
        /// and set, so _UserName and _Password keep the encoded form, not the text the caller
        /// passed.
        /// </summary>
        private MyBase64str b64conv = new MyBase64str("utf-8");
        /// <summary>
        /// Created empty with the control, so code can add to it without a null check.
        /// </summary>
        private List<MonitorInfoInternal> MonitorInfoList = new List<MonitorInfoInternal>();
        private IntPtr DispImage = IntPtr.Zero;
        ///<summary>イベント用転送先CameraID</summary>
        private List<uint> EventTargetCameraID = new List<uint>();
        ///<summary>MetaData</summary>
        private List<MetaData> MetaDataList = new List<MetaData>();
        private List<MetaData> MetaDataList_NoEndCut = new List<MetaData>();
        private DateTime MultiSyncTimeDateTime = DateTime.MinValue;
        private System.Diagnostics.Stopwatch swFrameToFrame = new System.Diagnostics.Stopwatch();
        ///<summary>DispImageの、直近のdoSetImage呼び出し時のtickCount</summary>
        public int DebuggingShowImageCallInterval;
        /// <summary>
        /// The cnt fields are working counters that sit next to the public Debugging values they
        /// feed, one counter per measurement.
        /// </summary>
        private int cntShowImage; private int cntShowImageElapsed;
        /// <summary>RecvDoneEvent()を受信してから画像のDISPIMAGEへの転写終了まで(マイクロ秒)</summary>
        public int DebuggingShowImageElapsed;
        /// <summary>DBの切り替わり時間(マイクロ秒)</summary>
        public int DebuggingDoubleBufferSwitchingInterval;
        /// <summary>直近のRecvhDoneEvent()などの受信時刻の差(マイクロ秒)</summary>
        public int DebuggingOnNewFrameInterval;
        private int cntOnNewFrame;
        public int DebuggingOnNewFrameTimeStamp;
        /// <summary>直近のdoSetImage呼び出し時から、次のShowImageElapsed呼び出し(転送リザルトコード)時までの時間(マイクロ秒)</summary>
        public int DebuggingDispImageSetInterval;
        private int cntDispImageSetInterval;
        /// <summary>直近のdoSetImageのフレーム（再生時刻）の差分と、ShowImage呼び出し(次のフレームの準備が終わっているか)との時間差(マイクロ秒)</summary>
        public int DebuggingFrameTimeDiffAndSleep;
        private int cntFrameTimeDiffAndSleep;
        /// <summary>ShowImage呼び出し間[時刻Aの次のフレームを再生開始してから次のフレーム時刻Bのフレームを再生するまでに空くと想定される時間]から、実際に空いた時間を引いた結果の(マイクロ秒)</summary>
        public int DebuggingSleepingTime;
        private int cntSleepingTime;
        public int DebuggingPlay;
        /// <summary>
        /// Each measurement has its own string and Stopwatch, and the strings start empty. A
        /// Stopwatch counts only while started, so reading one that was never started gives zero
        /// elapsed time.
        /// </summary>
        private string strShowImage = ""; private System.Diagnostics.Stopwatch swShowImage = new System.Diagnostics.Stopwatch();
        private string strShowImageElapsed = ""; private System.Diagnostics.Stopwatch swShowImageElapsed = new System.Diagnostics.Stopwatch();
        private System.Diagnostics.Stopwatch swSwitchDblBuf = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// dtLastOnNewFrameTime starts at DateTime.MinValue, so the first difference taken against
        /// it spans the whole DateTime range rather than a frame interval.
        /// </summary>
        private string strOnNewFrame = ""; private System.Diagnostics.Stopwatch swOnNewFrame = new System.Diagnostics.Stopwatch(); private DateTime dtLastOnNewFrameTime = DateTime.MinValue;
        private string strDispImageSetInterval = ""; private System.Diagnostics.Stopwatch swDispImageSetInterval = new System.Diagnostics.Stopwatch();
        private string strFrameTimeDiffAndSleep = "";
        private string strSleepingTime = ""; private System.Diagnostics.Stopwatch swSleepingTime = new System.Diagnostics.Stopwatch();

        #region Test フレームレート測定Tool用のBitStreamRecv()間と、FrameRecv()間の差分測定用
        /// <summary>BitStream間のインターバル(VIAPIが受信した時間-前回受信した時間)</summary>
        public int DebuggingFrameRecvInterval { get { if (viServer != null)return viServer.DebuggingFrameRecvInterval; else return 0; } set { if (viServer != null) { viServer.DebuggingFrameRecvInterval = value; } } }
        /// <summary>I-Frame to I-Frame duration 前回I-IFrameから今回I-Frameまでの間隔</summary>
        public int DebuggingDurationKeyFrameToKeyFrame { get { if (viServer != null) return viServer.DebuggingDurationKeyFrameToKeyFrame; else return 0; } set { if (viServer != null) { viServer.DebuggingDurationKeyFrameToKeyFrame = value; } } }
        #endregion

        #region (C#)用プロパティ
        /// <summary>
        /// Backing fields for the public properties below. IPAddr, UserName and Password check
        /// their input in the setter helpers before writing these fields; the others are written
        /// unchecked.
        /// </summary>
        private string _IPAddr = "";
        /// <summary>
        /// Default port used until Port is set.
        /// </summary>
        private ushort _Port = 4011;
        private string _UserName = "";
        private string _Password = "";
        private int _HttpTimeout = 30;
        /// <summary>
        /// The event switches are plain ints that start at 0 and accept any value through their
        /// setters.
        /// </summary>
        private int _ErrorEnable;
        private int _PSAPIPlayStatusEnable;
        private int _PlayStatusEnable;
        private int _ClickEnable;
        private int _DblclickEnable;
        private int _MouseDownEnable;
        private int _MouseUpEnable;
        private int _MouseMoveEnable;
        private int _MouseWheelEnable;
        private int _DownloadStatusEnable;
        private int _RecordStatusEnable;
        private int _AlarmEnable;
        private int _FrameStatusEnable;
        private int _SearchStatusEnable;
        /// <summary>
        /// Fixed UTC default. setOldestDate replaces it without looking at DateTimeKind, so a local
        /// or unspecified value is stored exactly as given.
        /// </summary>
        private DateTime _OldestDate = new DateTime(2015, 12, 1, 0, 0, 0, DateTimeKind.Utc);
        private string _SearchResult = String.Empty;
        private int _EnableCancelSearchResult;
        private int _SearchResultFilterEndTime = 60;
        private int _PlayStatus;
        private int _Speed = 1;
        private int _Direction;
        private int _PSAPIPlayStatus = -1;
        private int _PictureFitMode;
        private int _Zoom = 10;
        private int _FastPlayMode;
        private int _FastLiveMode;
        private int _ResolutionHeight;
        private int _ResolutionWidth;
        private int _GapClearImage;
        private int _PicturePosTopX;
        private int _PicturePosTopY;
        private int _PicturePosBottomX;
        private int _PicturePosBottomY;
        private int _DispMode;
        private int _BufferNum;
        private bool _HardwareDecoding;
        private bool _EnableRecvFrmBuffering;
        private bool _Use2ndStream;
        private int _ImageSamplingSkip;
        private int _AudioRcvEnable;
        private int _Mute;
        /// <summary>
        /// Both formats use slashes in the date. The longer one puts a colon, not a period, before
        /// the three millisecond digits (fff), so text that uses a period before the milliseconds
        /// will not parse with it.
        /// </summary>
        private const string YYYYMMDDHHMMSSFFF = "yyyy/MM/dd HH:mm:ss:fff";
        private const string YYYYMMDDHHMMSS = "yyyy/MM/dd HH:mm:ss";
        /// <summary>[次のレコードイベント]loop時、データを取得できなかった場合に、現在時刻の何分前から再度探しにいくか</summary>
        private const int GoToLastSearchBackMin = 5;
        private string _FrameTime = "";
        private int _SkipRecordGap = -1;
        private bool _PauseLatestFrame = true;
        /// <summary>
        /// Six interval fields, one for each play mode (normal, high-speed, frame), forward and
        /// reverse. All six start at 3600.
        /// </summary>
        private int _PlaySearchInterval = 3600;
        private int _HispeedPlaySearchInterval = 3600;
        private int _FramePlaySearchInterval = 3600;
        private int _RevPlaySearchInterval = 3600;
        private int _HispeedRevPlaySearchInterval = 3600;
        private int _FrameRevPlaySearchInterval = 3600;
        /// <summary>[次のレコードイベント]DCK=4(LastRW)操作を実現する際の1回あたりの、GoTo(SOD)を遡る時間(分)</summary>
        private int _GoToLastGoBackInterval = 30;
        /// <summary>
        /// The cache size starts equal to setPlaybackFrameCacheMaxNum_Min; both are 10.
        /// </summary>
        private int _PlaybackFrameCacheMaxNum = 10;
        private int setPlaybackFrameCacheMaxNum_Min = 10;
        private int _Volume = 10;
        /// <summary>
        /// PTZ操作実行中のNumber PressのPT/Rに対応する文字列
        /// Number PressによるPT・Rのズーム停止操作は、それ以外の現在操作状態とはFLUSHしないでいるため、操作をしばらく向けておくと、現在の操作をFLUSHするRが来ても、
        /// いつまでもNumber PressのPT/ZがDriveに送られてしまい、PTZ&Rが止まらない。Number Pressが送られてきて値がおかしい時、
        /// これを採用させると、この現象を防げる
        /// </summary>
        private string m_currentPTZOperation = "";
        #endregion

        #region MultiSync再生成功時間(日時モード)
        /// <summary>MultiSync再生成功時の、日時モードの時刻</summary>
        DateTime PlayNow;
        /// <summary>直近にCoreMediaPalyerを使ってPlay()に渡した時間(日時モード)</summary>
        DateTime LastDispTime;
        #endregion

        #region NextPlayingEvent Tool用
        /// <summary>次に再生するRecordEventのセパレートデータ群</summary>
        RecordSeparatedTime NextPlayingEventTime;
        #endregion

        #region Metaデータの検索で検索開始日時用の変数
        /// <summary>検索開始日時</summary>
        DateTime searchStart;
        /// <summary>逆再生検索時のみ使う検索開始日時</summary>
        DateTime searchStartRev;
        #endregion

        #region MultiSyncモード用
        /// <summary>PauseSyncMultipleDisplay()したが、それが別のClass経由で複数回呼ばれていたらStartSyncMultipleDisplayTime()を呼び、又は自身のctsShowImageManageCancel.Cancel()をしないで後でやるフラグ</summary>
        private bool CalledMultiSyncPause;
        #endregion

        #region FastLiveModeで測定したRecvDone()間隔(マイクロ秒) 再生間隔の計算に使う
        private const int FastLiveMode_NormalInterval = 990;
        #endregion
        
        #region 駒送り再生用

        /// <summary>フレームごと等時間でコールされるタスク RefreshModeの時は駒送りレンダー、非RefreshModeの時は前回からの時間を測ってダブルバッファ表示を更新</summary>
        Task taskWatingFrameToFrame;
        /// <summary>FrameModeのWatingFrameToFrameスレッドを止めるのに使う</summary>
        CancellationTokenSource ctsWatingFrameToFrame;
        /// <summary>DirectXのLost状態</summary>
        bool d3dlost = false;
        #endregion

        #region FastLive用

        /// <summary>taskShowImageManageのCancle用トークン</summary>
        CancellationTokenSource ctsShowImageManageTask;
        /// <summary>非同期ShowImage処理を実行中ならば、そのタスクを終了するためのトークン</summary>
        CancellationTokenSource ctsShowImageTask;

        /// <summary>直近で画像を書いたカメラID</summary>
        private int DispImage_CameraID;

        /// <summary>
        /// Both FrameInfo lists are allocated up front, so neither slot is ever null. The only
        /// valid indexes for this two-element array are 0 and 1.
        /// </summary>
        private List<FrameInfo>[] FrameBuffers = new List<FrameInfo>[] { new List<FrameInfo>(), new List<FrameInfo>() };
        /// <summary>
        /// Starts at 1. lockObjFrameBuffersSwitch exists only to be locked on; it has no effect
        /// unless every access that switches or reads this index takes the same lock.
        /// </summary>
        private int FrameBuffersAccessibleIdx = 1;
        private object lockObjFrameBuffersSwitch = new object();
        /// <summary>
        /// Starts unsignaled, so a WaitOne before the first Set blocks. Each Set releases exactly
        /// one waiting thread, and the event then resets itself.
        /// </summary>
        private AutoResetEvent areShowImage = new AutoResetEvent(false);
        #endregion

        #region 映像自動ダウンロード用
        private DownloadInfo downloadInfo;
        #endregion

        #region プロパティ

        /// <summary>
        /// Every public property follows this pattern. Off the UI thread InvokeRequired is true,
        /// and the helper runs through Control.Invoke, which blocks the calling thread until the UI
        /// message loop has run it. On the UI thread the helper is called directly. A worker thread
        /// that reads or writes a property therefore waits on the UI thread.
        /// </summary>
        public string IPAddr
        {
            get
            {
                // Control.Invoke returns object, so the result of the Func delegate is cast back
                // to the property type.
                if (this.InvokeRequired) return (string)this.Invoke(new Func<string>(getIPAddr));
                return getIPAddr();
            }
            set
            {
                // The lambda captures value, and the return right after Invoke keeps the setter
                // from running a second time on the calling thread.
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setIPAddr(value))); return; }
                setIPAddr(value);
            }
        }
        private string getIPAddr()
        {
            return _IPAddr;
        }
        /// <summary>
        /// Accepts 0 to 255 characters, so an empty string is stored. A longer value leaves _IPAddr
        /// unchanged and raises ParameterError with the length; a 300-character string reports
        /// "[300]". A null value throws NullReferenceException at value.Length before any check.
        /// </summary>
        private void setIPAddr(string value)
        {
            if (value.Length <= 255)
            {
                _IPAddr = value;
                return;
            }
            setEventError(ErrorType.ParameterError, "Number of characters of IPAddr(Less than or equal to 255). [" + value.Length.ToString() + "]", null);
        }

        public ushort Port
        {
            get
            {
                if (this.InvokeRequired) return (ushort)this.Invoke(new Func<ushort>(getPort));
                return getPort();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setPort(value))); return; }
                setPort(value);
            }
        }
        private ushort getPort()
        {
            return _Port;
        }
        /// <summary>
        /// Port is a ushort, so the value already lies in 0-65535 when it reaches this helper.
        /// </summary>
        private void setPort(ushort value)
        {
            if (0 <= value && value <= 65535)
            {
                _Port = value;
                return;
            }
            setEventError(ErrorType.ParameterError, "Port is out of range(0-65535). [" + value.ToString() + "]", null);
        }

        public string UserName
        {
            get
            {
                if (this.InvokeRequired) return (string)this.Invoke(new Func<string>(getUserName));
                return getUserName();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setUserName(value))); return; }
                setUserName(value);
            }
        }
        /// <summary>
        /// Decodes the stored form with b64conv on every read; no decoded copy is cached.
        /// </summary>
        private string getUserName()
        {
            return b64conv.Decode(_UserName);
        }
        /// <summary>
        /// Accepts 1 to 20 characters, so unlike Password an empty name is rejected. A 25-character
        /// name raises ParameterError "[25]" and keeps the previous encoded value. Null throws at
        /// value.Length.
        /// </summary>
        private void setUserName(string value)
        {
            if (1 <= value.Length && value.Length <= 20)
            {
                _UserName = b64conv.Encode(value);
                return;
            }
            setEventError(ErrorType.ParameterError, "Number of characters of UserName(1-20). [" + value.Length.ToString() + "]", null);
        }

        public string Password
        {
            get
            {
                if (this.InvokeRequired) return (string)this.Invoke(new Func<string>(getPassword));
                return getPassword();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setPassword(value))); return; }
                setPassword(value);
            }
        }
        private string getPassword()
        {
            return b64conv.Decode(_Password);
        }
        /// <summary>
        /// Accepts 0 to 20 characters, so an empty password is encoded and stored. A 21-character
        /// one is reported as "[21]" and the old value stays.
        /// </summary>
        private void setPassword(string value)
        {
            if (value.Length <= 20)
            {
                _Password = b64conv.Encode(value);
                return;
            }
            setEventError(ErrorType.ParameterError, "Number of characters of Password(Less than or equal to 20). [" + value.Length.ToString() + "]", null);
        }

        public int HttpTimeout
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getHttpTimeout));
                return getHttpTimeout();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setHttpTimeout(value))); return; }
                setHttpTimeout(value);
            }
        }
        private int getHttpTimeout()
        {
            return _HttpTimeout;
        }
        /// <summary>
        /// Stores any int, including zero or a negative value, with no range check and no error
        /// event.
        /// </summary>
        private void setHttpTimeout(int value)
        {
            _HttpTimeout = value;
        }

        public int ErrorEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getErrorEnable));
                return getErrorEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setErrorEnable(value))); return; }
                setErrorEnable(value);
            }
        }
        private int getErrorEnable()
        {
            return _ErrorEnable;
        }
        /// <summary>
        /// The Enable setters from here on store the value and nothing else: no check, no event and
        /// no call to viServer.
        /// </summary>
        private void setErrorEnable(int value)
        {
            _ErrorEnable = value;
        }

        public int PSAPIPlayStatusEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getPSAPIPlayStatusEnable));
                return getPSAPIPlayStatusEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setPSAPIPlayStatusEnable(value))); return; }
                setPSAPIPlayStatusEnable(value);
            }
        }
        private int getPSAPIPlayStatusEnable()
        {
            return _PSAPIPlayStatusEnable;
        }
        private void setPSAPIPlayStatusEnable(int value)
        {
            _PSAPIPlayStatusEnable = value;
        }

        public int PlayStatusEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getPlayStatusEnable));
                return getPlayStatusEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setPlayStatusEnable(value))); return; }
                setPlayStatusEnable(value);
            }
        }
        private int getPlayStatusEnable()
        {
            return _PlayStatusEnable;
        }
        private void setPlayStatusEnable(int value)
        {
            _PlayStatusEnable = value;
        }

        public int ClickEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getClickEnable));
                return getClickEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setClickEnable(value))); return; }
                setClickEnable(value);
            }
        }
        private int getClickEnable()
        {
            return _ClickEnable;
        }
        private void setClickEnable(int value)
        {
            _ClickEnable = value;
        }

        public int DblclickEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getDblclickEnable));
                return getDblclickEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setDblclickEnable(value))); return; }
                setDblclickEnable(value);
            }
        }
        private int getDblclickEnable()
        {
            return _DblclickEnable;
        }
        private void setDblclickEnable(int value)
        {
            _DblclickEnable = value;
        }

        public int MouseDownEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getMouseDownEnable));
                return getMouseDownEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setMouseDownEnable(value))); return; }
                setMouseDownEnable(value);
            }
        }
        private int getMouseDownEnable()
        {
            return _MouseDownEnable;
        }
        private void setMouseDownEnable(int value)
        {
            _MouseDownEnable = value;
        }

        public int MouseUpEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getMouseUpEnable));
                return getMouseUpEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setMouseUpEnable(value))); return; }
                setMouseUpEnable(value);
            }
        }
        private int getMouseUpEnable()
        {
            return _MouseUpEnable;
        }
        private void setMouseUpEnable(int value)
        {
            _MouseUpEnable = value;
        }

        public int MouseMoveEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getMouseMoveEnable));
                return getMouseMoveEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setMouseMoveEnable(value))); return; }
                setMouseMoveEnable(value);
            }
        }
        private int getMouseMoveEnable()
        {
            return _MouseMoveEnable;
        }
        private void setMouseMoveEnable(int value)
        {
            _MouseMoveEnable = value;
        }

        public int MouseWheelEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getMouseWheelEnable));
                return getMouseWheelEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setMouseWheelEnable(value))); return; }
                setMouseWheelEnable(value);
            }
        }
        private int getMouseWheelEnable()
        {
            return _MouseWheelEnable;
        }
        private void setMouseWheelEnable(int value)
        {
            _MouseWheelEnable = value;
        }

        public int DownloadStatusEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getDownloadStatusEnable));
                return getDownloadStatusEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setDownloadStatusEnable(value))); return; }
                setDownloadStatusEnable(value);
            }
        }
        private int getDownloadStatusEnable()
        {
            return _DownloadStatusEnable;
        }
        private void setDownloadStatusEnable(int value)
        {
            _DownloadStatusEnable = value;
        }

        public int RecordStatusEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getRecordStatusEnable));
                return getRecordStatusEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setRecordStatusEnable(value))); return; }
                setRecordStatusEnable(value);
            }
        }
        private int getRecordStatusEnable()
        {
            return _RecordStatusEnable;
        }
        private void setRecordStatusEnable(int value)
        {
            _RecordStatusEnable = value;
        }

        public int AlarmEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getAlarmEnable));
                return getAlarmEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setAlarmEnable(value))); return; }
                setAlarmEnable(value);
            }
        }
        private int getAlarmEnable()
        {
            return _AlarmEnable;
        }
        private void setAlarmEnable(int value)
        {
            _AlarmEnable = value;
        }

        public int FrameStatusEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getFrameStatusEnable));
                return getFrameStatusEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setFrameStatusEnable(value))); return; }
                setFrameStatusEnable(value);
            }
        }
        private int getFrameStatusEnable()
        {
            return _FrameStatusEnable;
        }
        private void setFrameStatusEnable(int value)
        {
            _FrameStatusEnable = value;
        }

        public int SearchStatusEnable
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getSearchStatusEnable));
                return getSearchStatusEnable();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setSearchStatusEnable(value))); return; }
                setSearchStatusEnable(value);
            }
        }
        private int getSearchStatusEnable()
        {
            return _SearchStatusEnable;
        }
        private void setSearchStatusEnable(int value)
        {
            _SearchStatusEnable = value;
        }

        public DateTime OldestDate
        {
            get
            {
                if (this.InvokeRequired) return (DateTime)this.Invoke(new Func<DateTime>(getOldestDate));
                return getOldestDate();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setOldestDate(value))); return; }
                setOldestDate(value);
            }
        }
        private DateTime getOldestDate()
        {
            return _OldestDate;
        }
        /// <summary>
        /// Only called from the OldestDate setter, which runs it on the UI thread.
        /// </summary>
        private void setOldestDate(DateTime value)
        {
            _OldestDate = value;
        }

        /// <summary>
        /// The set accessor is private, so host code can only read SearchResult. Writes from inside
        /// the class still marshal through Invoke when made off the UI thread.
        /// </summary>
        public string SearchResult
        {
            get
            {
                if (this.InvokeRequired) return (string)this.Invoke(new Func<string>(getSearchResult));
                return getSearchResult();
            }
            private set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setSearchResult(value))); return; }
                setSearchResult(value);
            }
        }
        private string getSearchResult()
        {
            return _SearchResult;
        }
        private void setSearchResult(string value)
        {
            _SearchResult = value;
        }

        public int EnableCancelSearchResult
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getEnableCancelSearchResult));
                return getEnableCancelSearchResult();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setEnableCancelSearchResult(value))); return; }
                setEnableCancelSearchResult(value);
            }
        }
        private int getEnableCancelSearchResult()
        {
            return _EnableCancelSearchResult;
        }
        private void setEnableCancelSearchResult(int value)
        {
            _EnableCancelSearchResult = value;
        }

        public int SearchResultFilterEndTime
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getSearchResultFilterEndTime));
                return getSearchResultFilterEndTime();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setSearchResultFilterEndTime(value))); return; }
                setSearchResultFilterEndTime(value);
            }
        }
        private int getSearchResultFilterEndTime()
        {
            return _SearchResultFilterEndTime;
        }
        private void setSearchResultFilterEndTime(int value)
        {
            _SearchResultFilterEndTime = value;
        }

        /// <summary>
        /// PlayStatus, Speed, Direction and PSAPIPlayStatus are read-only to host code in the same
        /// way as SearchResult: public get, private set.
        /// </summary>
        public int PlayStatus
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getPlayStatus));
                return getPlayStatus();
            }
            private set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setPlayStatus(value))); return; }
                setPlayStatus(value);
            }
        }
        private int getPlayStatus()
        {
            return _PlayStatus;
        }
        private void setPlayStatus(int value)
        {
            _PlayStatus = value;
        }

        public int Speed
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getSpeed));
                return getSpeed();
            }
            private set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setSpeed(value))); return; }
                setSpeed(value);
            }
        }
        private int getSpeed()
        {
            return _Speed;
        }
        private void setSpeed(int value)
        {
            _Speed = value;
        }

        public int Direction
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getDirection));
                return getDirection();
            }
            private set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setDirection(value))); return; }
                setDirection(value);
            }
        }
        private int getDirection()
        {
            return _Direction;
        }
        private void setDirection(int value)
        {
            _Direction = value;
        }

        public int PSAPIPlayStatus
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getPSAPIPlayStatus));
                return getPSAPIPlayStatus();
            }
            private set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setPSAPIPlayStatus(value))); return; }
                setPSAPIPlayStatus(value);
            }
        }
        private int getPSAPIPlayStatus()
        {
            return _PSAPIPlayStatus;
        }
        private void setPSAPIPlayStatus(int value)
        {
            _PSAPIPlayStatus = value;
        }

        /// <summary>
        /// Setting PictureFitMode only stores the value; unlike FastPlayMode, nothing is passed on
        /// to viServer.
        /// </summary>
        public int PictureFitMode
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getPictureFitMode));
                return getPictureFitMode();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setPictureFitMode(value))); return; }
                setPictureFitMode(value);
            }
        }
        private int getPictureFitMode()
        {
            return _PictureFitMode;
        }
        private void setPictureFitMode(int value)
        {
            _PictureFitMode = value;
        }

        public int FastPlayMode
        {
            get
            {
                if (this.InvokeRequired) return (int)this.Invoke(new Func<int>(getFastPlayMode));
                return getFastPlayMode();
            }
            set
            {
                if (this.InvokeRequired) { this.Invoke(new MethodInvoker(() => setFastPlayMode(value))); return; }
                setFastPlayMode(value);
            }
        }
        private int getFastPlayMode()
        {
            return _FastPlayMode;
        }
        /// <summary>
        /// Stores the mode, and then, when a VISvr instance exists, sets viServer.OnlyKeyFrame.
        /// Mode 0 gives true; any other value, such as 1 or -1, gives false. With viServer null,
        /// only _FastPlayMode changes. Reached through the public setter, this already runs on the
        /// UI thread, so the FastPlayMode read inside returns _FastPlayMode without another Invoke.
        /// </summary>
        private void setFastPlayMode(int value)
        {
            _FastPlayMode = value;
            // Without this check, setting FastPlayMode before a server instance exists would throw
            // NullReferenceException.
            if (viServer != null)
            {
                // FastPlayMode=0 の時はキーフレームのみ
                viServer.OnlyKeyFrame = (FastPlayMode == 0);
            }
        }

        #endregion

        #region PlaybackThread
        /// <summary>フレーム表示ポーズ後に、フレームコールバックが来た時に、そのフレームを、再生制御のために捨てる必要があるかどうか</summary>
        private bool SkipNewFrameForPause = false;
        /// <summary>
        /// Has the same value as TimerPlaybackNeedSleepClear_Interval, so a sleep based on this
        /// constant and the timer's clear both last 1000 ms.
        /// </summary>
        private const int SleepMSPlaybackOperation = 1000;
        /// <summary>SleepMSPlaybackOperation期間ほど、再生制御処理をしていなければfalse</summary>
        private bool PlaybackNeedSleep = false;
        /// <summary>SleepMSPlaybackOperationのタイマー 一定時間後にPlaybackNeedSleep=falseにし、次の処理を受け付けられるようにする -- 1秒（自分の時間変更）</summary>
        private const int TimerPlaybackNeedSleepClear_Interval = 1000;
        /// <summary>
        /// Configured in the constructor as a one-shot 1000 ms timer whose handler is
        /// OnElapsed_TimerPlaybackNeedSleepClear; it runs only after something calls Start.
        /// </summary>
        private System.Timers.Timer TimerPlaybackNeedSleepClear = new System.Timers.Timer();
        #endregion

        #region DirectX
        #region 画像するDirectXの基本処理
        /// <summary>DirectX描画の排他処理</summary>
        private UA.CRITICAL_SECTION CritDispImage = new UA.CRITICAL_SECTION();
        /// <summary>
        /// A managed lock object kept separately from the native CritDispImage. Holding one does
        /// not exclude code that takes only the other, so both must be taken in the same order
        /// wherever both are used.
        /// </summary>
        private object lockObjDrawingDirectX = new object();
        /// <summary>
        /// IntPtr.Zero until the constructor stores the brush handle; the finalizer passes this
        /// field to UA.DeleteObject.
        /// </summary>
        private IntPtr blackBrush = IntPtr.Zero;
        /// <summary>
        /// Keyed by native handle (IntPtr). Dictionary is not thread-safe on its own, so any use
        /// from the timer or task threads has to be covered by one of the locks above.
        /// </summary>
        private Dictionary<IntPtr, D3D9Info> DirectXGraphicsInfoTable = new Dictionary<IntPtr, D3D9Info>();
        /// <summary>
        /// Keyed by an int, created empty with the control; a lookup of an absent key through the
        /// indexer throws KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        private Dictionary<int, TitleOperaionInfo> TitleOperationInfoTable = new Dictionary<int, TitleOperaionInfo>();
        #endregion

        ///// <summary>画面保護のため(Pause中でないかつ、フレームレート高すぎ)、大元のProtectedを表示させるかどうか</summary>
        private bool PlaybackFrameControled = false;

        #endregion

        #region VIAPI 内部 private変数,プロパティ

        /// <summary>FileRequestIdを適当に更新するため</summary>
        private int RequireFirstGetNextRecordEventTimeStartEnd = -1;
        #endregion
    }
}
