/*
 * Runs a 10 ms polling loop for a panel device connected over TCP. It accepts the connection,
 * reads key, joystick and shuttle messages, and handles some keys locally to drive the two LCD
 * lines and the LED state; it forwards the remaining messages to subscribers through
 * ReceiveMessage. Status, error and alarm data pushed in through RecvMpuStatus, RecvMpuError and
 * RecvMpuAlarm are queued under the same lock and drained on later ticks. Every timeout is a
 * DateTime deadline, with DateTime.MaxValue meaning disarmed, and all of them are checked at the
 * end of each tick. Start must return true before ticks run, and Stop halts the ticks and resets
 * the fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Timers;
using System.Threading;
using System.Linq;

namespace CALRIVEX.Lib.Cu950
{
    /// <summary>
    /// Owns the transport, key-state controller and LCD model, all created in the constructor. The
    /// display-state properties below read straight from the LCD model, while the interval
    /// properties go through the key controller under the lock.
    /// </summary>
    internal class Cu950ReadWriteTimer : IDisposable
    {
        //*************************** Constant Definition **************************
        private const char STX = (char)0x02;
        private const char ETX = (char)0x03;
        /// <summary>
        /// Short link deadline: every non-empty parsed message pushes it out again by this many
        /// milliseconds. If it passes, the client is closed and most state is reset, but no error
        /// is raised.
        /// </summary>
        private const int CONNECT_TIMEOUT = 10000;
        private const int CONNECT_TIMEOUT2 = 180000;
        /// <summary>
        /// After a new connection, if the initial screen is still shown after this delay,
        /// CheckInitDispTimeout switches it to the main screen.
        /// </summary>
        private const int INITDISP_TIMEOUT = 5000;
        /// <summary>
        /// How long an MPU error accepted by the LCD model stays on line one before
        /// CheckErrDispTimeout clears it.
        /// </summary>
        private const int ERRDISP_TIMEOUT = 2000;
        /// <summary>
        /// Gap between repeated buzzer commands while an alarm stays present; the first buzz after
        /// an alarm appears is sent without this delay.
        /// </summary>
        private const int ALMBUZZER_TIMEOUT = 10000;
        /// <summary>
        /// Armed when a digit key is released; if no further digit is pressed within this time, the
        /// typed number is discarded.
        /// </summary>
        private const int NUMERIC_TIMEOUT = 20000;
        /// <summary>
        /// Not used as a timer period; RecvMpuStatus uses it as the maximum length of the status
        /// queue, so only the newest ten statuses are kept.
        /// </summary>
        private const int READ_INTERVAL = 10;
        /// <summary>
        /// Given to the pool thread that runs a tick, if that thread has no name yet.
        /// </summary>
        public const string THREAD_NAME = "CU950ReadTimerThread";

        /// <summary>
        /// Modulus applied to the typed number, so only its last digits are kept. With 1000000000,
        /// typing a tenth digit drops the first one. It is replaced from GetCountDigitDisplay
        /// whenever the screen changes. A value of zero or less stops digits from being
        /// accumulated.
        /// </summary>
        private long DIGIT_DISPLAY = 1000000000;

        //////////////////////////////////////////////////////////////////////////
        // 要求電文タイプ(DvrSelect)
        private const int TOURSEL_MSG_TYPE = 15;	// ツアー選択，メニュー選択但し画面ごと
        private const int DVRCTL_MSG_TYPE  = 33;	// ＤＶＲ制御
        private const int DVRSEL_MSG_TYPE  = 34;		// ＤＶＲ選択
        //////////////////////////////////////////////////////////////////////////

        //*************************** Variable Definition **************************
        private Cu950TcpTransport _tcpTransport;    // TCP/IP処理クラス
        private Cu950KeyStatusController _key;   // Key制御クラス
        private int _portNumber = 7001;             // ポート番号
        /// <summary>
        /// Single-shot timer: AutoReset is false, and each tick re-enables it at its end. A slow
        /// tick therefore delays the next one instead of overlapping it.
        /// </summary>
        private System.Timers.Timer _readTimer;     // 循環タイマーデリゲート
        /// <summary>
        /// Shared by the timer callback, Start, Stop, Clear, Display, the interval properties and
        /// the Recv methods.
        /// </summary>
        private object _lockObject = new object();  // クラスロック用オブジェクト
        /// <summary>
        /// All deadline fields use DateTime.MaxValue as "not armed", so the DateTime.Now
        /// comparisons in the Check methods never fire for them.
        /// </summary>
        private DateTime _linkCodeTimeout = DateTime.MaxValue;  // コード監視タイマータイムアウト時間
        private DateTime _linkCodeTimeout2 = DateTime.MaxValue;    // コード監視タイマータイムアウト時間(2回目)
        private DateTime _initialDispTimeout = DateTime.MaxValue;  // 初期画面表示時間
        private DateTime _errDispTimeout = DateTime.MaxValue;  // ボタンエラー表示時間
        private DateTime _almBuzzerTimeout = DateTime.MaxValue;  // アラームブザータイムアウト時間
        private DateTime _numericKeyTimeout = DateTime.MaxValue; // 数字キー入力時間
        /// <summary>
        /// Filled by RecvMpuStatus and trimmed to the newest ten entries. CheckMpuStatus collapses
        /// equal consecutive entries and displays at most one per tick.
        /// </summary>
        private List<Cu950MpuStatus> _mpuStsList = new List<Cu950MpuStatus>();   // MPUのVIDEOステータスリスト
        /// <summary>
        /// Filled by RecvMpuError and also by local key handling to show operator errors.
        /// CheckMpuStatus displays and removes one entry per tick.
        /// </summary>
        private List<Cu950MpuError> _mpuErrList = new List<Cu950MpuError>();   // MPUのエラーコードリスト
        /// <summary>
        /// Last reported state per alarm ID, merged across RecvMpuAlarm calls; entries are only
        /// overwritten, never removed here.
        /// </summary>
        private Dictionary<int, int> _dicAlarmStatus = new Dictionary<int, int>();//アラームステータスリスト
        /// <summary>
        /// -1 means no number entered; SendMessageToUpperLayer reports that case as 0 to
        /// subscribers.
        /// </summary>
        private long _inputNumber = -1;     // 数字キー入力番号
        /// <summary>
        /// True while any alarm is present. AlarmBuzzerTimerStart reads it before RecvMpuAlarm sets
        /// it, so the first buzz is immediate and later ones are spaced.
        /// </summary>
        private bool _fAnyAlarm = false;	// アラームあるかないか
        private Cu950LcdDisplay _lcdDisplay; // LCD表示データ
        /// <summary>
        /// A tick that sees this flag returns before re-enabling the timer, so polling stays
        /// stopped until Start clears it.
        /// </summary>
        private bool _stopFlag;             // 停止フラグ for スレッドエラーデバッグ用
        private int _localUnitID = 0;         // 局番

        //*************************** Event Handler ********************************
        public event EventHandler<Cu950InternalEventArgs> ReceiveMessage;
        /// <summary>
        /// Raised for listener port problems in Start and for the long link timeout in
        /// CheckConnectTimeout.
        /// </summary>
        public event EventHandler<Cu950InternalEventArgs> Error;
        /// <summary>
        /// Raised for each received device reply whose first character is not A, B or C.
        /// </summary>
        public event EventHandler ControllerEventContinues; // 制御要求発行中の通知

        #region プロパティ
        /// <summary>
        /// プッシュキースイッチのキーを短押しして離した時のアクションを実行するための最大これぷす
        /// </summary>
        public ushort PushSwitchInterval
        {
            // All four interval properties forward to the key controller under the lock, so a
            // change cannot land in the middle of a tick that is using those values.
            get
            {
                lock (_lockObject)
                {
                    return _key.PushSwitchInterval;
                }
            }
            set
            {
                lock (_lockObject)
                {
                    _key.PushSwitchInterval = value;
                }
            }
        }

        /// <summary>
        /// ジョイスティックの下限、上下限超え判定閾値
        /// </summary>
        public ushort JoystickInterval
        {
            get
            {
                lock (_lockObject)
                {
                    return _key.JoystickInterval;
                }
            }
            set
            {
                lock (_lockObject)
                {
                    _key.JoystickInterval = value;
                }
            }
        }

        /// <summary>
        /// シャトリング機能の最大間隔
        /// </summary>
        public ushort ShuttlingInterval
        {
            get
            {
                lock (_lockObject)
                {
                    return _key.ShuttlingInterval;
                }
            }
            set
            {
                lock (_lockObject)
                {
                    _key.ShuttlingInterval = value;
                }
            }
        }

        /// <summary>
        /// ジョグダイアルの実行から有効で無くなる時間
        /// </summary>
        public ushort JogDialInterval
        {
            get
            {
                lock (_lockObject)
                {
                    return _key.JogDialInterval;
                }
            }
            set
            {
                lock (_lockObject)
                {
                    _key.JogDialInterval = value;
                }
            }
        }

        /// <summary>
        /// Set when a status redraw should happen (after the initial screen times out, or by
        /// callers). CheckMpuStatus consumes it and clears it.
        /// </summary>
        public bool fFourceUpdate { get; set; }
        /// <summary>
        /// ＭＯＮ選択中かどうか
        /// </summary>
        public bool IsSelectMonitor
        {
            get
            {
                // These state getters read the LCD model directly without taking the lock.
                return _lcdDisplay.IsSelectMonitor;
            }
        }
        /// <summary>
        /// カメラ選択中かどうか
        /// </summary>
        public bool IsSelectCamera
        {
            get
            {
                return _lcdDisplay.IsSelectCamera;
            }
        }
        /// <summary>
        /// ＤＶＲ選択中かどうか
        /// </summary>
        public bool IsSelectDvr
        {
            get
            {
                return _lcdDisplay.IsSelectDvr;
            }
        }
        /// <summary>
        /// ＤＶＲ再生中かどうか
        /// </summary>
        public bool IsDvrPlay
        {
            get
            {
                return _lcdDisplay.IsDvrPlay;
            }
        }
        /// <summary>
        /// 選択中のモニタ、カメラ、ＤＶＲ番号
        /// </summary>
        public Int64 CurrentSelID
        {
            get
            {
                return _lcdDisplay.CurrentSelID;
            }
        }
        /// <summary>
        /// メイン選択画面かどうか
        /// </summary>
        public bool IsMainDisp
        {
            get
            {
                return _lcdDisplay.IsMainDisp;
            }
        }
        /// <summary>
        /// 日時サーチ画面表示中かどうか
        /// </summary>
        public bool IsDTSearchDisp
        {
            get
            {
                return _lcdDisplay.IsDTSearchDisp;
            }
        }
        /// <summary>
        /// ＤＶＲ再生状態かどうか
        /// </summary>
        public bool IsDvrPlayStatus
        {
            get
            {
                return _lcdDisplay.IsDvrPlayStatus;
            }
            set
            {
                // DispMpuError also clears this flag when a DVR request fails while nothing is
                // playing.
                _lcdDisplay.IsDvrPlayStatus = value;
            }
        }
        /// <summary>
        /// ＤＶＲかＮＤＲ再生中かどうか
        /// </summary>
        public bool IsDvrOrNdrPlay
        {
            get
            {
                return _lcdDisplay.IsDvrOrNdrPlay;
            }
        }
        /// <summary>
        /// カメラメニュー画面かどうか
        /// </summary>
        public bool IsCamMenuDisp
        {
            get
            {
                return _lcdDisplay.IsCamMenuDisp;
            }
        }
        /// <summary>
        /// ツアーシーケンス実行中かどうか
        /// </summary>
        public int CurTourType
        {
            get
            {
                return _lcdDisplay.CurTourType;
            }
        }
        /// <summary>
        /// ツアーシーケンスポーズ状態かどうか
        /// </summary>
        public bool IsSeqPause
        {
            get
            {
                return _lcdDisplay.IsSeqPause;
            }
        }
        /// <summary>
        /// ＯＳＤ全ＯＮ状態かどうか
        /// </summary>
        public bool IsOsdAllOn
        {
            get
            {
                return _lcdDisplay.IsOsdAllOn;
            }
        }
        /// <summary>
        /// 局番
        /// </summary>
        public int localUnitID
        {
            get
            {
                return _localUnitID;
            }
            set
            {
                // The value is cached here and copied into the LCD model when the model exists;
                // the same pattern is used for IsGlobal, MyControllerID and ASC970Version.
                _localUnitID = value;
                if (_lcdDisplay != null)
                {
                    _lcdDisplay.localUnitID = _localUnitID;
                }
            }
        }
        /// <summary>
        /// モニタロック状態かどうか
        /// </summary>
        public bool IsMonitorLocked
        {
            get
            {
                return _lcdDisplay.IsMonitorLocked;
            }
        }

        bool _isGlobal;
        public bool IsGlobal
        {
            get { return _isGlobal; }
            set { 
                _isGlobal = value;
                if (_lcdDisplay != null)
                {
                    _lcdDisplay.IsGlobal = _isGlobal;
                }
            }
        }

        /// <summary>
        /// Set from outside. It is read when shuttle hold is switched on to choose which LED code
        /// shows the held speed.
        /// </summary>
        public int LastShuttling { get; set; }

        int _myControllerID = 0;
        public int MyControllerID
        {
            get { return _myControllerID; }
            set
            {
                _myControllerID = value;
                if (_lcdDisplay != null)
                {
                    _lcdDisplay.MyControllerID = _myControllerID;
                }
            }
        }

        string _ASC970Version = null;
        public string ASC970Version
        {
            get { return _ASC970Version; }
            set
            {
                _ASC970Version = value;
                if (_lcdDisplay != null)
                {
                    _lcdDisplay.ASC970Version = _ASC970Version;
                }
            }
        }

        public bool IsAlarmSelected
        {
            get
            {
                return _lcdDisplay.IsAlarmSelected;
            }
        }

        public bool IsAlarmArm
        {
            get
            {
                return _lcdDisplay.IsAlarmArm;
            }
        }


        public bool IsAlarmDisArm
        {
            get
            {
                return _lcdDisplay.IsAlarmDisArm;
            }
        }

        public bool IsAlarmActive
        {
            get
            {
                return _lcdDisplay.IsAlarmActive;
            }
        }

        public bool IsAlarmAcked
        {
            get
            {
                return _lcdDisplay.IsAlarmAcked;
            }
        }

        public bool IsAlarmCleared
        {
            get
            {
                return _lcdDisplay.IsAlarmCleared;
            }
        }

        public bool IsAlarmReset
        {
            get
            {
                return _lcdDisplay.IsAlarmReset;
            }
        }

        public bool AlarmAllArmOpe
        {
            get
            {
                return _lcdDisplay.AlarmAllArmOpe;
            }
            set
            {
                // Writes through to the LCD model without taking the lock.
                _lcdDisplay.AlarmAllArmOpe = value;
            }
        }

        #endregion プロパティ


        //*************************** Constructor **********************************
        public Cu950ReadWriteTimer()
		{
			_lcdDisplay = new Cu950LcdDisplay();
            _tcpTransport = new Cu950TcpTransport();
            _key = new Cu950KeyStatusController();
            // The timer starts disabled; only a successful Start enables it.
            _readTimer = new System.Timers.Timer();
            _readTimer.Elapsed += new ElapsedEventHandler(ReadTimerElapsed);
            _readTimer.Interval = 10; // milisecond
            _readTimer.AutoReset = false;
        }
        //*************************** Public Member ********************************

        /// <summary>
        /// 実行（受信）開始前にTCP/IP待ち受けstart
        /// </summary>
        public bool Start()
        {
            lock (_lockObject)
            {
                // Only ListenStart resets state and starts polling. Listen, which means already
                // listening, and unknown results return false without raising Error; the two port
                // errors are reported to Error subscribers.
                switch (_tcpTransport.StartListener(_portNumber))
                {
                    case TcpListenerStatus.ListenStart:
                        InitializeFields();
                        _readTimer.Enabled = true;
                        // Clears any stop left by Stop so that ticks proceed again.
                        _stopFlag = false;
                        return true;
                    case TcpListenerStatus.PortNumberError:
                        SendErrorToUpperLayer(ErrorType.PortNumberError);
                        return false;
                    case TcpListenerStatus.PortRepeatError:
                        SendErrorToUpperLayer(ErrorType.PortRepeatError);
                        return false;
                    case TcpListenerStatus.Listen:
                        return false;
                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// 終了（受信）開始
        /// </summary>
        public bool Stop()
        {
            lock (_lockObject)
            {
                // シャットリングのホールド状態の場合は解除
                if (_key.ShuttleHold == ShuttleHoldStatus.On)
                {
                    // Turns off the hold indication on the LED before the connection is dropped.
                    DisplayLed("0");
                }

                // TCP/IP待ち受け終了
                if (_tcpTransport.StopListener())
                {
                    _readTimer.Enabled = false;
                    _stopFlag = true;
                    InitializeFields();
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// シャトルリングの実行待ち情報を破棄
        /// </summary>
        public void Clear()
        {
            lock (_lockObject)
            {
                // Each held push switch and joystick entry goes through ReleaseKey, which can
                // forward a synthetic release message to subscribers.
                ReleaseKeepKey(KeyType.PushSwitch);
                ReleaseKeepKey(KeyType.Joystick);
            }
        }

        /// <summary>
        /// 数字を破棄
        /// </summary>
        public void ClearNumericKey()
        {
            // Does not take the lock; it resets the number and its timeout and redraws line one
            // straight away.
            _numericKeyTimeout = DateTime.MaxValue;
            _inputNumber = -1;
            _lcdDisplay.UpdateInputNumber(_inputNumber);
            Display1stLine();
        }

        /// <summary>
        /// LCDメッセージ表示
        /// </summary>
        public void Display()
        {
            lock (_lockObject)
            {
                // シャトルリングメッセージ表示
                _key.Display();
                // LCD表示指示
                _tcpTransport.Display();
            }
        }
        #region IDisposable メンバ
        /// <summary>
        /// Dispose処理
        /// </summary>
        public void Dispose()
        {
            lock (_lockObject)
            {
                // The lock keeps disposal from running in the middle of a tick.
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        #endregion
        /// <summary>
        /// 実際のDispose処理を行う
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only managed cleanup is done. Afterwards the queues, transport and timer are null,
            // and the tick checks the timer for null before re-arming it.
            if (disposing)
            {
                if (_mpuStsList != null)
                {
                    _mpuStsList.Clear();
                    _mpuStsList = null;
                }
                if (_mpuErrList != null)
                {
                    _mpuErrList.Clear();
                    _mpuErrList = null;
                }
                if (_tcpTransport != null)
                {
                    _tcpTransport.Dispose();
                    _tcpTransport = null;
                }
                if (_readTimer != null)
                {
                    _readTimer.Enabled = false;
                    _readTimer.Dispose();
                    _readTimer = null;
                }
            }
        }
        //*************************** Private Member *******************************
        /// <summary>
        /// 変数初期化
        /// </summary>
        private void InitializeFields()
        {
            // Disarms every deadline and the buzzer, drops the typed number and clears key state.
            // It leaves _fAnyAlarm, the alarm map and the status and error queues untouched.
            _linkCodeTimeout = DateTime.MaxValue;
            _linkCodeTimeout2 = DateTime.MaxValue;
            _initialDispTimeout = DateTime.MaxValue;
            _errDispTimeout = DateTime.MaxValue;
            AlarmBuzzerTimerStop();
            _numericKeyTimeout = DateTime.MaxValue;
            _inputNumber = -1;
            _lcdDisplay.UpdateInputNumber(_inputNumber);
            _key.Clear();

        }
        /// <summary>
        /// 変数初期化2
        /// </summary>
        private void InitializeFields2()
        {
            // Same as InitializeFields except that the long link deadline stays armed.
            // Short-timeout recovery therefore still leads to the long timeout and its error
            // report if replies do not resume.
            _linkCodeTimeout = DateTime.MaxValue;
            _initialDispTimeout = DateTime.MaxValue;
            _errDispTimeout = DateTime.MaxValue;
            AlarmBuzzerTimerStop();
            _numericKeyTimeout = DateTime.MaxValue;
            _inputNumber = -1;
            _lcdDisplay.UpdateInputNumber(_inputNumber);
            _key.Clear();

        }
        /// <summary>
        /// 10ms毎の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void ReadTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Names the pool thread once, so the thread running ticks is identifiable.
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = THREAD_NAME;    // for other program may quit thread error
            }

            lock (_lockObject)
            {
                try
                {
                    // The return skips the re-enable at the end, so polling ends here.
                    if (_stopFlag)
                    {
                        return;     // 他からの break 要求で停止したフリ　（不安定になるので）
                    }

                    // Device-facing work runs only while a client is connected. Shuttling, jog
                    // release and timeout checks run on every tick, connected or not.
                    if (CheckConnect())
                    {
                        CheckMpuStatus();
                        ReadMessage();
                        // アラームブザーのチェックを追加
                        CheckLED();

                    }
                    // シャトルリング命令を実行する
                    ExecuteShuttling();
                    // ジョグダイアル有効状態を戻す
                    ReleaseJogDial();
                    // タイムアウトしている操作を解除する
                    CheckTimeout();
                }
                catch (Exception)
                {
                    _tcpTransport.StopListener();
                    InitializeFields();
                    _tcpTransport.StartListener(_portNumber);
                }
                // Re-arms the single-shot timer; after Dispose the field is null and polling ends.
                if (_readTimer != null)
                {
                    _readTimer.Enabled = true;
                }
            }
        }
        /// <summary>
        /// TCPのコネクションを確認する
        /// </summary>
        /// <returns>true:コネクション済み、false:待ち受け</returns>
        private bool CheckConnect()
        {
            // EstablishedStart marks the first tick after a client connects. State is reset, the
            // buzzer is rescheduled if an alarm is still present, both LCD lines and the LED are
            // sent, and the short, long and initial-screen deadlines are armed.
            switch (_tcpTransport.CheckConnection())
            {
                case TcpListenerStatus.EstablishedStart:
                    InitializeFields();
                    if (_fAnyAlarm)
                    {
                        AlarmBuzzerTimerStart();
                    }
                    _lcdDisplay.Initialize();
                    Display1stLine();
                    Display2ndLine();
                    DisplayLed("0");
                    _linkCodeTimeout = DateTime.Now.AddMilliseconds(CONNECT_TIMEOUT);
                    _linkCodeTimeout2 = DateTime.Now.AddMilliseconds(CONNECT_TIMEOUT2);
                    _initialDispTimeout = DateTime.Now.AddMilliseconds(INITDISP_TIMEOUT);
                    return true;
                case TcpListenerStatus.Established:
                    return true;
                case TcpListenerStatus.Listen:
                    return false;
                case TcpListenerStatus.Closed:
                    return false;
                default:
                    return false;
            }
        }
        /// <summary>
        /// メッセージリードの処理
        /// </summary>
        private void ReadMessage()
        {
            // Drains every message available in this tick; an empty read ends the loop.
            string readMsg = string.Empty;
            while (true)
            {
                readMsg = _tcpTransport.Read();
                if (readMsg.Length == 0)
                {
                    break;
                }
                // The key controller may rewrite or hold back the message; only messages it
                // returns true for are parsed and possibly forwarded.
                if (_key.Keep(ref readMsg))
                {
                    // メッセージ解析後、カメラ制御用メッセージがあれば上位に渡す
                    if (ParseMessage(ref readMsg))
                    {
                        SendMessageToUpperLayer(readMsg);
                    }
                }
            }
        }
        /// <summary>
        /// メッセージ解析処理
        /// 戻り値がTrueの時は上位層となるカメラ制御へ送るメッセージあり
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool ParseMessage(ref string message)
        {

            // message が空の場合は何もしない
            if (message.Length == 0)
            {
                return false;
            }
            
            // Any non-empty message counts as link activity and renews the short deadline,
            // including the synthetic ones built by ReleaseKey.
            _linkCodeTimeout = DateTime.Now.AddMilliseconds(CONNECT_TIMEOUT);
            // The first character selects the source: A is a push switch, B is the joystick, C is
            // the shuttle ring; anything else is a device reply.
            switch (message.Substring(0, 1))
            {
                case "A":   // パネル機器からのキーステータス変更
                    return ParsePushSwitch(ref message);
                case "B":   // ジョイスティック操作
                    return true;
                case "C":   // シャトルリング操作
                    // On the date-time search screen the shuttle edits the search value locally
                    // and is not forwarded.
                    if (IsDTSearchDisp)
                    {
                        _lcdDisplay.ParseJogShuttle(message);
                        Display2ndLine();
                        return false;
                    }
                    return true;
                default: // CU950からの応答
                    // A reply containing "@CU650" redraws both lines and the LED, and renews both
                    // link deadlines.
                    if (message.IndexOf("@CU650") != -1)
                    {
                        Display1stLine();
                        Display2ndLine();
                        UpdateLED();
                        _linkCodeTimeout = DateTime.Now.AddMilliseconds(CONNECT_TIMEOUT);
                        _linkCodeTimeout2 = DateTime.Now.AddMilliseconds(CONNECT_TIMEOUT2);
                    }
                    // 制御要求通知
                    ControllerEventContinues(this, new EventArgs());
                    return false;
            }
        }
        /// <summary>
        /// プッシュキースイッチの解析
        /// </summary>
        /// <param name="message">プッシュキースイッチの文字列「A＋ ｋ」または「A－ ｋ ｐ」 ĸ=キー番号、ｐ=押し続けている時間（10msec単位）</param>
        /// <returns>操作が上位へ引き継がれる場合はTRUE</returns>
        private bool ParsePushSwitch(ref string message)
        {
            // message が空の場合は何もしない
            if (message.Length == 0)
            {
                return false;
            }
            // Takes the key character and its +/- sign; for example "A5+" gives "5+".
            string keyTypeNumber = message.Substring(1, 2); // キー番号取りだし
            switch (keyTypeNumber)
            {
                case "0+":  // 数値キー
                case "1+":
                case "2+":
                case "3+":
                case "4+":
                case "5+":
                case "6+":
                case "7+":
                case "8+":
                case "9+":
                    // A digit press disarms the timeout, so the number is not dropped while the
                    // key is held.
                    _numericKeyTimeout = DateTime.MaxValue;
                    if (DIGIT_DISPLAY > 0)
                    {
                        string strNum = message.Substring(1, 1);
                        if (_inputNumber == -1)
                        {
                            _inputNumber = 0;
                        }
                        // Example: with _inputNumber 12, pressing 3 gives 123; with DIGIT_DISPLAY
                        // 1000, a further 4 gives 1234 % 1000 = 234.
                        _inputNumber = _inputNumber * 10 + Int32.Parse(strNum);
                        _inputNumber %= DIGIT_DISPLAY;
                        _lcdDisplay.UpdateInputNumber(_inputNumber);
                        Display1stLine();
                    }
                    else // カメラ設定
                    {
                        _inputNumber = -1;
                        _lcdDisplay.UpdateInputNumber(_inputNumber);
                    }
                    break;

                case "0-":  // 数値キー
                case "1-":
                case "2-":
                case "3-":
                case "4-":
                case "5-":
                case "6-":
                case "7-":
                case "8-":
                case "9-":
                    if (DIGIT_DISPLAY > 0)   // カメラ設定、庫内、ＤＶＲ選択、ＮＤＲ選択
                    {
                        // Releasing a digit starts the 20 s window for the next digit.
                        _numericKeyTimeout = DateTime.Now.AddMilliseconds(NUMERIC_TIMEOUT);
                    }
                    break;
                // シャットリングのホールド実行
                case "I+":
                    {
                        // The hold key toggles shuttle hold. On the search screen it can only
                        // switch hold off; elsewhere it turns hold on or off.
                        _lcdDisplay.ClearErrDisplay();
                        if (IsDTSearchDisp)
                        {
                            if (_key.ShuttleHold == ShuttleHoldStatus.On)
                            {
                                SendMessageToUpperLayer("C00");
                                _key.ShuttleHold = ShuttleHoldStatus.Off;
                                DisplayLed("0");
                            }
                        }
                        else
                        {
                            if (_key.ShuttleHold == ShuttleHoldStatus.On)
                            {
                                // 変化無しのシャトルリングを発行しておく
                                // 書かないと次にシャトルリング動作すると動作しない
                                SendMessageToUpperLayer("C00");
                                _key.ShuttleHold = ShuttleHoldStatus.Off;
                                DisplayLed("0");

                            }
                            else
                            {
                                // Turning hold on discards any pending shuttle execution. The LED
                                // code is chosen from LastShuttling in groups: 0 maps to 1,
                                // 1/2/11/12 to 2, 3/4/13/14 to 3, 5/6/15/16 to 4, and any other
                                // value to 1.
                                _key.ShuttleHold = ShuttleHoldStatus.On;
                                _key.RemoveType(KeyType.Shuttling);
                                // ホールド中の速度が判るよう、LEDの色を変える
                                switch (LastShuttling)
                                {
                                    case 0x00:   // 停止
                                        DisplayLed("1");
                                        break;
                                    case 0x01:   // 設定１
                                    case 0x02:
                                    case 0x0B:
                                    case 0x0C:
                                        DisplayLed("2");
                                        break;
                                    case 0x03:    // 設定２
                                    case 0x04:
                                    case 0x0D:
                                    case 0x0E:
                                        DisplayLed("3");
                                        break;
                                    case 0x05:    // 設定３
                                    case 0x06:
                                    case 0x0F:
                                    case 0x10:
                                        DisplayLed("4");
                                        break;
                                    default:
                                        DisplayLed("1");
                                        break;
                                }
                            }
                        }
                    }
                    break;
                // シフトキー
                case "M+":
                    _lcdDisplay.ClearErrDisplay();
                    // Shift state is kept in the key controller. Several keys below read it, and
                    // it is included in every forwarded message.
                    _key.Shift = KeyStatus.Down;
                    break;
                case "M-":
                    _lcdDisplay.ClearErrDisplay();
                    _key.Shift = KeyStatus.Up;
                    break;
                // ESCキー
                case "N+":
                    // ESC is handled only locally: the number and its timeout are dropped and line
                    // one is redrawn.
                    _numericKeyTimeout = DateTime.MaxValue;
                    _inputNumber = -1;
                    _lcdDisplay.UpdateInputNumber(_inputNumber);
                    Display1stLine();
                    break;
                // TIMESEARCHキー
                case "T+":
                    _lcdDisplay.ClearErrDisplay();
                    // Only on the main screen: with shift held it enters date-time search,
                    // recomputes the digit limit, redraws and ends any hold. Without shift it
                    // queues a StatusNotFree error for the next tick.
                    if (_lcdDisplay.IsMainDisp)
                    {
                        if (_key.Shift == KeyStatus.Down)
                        {
                            _lcdDisplay.ChangeDTSearchDisplay();
                            DIGIT_DISPLAY = _lcdDisplay.GetCountDigitDisplay();
                            Display1stLine();
                            Display2ndLine();
                            if (_key.ShuttleHold == ShuttleHoldStatus.On)
                            {
                                SendMessageToUpperLayer("C00");
                                _key.ShuttleHold = ShuttleHoldStatus.Off;
                                DisplayLed("0");
                            }
                        }
                        else
                        {
                            Cu950MpuError mpuerr = new Cu950MpuError((int)Cu950Function.StatusNotFree, -1, -1);
                            _mpuErrList.Add(mpuerr);
                        }
                    }
                    break;
                // CAMのPLUSキー
                case "H+":
                    _lcdDisplay.ClearErrDisplay();
                    // Plus and minus adjust the search value on the search screen, are swallowed
                    // in the camera menu, and are forwarded everywhere else.
                    if (IsDTSearchDisp)
                    {
                        _lcdDisplay.DTSearchInc();
                        Display2ndLine();
                    }
                    else if (IsCamMenuDisp)
                    {
                        // 何もしない
                    }
                    else
                    {
                        return true;
                    }
                    break;
                // CAMEのMINUSキー
                case "G+":
                    _lcdDisplay.ClearErrDisplay();
                    if (IsDTSearchDisp)
                    {
                        _lcdDisplay.DTSearchDec();
                        Display2ndLine();
                    }
                    else if (IsCamMenuDisp)
                    {
                        // 何もしない
                    }
                    else
                    {
                        return true;
                    }
                    break;
                // MONキー
                case "m+":
                    _lcdDisplay.ClearErrDisplay();
                    // The MON key leaves the search screen or the camera menu; on any other screen
                    // it does nothing and is not forwarded.
                    if (IsDTSearchDisp)
                    {
                        DTSearchExit();
                    }
                    else if (IsCamMenuDisp)
                    {
                        CamMenuExit();
                    }
                    break;
                // CAMキー
                case "h+":
                    {
                        bool bRet;
                        // Shift selects the direction through the camera menu. Success resets the
                        // number and the digit limit; failure queues StatusNotMenu for display.
                        if (_key.Shift == KeyStatus.Down)
                        {
                            bRet = _lcdDisplay.CamMenuPrev();
                        }
                        else
                        {
                            bRet = _lcdDisplay.CamMenuNext();
                        }

                        if (bRet)
                        {
                            _numericKeyTimeout = DateTime.MaxValue;
                            _inputNumber = -1;
                            _lcdDisplay.UpdateInputNumber(_inputNumber);
                            DIGIT_DISPLAY = _lcdDisplay.GetCountDigitDisplay();
                            Display1stLine();
                            Display2ndLine();
                        }
                        else
                        {
                            Cu950MpuError mpuerr = new Cu950MpuError((int)Cu950Function.StatusNotMenu, -1, -1);
                            _mpuErrList.Add(mpuerr);
                        }
                    }
                    break;
                // DVR再生キー
                case "U+":
                    // With shift held the key is always forwarded. Without shift, on the main
                    // screen it is forwarded only while DVR playback is active, otherwise an error
                    // is queued. On other screens it is swallowed.
                    if (_key.Shift == KeyStatus.Down)
                    {
                        return true;
                    }
                    else if (_lcdDisplay.IsMainDisp)
                    {
                        if (!_lcdDisplay.IsDvrPlay)
                        {
                            Cu950MpuError mpuerr = new Cu950MpuError((int)Cu950Function.StatusNotFree, -1, -1);
                            _mpuErrList.Add(mpuerr);
                        }
                        else
                        {
                            return true;
                        }
                    }
                    break;
                // DVRフレーム送りキー
                case "V+":
                    // Frame advance follows the same rule as unshifted play: on the main screen it
                    // is forwarded only during playback, otherwise an error is queued.
                    if (_lcdDisplay.IsMainDisp)
                    {
                        if (!_lcdDisplay.IsDvrPlay)
                        {
                            Cu950MpuError mpuerr = new Cu950MpuError((int)Cu950Function.StatusNotFree, -1, -1);
                            _mpuErrList.Add(mpuerr);
                        }
                        else
                        {
                            return true;
                        }
                    }
                    break;
                // DVR停止キー
                case "W+":
                    // Stop uses the opposite rule: an error is queued during playback, and the key
                    // is forwarded only from the main screen when not playing.
                    if (_lcdDisplay.IsDvrPlay)
                    {
                        Cu950MpuError mpuerr = new Cu950MpuError((int)Cu950Function.StatusNotFree, -1, -1);
                        _mpuErrList.Add(mpuerr);
                    }
                    else if (IsMainDisp)
                    {
                        return true;
                    }
                    break;
                // 自前で処理するキーを離した時は何もしない
                case "I-":
                case "N-":
                case "T-":
                case "H-":
                case "G-":
                case "m-":
                case "h-":
                case "U-":
                case "V-":
                case "W-":
                    break;
                // Every other key, press or release, is forwarded unchanged.
                default:
                    return true;
            }
            // False means the key was handled here and nothing is forwarded.
            return false;
        }
        /// <summary>
        /// シャトルリング操作の実行
        /// </summary>
        private void ExecuteShuttling()
        {
            // Each pending shuttle step from the key controller is prefixed with "C". It is
            // applied locally on the search screen and forwarded otherwise.
            List<string> list = new List<string>();
            _key.MakeShuttlingExecutionList(list);
            while (list.Count > 0)
            {
                string message = "C" + list[0];
                if (IsDTSearchDisp)
                {
                    _lcdDisplay.ParseJogShuttle(message);
                    Display2ndLine();
                }
                else
                {
                    SendMessageToUpperLayer(message);
                }
                list.RemoveAt(0);
            }
        }
        /// <summary>
        /// ジョグダイアルの有効を解除する
        /// </summary>
        private void ReleaseJogDial()
        {
            List<string> list = new List<string>();
            // Expired jog dial entries are only removed from key state; no message is produced for
            // them.
            _key.MakeJogDialReleaseList(list);
            while (list.Count > 0)
            {
                _key.Remove(list[0]);
                list.RemoveAt(0);
            }
        }
        /// <summary>
        /// タイムアウトチェック
        /// </summary>
        private void CheckTimeout()
        {
            // The link checks run first, so a reset they cause also disarms the display, buzzer
            // and numeric deadlines before those are tested.
            CheckConnectTimeout();
            CheckInitDispTimeout();
            CheckErrDispTimeout();
            CheckAlmBuzzerTimeout();
            CheckNumericKeyTimeout();
            ReleaseTimeoutKey();
        }
        /// <summary>
        /// 疎通確認のタイムアウトチェック
        /// </summary>
        private void CheckConnectTimeout()
        {
            // The short deadline fires once, because InitializeFields2 disarms it. It closes the
            // client and releases only NoAppointment keys, without reporting an error.
            if (DateTime.Now >= _linkCodeTimeout)
            {
                // TCPクローズ
                _tcpTransport.CloseTcpClient();
                // 未指定ボタンのみ解除
                ReleaseKeepKey(KeyType.NoAppointment);
                // 初期化
                InitializeFields2();
            }
            // The long deadline adds a full reset, which disarms it, and reports
            // ConnectTimeoutError.
            if (DateTime.Now >= _linkCodeTimeout2)
            {
                // TCPクローズ
                _tcpTransport.CloseTcpClient();
                // 未指定ボタンのみ解除
                ReleaseKeepKey(KeyType.NoAppointment);
                // 初期化
                InitializeFields();
                // エラー通知
                SendErrorToUpperLayer(ErrorType.ConnectTimeoutError);
            }
        }
        /// <summary>
        /// 初期画面表示のタイムアウト状態かをチェックする
        /// </summary>
        private void CheckInitDispTimeout()
        {
            if (DateTime.Now >= _initialDispTimeout)
            {
                // One-shot: disarmed before acting, so it runs once per connection.
                _initialDispTimeout = DateTime.MaxValue;
                if (_lcdDisplay != null)
                {
                    // Switches only if the initial screen is still shown; fFourceUpdate makes the
                    // next queued status redraw the main screen.
                    if (_lcdDisplay.IsInitialDisp)
                    {
                        _lcdDisplay.ChangeMainDisplay();
                        DIGIT_DISPLAY = _lcdDisplay.GetCountDigitDisplay();
                        fFourceUpdate = true;
                    }
                }
            }
        }
        /// <summary>
        /// エラー画面表示のタイムアウト状態かをチェックする
        /// </summary>
        private void CheckErrDispTimeout()
        {
            if (DateTime.Now >= _errDispTimeout)
            {
                _errDispTimeout = DateTime.MaxValue;
                if (_lcdDisplay != null)
                {
                    _lcdDisplay.ClearErrDisplay();
                    Display1stLine();
                }
            }
        }
        /// <summary>
        /// アラームブザータイムアウトチェック
        /// </summary>
        private void CheckAlmBuzzerTimeout()
        {
            if (DateTime.Now >= _almBuzzerTimeout)
            {
                // Sends the buzzer command matching the current alarm output and re-arms while
                // alarm output is on. At that point _fAnyAlarm is already true, so the next buzz
                // comes 10 s later.
                AlarmBuzzerTimerStop();
                AlarmBuzzerControl();
                if (_almLed == 1)
                {
                    AlarmBuzzerTimerStart();
                }
            }
        }
        /// <summary>
        /// 数字キーのタイムアウトチェック
        /// </summary>
        private void CheckNumericKeyTimeout()
        {
            if (DateTime.Now >= _numericKeyTimeout)
            {
                // The typed number expires 20 s after the last digit release if no digit press
                // disarmed the timeout.
                _inputNumber = -1;
                _lcdDisplay.UpdateInputNumber(_inputNumber);
                Display1stLine();
                _numericKeyTimeout = DateTime.MaxValue;
            }
        }
        /// <summary>
        /// タイムアウトした動作を解除する
        /// </summary>
        private void ReleaseTimeoutKey()
        {
            List<string> list = new List<string>();
            // Each timed-out key goes through ReleaseKey so that its release is processed like a
            // received one.
            _key.MakeTimeoutList(list);
            while (list.Count > 0)
            {
                ReleaseKey(list[0]);
                list.RemoveAt(0);
            }
        }
        /// <summary>
        /// 種類とパターンが一致する動作を解除する
        /// </summary>
        /// <param name="type">動作の種類</param>
        private void ReleaseKeepKey(KeyType type)
        {
            List<string> list = new List<string>();
            // Collects the held keys of the given type, then releases each through ReleaseKey.
            _key.MakeKeepList(type, list);
            while (list.Count > 0)
            {
                ReleaseKey(list[0]);
                list.RemoveAt(0);
            }
        }
        /// <summary>
        /// 指定操作を解除する
        /// </summary>
        /// <param name="key">プッシュキーの場合は「＋」、「－」付き</param>
        private void ReleaseKey(string key)
        {
            string message = string.Empty;
            // Builds a synthetic release message for the key's type and runs it through
            // ParseMessage as if it had been received. For a push switch k the message is "A" + k
            // + "-". JogDial and unknown types leave it empty, so nothing is parsed or sent.
            switch (_key.CheckKeyType(key))
            {
                case KeyType.Joystick:
                    message = "B@00000";
                    break;
                case KeyType.JogDial:
                    break;
                case KeyType.Shuttling:
                    message = "C00";
                    break;
                case KeyType.PushSwitch:
                    message = "A" + key + "-";
                    break;
                default:
                    break;
            }
            // The key is removed from held state before the release is parsed, so the parse sees
            // it as no longer held.
            _key.Remove(key);
            if (ParseMessage(ref message))
            {
                SendMessageToUpperLayer(message);
            }
        }
        /// <summary>
        /// LCD表示送信
        /// </summary>
        private void Display1stLine()
        {
            StringBuilder lcd1stLine = new StringBuilder(30);

            // Writes the LCD model's current first-line text to the device unchanged.
            lcd1stLine.Remove(0, lcd1stLine.Length);
            lcd1stLine.Append(_lcdDisplay.Lcd1stLine);
            _tcpTransport.Write(lcd1stLine.ToString());
        }
        /// <summary>
        /// LCD表示送信
        /// </summary>
        private void Display2ndLine()
        {
            StringBuilder lcd2ndLine = new StringBuilder(30);

            // Writes the LCD model's current second-line text to the device unchanged.
            lcd2ndLine.Remove(0, lcd2ndLine.Length);
            lcd2ndLine.Append(_lcdDisplay.Lcd2ndLine);
            _tcpTransport.Write(lcd2ndLine.ToString());
        }
        /// <summary>
        /// シャトルリングのホールド表示送信
        /// </summary>
        private void DisplayLed(string shuttlehold)
        {
            StringBuilder e = new StringBuilder(20);

            e.Remove(0, e.Length);
            // Frame: STX, 'c', the alarm digit (1 or 0), the hold code, ten '0' characters, ETX.
            // For example, alarm on and hold "2" gives STX c12 0000000000 ETX without the spaces.
            e.Append(STX.ToString());
            e.Append("c");
            if (_almLed == 1)
            {
                e.Append("1");
            }
            else
            {
                e.Append("0");
            }
            if (string.IsNullOrEmpty(shuttlehold))
            {
                e.Append("0");
            }
            else
            {
                e.Append(shuttlehold);
            }
            e.Append("0000000000");
            e.Append(ETX.ToString());
            _tcpTransport.Write(e.ToString());
            // Remembered so that UpdateLED and CheckLED can resend the same hold code when only
            // the alarm bit changes; null or empty is sent as "0" but stored as given.
            _lastshuttlehold = shuttlehold;
        }
        /// <summary>
        /// アラームブザー表示送信
        /// </summary>
        private void AlarmBuzzerControl()
        {
            StringBuilder e = new StringBuilder(4);

            e.Remove(0, e.Length);
            // Frame: STX, 'd', 'F' while alarm output is on or '0' otherwise, ETX.
            e.Append(STX.ToString());
            e.Append("d");
            if (_almLed == 1)
            {
                e.Append("F");
            }
            else
            {
                e.Append("0");
            }
            e.Append(ETX.ToString());
            _tcpTransport.Write(e.ToString());
        }

        /// <summary>
        /// メッセージ通知
        /// </summary>
        /// <param name="message">メッセージ（例：jp）</param>
        private void SendMessageToUpperLayer(string message)
        {
            if (message.Length == 0)
            {
                return;
            }
            long inputNumber;
            // No typed number (-1) is reported as 0 to subscribers.
            if (_inputNumber == -1)
            {
                inputNumber = 0;
            }
            else
            {
                inputNumber = _inputNumber;
            }
            Cu950InternalEventArgs e = new Cu950InternalEventArgs(message,
                                                                  inputNumber,
                                                                  _key.Shift,
                                                                  _key.ShuttleHold,
                                                                  ErrorType.None);
            ReceiveMessage(this, e);
        }
        /// <summary>
        /// エラー通知
        /// </summary>
        /// <param name="type">エラー種類</param>
        private void SendErrorToUpperLayer(ErrorType type)
        {
            // Error notifications carry no message and report neutral key state: shift up, hold
            // off.
            Cu950InternalEventArgs e = new Cu950InternalEventArgs(null,
                                                                  0,
                                                                  KeyStatus.Up,
                                                                  ShuttleHoldStatus.Off,
                                                                  type);
            if (Error != null)
            {
                Error(this, e);
            }
        }

        /// <summary>
        /// MPU EVENTを受信
        /// </summary>
        /// <param name="mpusts">MPUのSTATUS CHANGE値</param>
        public void RecvMpuStatus(Cu950MpuStatus mpusts)
        {
            lock (_lockObject)
            {
            try
            {
                _mpuStsList.Add(mpusts);
                // Keeps only the newest entries; older statuses are dropped before they are ever
                // displayed.
                if (_mpuStsList.Count > READ_INTERVAL)
                {
                    _mpuStsList.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Cu950ReadWriteTimer:RecvMpuStatus:Error:" + ex.Message);
            }
            }
        }

        /// <summary>
        /// MPU ERRを受信
        /// </summary>
        /// <param name="mpuerr">MPUのエラーデータ</param>
        public void RecvMpuError(Cu950MpuError mpuerr)
        {
            lock (_lockObject)
            {
            try
            {
                // Errors are queued without a limit and shown one per tick.
                _mpuErrList.Add(mpuerr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Cu950ReadWriteTimer:RecvMpuError:Error:" + ex.Message);
            }
            }
        }
        /// <summary>
        /// モニタＥＳＣキー
        /// </summary>
        public void PushMonEscKey()
        {
            // These public display actions do not take the lock and write to the device
            // immediately.
            _lcdDisplay.PushMonEscKey();
            Display2ndLine();
        }

        public void PushCamSetKey()
        {
            _lcdDisplay.PushCamSetKey();
            Display2ndLine();
        }

        /// <summary>
        /// 戻り動作案内メッセージのエラー表示（スタッフレベルエラー）
        /// </summary>
        /// <param name="function">エラーの種類</param>
        /// <param name="number">ＩＤ等の数値</param>
        public void DispOpeGide(Cu950Function function, Int64 number)
        {
            // Shows a guidance message on line one; it is not cleared by the error display
            // timeout.
            _lcdDisplay.DispOpeGide(function, number);
            Display1stLine();
        }

        /// <summary>
        /// MPU状態チェック
        /// </summary>
        private void CheckMpuStatus()
        {
            try
            {
                if (_mpuStsList.Count > 0)
                {
                    // Walks the queue comparing the head with the next entry. Example [A, A, B]: A
                    // equals A, so the head is removed, leaving [A, B]; A differs from B, so A is
                    // shown and removed. On the next tick [B] has no next entry, so B is shown.
                    // Equal consecutive statuses are therefore collapsed, and the last one is
                    // always shown.
                    int beforeNow = 0;
                    int afterNow = beforeNow + 1;
                    
                    while (_mpuStsList.Count > 0)
                    {
                        if (afterNow > _mpuStsList.Count - 1)
                        {
                            afterNow = _mpuStsList.Count - 1;
                            fFourceUpdate = true;
                            break;
                        }

                        if (!_mpuStsList[beforeNow].Equals(_mpuStsList[afterNow]))
                        {
                            fFourceUpdate = true;
                            break;
                        }
                        
                        _mpuStsList.RemoveAt(0);
                    } 
                    // At most one status is displayed per tick, and a pending force request is
                    // used up by it.
                    if(fFourceUpdate && _mpuStsList.Count > 0)
                    {
                        fFourceUpdate = false;
                        Cu950MpuStatus sts = _mpuStsList[beforeNow];
                        UpdateMpuStatus(sts);
                        _mpuStsList.RemoveAt(0);
                    }
                }
                else if (fFourceUpdate)
                {
                    // With nothing queued, a pending force request is dropped rather than kept for
                    // the next status.
                    fFourceUpdate = false;    // フォース表示再設定（ボタン操作ですでに表示更新している場合のみ）
                }
                // Only one error is shown per tick, so each one stays visible for at least a tick.
                if (_mpuErrList.Count > 0)
                {
                    Cu950MpuError err = _mpuErrList[0];
                    DispMpuError(err);
                    _mpuErrList.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Cu950ReadWriteTimer:CheckMpuStatus:Error:" + ex.Message);
            }
        }

        /// <summary>
        /// MpuStatusにて画面更新
        /// </summary>
        /// <param name="sts"></param>
        private void UpdateMpuStatus(Cu950MpuStatus sts)
        {
            _lcdDisplay.UpdateMpuStatus(sts);
            Display1stLine();
            Display2ndLine();
        }

        /// <summary>
        /// MPU ERRを受信時、
        /// </summary>
        /// <param name="mpuerr">MPUのエラーデータ</param>
        public void DispMpuError(Cu950MpuError mpuerr)
        {
            // ERROR以外は表示しない
            if (mpuerr.ErrorCode != (int)Cu950Function.NoError)
            {
                //////////////////////////////////////////////////////////////////////
                // ツアー制御中は選択コントロールできないので、ＣＵ９５０を正常状態（ＴＧ０）へ
                if (mpuerr.RequestType == TOURSEL_MSG_TYPE)
                {
                    // ツアー制御状態のクリアー
                    if (CurTourType >= 0)
                    {
                        _lcdDisplay.ClearTourSts();
                    }
                }

                //////////////////////////////////////////////////////////////////////
                // 現在ＤＶＲ再生中デモないのにＤＶＲ制御操作があった
                // 以降ＭＰＵエラー通知時に動作している可能性を残す為
                // ＤＶＲ再生処理中フラグを落とす。
                if (mpuerr.RequestType == DVRCTL_MSG_TYPE || mpuerr.RequestType == DVRSEL_MSG_TYPE)
                {
                    if (!IsDvrOrNdrPlay)
                        _lcdDisplay.IsDvrPlayStatus = false;
                }
                //////////////////////////////////////////////////////////////////////

                if (_lcdDisplay.DispMpuError(mpuerr))
                {
                    Display1stLine();
                    _errDispTimeout = DateTime.Now.AddMilliseconds(ERRDISP_TIMEOUT);
                }
            }
        }

        /// <summary>
        /// 日時サーチＥＸＩＴキー
        /// </summary>
        public void DTSearchExit()
        {
            _lcdDisplay.DTSearchExit();
            // Leaving a mode changes the screen, so the digit limit is recomputed before
            // redrawing.
            DIGIT_DISPLAY = _lcdDisplay.GetCountDigitDisplay();
            Display1stLine();
            Display2ndLine();
        }

        /// <summary>
        /// カメラメニューＥＸＩＴキー
        /// </summary>
        public void CamMenuExit()
        {
            _lcdDisplay.CamMenuExit();
            DIGIT_DISPLAY = _lcdDisplay.GetCountDigitDisplay();
            Display1stLine();
            Display2ndLine();
        }

        /// <summary>
        /// 設定会検索日付取得
        /// </summary>
        public DateTime GetSearchDttm()
        {
            return _lcdDisplay.GetSearchDttm();
        }


        int _almLed = 0;            //アラーム出力
        bool _fNeedLedControl;
        string _lastshuttlehold = null;
        /// <summary>
        /// 単純なアラームならLEDを点灯する
        /// </summary>
        /// <param name="onoff"></param>
        public void AlarmLED(int onoff)
        {
            // Only records the level and requests a resend; the LED is rewritten on the next
            // connected tick by CheckLED, together with the last hold code.
            _almLed = onoff;
			// アラームのLEDの点灯だけでは、シャットリングホールの色が使われないので、交代で宣言
            _fNeedLedControl = true;
        }
        
        /// <summary>
        /// シャットリングホール用の色を明示して、上書きする。
        /// </summary>
        public void UpdateLED()
        {
            // Resends immediately, without waiting for a tick.
            DisplayLed(_lastshuttlehold);
        }
		
        /// <summary>
        /// LEDコントロールの要求が有れば実行する。
        /// </summary>
        private void CheckLED()
        {
            // The request flag is cleared before sending, so each AlarmLED call causes at most one
            // resend.
            if (_fNeedLedControl) 
            {
                _fNeedLedControl = false;
                DisplayLed(_lastshuttlehold);
            }
        }		
		
        /// <summary>
        /// アラームステータスを受信
        /// </summary>
        /// <param name="nAlarmIDList">アラームマトリックスID</param>
        /// <param name="nAlarmStateList">トリガーされているアラーム</param>
        public void RecvMpuAlarm(int RequestID, Int32[] nAlarmIDList, Int16[] nAlarmStateList)
        {
            lock (_lockObject)
            {
            try
            {
                // Empty arrays or arrays of different lengths are ignored entirely, leaving
                // earlier states in place.
                if (nAlarmIDList.Length == 0 || nAlarmStateList.Length == 0) return;
                if (nAlarmIDList.Length != nAlarmStateList.Length) return;

                //アラームステータ情報を更新する。
                for (int i = 0; i < nAlarmIDList.Length; i++)
                {
                    int nID = nAlarmIDList[i];
                    int nState = nAlarmStateList[i];
                    // Merges by ID, so a call may update only some alarms while the rest keep
                    // their last state.
                    if (_dicAlarmStatus.ContainsKey(nID))
                    {
                        _dicAlarmStatus[nID] = nState;
                    }
                    else
                    {
                        _dicAlarmStatus.Add(nID, nState);
                    }
                }
                
                //どれか１つのステータスでもActiveかArmedなら、アラーム出力をする。
                var almon = from almdata in _dicAlarmStatus
                       where almdata.Value.Equals(2) || almdata.Value.Equals(3)
                       select almdata ;
                // Any stored state of 2 or 3 turns alarm output on. The buzzer timer starts only
                // on the change from no alarm to alarm, so repeated reports do not restart its
                // schedule.
                if (almon != null && almon.Count() > 0)
                {
                    AlarmLED(1);
                    if (!_fAnyAlarm)
                    {
                        AlarmBuzzerTimerStart();
                        _fAnyAlarm = true;
                    }
                }
                else
                {
                    // With no alarm left, the output is turned off and the buzzer deadline is
                    // disarmed.
                    AlarmLED(0);
                    AlarmBuzzerTimerStop();
                    _fAnyAlarm = false;
                }
            }
            catch(Exception e)
            {
                Trace.WriteLine("Cu950ReadWriteTimer:RecvMpuAlarm:Error:" + e.Message);
            }
            }
        }

        /// <summary>
        /// アラームブザータイマースタート
        /// </summary>
        private void AlarmBuzzerTimerStart()
        {
            //　最初のトリガーがかかったらいきなりブザー。以降10秒ごと
            if (!_fAnyAlarm)
            {
                _almBuzzerTimeout = DateTime.Now;
            }
            else
            {
                _almBuzzerTimeout = DateTime.Now.AddMilliseconds(ALMBUZZER_TIMEOUT);
            }
        }

        /// <summary>
        /// アラームブザータイマーストップ
        /// </summary>
        private void AlarmBuzzerTimerStop()
        {
            _almBuzzerTimeout = DateTime.MaxValue;
        }


        /// <summary>
        /// ファンクションキーからファンクションへ変換
        /// </summary>
        /// <param name="fnKey">ＦＮキー</param>
        /// <returns>ファンクション値</returns>
        public Cu950Function ConvertFnKeyToFunc(Cu950Function fnKey)
        {
            // Both conversions depend on the LCD model's current screen state and are delegated to
            // it without the lock.
            return _lcdDisplay.ConvertFnKeyToFunc(fnKey);
        }

        /// <summary>
        /// ＳＥＴキーからファンクションへ変換
        /// </summary>
        /// <returns>ファンクション値</returns>
        public Cu950Function ConvertSetKeyToFunc()
        {
            return _lcdDisplay.ConvertSetKeyToFunc();
        }
    }
}
