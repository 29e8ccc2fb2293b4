/*
 * Turns the panel's buttons, pickers and sliders into control-code events for a host, and draws
 * per-camera recording and alarm timelines for the Instant and Sync tabs. Record and alarm results
 * arrive per recorder host through setRecordData and setAlarmData and are expanded into one TLDB
 * row per 5-second slot. Once every host registered through setRecordIDS or AddRecordIDS has
 * reported both kinds, checkRedrowRequest redraws the stack of TimeLineObjct rows. The current
 * time lives in the TLDate and TLTime labels and the slider, where one slider unit is 5 seconds,
 * so 0 to 17279 spans a day. Two one-shot timers poll the host through onTLGetTime during
 * playback, and work arriving from other threads is run synchronously on the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Data;
using System.Timers;
using CALRIVEX.Lib.ClsPostgreSQL;
using System.Diagnostics;
using System.Threading;
using System.Globalization;


namespace CALRIVEX.control.GUI.PBPanel
{
    /// <summary>
    /// Interaction logic for PlayBackPanel.xaml
    /// </summary>
    public partial class PlayBackPanel : UserControl
    {
    #region 定義
        /// <summary>
        /// Speed step per monitor ID. SpeedUp keeps each value between 2 and 7, and getSpeed
        /// reports 2 for a monitor that has no entry yet.
        /// </summary>
        private Dictionary<int, int> speedCount = new Dictionary<int, int>();
        /// <summary>
        /// True while the panel is collapsed. button1_Click reads it to choose between expanding
        /// and collapsing, and only ChangeLongMode writes it.
        /// </summary>
        private bool m_isCompactStyle = false;
        /// <summary>
        /// Shared speed step for Sync mode. SyncSpeedUp moves it, and the SyncSpeed property reads
        /// or overwrites it.
        /// </summary>
        private int SyncSpeedCount = 0;//syncモードのスピード管理用
        private int m_SelectedCameraID;
        private int m_SelectedMonitorID;
        /// <summary>
        /// Play state per monitor ID, written by setPlayStatus. getPlayStatus treats a missing key
        /// as LIVE, and getSyncStatus and getAllMonitorInstantPlayStatus scan every entry.
        /// </summary>
        private Dictionary<int, PlayStatus> _playStatus = new Dictionary<int, PlayStatus>();
        /// <summary>
        /// Set once the Instant timeline has been given its first date and reload request.
        /// OpenModeControll mode 0 clears it, so the next expand starts again from today, and
        /// _setProcTime checks it before raising onTLReload.
        /// </summary>
        private bool Firstflg = false;
        /// <summary>
        /// Sync-tab counterpart of Firstflg. While it is false, selecting the Sync tab reloads that
        /// timeline for today; the first load and Reflesh_Click set it.
        /// </summary>
        private bool FarstflgSync = false;
        /// <summary>
        /// Timeline rows for both tabs, one per camera per 5-second slot, with the columns defined
        /// in DBDefine. It is read and written under TLLock.
        /// </summary>
        private DataTable TLDB;
        /// <summary>
        /// Mode value passed as syncmode throughout. The two mode constants also equal the Instant
        /// and Sync tab indexes, which is why event arguments send the tab's SelectedIndex as
        /// SyncMode.
        /// </summary>
        public const int INSTANT_MODE = 0;
        public const int SYNC_MODE = 1;

        /// <summary>
        /// Last custom date format applied by SetTimeFormat to either tab's date picker. The slider
        /// mouse-up handlers parse the date labels with it.
        /// </summary>
        private string DateFormat = "dd/MM/yyyy";
        /// <summary>
        /// Guards TLDB and the pending-host dictionaries against concurrent use by the data
        /// callbacks, the alarm retry tick and the redraw.
        /// </summary>
        private object TLLock = new object();

        /// <summary>
        /// One-shot poll timers, one per tab. Their Elapsed handlers call onTLGetTime on the UI
        /// thread and rearm themselves only while a selected monitor is in playback.
        /// </summary>
        private System.Timers.Timer TLClockTimer;
        private System.Timers.Timer TLClockTimerSync;
        /// <summary>
        /// Last lock value passed to SliderLock for each tab. PLAYSTATUS_PLAY means that tab's
        /// slider is disabled.
        /// </summary>
        private int InstantPlayStatus;
        private int SyncPlayStatus;
        /// <summary>
        /// Maps the alarm number found in alarm results to a local camera number. setAlm2CamDic
        /// fills it, and alarm results with no entry add no timeline row.
        /// </summary>
        private Dictionary<int, int> Alm2CamID = new Dictionary<int, int>();

        /// <summary>
        /// Hosts whose data is still awaited, each with a list of outstanding kinds: 0 for records
        /// and 1 for alarms, as passed to checkRedrowRequest. The timeline is redrawn only when the
        /// dictionary for that mode becomes empty.
        /// </summary>
        private Dictionary<string, List<int>> RecordIPS = new Dictionary<string,List<int>>();
        private Dictionary<string, List<int>> RecordIPSSync = new Dictionary<string, List<int>>();
        /// <summary>
        /// Maps a camera number to text whose first comma-separated part is a unit number and whose
        /// second part is the recorder key matched against MainIPA in the history table.
        /// </summary>
        private Dictionary<int, string> Cam2RecIPA = new Dictionary<int, string>();

        /// <summary>
        /// Retry timer on the dispatcher thread. It holds alarm results in its Tag until record
        /// data for the same host has arrived.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer TLAlarmDTTimer;

        /// <summary>
        /// Number of monitor windows. homeMonitorID holds one base monitor ID per window, and
        /// GetHomeMonitorPosition accepts offsets 0 to 15 from each base.
        /// </summary>
        public const int MAX_MONITOR_WINDOW = 4;//モニタ表示ウインドウサイズ

        /// <summary>
        /// Whether a right-click on REW or FF may open the step window while a tab other than Sync
        /// is shown.
        /// </summary>
        private bool m_canShowStepWindow;//Stepウインドウを表示するかどうか
        /// <summary>
        /// Chooses 24-hour or 12-hour patterns for the time labels and pickers.
        /// _getProcTimeOnTLLabel parses the label with the same choice, so both must change
        /// together through isTime24H.
        /// </summary>
        private bool _isTime24H;
        private int _LangType;
        private int _TimeFormat;
        #endregion
        //デフォルトコンストラクタ
        public PlayBackPanel()
        {
            // The table and timers are created before anything else touches them: redraws and data
            // callbacks read TLDB, and ChangeLongMode reads TLClockTimer.Enabled.
            InitializeComponent();
            DBDefine();
            TimerRun();
            // Every window starts with base -1 until the host assigns real base monitor IDs.
            homeMonitorID = new short[MAX_MONITOR_WINDOW];//homeMonitorIDを初期化
            for (int loopCnt = 0; loopCnt < MAX_MONITOR_WINDOW; loopCnt++)
            {
                homeMonitorID[loopCnt] = -1;
            }
            // _setProcTime and ChangeLongMode enforce the same bounds again, so times outside them
            // do not reach the pickers or labels through those paths.
            assingnmentDate.MinDate = new DateTime(2005, 01, 01, 0, 0, 0);
            assingnmentDate.MaxDate = new DateTime(2034, 12, 31, 23, 59, 59);
            assingnmentDateSync.MinDate = new DateTime(2005, 01, 01, 0, 0, 0);
            assingnmentDateSync.MaxDate = new DateTime(2034, 12, 31, 23, 59, 59);
        }
    #region ロング・ショートスタイル変更イベント
        /// <summary>
        /// Raised just before the toggle button expands (L) or collapses (S) the panel, so the host
        /// can lay out around the new width.
        /// </summary>
        public event EventHandler onChangeStyle_L;
        public event EventHandler onChangeStyle_S;
        public bool IsCompactStyle
        {
            get { return m_isCompactStyle; }
        }
    #endregion
        /// <summary>
        /// Each control event sends a PlayCtlElemEventArg whose controlCode comes from
        /// ElemNameToCodeMap or one of the DVR code enums. The playback events also carry the
        /// selected tab index as SyncMode and use a null sender, while the recording and DVR events
        /// pass the button.
        /// </summary>
        public event EventHandler<PlayCtlElemEventArg> onGoToDateClick;
        public event EventHandler<PlayCtlElemEventArg> onPlayCtlElemEvent;
        public event EventHandler<PlayCtlElemEventArg> onManualRecStartClick;
        public event EventHandler<PlayCtlElemEventArg> onManualRecStopClick;
        public event EventHandler<PlayCtlElemEventArg> onDVRMenuElemEvent;
        public event EventHandler<PlayCtlElemEventArg> onDVRSearchElemEvent;
        public event EventHandler<PlayCtlElemEventArg> onDVRMultiScreenElemEvent;
        public event EventHandler<PlayCtlElemEventArg> onDVRChannelElemEvent;
        /// <summary>
        /// Timeline requests to the host, each with a mode and a time: onTLRenew for a full load,
        /// onTLAutoRenew when the playing camera no longer matches a row, and onTLReload when the
        /// shown date changes.
        /// </summary>
        public event onTLDLG onTLRenew;
        public event onTLDLG onTLAutoRenew;
        public event onTLDLG onTLReload;
        /// <summary>
        /// Asks the host for a mode's current play time. The clock timers raise it, and so does the
        /// first Sync-tab selection.
        /// </summary>
        public event onTLGetTimeDLG onTLGetTime;
        public event EventHandler<STEPSETArgs> onStepSetEvent;
        public event RoutedEventHandler onCameraClick;
    #region spped広域の変数
        //for Sync
        public int SyncSpeed
        {
            get { return SyncSpeedCount; }
            set { SyncSpeedCount = value; }
        }
        /// <summary>
        /// Last status passed to SyncSpeedUp. A call with the same status counts up, and a call
        /// with a different status resets the count.
        /// </summary>
        public int SyncFFStatus { get; set; }
        //!for Sync
        public bool isGlobal { get; set; }
        /// <summary>
        /// Base monitor ID for each window, filled with -1 by the constructor and used by
        /// GetHomeMonitorPosition to place a monitor in a window and slot.
        /// </summary>
        public short[] homeMonitorID { get; set; }

        //Status Value定義
        public int PLAYSTATUS_PLAY { get { return 1; } }
        /// <summary>
        /// Values compared with PlayStatusNotice and passed to SliderLock. SliderLock treats any
        /// value other than PLAYSTATUS_PLAY as unlocked.
        /// </summary>
        public int PLAYSTATUS_STOP { get { return 0; } }
    #endregion
        /// <summary>
        /// Index of the visible tab: 0 is Instant, 1 is Sync and 2 is DVR.
        /// </summary>
        public int isSelectedTabIndex
        {
            get
            {
                return this.PBTabMenu.SelectedIndex;
            }
        }
        /// <summary>
        /// The step window is always allowed on the Sync tab. On the other tabs the stored flag
        /// decides.
        /// </summary>
        public bool canShowStepWindow
        {
            get
            {
                if (this.PBTabMenu.SelectedIndex == 1)
                {
                    return true;
                }
                else
                {
                    return m_canShowStepWindow;
                }
            }
            set
            {
                m_canShowStepWindow = value;
            }
        }
    #region ロング・ショートスタイル変更メソッド
        /// <summary>
        /// Toggles between the expanded and collapsed layout. The first expand after the panel was
        /// opened or hidden also moves the Instant timeline to today's midnight, selects the 24H
        /// scale and asks the host for a full load at the current time.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            //ボタンに表示されるイメージの切り替え
            if (m_isCompactStyle)
            {
                if (onChangeStyle_L != null)
                    onChangeStyle_L(sender, e);
                ChangeLongMode(true);
                if (!Firstflg)
                {

                    // When this changes the combo index, comboBox1_SelectionChanged rescales the
                    // slider and redraws around the midnight time just set.
                    setProcTime(INSTANT_MODE, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0));
                    comboBox1.SelectedIndex = 0;

                    if (onTLRenew != null)
                    {
                        onTLRenew(INSTANT_MODE, DateTime.Now);
                    }
                    
                }
                Firstflg = true;
            }
            else
            {
                if (onChangeStyle_S != null)
                    onChangeStyle_S(sender, e);
                ChangeLongMode(false);
            }            
        }

        /// <summary>
        /// Expands (true) or collapses the panel. It animates the width, swaps the toggle images,
        /// shows or hides the Instant date and time pickers, and starts or stops the clock timers.
        /// </summary>
        public void ChangeLongMode(bool mode)
        {
            if(mode)
            {
                MakeAnimation(1050d);
                this.imageOpen.Visibility = Visibility.Hidden;
                this.imageClose.Visibility = Visibility.Visible;
                //上限を２０３４年１２月３１日２３時５９分５９秒に補正
                DateTime limit_dt = new DateTime(2034, 12, 31, 23, 59, 59);
                // If the system clock is past the pickers' upper bound, all pickers are set to
                // that bound, because they cannot hold a later value.
                if (DateTime.Now > limit_dt)
                {
                    setDateTime(limit_dt);
                }
                this.WindowsFormsHost1.Visibility = Visibility.Visible;
                this.WindowsFormsHost2.Visibility = Visibility.Visible;
                m_isCompactStyle = false;

                // The call is skipped when the Instant timer is already running, so a pending tick
                // keeps its countdown.
                if (!TLClockTimer.Enabled)
                {
                    opeTLClockTimer(true);
                }
            }
            else
            {
                MakeAnimation(200d);
                this.imageOpen.Visibility = Visibility.Visible;
                this.imageClose.Visibility = Visibility.Hidden;
                this.WindowsFormsHost1.Visibility = Visibility.Hidden;
                this.WindowsFormsHost2.Visibility = Visibility.Hidden;
                m_isCompactStyle = true;
                // Stopping also resets both intervals to one second, ready for the next start.
                opeTLClockTimer(false);
            }
        }
    #endregion
    #region 再生コントロールパネルOPEN・END制御
        /// <summary>
        /// Sets the panel's display state. 0 hides it and resets the first-load flags and the Sync
        /// scale, 1 shows it collapsed, and 2 shows it expanded and loads today's Instant timeline
        /// on the first open. Any other value does nothing.
        /// </summary>
        public void OpenModeControll(int mode)
        {
            switch (mode)
            {
                case 0://非表示
                    //Extend:Trueの場合はMinimumに戻しておく
                    this.Visibility = Visibility.Hidden;
                    this.ChangeLongMode(false);
                    Firstflg = false;
                    // Returns the Sync scale to 24H so the next Sync load starts with a whole day
                    // in view.
                    if (comboBox1Sync.SelectedIndex != 0)
                    {
                        comboBox1Sync.SelectedIndex = 0;
                    }
                    if (this.PBTabMenu.SelectedIndex != 0)
                    {
                        //syncからinstantにMODEが切り替わったときは、同期中の場合は同期前の状態に同期状態を戻す

                        if (this.PBTabMenu.SelectedIndex == 1)
                        {
                            int[] ids = this.getSelectedMonID(SYNC_MODE);
                            // When the panel is hidden from the Sync tab, FarstflgSync is cleared
                            // unless the first Sync row's monitor is in SYNC play, so the next
                            // Sync-tab selection reloads from today.
                            if (ids.Count() > 0 && this._playStatus.Count > 0)
                            {
                                if (this.getPlayStatus(ids[0]) != PlayStatus.SYNC)
                                {
                                    this.FarstflgSync = false;
                                }
                            }
                            else
                            {
                                this.FarstflgSync = false;
                            }
                        }
                        // Hiding always leaves the panel on the Instant tab.
                        this.PBTabMenu.SelectedIndex = 0;
                    }
                          
                    break;
                case 1://ロングモード保ちつつ非表示
                    this.Visibility = Visibility.Visible;
                    this.ChangeLongMode(false);
                    break;
                case 2://ロングモードで表示
                    this.ChangeLongMode(true);
                    this.Visibility = Visibility.Visible;
                    if (!Firstflg)
                    {
                        
                        setProcTime(INSTANT_MODE, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0));
                        //マニュアル操作
                        comboBox1.SelectedIndex = 0;

                        if (onTLRenew != null)
                        {
                            onTLRenew(INSTANT_MODE, DateTime.Now);
                        }
                    }
                    Firstflg = true;
                    break;
            }
        }
        #region ロング・ショートスタイル変更メソッド
        /// <summary>
        /// Animates the Width of the element named main, which is this control, to the given value
        /// over 200 ms. The expanded value 1050 matches the width declared in the XAML.
        /// </summary>
        private void MakeAnimation(double num)
        {
            Storyboard story = new Storyboard();
            Duration duration = new Duration(TimeSpan.FromMilliseconds(200));
            DoubleAnimation animation = new DoubleAnimation(num, duration);
            Storyboard.SetTargetProperty(animation, new PropertyPath(Canvas.WidthProperty));
            Storyboard.SetTargetName(animation, this.main.Name);

            // The Completed handler removes the animation and unsubscribes itself when the
            // storyboard ends.
            story.Completed += new EventHandler(s_Completed);
            story.Children.Add(animation);
            animation = null;
            this.BeginStoryboard(story);
        }
        private void s_Completed(object sender, EventArgs e)
        {
            Storyboard story = sender as Storyboard;
            if (story != null)
            {
                //Clearメソッドによる不要リソースの削除
                story.Children.Clear();
                // Unsubscribing with a new delegate works because delegates compare equal by
                // target and method.
                story.Completed -= new EventHandler(s_Completed);
                story = null;
            }
        }
    #endregion
        #endregion
    #region speedCountの管理
        //for Async
        public void SpeedUp(int MonID, bool isUp)
        {
            // The first call for a monitor only registers it at step 2, whatever isUp is. After
            // that, isUp adds one step up to 7 and false resets to 2; for example, 2 followed by
            // three up calls gives 5, and four more stop at 7.
            if (speedCount.ContainsKey(MonID))
            {
                if (isUp)
                {
                    speedCount[MonID] = speedCount[MonID] + 1;
                    if (speedCount[MonID] > 7)
                    {
                        speedCount[MonID] = 7;
                    }
                }
                else
                {
                    //SpeedCountの初期化
                    speedCount[MonID] = 2;
                }
            }
            else
            {
                speedCount.Add(MonID, 2);
            }
        }
        /// <summary>
        /// A monitor that has never been registered reports the default step 2.
        /// </summary>
        public int getSpeed(int MonID)
        {
            if (speedCount.ContainsKey(MonID))
            {
                return speedCount[MonID];
            }
            else
            {
                return 2;
            }
        }
        /// <summary>
        /// Overwrites the step directly, without the 2 to 7 bounds that SpeedUp keeps.
        /// </summary>
        public void setSpeed(int MonID, int Step)
        {
            speedCount[MonID] = Step;
        }
        //!for Async


        //for Sync
        public void SyncSpeedUp(int Status)
        {
            // Counts up while the same status repeats and restarts at 2 when it changes. For
            // example, A after B gives 2, two more A calls give 3 and 4, then B gives 2 again. The
            // count stops at 7.
            if (SyncFFStatus == Status)
            {
                if (SyncSpeedCount != 7)
                    SyncSpeedCount++;
            }
            else
            {
                SyncSpeedCount = 2;//初期化
            }

            SyncFFStatus = Status;
        }
        //!for Sync
        #endregion
    #region TimeLine関数
        public void opeTLClock(bool Enable)
        {
            // Public entry for starting or stopping both clock timers from any thread.
            this.opeTLClockTimer(Enable);
        }
        /// <summary>
        /// Runs directly on the UI thread, or otherwise through a synchronous Dispatcher.Invoke, so
        /// a caller on another thread waits until the timers have changed.
        /// </summary>
        private void opeTLClockTimer(bool Enable)
        {
            //ThreadSafeで起動;
            if (this.CheckAccess())
            {
                if (Enable == false)
                {
                    // The interval drops to one second while the timers are stopped, so the next
                    // start polls soon. The Elapsed handlers set it back to
                    // DEFINE_INTERVAL_TLCLOCK when they rearm.
                    TLClockTimer.Interval = 1000;
                    TLClockTimerSync.Interval = 1000;
                }
                // Enabled is written only when it differs from the requested state.
                if (TLClockTimer.Enabled != Enable)
                {
                    TLClockTimer.Enabled = Enable;
                }

                if (TLClockTimerSync.Enabled != Enable)
                {
                    TLClockTimerSync.Enabled = Enable;
                }
            }
            else
            {
                Action operation = () =>
                {
                    // Same steps as the UI-thread branch, marshalled to the dispatcher.
                    Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + " TimerEnableAction");
                    if (Enable == false)
                    {
                        TLClockTimer.Interval = 1000;
                        TLClockTimerSync.Interval = 1000;
                    }
                    if (TLClockTimer.Enabled != Enable)
                    {
                        TLClockTimer.Enabled = Enable;
                    }

                    if (TLClockTimerSync.Enabled != Enable)
                    {
                        TLClockTimerSync.Enabled = Enable;
                    }
                };
                this.Dispatcher.Invoke(operation, new object[] { });
                operation = null;
            }
        }
    #endregion

        //GoToDate
        private void btnGoToDate_Click(object sender, RoutedEventArgs e)
        {
            // Shared by the Go buttons on both tabs. The selected tab index tells the host which
            // tab's pickers hold the target time; getProcTime reads them. The clock is stopped
            // around the event and restarted, so the first poll afterwards comes about one second
            // later.
            this.opeTLClockTimer(false);
            if (onGoToDateClick != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.GoToDate;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onGoToDateClick(null, arg);
            }
            this.opeTLClockTimer(true);
        }
        #region 再生操作コントロールボタンイベントハンドラ

        /// <summary>
        /// Rew 巻き戻しボタン
        /// </summary>
        public void btnRew_Click(object sender, RoutedEventArgs e)
        {
            // All playback buttons follow this pattern: stop the clock, raise onPlayCtlElemEvent
            // with the button's code and the selected tab, then restart the clock. The one-second
            // first tick lets the time display catch up with the new play state.
            this.opeTLClockTimer(false);
            if (onPlayCtlElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.Rew;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onPlayCtlElemEvent(null, arg);

            }
           this.opeTLClockTimer(true);
        }
        /// <summary>
        /// A right-click opens a step-setting window at the mouse position converted to screen
        /// coordinates, and StepSetEvent forwards the choice. setButtonVisible gets 1 here and 0
        /// for FF.
        /// </summary>
        private void btnRew_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if(!this.canShowStepWindow)
            {
                return;
            }
            stepSetPanel stepset = new stepSetPanel();
            stepset.setButtonVisible(1);
            stepset.StepSetEvent += new EventHandler<STEPSETArgs>(this.StepSetEvent);
            System.Windows.Point point = new System.Windows.Point();
            point = Mouse.GetPosition(this);

            point = this.PointToScreen(point);
            stepset.Top = point.Y;
            stepset.Left = point.X;
            stepset.Show();
        }
        
        /// <summary>
        /// FF 早送りボタン
        /// </summary>
        public void btnFF_Click(object sender, RoutedEventArgs e)
        {
            // Fast-forward, with the same stop, raise and restart sequence as btnRew_Click.
            this.opeTLClockTimer(false);
            if (onPlayCtlElemEvent != null)
            {

                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.FF;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onPlayCtlElemEvent(null, arg);

            }
           this.opeTLClockTimer(true);
        }
        /// <summary>
        /// Works like the REW right-click, but places the window left of the pointer when it would
        /// pass the right edge of the primary screen. For example, a pointer at 1800 with a
        /// 300-wide window on a 1920-wide screen puts Left at 1500.
        /// </summary>
        private void btnFF_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!this.canShowStepWindow)
            {
                return;
            }
            int width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            stepSetPanel stepset = new stepSetPanel();
            stepset.setButtonVisible(0);
            stepset.StepSetEvent += new EventHandler<STEPSETArgs>(this.StepSetEvent);
            System.Windows.Point point = new System.Windows.Point();
            point = Mouse.GetPosition(this);

            point = this.PointToScreen(point);
            stepset.Top = point.Y;

            if (point.X + stepset.Width > width)
            {
                stepset.Left = point.X - stepset.Width;
            }
            else
            {
                stepset.Left = point.X;
            }
            
            stepset.Show();
        }
        #region 設定変更イベント
        /// <summary>
        /// Relays the step window's choice to onStepSetEvent with a null sender.
        /// </summary>
        private void StepSetEvent(object sender, STEPSETArgs e)
        {
            if (onStepSetEvent != null)
            {
                onStepSetEvent(null, e);
            }
        }
        #endregion

        /// <summary>
        /// PrevImage 直前の画像表示
        /// </summary>
        private void btnPrevImage_Click(object sender, RoutedEventArgs e)
        {
            // Previous-image step, using the same clock stop and restart around the event.
            this.opeTLClockTimer(false);
            if (onPlayCtlElemEvent != null)
            {

                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.PrevImage;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onPlayCtlElemEvent(null, arg);

            }
            this.opeTLClockTimer(true);
        }
        /// <summary>
        /// NextImage 直後の画像表示
        /// </summary>
        private void btnNextImage_Click(object sender, RoutedEventArgs e)
        {
            // Next-image step, following the previous-image pattern.
            this.opeTLClockTimer(false);
            if (onPlayCtlElemEvent != null)
            {

                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.NextImage;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onPlayCtlElemEvent(null, arg);

            }
            this.opeTLClockTimer(true);
        }
        /// <summary>
        /// Reverse 逆再生
        /// </summary>
        public void btnReverse_Click(object sender, RoutedEventArgs e)
        {
            // Reverse play, raised with the selected tab index like the other playback codes.
            this.opeTLClockTimer(false);
            if (onPlayCtlElemEvent != null)
            {

                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.Reverse;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onPlayCtlElemEvent(null, arg);

            }
            this.opeTLClockTimer(true);
        }
        /// <summary>
        /// Play 再生
        /// </summary>
        public void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // Play, raised with the selected tab index like the other playback codes.
            this.opeTLClockTimer(false);
            if (onPlayCtlElemEvent != null)
            {

                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.Play;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onPlayCtlElemEvent(null, arg);

            }
            this.opeTLClockTimer(true);
        }
        /// <summary>
        /// Stop 再生停止
        /// </summary>
        public void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // Stop, raised with the selected tab index like the other playback codes.
            this.opeTLClockTimer(false);
            if (onPlayCtlElemEvent != null)
            {

                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.Stop;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onPlayCtlElemEvent(null, arg);

            }
            this.opeTLClockTimer(true);
        }
        /// <summary>
        /// Pause 一時停止
        /// </summary>
        public void btnPause_Click(object sender, RoutedEventArgs e)
        {
            // Pause, raised with the selected tab index like the other playback codes.
            this.opeTLClockTimer(false);
            if (onPlayCtlElemEvent != null)
            {

                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.Pause;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onPlayCtlElemEvent(null, arg);
            }
            this.opeTLClockTimer(true);
        }
        #endregion

        /// <summary>
        /// Manual recording start and stop leave the clock timers alone and pass the button as
        /// sender, unlike the playback buttons.
        /// </summary>
        private void btnManualRecStart_Click(object sender, RoutedEventArgs e)
        {
            if (onManualRecStartClick != null)
            {

                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.ManualRecStart;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onManualRecStartClick(sender, arg);

            }
        }
        private void btnManualRecStop_Click(object sender, RoutedEventArgs e)
        {
            if (onManualRecStopClick != null)
            {

                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)ElemNameToCodeMap.ManualRecStop;
                arg.SyncMode = this.PBTabMenu.SelectedIndex;
                onManualRecStopClick(sender, arg);

            }
        }

        #region 時刻取得・時刻設定メソッド
        /// <summary>日付と時刻を取得</summary>
        /// <param name="syncmode">表示モード</param>
        /// <returns>現在指定している日付と時刻</returns>
        public DateTime getDateTime(int syncmode)
        {
            // Combines the date part of the date picker with the hour, minute and second of the
            // time picker, because each picker holds only one half. Any syncmode other than
            // INSTANT_MODE reads the Sync pickers.
            if (syncmode == INSTANT_MODE)
            {
                return this.getDateTime();
            }
            else
            {
                return new DateTime(assingnmentDateSync.Value.Year, assingnmentDateSync.Value.Month, assingnmentDateSync.Value.Day, assingnmentTimeSync.Value.Hour, assingnmentTimeSync.Value.Minute, assingnmentTimeSync.Value.Second);
            }
        }
        /// <summary>日付と時刻を取得</summary>
        /// <returns>現在指定している日付と時刻</returns>
        public DateTime getDateTime()
        {
            // Instant-tab version, also used by getDateTime(INSTANT_MODE).
            return new DateTime(assingnmentDate.Value.Year, assingnmentDate.Value.Month, assingnmentDate.Value.Day, assingnmentTime.Value.Hour, assingnmentTime.Value.Minute, assingnmentTime.Value.Second);
        }
        /// <summary>日付と時刻を設定</summary>
        /// <param name="setDate">設定する日付と時刻</param>
        public void setDateTime(DateTime setDate)
        {
            // Writes the same value to all four pickers, then reapplies the current date format to
            // both tabs' pickers and labels.
            assingnmentDate.Value = setDate;
            assingnmentTime.Value = setDate;

            assingnmentDateSync.Value = setDate;
            assingnmentTimeSync.Value = setDate;
            SetTimeFormat(TimeFormat, LangType);
            SetTimeFormat(TimeFormat, LangType, 1);

        }
        
        /// <summary>24時間設定を取得/設定</summary>
        public bool isTime24H
        {
            get { return _isTime24H; }
            set
            {
                // Switching rewrites both time pickers' formats and recomputes both time labels
                // from the slider positions, because _getProcTimeOnTLLabel parses the labels back
                // with the matching pattern.
                _isTime24H = value;
                string TimeCustomFormat;
                string tlTimeCapFormat;
                if (value)
                {
                    TimeCustomFormat = "HH:mm";
                    tlTimeCapFormat = "HH:mm:ss";
                }
                else
                {
                    TimeCustomFormat = "hh:mm tt";
                    tlTimeCapFormat = "hh:mm:ss tt";
                }
                assingnmentTime.CustomFormat = TimeCustomFormat;
                assingnmentTimeSync.CustomFormat = TimeCustomFormat;

                //label表示変更
                DateTime dt = new DateTime();
                // Slider units are 5 seconds: value 7560 gives 37800 s, shown as 10:30:00 or
                // 10:30:00 AM. The "00000" format rounds the product to a whole number before it
                // is parsed.
                TimeSpan ts = new TimeSpan(0, 0, int.Parse((TLslider.Value * 5).ToString("00000")));
                dt += ts;
                TLTime.Text = dt.ToString(tlTimeCapFormat);



                DateTime dt2 = new DateTime();
                TimeSpan ts2 = new TimeSpan(0, 0, int.Parse((TLsliderSync.Value * 5).ToString("00000")));
                dt2 += ts2;
                TLTimeSync.Text = dt2.ToString(tlTimeCapFormat);
            }
        }
        public int LangType
        {
            get { return _LangType; }
            set
            {
                _LangType = value;
            }
        }
        /// <summary>
        /// Applies the date format code (0 to 4, see SetTimeFormat) to both tabs' pickers and date
        /// labels.
        /// </summary>
        public int TimeFormat
        {
            get { return _TimeFormat; }
            set
            {
                _TimeFormat = value;
                SetTimeFormat(_TimeFormat, LangType);
                SetTimeFormat(_TimeFormat, LangType, 1);
            }
        }

        /// <summary>日付CloseUpイベント</summary>
        private void assingnmentDate_CloseUp(object sender, EventArgs e)
        {
            // Reapplies the current format to the Instant picker and date label each time the
            // calendar drop-down closes.
            SetTimeFormat(TimeFormat, LangType);
        }
        /// <summary>日付CloseUpイベント</summary>
         private void assingnmentDateSync_CloseUp(object sender, EventArgs e)
        {
            SetTimeFormat(TimeFormat, LangType, 1);
        }

        private int SetTimeFormat(int type, int lng)
        {
            return SetTimeFormat(type, lng, 0);
        }
        /// <summary>
        /// Sets a mode's date picker format from the code and rewrites that mode's date label in
        /// the new format. The label is parsed with the picker's old format first, because
        /// _getProcTimeOnTLLabel later parses it with the new one. For example, a dd/MM/yyyy label
        /// is re-rendered as yyyy/MM/dd after code 4.
        /// </summary>
        private int SetTimeFormat(int type, int lng, int syncmode)
        {
            //Sync/非SyncにTimePickerが依存している
            System.Windows.Forms.DateTimePicker assingnmentDateOBJ;
            TextBlock TLDateOBJ;
            if (syncmode == INSTANT_MODE)
            {
                assingnmentDateOBJ = assingnmentDate;
                TLDateOBJ = TLDate;
            }
            else
            {
                assingnmentDateOBJ = assingnmentDateSync;
                TLDateOBJ = TLDateSync;
            }

            string locale = Thread.CurrentThread.CurrentCulture.ToString();
            DateTime targetDt;
            if (!String.IsNullOrEmpty(TLDateOBJ.Text))
            {
                targetDt = DateTime.ParseExact(TLDateOBJ.Text, assingnmentDateOBJ.CustomFormat, null);
            }
            else
            {
                // With an empty label this value is never used, because the label is rewritten
                // only when it has text.
                targetDt = DateTime.Parse("2000/01/01");//取得できないのでdummy
            }

            //TimePickerに時刻書式を設定する
            switch (type)
            {
                // Codes: 0 is day-month-year, 1 is day, abbreviated month, year, 2 is
                // month-day-year, 3 is abbreviated month, day, year, and 4 is year-month-day.
                // Codes 1 and 3 keep numeric months for the listed Chinese locales.
                case 0:
                    assingnmentDateOBJ.CustomFormat = "dd/MM/yyyy";
                    break;
                case 1:
                    //中国系Localeは英語書式に補正
                    if (locale.Equals("zh-CN") || locale.Equals("zh-SG") || locale.Equals("zh-MO") || locale.Equals("zh-TW"))
                    {
                        assingnmentDateOBJ.CustomFormat = "dd/MM/yyyy";
                    }
                    else
                    {
                        assingnmentDateOBJ.CustomFormat = "dd/MMM/yyyy";
                    }
                    break;
                case 2:
                    assingnmentDateOBJ.CustomFormat = "MM/dd/yyyy";
                    break;
                case 3:
                    //中国系Localeは英語書式に補正
                    if (locale.Equals("zh-CN") || locale.Equals("zh-SG") || locale.Equals("zh-MO") || locale.Equals("zh-TW"))
                    {
                        assingnmentDateOBJ.CustomFormat = "MM/dd/yyyy";
                    }
                    else
                    {
                        assingnmentDateOBJ.CustomFormat = "MMM/dd/yyyy";
                    }
                    break;
                case 4:
                    assingnmentDateOBJ.CustomFormat = "yyyy/MM/dd";
                    break;
                default:
                    // An unknown code returns -3 before anything has changed.
                    return -3;
            }
            // DateFormat is shared by both modes, so the last call decides the format the slider
            // mouse-up handlers parse with.
            DateFormat = assingnmentDateOBJ.CustomFormat;

            if (!String.IsNullOrEmpty(TLDateOBJ.Text))
            {
                TLDateOBJ.Text = targetDt.ToString(assingnmentDateOBJ.CustomFormat);
            }

            return 0;
        }
        #endregion
        #region 再生状況取得・管理メソッド
        public PlayStatus getPlayStatus(int pos)
        {
            // A monitor with no recorded status is treated as LIVE. Each lookup is written to the
            // trace.
            PlayStatus returnStatus = PlayStatus.LIVE;
            System.Diagnostics.Trace.WriteLine("getPlayStatus pos[" + pos.ToString() + "]");
            if (this._playStatus.ContainsKey(pos))
            {
                returnStatus = this._playStatus[pos];
                System.Diagnostics.Trace.WriteLine("getPlayStatus status[" + returnStatus.ToString() + "]");
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("getPlayStatus status[" + returnStatus.ToString() + "]");
            }
            return returnStatus;
        }
        public void setPlayStatus(int pos, PlayStatus status)
        {
            // Adds or overwrites the status for a monitor.
            this._playStatus[pos] = status;            
        }
        /// <summary>
        /// Returns a monitor ID, not a status. It is the first Instant row's monitor when that
        /// monitor has a status other than LIVE; otherwise, including when the Instant stack is
        /// empty, it is -1. The clock timers rearm only while it is not -1.
        /// </summary>
        public int getAllMonitorInstantPlayStatus
        {
            get
            {
                List<int> playstatusArray = new List<int>();
                int[] SelectedMonitorIDArray = this.getSelectedMonID(INSTANT_MODE);
                if (SelectedMonitorIDArray.Length != 0)
                {
                    foreach (int key in _playStatus.Keys)
                    {
                        if (_playStatus[key] != PlayStatus.LIVE)
                        {
                            playstatusArray.Add(key);
                        }
                    }
                    if (playstatusArray.Count > 0)
                    {
                        for (int loopcnt = 0; loopcnt < playstatusArray.Count; loopcnt++)
                        {
                            if (SelectedMonitorIDArray[0] == playstatusArray[loopcnt])
                            {
                                int ret = playstatusArray[loopcnt];
                                playstatusArray = null;
                                SelectedMonitorIDArray = null;
                                return ret;
                            }
                        }
                        playstatusArray = null;
                        SelectedMonitorIDArray = null;
                        return -1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    playstatusArray = null;
                    SelectedMonitorIDArray = null;
                    return -1;
                }
            }
        }
        /// <summary>
        /// Returns -1 when no statuses are recorded, 1 when any monitor is in SYNC, and 0
        /// otherwise.
        /// </summary>
        public int getSyncStatus
        {
            get
            {
                if (_playStatus.Count > 0)
                {
                    foreach (int key in this._playStatus.Keys)
                    {
                        if (_playStatus[key] == PlayStatus.SYNC)
                        {
                            return 1;
                        }
                    }
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        }
        #endregion
        #region DVR専用操作パネル

        /// <summary>
        /// メニューボタン操作
        /// </summary>
        private void btnMenuOff_Click(object sender, RoutedEventArgs e)
        {
            // Each DVR menu button sends one DVRMenuCode through onDVRMenuElemEvent with the
            // button as sender. No tab index is attached.
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.OFF;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuOn_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.ON;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuUp_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.UP;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuDown_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.DOWN;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuLeft_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.LEFT;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuRight_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.RIGHT;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuSet_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.SET;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuEsc_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.ESC;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuInc_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.INC;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuDec_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.DEC;
                onDVRMenuElemEvent(sender, arg);
            }
        }
        private void btnMenuDel_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMenuElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMenuCode.DEL;
                onDVRMenuElemEvent(sender, arg);
            }
        }

        /// <summary>
        /// 検索ボタン操作
        /// </summary>
        private void btnDVRSearchOff_Click(object sender, RoutedEventArgs e)
        {
            // Each search button sends one DVRSearchCode through onDVRSearchElemEvent in the same
            // way.
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.OFF;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchTime_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.TIME;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchRecordList_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.RECORDLIST;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchRecordThumb_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.RECORDTHUMB;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchVMDList_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.VMDLIST;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchVMDThumb_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.VMDTHUMB;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchMarkList_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.MARKLIST;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchMarkThumb_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.MARKTHUMB;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchCurUp_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.CUR_UP;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchCurDown_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.CUR_DOWN;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchCurLeft_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.CUR_LEFT;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchCurRight_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.CUR_RIGHT;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchSet_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.SET;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchEsc_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.ESC;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchNextScreen_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.NEXT_SCREEN;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchPrevScreen_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.PREV_SCREEN;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchIncVal_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.INC_VAL;
                onDVRSearchElemEvent(sender, arg);
            }
        }
        private void btnDVRSearchDecVal_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRSearchElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRSearchCode.DEC_VAL;
                onDVRSearchElemEvent(sender, arg);
            }
        }

        /// <summary>
        /// ２画面モード駆動ボタン
        /// </summary>
        private void btnDVRMultiScreenNext_Click(object sender, RoutedEventArgs e)
        {
            // The multi-screen and channel buttons send NEXT or PREV through their own events,
            // with the button as sender.
            if (onDVRMultiScreenElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMultiScreenCode.NEXT;
                onDVRMultiScreenElemEvent(sender, arg);
            }
        }
        private void btnDVRMultiScreenPrev_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRMultiScreenElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRMultiScreenCode.PREV;
                onDVRMultiScreenElemEvent(sender, arg);
            }
        }

        /// <summary>
        /// チャンネル切替
        /// </summary>
        private void btnDVRChannelNext_Click(object sender, RoutedEventArgs e)
        {
            // Channel stepping, sent through onDVRChannelElemEvent.
            if (onDVRChannelElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRChannelCode.NEXT;
                onDVRChannelElemEvent(sender, arg);
            }
        }
        private void btnDVRChannelPrev_Click(object sender, RoutedEventArgs e)
        {
            if (onDVRChannelElemEvent != null)
            {
                PlayCtlElemEventArg arg = new PlayCtlElemEventArg();
                arg.controlCode = (int)DVRChannelCode.PREV;
                onDVRChannelElemEvent(sender, arg);
            }
        }
        # endregion
        #region タイムライン描画に関するメソッド
        /// <summary>レコーダーデータ受信</summary>
        /// <param name="result">フラグ 0:正常に終了 それ以外:エラー検知</param>
        /// <param name="ret">処理データ</param>
        /// <param name="mode">モード(0:Instant 1:Sync)</param>
        public void setRecordData(int result, ArrayList ret, int mode, string host)
        {
            // Replaces the record rows of every camera in the result, adds backup-history marks
            // for the tab's cameras, and then marks this host's record kind (0) as received. The
            // host is marked even when nothing was added, so an empty result still lets the redraw
            // happen once all hosts have reported.
            Trace.WriteLine("[Call] setRecordData mode[" + mode.ToString() +"] host[" +host + "]");
            List<TLRecRddDate> RecRddDateList = new List<TLRecRddDate>();
            // Backup marks are gathered before TLLock is taken. Gathering may call
            // getSelectedCamID and getProcTime on the dispatcher synchronously.
            setRecRedundantData(mode, ref RecRddDateList);
            if (ret.Count != 0 || RecRddDateList.Count != 0)
            {
                lock (TLLock)
                {
                    
                    if (ret.Count != 0)
                    {
                        List<string> CamIDDISTINCT = new List<string>();
                        string WherePart;
                        // Builds an IN list of distinct camera IDs. For A and B the text grows to
                        // ('A','B',' and dropping the last two characters then adding ) gives
                        // ('A','B'). Every row for those cameras is removed, alarm and backup rows
                        // included, before the new records are added.
                        WherePart = "('";
                        foreach (SearchResult res in ret)
                        {
                            if (!CamIDDISTINCT.Contains(res.CameraID))
                            {
                                CamIDDISTINCT.Add(res.CameraID);
                                WherePart = WherePart + res.CameraID + "','";
                            }
                        }
                        WherePart = WherePart.Remove(WherePart.Length - 2);
                        WherePart = WherePart + ")";
                        foreach (DataRow row in TLDB.Select("CameraID IN " + WherePart))
                        {
                            TLDB.Rows.Remove(row);
                        }
                        foreach (SearchResult res in ret)
                        {

                            // Start and end are a date and a time separated by a space. The
                            // current culture's date and time separators are replaced by the
                            // invariant ones before parsing.
                            string[] start = res.start.Split(' ');
                            string[] fin = res.fin.Split(' ');
                            System.Globalization.DateTimeFormatInfo UTC_Ci = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                            if (UTC_Ci.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
                            {
                                start[0] = start[0].Replace(UTC_Ci.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
                                fin[0] = fin[0].Replace(UTC_Ci.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
                            }
                            if (UTC_Ci.TimeSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                            {
                                start[1] = start[1].Replace(UTC_Ci.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                                fin[1] = fin[1].Replace(UTC_Ci.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                            }
                            string startStr = String.Join(" ", start);
                            string startfinStr = String.Join(" ", fin);
                            DateTime sd, ed;
                            DateTime.TryParse(startStr, out sd);
                            DateTime.TryParse(startfinStr, out ed);

                            // For dst S an hour is taken off before conversion. ToLocalTime treats
                            // the unspecified parsed value as UTC.
                            if (res.dst.Equals("S"))
                            {
                                sd = sd - TimeSpan.FromHours(1);
                                ed = ed - TimeSpan.FromHours(1);
                            }

                            sd = sd.ToLocalTime();
                            ed = ed.ToLocalTime();

                            start = null;
                            fin = null;
                            RECCOLOR recordType;
                            // MAN, SCH and EVL keep their own colour, and any other event type is
                            // drawn as EVT.
                            switch (res.eventtype)
                            {
                                case "MAN": recordType = RECCOLOR.MAN;
                                    break;
                                case "SCH": recordType = RECCOLOR.SCH;
                                    break;
                                case "EVL": recordType = RECCOLOR.EVL;
                                    break;
                                default: recordType = RECCOLOR.EVT;
                                    break;
                            }
                            // Adds one row per 5-second slot from start to end inclusive. A
                            // recording from 10:00:00 to 10:01:00 adds 13 rows with time 7200 to
                            // 7212, because the time column is seconds of the day divided by 5,
                            // the same unit as the slider.
                            for (DateTime st = sd; st <= ed; st = st.AddSeconds(5))
                            {
                                DataRow newRow = TLDB.NewRow();
                                newRow["dvr"] = res.dvr;
                                newRow["CameraID"] = res.CameraID;
                                // The date is stored as year/month/day text with invariant
                                // separators, so it matches the TLReDraw filter, which formats the
                                // date with literal slashes.
                                string date = String.Format("{0:D4}/{1:D2}/{2:D2}", st.Year, st.Month, st.Day);
                                System.Globalization.DateTimeFormatInfo ci = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                                if (ci.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
                                {
                                    date = date.Replace(ci.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
                                }
                                newRow["date"] = date;
                                newRow["time"] = ((st.Hour * 3600 + st.Minute * 60 + st.Second) / 5);
                                newRow["tzn"] = res.tzn;
                                newRow["dst"] = res.dst;
                                newRow["type"] = (int)recordType;
                                TLDB.Rows.Add(newRow);
                                date = null;
                            }
                        }
                    }
                    if (RecRddDateList.Count != 0)
                    {
                        // Backup marks replace older marks of the same cameras; see
                        // setRecRddDataToTLDB.
                        setRecRddDataToTLDB(RecRddDateList);
                        RecRddDateList.Clear();
                    }
                }
            }
            RecRddDateList = null;
            // Always reached, so this host's record kind is cleared even when the result was
            // empty.
            checkRedrowRequest(mode, host, 0);
        }

        /// <summary>受信完了したRecorderを管理から外し、全て揃えばタイムラインを再描画する</summary>
        /// <param name="mode">モード(0:Instant 1:Sync)</param>
        /// <param name="delIP">受信完了したRecorder</param>
        /// <param name="target">受信完了したデータ種別</param>
        private void checkRedrowRequest(int mode, string delIP, int target)
        {
            // Removes one kind from a host's pending list and drops the host once its list is
            // empty. When nothing is pending for the mode, it re-enables the scale, redraws around
            // the label time and restarts the clock on the UI thread. An unregistered host changes
            // nothing, but an already empty dictionary still triggers the redraw.
            Trace.WriteLine("[Call]checkRedrowRequest mode[" + mode.ToString() + "] delIP[" + delIP + "] target[" + target + "]");
            Dictionary<string, List<int>> calcDicD;
            if (mode == INSTANT_MODE)
            {
                calcDicD = RecordIPS;
            }
            else
            {
                calcDicD = RecordIPSSync;
            }
            bool redraw;
            lock (TLLock)
            {
                if (calcDicD.ContainsKey(delIP))
                {
                    if (calcDicD[delIP].Contains(target))
                    {
                        calcDicD[delIP].Remove(target);
                    }

                    if (calcDicD[delIP].Count() == 0)
                    {
                        calcDicD.Remove(delIP);
                    }
                }
                redraw = calcDicD.Count() == 0;
            }
            if (redraw)
            {
                Action operation;
                if (mode == INSTANT_MODE)
                {
                    operation = () =>
                    {
                        TMScale.IsEnabled = true;
                        TLReDraw(getProcTimeOnTLLabel(mode), TMScale.getHourScale, mode);
                        opeTLClock(true);
                    };
                }
                else
                {
                    operation = () =>
                    {
                        TMScaleSync.IsEnabled = true;
                        TLReDraw(getProcTimeOnTLLabel(mode), TMScaleSync.getHourScale, mode);
                        opeTLClock(true);
                    };
                }
                // Dispatcher.Invoke blocks the calling thread until the redraw has run.
                this.Dispatcher.Invoke(operation, new object[] { });
                operation = null;
            }
        }

        /// <summary>アラームデータ受信</summary>
        /// <param name="result">フラグ 0:正常に終了 それ以外:エラー検知</param>
        /// <param name="ret">処理データ</param>
        /// <param name="mode">モード(0:Instant 1:Sync)</param>
        public void setAlarmData(int result, ArrayList ret, int mode, string host)
        {
            // Adds an ALM row for each alarm whose number maps to a camera, plus backup marks,
            // then marks this host's alarm kind (1) as received. A non-zero result skips the rows
            // but still clears the pending kind.
            Trace.WriteLine("[Call] setAlarmData mode[" + mode.ToString() +"] host[" + host +"]");
            if (result == 0)
            {
                List<TLRecRddDate> RecRddDateList = new List<TLRecRddDate>();
                setRecRedundantData(mode, ref RecRddDateList);
                if (ret.Count != 0 || RecRddDateList.Count != 0)
                {
                    lock (TLLock)
                    {
                        if (ret.Count != 0)
                        {
                            Dictionary<string, List<int>> RecordIPSDup;
                            if (mode == INSTANT_MODE)
                            {
                                RecordIPSDup = RecordIPS;
                            }
                            else
                            {
                                RecordIPSDup = RecordIPSSync;
                            }
                            // While record data for the same host is still pending, the alarms are
                            // parked in the retry timer's Tag and the method returns without
                            // clearing the alarm kind. setRecordData removes every row of its
                            // cameras, so alarm rows added first would be lost. The tick adds them
                            // once the record kind has gone.
                            if (RecordIPSDup.ContainsKey(host) && RecordIPSDup[host].Contains(0))
                            {
                                TLAlarmDate almdt = new TLAlarmDate();
                                almdt.AlarmDateList = ret;
                                almdt.mode = mode;
                                almdt.host = host;
                                almdt.RecRddDateList = new List<TLRecRddDate>();
                                foreach (TLRecRddDate recRdd in RecRddDateList)
                                {
                                    almdt.RecRddDateList.Add(recRdd);
                                }
                                List<TLAlarmDate> parkedList = TLAlarmDTTimer.Tag as List<TLAlarmDate>;
                                if (parkedList == null)
                                {
                                    parkedList = new List<TLAlarmDate>();
                                    TLAlarmDTTimer.Tag = parkedList;
                                }
                                parkedList.Add(almdt);
                                TLAlarmDTTimer.Start();
                                almdt = null;
                                return;
                            }
                            else
                            {
                                DateTime dt;
                                foreach (AlmResultAsync alm in ret)
                                {
                                    // The alarm time is parsed with the current culture, moved
                                    // back an hour for S, and converted from UTC to local time as
                                    // record times are.
                                    dt = DateTime.Parse(alm.utctime);
                                    //Sumerトラブル
                                    if (alm.dst.Equals("S"))
                                    {
                                        dt = dt - TimeSpan.FromHours(1);
                                    }
                                    dt = dt.ToLocalTime();
                                    DataRow newRow = TLDB.NewRow();
                                    newRow["dvr"] = 0;
                                    //CamIDへのマッピング,Alarmの有無確認
                                    if (Alm2CamID.Where(k => k.Key == int.Parse(alm.lalm)).Count() > 0)
                                    {
                                        // The alarm's lalm number selects the camera; alarms
                                        // without a mapping were skipped by the condition above.
                                        int pcLordCamID = Alm2CamID.Where(k => k.Key == int.Parse(alm.lalm)).First().Value;//相手機器での対応するローカルCameraのLociD
                                        if (isGlobal)
                                        {
                                            // In global mode the camera ID is the mapped camera
                                            // number. Otherwise it is the unit times 100000 plus
                                            // that number, so unit 2 and camera 15 give 0200015.
                                            newRow["CameraID"] = (pcLordCamID).ToString("D7");
                                        }
                                        else
                                        {
                                            int iUnit = int.Parse(alm.unit);
                                            newRow["CameraID"] = ((iUnit * 100000) + pcLordCamID).ToString("D7");
                                        }
                                        string date = dt.ToString("yyyy/MM/dd");
                                        System.Globalization.DateTimeFormatInfo ci = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                                        if (ci.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
                                        {
                                            date = date.Replace(ci.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
                                        }
                                        newRow["date"] = date;
                                        // The time column uses the same 5-second slot as record
                                        // rows, so an alarm at 10:30:02 lands in slot 7560.
                                        newRow["time"] = ((dt.Hour * 3600 + dt.Minute * 60 + dt.Second) / 5);
                                        newRow["tzn"] = alm.tzn;
                                        newRow["dst"] = alm.dst;
                                        newRow["type"] = (int)RECCOLOR.ALM;
                                        TLDB.Rows.Add(newRow);
                                    }
                                }
                            }
                        }
                        if (RecRddDateList.Count != 0)
                        {
                            setRecRddDataToTLDB(RecRddDateList);
                            RecRddDateList.Clear();
                        }
                    }
                }
                RecRddDateList = null;
            }
            checkRedrowRequest(mode, host, 1);
        }

        /// <summary>Alarmに紐づいているCameraの情報設定</summary>
        /// <param name="dic">アラーム接続装置:キー カメラ:キー</param>
        public void setAlm2CamDic(Dictionary<int, int> dic)
        {
            // Copies the entries into the existing dictionary, so later changes to the caller's
            // dictionary do not reach the panel. A null argument leaves the old mapping in place.
            if (Alm2CamID != null && dic != null)
            {
                Alm2CamID.Clear();
                foreach (int key in dic.Keys)
                {
                    Alm2CamID.Add(key, dic[key]);
                }
            }
        }

        /// <summary>
        /// Keeps the caller's dictionary itself, unlike AddRecordIDS, so the panel and the caller
        /// share one pending list. The scale stays disabled until checkRedrowRequest finds nothing
        /// pending.
        /// </summary>
        public void setRecordIDS(Dictionary<string, List<int>> dic, int mode)
        {
            if (mode == INSTANT_MODE)
            {
                this.RecordIPS = dic;
                this.TMScale.IsEnabled = false;
            }
            else
            {
                this.RecordIPSSync = dic;
                this.TMScaleSync.IsEnabled = false;
            }
        }
        /// <summary>
        /// Empties the pending hosts in place without re-enabling the scale or redrawing.
        /// </summary>
        public void ClearRecordIDS(int mode)
        {

            if (mode == INSTANT_MODE)
            {
                if (this.RecordIPS != null)
                {
                    this.RecordIPS.Clear();
                }
            }
            else
            {
                if (this.RecordIPSSync != null)
                {
                    this.RecordIPSSync.Clear();
                }
            }
        }
        /// <summary>
        /// Registers one expected data kind for a host; a repeated host and kind is stored only
        /// once. With a null dictionary it returns before the scale is touched.
        /// </summary>
        public void AddRecordIDS(int mode, string strIPA, int target)
        {
            Dictionary<string, List<int>> calcDicD;
            if (mode == INSTANT_MODE)
            {
                if (this.RecordIPS == null)
                {
                    return;
                }
                calcDicD = RecordIPS;
                this.TMScale.IsEnabled = false;
            }
            else
            {
                if (this.RecordIPSSync == null)
                {
                    return;
                }
                calcDicD = RecordIPSSync;
                this.TMScaleSync.IsEnabled = false;
            }
            if (!calcDicD.ContainsKey(strIPA))
            {
                calcDicD.Add(strIPA, new List<int>() { target });
            }
            else
            {
                if (!calcDicD[strIPA].Contains(target))
                    calcDicD[strIPA].Add(target);
            }
        }
        /// <summary>
        /// Removes a pending kind as checkRedrowRequest does, but never triggers the redraw, even
        /// when nothing is left.
        /// </summary>
        public void DelRecordIDS(int mode, string strIPA, int target)
        {
            Dictionary<string, List<int>> calcDicD;
            if (mode == INSTANT_MODE)
            {
                if (this.RecordIPS == null)
                {
                    return;
                }
                calcDicD = RecordIPS;
            }
            else
            {
                if (this.RecordIPSSync == null)
                {
                    return;
                }
                calcDicD = RecordIPSSync;
            }
            if (calcDicD.ContainsKey(strIPA))
            {
                if (calcDicD[strIPA].Contains(target))
                {
                    calcDicD[strIPA].Remove(target);
                }

                if (calcDicD[strIPA].Count() == 0)
                {
                    calcDicD.Remove(strIPA);
                }
            }
        }

        /// <summary>
        /// DVRの操作メニュー表示
        /// </summary>
        public void DVRMenuOpen()
        {
            // Switches to the DVR tab.
            this.PBTabMenu.SelectedIndex = 2;
        }

        /// <summary>
        /// タイムラインのバーに表示文字列を設定する
        /// </summary>
        /// <param name="MonID"></param>
        /// <param name="CamID"></param>
        /// <param name="Procmode"></param>
        /// <param name="msg"></param>
        public void setUpdateStringObj(int MonID, int CamID, string CameraName, int Procmode, int syncmode, string msg)
        {
            // Procmode 0 clears the chosen tab's timeline rows, and 1 appends a row for the
            // monitor and camera with an optional tooltip and message. A row with a message is
            // skipped by TLReDraw, so it shows only the text. Other Procmode values do nothing.
            switch (Procmode)
            {
                case 0:
                    if (syncmode == INSTANT_MODE)
                    {
                        TLStack.Children.Clear();
                    }
                    else
                    {
                        TLStackSync.Children.Clear();
                    }
                    break;
                case 1:
                    TimeLineObjct timeLine = new TimeLineObjct();
                    timeLine.CameraID = CamID;
                    timeLine.MonitorID = MonID;
                    if (!String.IsNullOrEmpty(CameraName))
                    {
                        timeLine.ToolTipText = CameraName;
                    }
                    if (!String.IsNullOrEmpty(msg))
                    {
                        timeLine.ShowText(msg);
                    }
                    if (syncmode == INSTANT_MODE)
                    {
                        TLStack.Children.Add(timeLine);
                    }
                    else
                    {
                        TLStackSync.Children.Add(timeLine);
                    }
                    break;
            }
        }
        /// <summary>
        /// Same as setUpdateStringObj, but the row carries a recorder ID instead of a camera ID.
        /// TLReDraw still filters by the row's CameraID.
        /// </summary>
        public void setUpdateStringObjRec(int MonID, int RecID, string CameraName, int Procmode, int syncmode, string msg)
        {
            switch (Procmode)
            {
                case 0:
                    if (syncmode == INSTANT_MODE)
                    {
                        TLStack.Children.Clear();
                    }
                    else
                    {
                        TLStackSync.Children.Clear();
                    }
                    break;
                case 1:
                    TimeLineObjct timeLine = new TimeLineObjct();
                    timeLine.MonitorID = MonID;
                    timeLine.RecID = RecID;
                    if (!String.IsNullOrEmpty(CameraName))
                    {
                        timeLine.ToolTipText = CameraName;
                    }
                    if (!String.IsNullOrEmpty(msg))
                    {
                        timeLine.ShowText(msg);
                    }
                    if (syncmode == INSTANT_MODE)
                    {
                        TLStack.Children.Add(timeLine);
                    }
                    else
                    {
                        TLStackSync.Children.Add(timeLine);
                    }
                    break;
            }
        }

        /// <summary>
        /// dvr and CameraID are text, with CameraID as 7 digits. date is year/month/day text, time
        /// is the 5-second slot of the day (0 to 17279), and type is a RECCOLOR value. The
        /// invariant locale keeps Select and RowFilter comparisons independent of the user's
        /// culture.
        /// </summary>
        private void DBDefine()
        {
            TLDB = new DataTable();
            TLDB.Locale = System.Globalization.CultureInfo.InvariantCulture;
            TLDB.Columns.Add("dvr", typeof(string));
            TLDB.Columns.Add("CameraID", typeof(string));
            TLDB.Columns.Add("date", typeof(string));
            TLDB.Columns.Add("time", typeof(int));
            TLDB.Columns.Add("tzn", typeof(string));
            TLDB.Columns.Add("dst", typeof(string));
            TLDB.Columns.Add("type", typeof(int));
        }

        /// <summary>
        /// Redraws one tab at the given time with that tab's current scale. When called from
        /// another thread, the work runs synchronously on the dispatcher.
        /// </summary>
        public void TLReDraw(DateTime TargetTime, int syncmode)
        {
            if (this.Dispatcher.CheckAccess())
            {
                switch (syncmode)
                {
                    case INSTANT_MODE:
                        TLReDraw(TargetTime, this.TMScale.getHourScale, syncmode);
                        break;
                    case SYNC_MODE:
                        TLReDraw(TargetTime, this.TMScaleSync.getHourScale, syncmode);
                        break;
                }
            }
            else
            {
                Action operation = () =>
                {
                    Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + " TimeLineReDrawAction");
                    switch (syncmode)
                    {
                        case INSTANT_MODE:
                            TLReDraw(TargetTime, this.TMScale.getHourScale, syncmode);
                            break;
                        case SYNC_MODE:
                            TLReDraw(TargetTime, this.TMScaleSync.getHourScale, syncmode);
                            break;
                    }
                };
                this.Dispatcher.Invoke(operation, new object[] { });
                operation = null;
            }
        }

        /// <summary>
        /// Clears each row of the tab and refills it from TLDB with its camera's rows on the target
        /// date inside the visible window. Each window has 360 columns, and sizeCount is the number
        /// of 5-second slots per column: 48 for 24H down to 1 for 30M. An exception is written to
        /// the trace and ends the redraw.
        /// </summary>
        private void TLReDraw(DateTime TargetTime, HourScale ViewMode, int syncmode)
        {
            
            try
            {
                Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + " [Call][s]TLReDraw TargetTime[" + TargetTime.ToString() + "] ViewMode[" + ViewMode.ToString() + "] syncmode[" + syncmode.ToString() + "]");
                int sizeCount = 1;
                int startDiv = 0;
                int endDiv = 17280;
                StackPanel targetStack;
                switch (syncmode)
                {
                    case INSTANT_MODE:
                        targetStack = this.TLStack;
                        break;
                    case SYNC_MODE:
                        targetStack = this.TLStackSync;
                        break;
                    default:
                        return;
                }
                lock (TLLock)
                {
                    DataView view = TLDB.DefaultView;
                    foreach (TimeLineObjct tmObj in targetStack.Children)
                    {
                        tmObj.Clear();
                        string filter = "CameraID = '" + tmObj.CameraID.ToString("0000000") + "' AND date = '" + TargetTime.ToString("yyyy'/'MM'/'dd") + "'";
                        switch (ViewMode)
                        {
                            case HourScale.MODE_24H: sizeCount = 48;
                                break;
                            case HourScale.MODE_08H: sizeCount = 16;
                                break;
                            case HourScale.MODE_04H: sizeCount = 8;
                                break;
                            case HourScale.MODE_02H: sizeCount = 4;
                                break;
                            case HourScale.MODE_01H: sizeCount = 2;
                                break;
                            case HourScale.MODE__5H: sizeCount = 1;
                                break;
                        }
                        // In 8H mode at 10:30:00, the slot is 7560 and the window size is 16 × 360
                        // = 5760, so timeIndex is 1 and slots 5760 to 11519 (08:00:00 to 15:59:55)
                        // are drawn. A row at slot 7560 lands in column (7560 − 5760) / 16 = 112.
                        int timeIndex = (int)(double)((TargetTime.Hour * 3600 + TargetTime.Minute * 60 + TargetTime.Second) / 5) / (sizeCount * 360);
                        startDiv = sizeCount * 360 * timeIndex;
                        endDiv = sizeCount * 360 * (timeIndex + 1) - 1;

                        filter = filter + " AND time >= '" + startDiv + "' AND time <= '" + endDiv + "'";
                        // A row that shows a message is cleared and left without lines.
                        if (String.IsNullOrEmpty(tmObj.getTextMessage))
                        {
                            view.RowFilter = filter;
                            for (int innerLoop = 0; innerLoop < view.Count; innerLoop++)
                            {
                                int addIndex = ((int)view[innerLoop]["time"]) - startDiv;
                                tmObj.AddLine(addIndex / sizeCount,
                                    (RECCOLOR)view[innerLoop]["type"]);
                            }
                            tmObj.ShowLine();
                        }
                    }
                    // The shared default view's filter is reset so later users of DefaultView see
                    // all rows.
                    view.RowFilter = null;
                    view = null;

                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
            }
            Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + " [Call][e]TLReDraw TargetTime[" + TargetTime.ToString() + "] ViewMode[" + ViewMode.ToString() + "] syncmode[" + syncmode.ToString() + "]");
        }


        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both combos share TimeScaleChange and differ only in the mode passed.
            TimeScaleChange(INSTANT_MODE);
        }
        private void comboBox1Sync_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TimeScaleChange(SYNC_MODE);
        }
        /// <summary>
        /// Applies the combo's scale to the tab's scale bar, narrows the slider to the window that
        /// holds its current value, then redraws at the label time. A window is hours × 720 slots;
        /// for example, 2H with the slider at 9000 gives window 9000 / 1440 = 6, so the range
        /// becomes 8640 to 10079.
        /// </summary>
        private void TimeScaleChange(int syncmode)
        {
            scaleobj scaleObj;
            Slider slider;
            int selectedIndex;
            if (syncmode == INSTANT_MODE)
            {
                scaleObj = this.TMScale;
                slider = this.TLslider;
                selectedIndex = this.comboBox1.SelectedIndex;
            }
            else
            {
                scaleObj = this.TMScaleSync;
                slider = this.TLsliderSync;
                selectedIndex = this.comboBox1Sync.SelectedIndex;
            }
            if (scaleObj != null)
            {
                double timeRange = 0;
                switch (selectedIndex)
                {
                    case 0:
                        scaleObj.setHourScale(HourScale.MODE_24H);
                        timeRange = 24;
                        break;
                    case 1:
                        scaleObj.setHourScale(HourScale.MODE_08H);
                        timeRange = 8;
                        break;
                    case 2:
                        scaleObj.setHourScale(HourScale.MODE_04H);
                        timeRange = 4;
                        break;
                    case 3:
                        scaleObj.setHourScale(HourScale.MODE_02H);
                        timeRange = 2;
                        break;
                    case 4:
                        scaleObj.setHourScale(HourScale.MODE_01H);
                        timeRange = 1;
                        break;
                    case 5:
                        scaleObj.setHourScale(HourScale.MODE__5H);
                        timeRange = 0.50;
                        break;
                }
                scaleObj.setViewPoint((int)slider.Value);
                // Integer division picks the window, and the result is then stored in a double.
                double div = ((int)slider.Value / ((int)(timeRange * 720)));
                slider.Minimum = (timeRange * 720) * (div);
                slider.Maximum = (timeRange * 720) * (div + 1) - 1;

                scaleObj.reflesh();

                TLReDraw(getProcTimeOnTLLabel(syncmode), scaleObj.getHourScale, syncmode);


            }
        }
        /// <summary>
        /// Keeps the time label in step with the slider while it moves. _getProcTimeOnTLLabel reads
        /// this label back as the current time.
        /// </summary>
        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            #region change time to hh:mm:ss
            DateTime dt = new DateTime();
            TimeSpan ts = new TimeSpan(0, 0, int.Parse((TLslider.Value * 5).ToString("00000")));
            dt += ts;
            if (this._isTime24H)
            {
                TLTime.Text = dt.ToString("HH:mm:ss");
            }
            else
            {
                TLTime.Text = dt.ToString("hh:mm:ss tt");
            }
            #endregion
        }
        private void TLsliderSync_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            #region change time to hh:mm:ss
            DateTime dt = new DateTime();
            TimeSpan ts = new TimeSpan(0, 0, int.Parse((TLsliderSync.Value * 5).ToString("00000")));
            dt += ts;
            if (this._isTime24H)
            {
                TLTimeSync.Text = dt.ToString("HH:mm:ss");
            }
            else
            {
                TLTimeSync.Text = dt.ToString("hh:mm:ss tt");
            }
            #endregion
        }

        /// <summary>
        /// Moves the Instant window forward one step when no row is shown, or when the first row's
        /// monitor is in SYNC or LIVE. In any other play state the request is ignored.
        /// </summary>
        private void TMScale_onNextTimeEvent(object sender, RoutedEventArgs e)
        {
            int[] intIDs = getSelectedMonID(INSTANT_MODE);
            if (intIDs.Count() == 0)
            {
                TLTimeMove(1, INSTANT_MODE);
            }
            else
            {
                PlayStatus checkStatus = getPlayStatus(intIDs[0]);
                if (checkStatus == PlayStatus.SYNC || checkStatus == PlayStatus.LIVE)
                {
                    TLTimeMove(1, INSTANT_MODE);
                }
            }
        }
        /// <summary>
        /// Backward counterpart of TMScale_onNextTimeEvent, with the same conditions.
        /// </summary>
        private void TMScale_onPrevTimeEvent(object sender, RoutedEventArgs e)
        {
            int[] intIDs = getSelectedMonID(INSTANT_MODE);
            if (intIDs.Count() == 0)
            {
                TLTimeMove(-1, INSTANT_MODE);
            }
            else
            {
                PlayStatus checkStatus = getPlayStatus(intIDs[0]);
                if (checkStatus == PlayStatus.SYNC || checkStatus == PlayStatus.LIVE)
                {
                    TLTimeMove(-1, INSTANT_MODE);
                }
            }
        }
        /// <summary>
        /// On the Sync tab the move is refused only when the first row's monitor is in SYNC.
        /// </summary>
        private void TMScaleSync_onNextTimeEvent(object sender, RoutedEventArgs e)
        {
            int[] intIDs = getSelectedMonID(SYNC_MODE);
            if (intIDs.Count() == 0)
            {
                TLTimeMove(1, SYNC_MODE);
            }
            else
            {
                PlayStatus checkStatus = getPlayStatus(intIDs[0]);
                if (checkStatus != PlayStatus.SYNC)
                {
                    TLTimeMove(1, SYNC_MODE);
                }
            }
        }
        /// <summary>
        /// Backward counterpart of TMScaleSync_onNextTimeEvent.
        /// </summary>
        private void TMScaleSync_onPrevTimeEvent(object sender, RoutedEventArgs e)
        {
            int[] intIDs = getSelectedMonID(SYNC_MODE);
            if (intIDs.Count() == 0)
            {
                TLTimeMove(-1, SYNC_MODE);
            }
            else
            {
                PlayStatus checkStatus = getPlayStatus(intIDs[0]);
                if (checkStatus != PlayStatus.SYNC)
                {
                    TLTimeMove(-1, SYNC_MODE);
                }
            }
        }

        /// <summary>
        /// Moves the label time by one window length in the given direction (1 or -1) and snaps the
        /// slider to the start of the new window. moveMSec × 6 is the window length in minutes and
        /// moveMSec × 72 in slots. For 2H (20), 13:40:00 plus 120 minutes is 15:40:00, slot 11280
        /// in window 7, so the slider becomes 10080 to 11519 at 10080 and the time 14:00:00.
        /// </summary>
        private void TLTimeMove(int mode, int syncmode)
        {
            scaleobj scaleObj;
            TextBlock TLDateOBJ;
            Slider TLSlider;
            int selectedIndex;
            if (syncmode == INSTANT_MODE)
            {
                scaleObj = TMScale;
                TLDateOBJ = TLDate;
                TLSlider = TLslider;
                selectedIndex = this.comboBox1.SelectedIndex;
            }
            else
            {
                scaleObj = TMScaleSync;
                TLDateOBJ = TLDateSync;
                TLSlider = TLsliderSync;
                selectedIndex = this.comboBox1Sync.SelectedIndex;
            }

            int moveMSec = 240;
            switch (selectedIndex)
            {
                case 0: moveMSec = 240;
                    break;
                case 1: moveMSec = 80;
                    break;
                case 2: moveMSec = 40;
                    break;
                case 3: moveMSec = 20;
                    break;
                case 4: moveMSec = 10;
                    break;
                case 5: moveMSec = 5;
                    break;
            }
            string TLDate_Str = TLDateOBJ.Text;
            DateTime procDate = getProcTimeOnTLLabel(syncmode);


            // The date also changes when the move crosses midnight, because the minutes are added
            // to the full date and time.
            DateTime moveDate = procDate.AddMinutes(mode * moveMSec * 6);


            int div = (int)(double)((moveDate.Hour * 3600 + moveDate.Minute * 60 + moveDate.Second) / 5) / (moveMSec * 72);


            TLSlider.Minimum = (moveMSec * 72) * (div);
            TLSlider.Maximum = (moveMSec * 72) * (div + 1) - 1;
            TLSlider.Value = (moveMSec * 72) * (div);
            // The new time is rebuilt from the moved date and the window start, then redrawn and
            // stored. setProcTime may raise onTLReload if the date changed.
            DateTime ts = new DateTime(moveDate.Year, moveDate.Month, moveDate.Day);
            TimeSpan ts2 = new TimeSpan(0, 0, int.Parse((TLSlider.Value * 5).ToString("00000")));
            ts += ts2;
            TLReDraw(ts, scaleObj.getHourScale, syncmode);
            setProcTime(syncmode, ts);
        }

        /// <summary>
        /// Reads the chosen tab's picker time on the UI thread, waiting through Dispatcher.Invoke
        /// when called from another thread. The lambda writes the captured local before Invoke
        /// returns.
        /// </summary>
        public DateTime getProcTime(int syncmode)
        {
            DateTime dRet = new DateTime();
            if (this.Dispatcher.CheckAccess())
            {
                dRet = this.getDateTime(syncmode);
            }
            else
            {
                Action operation = () =>
                {
                    Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + " getDataTimeAction");
                    dRet = this.getDateTime(syncmode);
                };
                this.Dispatcher.Invoke(operation, new object[] { });
                operation = null;
            }
            return dRet;
        }

        /// <summary>
        /// Thread-safe wrapper over _getProcTimeOnTLLabel, built the same way as getProcTime.
        /// </summary>
        private DateTime getProcTimeOnTLLabel(int syncmode)
        {
            DateTime dRet = new DateTime();
            if (this.Dispatcher.CheckAccess())
            {
                dRet = this._getProcTimeOnTLLabel(syncmode);
            }
            else
            {
                Action operation = () =>
                {
                    Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + " getProcTimeOnTLLabelAction");
                    dRet = this._getProcTimeOnTLLabel(syncmode);
                };
                this.Dispatcher.Invoke(operation, new object[] { });
                operation = null;
            }
            return dRet;
        }

        /// <summary>
        /// Rebuilds the shown time from the tab's date and time labels. The date is parsed with the
        /// picker's current CustomFormat and the time with the 24-hour or 12-hour pattern; empty
        /// labels fall back to today and the current clock time. Only the hour, minute and second
        /// of the parsed time are added to the date.
        /// </summary>
        private DateTime _getProcTimeOnTLLabel(int syncmode)
        {
            TextBlock TLDateOBJ;
            TextBlock TLTimeOBJ;
            DateTime d;
            if (syncmode == INSTANT_MODE)
            {
                TLDateOBJ = TLDate;
                TLTimeOBJ = TLTime;
                if (!String.IsNullOrEmpty(TLDateOBJ.Text))
                {
                    d = DateTime.ParseExact(TLDateOBJ.Text, assingnmentDate.CustomFormat, null);
                }
                else
                {
                    d = DateTime.Now.Date;
                }
            }
            else
            {
                TLDateOBJ = TLDateSync;
                TLTimeOBJ = TLTimeSync;
                if (!String.IsNullOrEmpty(TLDateOBJ.Text))
                {
                    d = DateTime.ParseExact(TLDateOBJ.Text, assingnmentDateSync.CustomFormat, null);
                }
                else
                {
                    d = DateTime.Now.Date;
                }
            }

            DateTime t;
            if (_isTime24H)
            {
                if (!String.IsNullOrEmpty(TLTimeOBJ.Text))
                {
                    t = DateTime.ParseExact(TLTimeOBJ.Text, "HH:mm:ss", null);
                }
                else
                {
                    t = DateTime.Now;
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(TLTimeOBJ.Text))
                {
                    t = DateTime.ParseExact(TLTimeOBJ.Text, "hh:mm:ss tt", null);
                }
                else
                {
                    t = DateTime.Now;
                }
            }


            d = d.AddHours(t.Hour);//CustomFormatの日付・時刻表示は、日本時間で表示されるのでローカル時間出はななく、Format解析を使用する
            d = d.AddMinutes(t.Minute);
            d = d.AddSeconds(t.Second);

            return d;
        }

        /// <summary>
        /// Thread-safe wrapper over _setProcTime; calls from other threads wait on the dispatcher.
        /// </summary>
        private void setProcTime(int syncmode, DateTime UpdateTime)
        {
            if (this.Dispatcher.CheckAccess())
            {
                this._setProcTime(syncmode, UpdateTime);
            }
            else
            {
                Action operation = () =>
                {
                    Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + " setProcTimeAction");
                    this._setProcTime(syncmode, UpdateTime);
                };
                this.Dispatcher.Invoke(operation, new object[] { });
                operation = null;
            }
        }
        /// <summary>
        /// Makes UpdateTime the tab's current time across the pickers, time and date labels, slider
        /// value and slider window. A new date refreshes the scale and asks the host for a reload,
        /// while the same date redraws only when the scale's view had to move.
        /// </summary>
        private void _setProcTime(int syncmode, DateTime UpdateTime)
        {
            // 表示されている時刻が＜２０３４/１２/３１ ２３：５９：５９＞より大きければ何もしない。
            // 表示されている時刻が＜２００５/０１/０１ ００：００：００＞ より小さければ何もしない。
            if (DateTime.Parse("2034/12/31 23:59:59") < UpdateTime || DateTime.Parse("2005/01/01 00:00:00") > UpdateTime)
            {
                // Times outside the picker bounds leave everything unchanged.
                return;
            }
            TextBlock TLDateOBJ;
            TextBlock TLTimeOBJ;
            scaleobj TmScaleOBJ;
            string CustomFormat;
            if (syncmode == INSTANT_MODE)
            {
                TLDateOBJ = this.TLDate;
                TLTimeOBJ = this.TLTime;
                TmScaleOBJ = this.TMScale;
                CustomFormat = assingnmentDate.CustomFormat;
                // While playback has locked the slider, the pickers are not written, so play-time
                // updates do not overwrite the operator's picked time.
                if (this.TLslider.IsEnabled)
                {
                    assingnmentTime.Value = UpdateTime;
                    assingnmentDate.Value = UpdateTime;
                }
            }
            else
            {
                TLDateOBJ = this.TLDateSync;
                TLTimeOBJ = this.TLTimeSync;
                TmScaleOBJ = this.TMScaleSync;
                CustomFormat = assingnmentDateSync.CustomFormat;
                if (this.TLsliderSync.IsEnabled)
                {
                    assingnmentTimeSync.Value = UpdateTime;
                    assingnmentDateSync.Value = UpdateTime;
                }
            }

            if (_isTime24H)
            {
                TLTimeOBJ.Text = UpdateTime.ToString("HH:mm:ss");
            }
            else
            {
                TLTimeOBJ.Text = UpdateTime.ToString("hh:mm:ss tt");
            }
            // The old date text is kept to choose between a reload and a redraw.
            string curDate = TLDateOBJ.Text;
            TLDateOBJ.Text = UpdateTime.ToString(CustomFormat);


            SetSliderValue(syncmode, UpdateTime);
            if (curDate != TLDateOBJ.Text)
            {
                TmScaleOBJ.reflesh();
                // The reload is raised only after the Instant first load (Firstflg) has happened,
                // in either mode.
                if (Firstflg && onTLReload != null)
                {
                    onTLReload(syncmode, UpdateTime);
                }
            }
            else
            {
                // When setViewPointFromTime returns true, the scale is refreshed and the timeline
                // redrawn. Otherwise the slider update alone shows the new time.
                if (TmScaleOBJ.setViewPointFromTime(UpdateTime))
                {
                    TmScaleOBJ.reflesh();
                    TLReDraw(UpdateTime, syncmode);
                }
            }
        }
        /// <summary>
        /// Returns the camera ID of every row on the tab, in display order, as quoted 7-digit text
        /// such as '0200015'. Callers replace the quotes with spaces before int.Parse, which
        /// accepts the surrounding whitespace. An unknown mode returns null.
        /// </summary>
        public string[] getSelectedCamID(int syncmode)
        {
            StackPanel targetStack;
            switch (syncmode)
            {
                case INSTANT_MODE:
                    targetStack = this.TLStack;
                    break;
                case SYNC_MODE:
                    targetStack = this.TLStackSync;
                    break;
                default:
                    return null;
            }
            string[] ret = new string[targetStack.Children.Count];
            int i = 0;
            foreach (TimeLineObjct tmObj in targetStack.Children)
            {
                ret[i] = "'" + tmObj.CameraID.ToString("0000000") + "'";
                i = i + 1;
            }
            return ret;
        }

        /// <summary>
        /// Monitor IDs of the tab's rows in display order, index-aligned with getSelectedCamID.
        /// Other methods treat element 0 as the reference monitor.
        /// </summary>
        public int[] getSelectedMonID(int syncmode)
        {
            StackPanel targetStack;
            switch (syncmode)
            {
                case INSTANT_MODE:
                    targetStack = this.TLStack;
                    break;
                case SYNC_MODE:
                    targetStack = this.TLStackSync;
                    break;
                default:
                    return null;
            }
            int[] ret = new int[targetStack.Children.Count];
            int i = 0;
            foreach (TimeLineObjct tmObj in targetStack.Children)
            {
                ret[i] = tmObj.MonitorID;
                i = i + 1;
            }
            return ret;
        }

        /// <summary>
        /// Searches only the Sync rows and returns -1 when no row has the monitor.
        /// </summary>
        public int getCamIDfromMonID(int id)
        {
            int ret = -1;
            foreach (TimeLineObjct objOne in this.TLStackSync.Children)
            {
                if (objOne.MonitorID == id)
                {
                    ret = objOne.CameraID;
                    break;
                }
            }
            return ret;
        }

        #endregion
        #region メンバ変数管理
        /// <summary>モニタ選択中モニタID設定</summary>
        /// <param name="MonID">設定対象モニタID</param>
        public void setSelectedMonitorID(int MonID)
        {
            // Stores the selected monitor and camera IDs.
            m_SelectedMonitorID = MonID;
        }
        /// <summary>モニタ選択中カメラID設定</summary>
        /// <param name="CamID">設定対象カメラID</param>
        public void setSelectedCameraID(int CamID)
        {
            m_SelectedCameraID = CamID;
        }
        #endregion

        #region 再生状況変遷時動作
        /// <summary>
        /// Entry point for play-time notices from any thread. The work runs on the UI thread and
        /// the caller waits for it.
        /// </summary>
        public void setPlayTimeUpdate(int SelectedMonitorID, DateTime UpdateTime, int PlayStatusNotice,int syncmode, int[,,] MonCamDvrStatusCache)
        {
            if (this.Dispatcher.CheckAccess())
            {
                this.opesetPlayTimeUpdate(SelectedMonitorID, UpdateTime, PlayStatusNotice, syncmode, MonCamDvrStatusCache);
            }
            else
            {
                this.Dispatcher.Invoke((System.Delegate)new Action(delegate()
                {
                    this.opesetPlayTimeUpdate(SelectedMonitorID, UpdateTime, PlayStatusNotice,syncmode, MonCamDvrStatusCache);
                }), new object[] { });
            }
        }
        /// <summary>
        /// In Instant mode, a PLAY notice for the first row's monitor locks the slider, moves the
        /// time, and reloads if the cached camera for that monitor differs from the row; a PLAY
        /// notice for another monitor just reloads. In Sync mode, notice value 2 locks the slider,
        /// then reloads if any row's monitor is missing from the cache or shows another camera, and
        /// otherwise only moves the time.
        /// </summary>
        private void opesetPlayTimeUpdate(int SelectedMonitorID, DateTime UpdateTime, int PlayStatusNotice,int syncmode, int[,,] MonCamDvrStatusCache)
        {
            int TargetArray = -1;
            int[] MonitorIDArray = getSelectedMonID(syncmode);
            string[] CamIDArray = getSelectedCamID(syncmode);
            int window = 0;
            if (syncmode == INSTANT_MODE)
            {
                //InstantModeでは、Statusが再生中の場合に、autoreloadを行う。
                //その他、CamSelect時にもreload通信をしているので問題ないが、同一カメラで一回Monitorを切り替えた場合。
                //上記の動作を切り替えた場合、CamSelectのイベントが発生しない。
                if (PlayStatusNotice == PLAYSTATUS_PLAY)
                {
                    //モニタあるれば確認
                    if (MonitorIDArray.Length > 0 && MonitorIDArray[0] == SelectedMonitorID)
                    {
                        //スライダーロック
                        this.SliderLock(this.PLAYSTATUS_PLAY, INSTANT_MODE);
                        //プロセス時刻を更新

                        setProcTime(INSTANT_MODE, UpdateTime);

                        short shortSelectedMonitorID = (short)SelectedMonitorID;
                        // The cache is indexed [window, slot within window, field].
                        // GetHomeMonitorPosition derives the window and slot from the monitor's
                        // offset against homeMonitorID.
                        if (this.GetHomeMonitorPosition(shortSelectedMonitorID, ref TargetArray, ref window))
                        {
                            
                            int localDvrNo = MonCamDvrStatusCache[window, TargetArray, (int)CamCacheStateIndex.DvrNo];
                            int LocalCamNo = MonCamDvrStatusCache[window, TargetArray, (int)CamCacheStateIndex.CamId];

                            // Row text '0300012' parses to 300012 once the quotes become spaces.
                            // Outside global mode the cache value is rebuilt as DVR number ×
                            // 100000 + camera, so DVR 3 camera 12 also gives 300012, and no reload
                            // happens.
                            int LogicalCamNo = int.Parse(CamIDArray[0].Replace('\'', ' '));
                            int recordCamNo;
                            if (!isGlobal)
                                recordCamNo = localDvrNo * 100000 + LocalCamNo;//BEまではDvrNoが使えた
                            else
                                recordCamNo = LocalCamNo;//change Global
                            //CamNoがTargetと異なら、autoreloadを実行する。
                            if (LogicalCamNo != recordCamNo && onTLAutoRenew != null)
                            {
                                //CameraNoが異なれば再度レコードをリロードする
                                onTLAutoRenew(syncmode, UpdateTime);
                            }
                        }
                    }
                    //MonitorIDが他モニタの場合にはAutoReload設定しない
                    else if (onTLAutoRenew != null)
                    {
                        // A notice from a monitor other than the first row reloads without
                        // comparing cameras.
                        onTLAutoRenew(syncmode, UpdateTime);
                    }
                }
            }
            else
            {
                //SyncModeでは、再生と停止の場合で挙動を起こす
                if (syncmode == SYNC_MODE)
                {
                    // Only notice value 2 is handled in Sync mode, and only while the Sync timeline
                    // has rows; otherwise the Sync timeline stays unchanged.
                    if(PlayStatusNotice == 2 && MonitorIDArray.Length > 0)
                    {
                        //スライダーロック
                        this.SliderLock(this.PLAYSTATUS_PLAY, SYNC_MODE);

                        // The first Sync row is the reference monitor, and its window is used to
                        // look up every row. If it has no window, window stays 0.
                        short shortSelectedMonitorID = (short)MonitorIDArray[0];//SyncModeの場合の基準モニター  
                        int CounterpartTargetArray = -1;//SyncModeの場合の基準モニター  
                        this.GetHomeMonitorPosition(shortSelectedMonitorID, ref CounterpartTargetArray, ref window);

                        #region ReloadStartCheck
                        int i = 0;
                        bool isReloadPattern = false;//ロードするパターンかどうかのフラグ
                        int TargetArrayForReload = -1;

                        foreach (int monitorID in MonitorIDArray)
                        {
                            TargetArrayForReload = -1;
                            // Looks through the 16 slots of that window for the row's monitor by
                            // the MonitorId field, not by offset.
                            for (int cacheIndex = 0; cacheIndex < 16; cacheIndex++)
                            {
                                if (MonCamDvrStatusCache[window, cacheIndex, (int)CamCacheStateIndex.MonitorId] == monitorID)
                                {
                                    TargetArrayForReload = cacheIndex;
                                    break;
                                }
                            }
                            //反映されているカメラの中にモニタが無いなら無条件でロードとして扱う
                            if (TargetArrayForReload == -1)
                            {
                                isReloadPattern = true;
                                break;
                            }

                            int localDvrNo = MonCamDvrStatusCache[window, TargetArrayForReload, (int)CamCacheStateIndex.DvrNo];
                            int LocalCamNo = MonCamDvrStatusCache[window, TargetArrayForReload, (int)CamCacheStateIndex.CamId];

                            int LogicalCamNo = int.Parse(CamIDArray[i].Replace('\'', ' '));
                            int recordCamNo;
                            if (!isGlobal)
                                recordCamNo = localDvrNo * 100000 + LocalCamNo;//BEまではDvrNoが使えた
                            else
                                recordCamNo = LocalCamNo;//change Global
                            if (LogicalCamNo != recordCamNo)
                            {
                                Console.WriteLine("Mon_CamID=" + LocalCamNo.ToString() + " CamIDCache=" + recordCamNo.ToString());
                                // A cache camera of -1 does not force a reload, so a mismatch
                                // against an empty slot keeps the current rows.
                                if (LocalCamNo != -1)
                                {
                                    isReloadPattern = true;
                                    break;
                                }
                            }
                            i = i + 1;
                        }

                        if (isReloadPattern)
                        {
                            //CameraNoが異なる:再ロード
                            if (onTLAutoRenew != null)
                            {
                                onTLAutoRenew(syncmode, UpdateTime);
                            }
                        }
                        else
                        {
                            //CameraNoが同じ:スライダー更新
                            setProcTime(SYNC_MODE, UpdateTime);
                        }
                        #endregion
                    }
                    
                }
                else
                {
                    // For any other mode only the tab index is examined, and no case does
                    // anything.
                    switch (this.PBTabMenu.SelectedIndex)
                    {
                        //非Visible時に動作させる制御系を記述
                        case INSTANT_MODE: break;
                        case SYNC_MODE: break;
                        default: break;
                    }
                }
            }
        }
        /// <summary>スライダーの目盛ViewPointの自動補正</summary>
        /// <param name="syncmode">モード</param>
        /// <param name="UpdateTime">時刻</param>
        private void SetSliderValue(int syncmode, DateTime UpdateTime)
        {
            // Sets the slider to the time's slot, first shifting its range by whole windows until
            // the slot falls inside. For example, in 1H with range 720 to 1439 and time 03:10:00
            // (slot 2280), two shifts give 2160 to 2879. At most 48 shifts are made, and in 24H
            // mode no shift size is set, so the range stays where it is. For an unknown mode the
            // new, unattached Slider and scaleobj are the ones adjusted.
            Slider slider = new Slider();
            scaleobj scaleObjDup = new scaleobj();
            switch (syncmode)
            {
                case INSTANT_MODE:
                    slider = this.TLslider;
                    scaleObjDup = this.TMScale;
                    break;
                case SYNC_MODE:
                    slider = this.TLsliderSync;
                    scaleObjDup = this.TMScaleSync;
                    break;
            }
            // The integer arithmetic drops the remainder, so 10:30:04 gives slot 7560, the same as
            // 10:30:00.
            double val = (UpdateTime.Hour * 3600 + UpdateTime.Minute * 60 + UpdateTime.Second) / 5;
            int i = 0;
            //目盛りの24時間補正
            for (i = 0; i < 48; i++)
            {
                int dif = 0;
                if (val > slider.Maximum)
                {
                    switch (scaleObjDup.getHourScale)
                    {
                        case HourScale.MODE_08H: dif = 5760;
                            break;
                        case HourScale.MODE_04H: dif = 2880;
                            break;
                        case HourScale.MODE_02H: dif = 1440;
                            break;
                        case HourScale.MODE_01H: dif = 720;
                            break;
                        case HourScale.MODE__5H: dif = 360;
                            break;
                    }
                    slider.Maximum = slider.Maximum + dif;
                    slider.Minimum = slider.Minimum + dif;
                }
                else if (val < slider.Minimum)
                {
                    switch (scaleObjDup.getHourScale)
                    {
                        case HourScale.MODE_08H: dif = -5760;
                            break;
                        case HourScale.MODE_04H: dif = -2880;
                            break;
                        case HourScale.MODE_02H: dif = -1440;
                            break;
                        case HourScale.MODE_01H: dif = -720;
                            break;
                        case HourScale.MODE__5H: dif = -360;
                            break;
                    }
                    slider.Maximum = slider.Maximum + dif;
                    slider.Minimum = slider.Minimum + dif;
                }
                else
                {
                    break;
                }
            }
            slider.Value = val;
        }
        /// <summary>
        /// Creates both clock timers as one-shot (AutoReset false), so each poll happens only when
        /// a tick rearms its timer or opeTLClockTimer enables it. Also creates a 100 ms dispatcher
        /// timer for parked alarms. The constructor calls it before anything reads the timers.
        /// </summary>
        public void TimerRun()
        {
            TLClockTimer = new System.Timers.Timer();
            TLClockTimer.Elapsed += new System.Timers.ElapsedEventHandler(TLClockTimer_Elapsed);
            TLClockTimer.Interval = DEFINE_INTERVAL_TLCLOCK;
            TLClockTimer.AutoReset = false;


            TLClockTimerSync = new System.Timers.Timer();
            TLClockTimerSync.Elapsed += new System.Timers.ElapsedEventHandler(TLClockTimerSync_Elapsed);
            TLClockTimerSync.Interval = DEFINE_INTERVAL_TLCLOCK;
            TLClockTimerSync.AutoReset = false;


            
            TLAlarmDTTimer = new System.Windows.Threading.DispatcherTimer();
            TLAlarmDTTimer.Tick += new EventHandler(this.TLAlarmDTTimer_Tick);
            TLAlarmDTTimer.Interval = TimeSpan.FromMilliseconds(100);

        }
        /// <summary>
        /// Stops the alarm retry timer and releases it; Dispose calls this after releasing the
        /// clock timers.
        /// </summary>
        public void TimerDelete()
        {
            if (TLAlarmDTTimer.IsEnabled)
            {
                TLAlarmDTTimer.Stop();
            }
            TLAlarmDTTimer.Tick -= new EventHandler(this.TLAlarmDTTimer_Tick);
            TLAlarmDTTimer = null;
        }
        /// <summary>
        /// Runs on a thread-pool thread, so the request and the rearm go through the dispatcher
        /// synchronously. The timer restarts at DEFINE_INTERVAL_TLCLOCK only while
        /// getAllMonitorInstantPlayStatus finds a selected monitor in playback; otherwise polling
        /// stops until opeTLClockTimer enables it again. With no onTLGetTime subscriber nothing is
        /// rearmed.
        /// </summary>
        private void TLClockTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.onTLGetTime != null)
            {
                Action elapsed = () =>
                {
                    this.onTLGetTime(INSTANT_MODE);
                    if (this.getAllMonitorInstantPlayStatus != -1)
                    {
                        TLClockTimer.Interval = DEFINE_INTERVAL_TLCLOCK;
                        TLClockTimer.Start();
                    }
                };
                this.Dispatcher.Invoke(elapsed, new object[] { });
                elapsed = null;
            }
        }
        /// <summary>
        /// Sync poll. It rearms under the same condition as the Instant poll.
        /// </summary>
        private void TLClockTimerSync_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.onTLGetTime != null)
            {
                Action elapsed = () =>
                {
                    this.onTLGetTime(SYNC_MODE);
                    if (this.getAllMonitorInstantPlayStatus != -1)
                    {
                        TLClockTimerSync.Interval = DEFINE_INTERVAL_TLCLOCK;
                        TLClockTimerSync.Start();
                    }
                };
                this.Dispatcher.Invoke(elapsed, new object[] { });
                elapsed = null;
            }
        }

        /// <summary>
        /// Asks the host to reload the Sync timeline for the time in the Sync pickers, and marks
        /// the Sync tab as loaded so PBTabMenu_SelectionChanged skips its first-selection reload.
        /// SliderLock disables this button during Sync playback.
        /// </summary>
        private void Reflesh_Click(object sender, RoutedEventArgs e)
        {
            if (onTLRenew != null)
            {
                onTLRenew(SYNC_MODE, this.getProcTime(SYNC_MODE));
                FarstflgSync = true;
            }
        }

        /// <summary>スライダー時刻の表示更新 SYNCTAB</summary>
        private void TLsliderSync_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // When the slider is released, its slot time is added to the date label's date, parsed
            // with DateFormat, and written to the time picker. If the slider is enabled, the
            // picker's TextChanged handler carries that value into setProcTime.
            DateTime dt = DateTime.Today;
            DateTime.TryParseExact(TLDateSync.Text, DateFormat, null, System.Globalization.DateTimeStyles.None, out dt);
            TimeSpan ts = new TimeSpan(0, 0, int.Parse((TLsliderSync.Value * 5).ToString("00000")));
            dt += ts;
            assingnmentTimeSync.Value = dt;

        }
        /// <summary>スライダー時刻の表示更新 INSTANTTAB</summary>
        private void InstantTab_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Instant counterpart of TLsliderSync_PreviewMouseUp.
            DateTime dt = DateTime.Today;
            DateTime.TryParseExact(TLDate.Text, DateFormat, null, System.Globalization.DateTimeStyles.None, out dt);
            TimeSpan ts = new TimeSpan(0, 0, int.Parse((TLslider.Value * 5).ToString("00000")));
            dt += ts;
            assingnmentTime.Value = dt;
        }

        /// <summary>スライダーのロック状態更新</summary>
        public void opeSliderLock(int isLock, int SyncMode)
        {
            // Thread-safe entry to SliderLock for the host.
            if (this.Dispatcher.CheckAccess())
            {
                this.SliderLock(isLock, SyncMode);
            }
            else
            {
                this.Dispatcher.Invoke((System.Delegate)new Action(delegate()
                {
                    this.SliderLock(isLock, SyncMode);
                }), new object[] { });
            }
        }

        /// <summary>
        /// PLAYSTATUS_PLAY disables the tab's slider, and for Sync also the Refresh button; any
        /// other value enables them. A disabled slider also stops _setProcTime and the picker
        /// TextChanged handlers from writing the pickers.
        /// </summary>
        private void SliderLock(int isLock, int SyncMode)
        {
            if (SyncMode == INSTANT_MODE)
            {
                this.InstantPlayStatus = isLock;

                if (this.InstantPlayStatus == PLAYSTATUS_PLAY)
                {
                    if (this.TLslider.IsEnabled)
                    {
                        this.TLslider.IsEnabled = false;
                    }
                }
                else
                {
                    if (!this.TLslider.IsEnabled)
                    {
                        this.TLslider.IsEnabled = true;
                    }
                }
            }
            else
            {
                this.SyncPlayStatus = isLock;

                if (this.SyncPlayStatus == PLAYSTATUS_PLAY)
                {
                    if (this.TLsliderSync.IsEnabled)
                    {
                        this.TLsliderSync.IsEnabled = false;
                        this.Reflesh.IsEnabled = false;
                    }
                }
                else
                {
                    if (!this.TLsliderSync.IsEnabled)
                    {
                        this.TLsliderSync.IsEnabled = true;
                        this.Reflesh.IsEnabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the slider straight to the time's slot without moving its range, so the Slider
        /// coerces values outside the current range to the nearest end.
        /// </summary>
        private void SetSliderTime(DateTime TargetTime, int SyncMode)
        {
            if (SyncMode == INSTANT_MODE)
            {
                this.TLslider.Value = (TargetTime.Hour * 3600 + TargetTime.Minute * 60 + TargetTime.Second) / 5;
            }
            else
            {
                this.TLsliderSync.Value = (TargetTime.Hour * 3600 + TargetTime.Minute * 60 + TargetTime.Second) / 5;
            }
        }
        #endregion

        /// <summary>
        /// The Source check ignores SelectionChanged events that bubble up from the combo boxes
        /// inside the tabs. On the first Sync-tab selection since the panel was hidden, the Sync
        /// timeline is set to today's midnight with the 24H scale, a reload is requested, and the
        /// host is asked for the current Sync play time.
        /// </summary>
        private void PBTabMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source == this.PBTabMenu && this.SyncTab.IsSelected && !FarstflgSync)
            {
                setProcTime(SYNC_MODE, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0));
                comboBox1Sync.SelectedIndex = 0;

                if (onTLRenew != null)
                {
                    onTLRenew(SYNC_MODE, DateTime.Now);
                }
                FarstflgSync = true;

                if (onTLGetTime != null)
                    onTLGetTime(SYNC_MODE);
            }
        }

        /// <summary>
        /// Removes all Sync rows and keeps the data in TLDB.
        /// </summary>
        public void SyncRefresh()
        {
            if (this.TLStackSync.Children.Count > 0)
            {
                TLStackSync.Children.Clear();
            }
        }

        /// <summary>
        /// Retries parked alarms every 100 ms. The timer is stopped first and restarted if record
        /// data for the host is still pending. Otherwise the alarms and backup marks are added as
        /// setAlarmData would add them, and the host's alarm kind is cleared outside TLLock.
        /// </summary>
        private void TLAlarmDTTimer_Tick(object sender, EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer dispatchertimer = sender as System.Windows.Threading.DispatcherTimer;
            if (dispatchertimer != null)
            {
                dispatchertimer.Stop();
                List<TLAlarmDate> parkedList = dispatchertimer.Tag as List<TLAlarmDate>;
                if (parkedList != null)
                {
                    TLAlarmDate timerTag_Convert;
                    lock (TLLock)
                    {
                        if (parkedList.Count == 0)
                        {
                            return;
                        }
                        timerTag_Convert = parkedList[0];
                        parkedList.RemoveAt(0);
                        Dictionary<string, List<int>> RecordIPSDup;
                        if (timerTag_Convert.mode == INSTANT_MODE)
                        {
                            RecordIPSDup = RecordIPS;
                        }
                        else
                        {
                            RecordIPSDup = RecordIPSSync;
                        }
                        if (RecordIPSDup.ContainsKey(timerTag_Convert.host) && RecordIPSDup[timerTag_Convert.host].Contains(0))
                        {
                            // The batch goes back to the end of the list for the next try.
                            parkedList.Add(timerTag_Convert);
                            dispatchertimer.Start();
                            return;
                        }
                        else
                        {
                            DateTime dt;
                            foreach (AlmResultAsync alm in timerTag_Convert.AlarmDateList)
                            {
                                dt = DateTime.Parse(alm.utctime);
                                //Sumerトラブル
                                if (alm.dst.Equals("S"))
                                {
                                    dt = dt - TimeSpan.FromHours(1);
                                }
                                dt = dt.ToLocalTime();
                                DataRow newRow = TLDB.NewRow();
                                newRow["dvr"] = 0;
                                //CamIDへのマッピング,Alarmの有無確認
                                if (Alm2CamID.Where(k => k.Key == int.Parse(alm.lalm)).Count() > 0)
                                {
                                    int pcLordCamID = Alm2CamID.Where(k => k.Key == int.Parse(alm.lalm)).First().Value;//相手機器での対応するローカルCameraのLociD
                                    if (isGlobal)
                                    {
                                        newRow["CameraID"] = (pcLordCamID).ToString("D7");
                                    }
                                    else
                                    {
                                        int iUnit = int.Parse(alm.unit);
                                        newRow["CameraID"] = ((iUnit * 100000) + pcLordCamID).ToString("D7");
                                    }
                                    string date = dt.ToString("yyyy/MM/dd");
                                    System.Globalization.DateTimeFormatInfo ci = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                                    if (ci.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
                                    {
                                        date = date.Replace(ci.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
                                    }
                                    newRow["date"] = date;
                                    newRow["time"] = ((dt.Hour * 3600 + dt.Minute * 60 + dt.Second) / 5);
                                    newRow["tzn"] = alm.tzn;
                                    newRow["dst"] = alm.dst;
                                    newRow["type"] = (int)RECCOLOR.ALM;
                                    TLDB.Rows.Add(newRow);
                                }
                            }
                            if (timerTag_Convert.RecRddDateList.Count != 0)
                            {
                                setRecRddDataToTLDB(timerTag_Convert.RecRddDateList);
                                timerTag_Convert.RecRddDateList.Clear();
                            }
                        }
                        if (parkedList.Count > 0)
                        {
                            dispatchertimer.Start();
                        }
                    }
                    checkRedrowRequest(timerTag_Convert.mode, timerTag_Convert.host, 1);
                }
            }
        }

        /// <summary>
        /// A date picked in the Instant picker redraws at the picker time and makes it current.
        /// While the slider is locked for playback the picker change is ignored.
        /// </summary>
        private void assingnmentDate_TextChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.DateTimePicker picker = sender as System.Windows.Forms.DateTimePicker;
            if (picker != null && this.TLslider.IsEnabled)
            {
                TLReDraw(picker.Value, this.TMScale.getHourScale, INSTANT_MODE);
                setProcTime(INSTANT_MODE, picker.Value);
            }
        }
        /// <summary>
        /// A time change only moves the current time; setProcTime redraws if the window moves.
        /// </summary>
        private void assingnmentTime_TextChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.DateTimePicker picker = sender as System.Windows.Forms.DateTimePicker;
            if (picker != null && this.TLslider.IsEnabled)
            {
                setProcTime(INSTANT_MODE, picker.Value);
            }
        }
        /// <summary>
        /// Sync counterpart of assingnmentDate_TextChanged.
        /// </summary>
        private void assingnmentDateSync_TextChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.DateTimePicker picker = sender as System.Windows.Forms.DateTimePicker;
            if (picker != null && this.TLsliderSync.IsEnabled)
            {
                TLReDraw(picker.Value, this.TMScaleSync.getHourScale, SYNC_MODE);
                setProcTime(SYNC_MODE, picker.Value);
            }
        }
        /// <summary>
        /// Sync counterpart of assingnmentTime_TextChanged.
        /// </summary>
        private void assingnmentTimeSync_TextChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.DateTimePicker picker = sender as System.Windows.Forms.DateTimePicker;
            if (picker != null && this.TLsliderSync.IsEnabled)
            {
                setProcTime(SYNC_MODE, picker.Value);
            }
        }

        #region Dispose処理実装
        /// <summary>
        /// Releases the timeline table and the three timers. Each clock timer is disabled and
        /// unsubscribed before disposal so no further tick reaches the panel.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                //インスタンス解放
                if (TLDB != null)
                {
                    TLDB.Dispose();
                    TLDB = null;
                }

                //アンマネージドチャンネルタイマー解放
                if (TLClockTimer != null)
                {
                    TLClockTimer.Enabled = false;
                    //Handlerの削除
                    TLClockTimer.Elapsed -= new System.Timers.ElapsedEventHandler(TLClockTimer_Elapsed);
                    TLClockTimer.Dispose();
                    TLClockTimer = null;
                }

                if (TLClockTimerSync != null)
                {
                    TLClockTimerSync.Enabled = false;
                    //Handlerの削除
                    TLClockTimerSync.Elapsed -= new System.Timers.ElapsedEventHandler(TLClockTimerSync_Elapsed);
                    TLClockTimerSync.Dispose();
                    TLClockTimerSync = null;
                }
                TimerDelete();
            }
        }
        /// <summary>
        /// Runs Dispose(true) and suppresses finalization, following the standard IDisposable
        /// pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Private copies of tables supplied by the host. setRecRedundantData searches
        /// backupHistory for backup start times.
        /// </summary>
        protected DataTable backupHistory;
        protected DataTable ASR500CamID;
        protected DataTable VISVRCamID;
        /// <summary>
        /// Forwards the CAM button click with the panel as sender.
        /// </summary>
        private void CamMenu_Click(object sender, RoutedEventArgs e)
        {
            if (onCameraClick != null)
            {
                onCameraClick(this, e);
            }
        }
        /// <summary>レコーダー履歴を反映する</summary>
        /// <param name="dt">カメラNO・最新・歴史の3列のDataTable</param>
        public void SetRecorderHistory(DataTable dt)
        {
            // Keeps a private copy, so later changes to the caller's table do not affect the
            // timeline.
            if (backupHistory != null)
            {
                backupHistory = null;
            }
            backupHistory = dt.Copy();
        }

        /// <summary>カメラ<->RecorderIP対応表登録サブルーチン</summary>
        /// <param name="dic">KEY:カメラ番号、VALUE:Recorder</param>
        public void setCam2RecIPADic(Dictionary<int, string> dic)
        {
            // Copies the entries into the existing map, as setAlm2CamDic does. A null argument
            // leaves the old map.
            if (Cam2RecIPA != null && dic != null)
            {
                Cam2RecIPA.Clear();
                foreach (int key in dic.Keys)
                {
                    Cam2RecIPA.Add(key, dic[key]);
                }
            }
        }


        /// <summary>
        /// Collects backup start times for each camera on the tab into RecRddDateList. Each
        /// camera's Cam2RecIPA entry is split on a comma into a unit number and a recorder key, and
        /// history rows for that pair whose StartTime falls in a window around the tab's date are
        /// added. A missing map, history or list leaves the list empty.
        /// </summary>
        private void setRecRedundantData(int syncmode, ref List<TLRecRddDate> RecRddDateList)
        {
            if (Cam2RecIPA == null)
            {
                return;
            }
            if (backupHistory == null)
            {
                return;
            }
            if (RecRddDateList == null)
            {
                return;
            }
            // The selects run on a copy of the history table.
            DataTable TmpHistory = backupHistory.Copy();
            string[] cam = null;
            // Camera IDs come from the UI rows, so they are read on the dispatcher.
            if (this.Dispatcher.CheckAccess())
            {
                cam = getSelectedCamID(syncmode);
            }
            else
            {
                this.Dispatcher.Invoke((System.Delegate)new Action(delegate()
                {
                    cam = getSelectedCamID(syncmode);
                }), new object[] { });
            }

            if (cam == null)
            {
                return;
            }
            foreach (string c in cam)
            {
                int camID = int.Parse(c.Replace('\'', ' '));
                if (Cam2RecIPA.ContainsKey(camID))
                {

                    int intIP = 0;
                    string recIP = "";
                    try
                    {
                        // An entry without a comma throws on IPs[1] and the camera is skipped. A
                        // unit of 0 or an empty key also skips it.
                        string[] IPs = Cam2RecIPA[camID].Split(',');
                        int.TryParse(IPs[0], out intIP);
                        recIP = IPs[1];
                    }
                    catch (Exception e)
                    {

                        continue;
                    }

                    if (intIP != 0 && recIP != "")
                    {

                        DateTime fromUTCTime = new DateTime();
                        DateTime toUTCTime = new DateTime();
                        // The window runs from local midnight of the tab's date, converted to UTC,
                        // minus one day, to two days and 23:59:59 later. In a zone nine hours
                        // ahead of UTC, date D gives D−2 15:00:00 to D+1 14:59:59.
                        DateTime TargetTime = getProcTime(syncmode);
                        TargetTime = TargetTime.Date;
                        fromUTCTime = TargetTime.ToUniversalTime();

                        fromUTCTime = fromUTCTime.AddDays(-1);
                        toUTCTime = fromUTCTime;
                        toUTCTime = toUTCTime.AddDays(2);
                        toUTCTime = toUTCTime.Add(TimeSpan.Parse("23:59:59"));



                        // Both bounds become 14-digit yyyyMMddHHmmss numbers, compared numerically
                        // with StartTime in the select, which also sorts by StartTime.
                        string utcTargetDateFrom = String.Format("{0}{1}{2}{3}{4}{5}", fromUTCTime.ToString("yyyy"), fromUTCTime.ToString("MM"), fromUTCTime.ToString("dd"), fromUTCTime.ToString("HH"), fromUTCTime.ToString("mm"), fromUTCTime.ToString("ss"));
                        string utcTargetDateTo = String.Format("{0}{1}{2}{3}{4}{5}", toUTCTime.ToString("yyyy"), toUTCTime.ToString("MM"), toUTCTime.ToString("dd"), toUTCTime.ToString("HH"), toUTCTime.ToString("mm"), toUTCTime.ToString("ss"));
                        string strSelect = string.Format("UnitID = {0}", intIP)
                                + " AND "
                                + string.Format("(MainIPA = '{0}')", recIP)
                                + " AND "
                                + string.Format("( StartTime >= {0} AND StartTime <= {1} )", utcTargetDateFrom, utcTargetDateTo);
                        DataRow[] dr_results = TmpHistory.Select(strSelect, "StartTime"); //戻り値はDataRow型の配列になる
                        try
                        {
                            foreach (DataRow dr_result in dr_results)
                            {
                                try
                                {
                                    long br_start;
                                    // StartTime is read as a long in the same 14-digit form. Rows
                                    // that fail the cast or parse are skipped.
                                    br_start = (long)dr_result["StartTime"];
                                    DateTime br_start_dt = DateTime.ParseExact(br_start.ToString(), "yyyyMMddHHmmss", null);
                                    TLRecRddDate recRdd = new TLRecRddDate();
                                    recRdd.camLID = camID;
                                    recRdd.dttm = br_start_dt;
                                    RecRddDateList.Add(recRdd);
                                }
                                catch (Exception ee) { }
                            }
                        }
                        catch (Exception e) { }
                    }
                }
            }
        }
        /// <summary>
        /// First deletes the existing RDD rows of every camera in the list, then adds one RDD row
        /// per start time, so repeated loads do not pile up marks. Start times are treated as UTC
        /// and converted to local time before the date and 5-second slot are computed.
        /// </summary>
        private void setRecRddDataToTLDB(List<TLRecRddDate> RecRddDateList)
        {
            if (RecRddDateList == null)
            {
                return;
            }
            foreach (TLRecRddDate recRdd in RecRddDateList)
            {
                int intCamID = recRdd.camLID;
                foreach (DataRow row in TLDB.Select("dvr = '0' AND CameraID = '" + intCamID.ToString("D7") + "' AND type = '" + (int)RECCOLOR.RDD + "'"))
                {
                    TLDB.Rows.Remove(row);
                }
            }
            foreach (TLRecRddDate recRdd in RecRddDateList)
            {
                DataRow newRow = TLDB.NewRow();
                newRow["dvr"] = 0;
                int intCamID = recRdd.camLID;
                newRow["CameraID"] = (intCamID).ToString("D7");
                DateTime dt = recRdd.dttm.ToLocalTime();
                string date = dt.ToString("yyyy/MM/dd");
                System.Globalization.DateTimeFormatInfo ci = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                if (ci.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
                {
                    date = date.Replace(ci.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
                }
                newRow["date"] = date;
                newRow["time"] = ((dt.Hour * 3600 + dt.Minute * 60 + dt.Second) / 5);
                // TLReDraw filters only by camera, date and time, so the fixed tzn and dst values
                // do not affect drawing.
                newRow["tzn"] = 0;
                newRow["dst"] = " ";
                newRow["type"] = (int)RECCOLOR.RDD;
                TLDB.Rows.Add(newRow);
            }
        }

        /// <summary>ASR500のカメラNOを登録する</summary>
        public void SetASR500CamID(DataTable dt)
        {
            // Keeps a private copy of the supplied table.
            if (ASR500CamID != null)
            {
                ASR500CamID = null;
            }
            ASR500CamID = dt.Copy();
        }

        /// <summary>VISVRのカメラNOを登録する</summary>
        public void SetVISVRCamID(DataTable dt)
        {
            // Keeps a private copy of the supplied table.
            if (VISVRCamID != null)
            {
                VISVRCamID = null;
            }
            VISVRCamID = dt.Copy();
        }

        /// <summary>
        /// Finds the first window whose base ID is 0 to 15 below monitorID and returns the offset
        /// as monitorPos and the window index. With bases 100 and 116, monitor 120 gives window 1,
        /// slot 4. On failure it returns false, and monitorPos holds the offset from the last base.
        /// </summary>
        private bool GetHomeMonitorPosition(short monitorID,ref int monitorPos,ref int monitorWindowNumber)
        {
            bool bRet = false;
            for (int i = 0; i < MAX_MONITOR_WINDOW; i++)
            {
                monitorPos = monitorID - homeMonitorID[i];
                if (( monitorPos <= 15) && (monitorPos >= 0))
                {
                    bRet = true;
                    monitorWindowNumber = i;
                    break;
                }
            }
            return bRet;
        }
    }
}
