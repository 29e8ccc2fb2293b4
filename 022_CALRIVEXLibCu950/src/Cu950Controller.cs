/*
 * Turns keyboard messages delivered by a Cu950ReadWriteTimer into public key, joystick and error
 * events. The constructor subscribes to the middle layer's message, error and continue events.
 * Each received message is routed by its first character to push-switch, joystick or jog/shuttle
 * parsing. Parsing reads and updates display, alarm, sequence and playback state held by the
 * middle layer, so the function a key produces depends on that state and on the shift and numeric
 * values sent with it. Key-down and joystick arguments are kept in fields so the periodic continue
 * event can resend them. Start, Stop and errors reset the remembered joystick and shuttle values.
 */
using System;
using System.Diagnostics;
using System.Threading;


namespace CALRIVEX.Lib.Cu950
{ /// <summary>CU950 コントローラクラス</summary>
    /// <summary>
    /// The controller creates the middle layer in its constructor and releases it in Dispose. Every
    /// public event is raised synchronously from inside the handler of the middle-layer event that
    /// caused it.
    /// </summary>
    public class Cu950Controller : IDisposable
    {

        #region[フィールド]


        /// <summary>
        /// Set when a key-down event is raised and cleared on key-up. While it is set, the continue
        /// handler keeps resending the stored key-down arguments.
        /// </summary>
        bool _keydown;
        /// <summary>
        /// The sender recorded by the last key-down or joystick event. The continue handler passes
        /// it when it resends the joystick event, and skips resending while it is still null.
        /// </summary>
        object _sender;
        /// <summary>
        /// Arguments of the most recent key-down event, kept so the continue handler can raise the
        /// same event again while the key stays held.
        /// </summary>
        Cu950KeyEventArgs _controllerEventArgs;
        /// <summary>
        /// Arguments of the most recent joystick event that was actually raised, resent unchanged
        /// by the continue handler while any axis is non-zero.
        /// </summary>
        Cu950JoystickEventArgs _joystickEventArgs;

        /// <summary>
        /// The middle layer that supplies parsed messages and holds display, alarm and playback
        /// state. It is set to null on Dispose.
        /// </summary>
        Cu950ReadWriteTimer _middleLayer = null;

        /// <summary>
        /// The shuttle position from the previous shuttle message. StartShuttling reads it before
        /// it is overwritten, to choose between the forward and rewind speed when the shuttle
        /// returns to 0.
        /// </summary>
        int _lastShuttling;
        /// <summary>
        /// The last reported pan, tilt and zoom values. They suppress duplicate joystick events,
        /// and when all three are zero the continue handler stops resending the joystick event.
        /// </summary>
        int _lastPan;
        int _lastTilt;
        int _lastZoom;
        /// <summary>
        /// The direction letter of the last joystick move that was reported.
        /// </summary>
        String _lastdirect;
        /// <summary>
        /// These settings are cached here so they can be read and assigned at any time. Each setter
        /// also pushes the value to the middle layer when one exists.
        /// </summary>
        int _localUnitID;
        bool _isGlobal;
        int _myControllerID;
        String _ASC970Version;
        #endregion

        #region[公開プロパティ]

        /// <summary>プッシュスイッチ送信間隔</summary>
        public ushort PushSwitchInterval
        {
            // The interval properties keep no local copy and read and write the middle layer
            // directly, so they need the middle layer to exist.
            get { return _middleLayer.PushSwitchInterval; }
            set { _middleLayer.PushSwitchInterval = value; }
        }

        /// <summary>ジョイスティック送信間隔</summary>
        public ushort JoystickInterval
        {
            get { return _middleLayer.JoystickInterval; }
            set { _middleLayer.JoystickInterval = value; }
        }

        /// <summary>ジョグダイアル送信間隔</summary>
        public ushort JogDialInterval
        {
            get { return _middleLayer.JogDialInterval; }
            set { _middleLayer.JogDialInterval = value; }
        }

        /// <summary>シャトル送信間隔</summary>
        public ushort ShuttlingInterval
        {
            get { return _middleLayer.ShuttlingInterval; }
            set { _middleLayer.ShuttlingInterval = value; }
        }

        /// <summary>モニタ選択状態</summary>
        public Boolean IsSelectMonitor
        {
            // The selection, play, ID and tour-type values below are read-only views of state the
            // middle layer maintains.
            get { return _middleLayer.IsSelectMonitor; }
        }

        /// <summary>カメラ選択状態</summary>
        public Boolean IsSelectCamera
        {
            get { return _middleLayer.IsSelectCamera; }
        }

        /// <summary>DVR選択状態</summary>
        public Boolean IsSelectDvr
        {
            get { return _middleLayer.IsSelectDvr; }
        }

        /// <summary>DVR再生状態</summary>
        public Boolean IsDvrPlay
        {
            get { return _middleLayer.IsDvrPlay; }
        }

        /// <summary>選択IDプロパティ公開</summary>
        public Int64 CurrentSelID
        {
            get { return _middleLayer.CurrentSelID; }
        }

        /// <summary>シーケンスタイププロパティ公開</summary>
        public int CurTourType
        {
            get { return _middleLayer.CurTourType; }
        }

        /// <summary>
        /// Stores the value locally first, so the getter still answers after the middle layer has
        /// been disposed. The value is forwarded only while a middle layer is present.
        /// </summary>
        public int localUnitID
        {
            set { 
                _localUnitID = value;
                if (_middleLayer != null)
                    _middleLayer.localUnitID = _localUnitID;
            }
            get { return _localUnitID; }
        }

        /// <summary>
        /// Same pattern as localUnitID: the value is cached, then copied to the middle layer if
        /// there is one.
        /// </summary>
        public Boolean IsGlobal
        {
            set {
                _isGlobal = value;
                if (_middleLayer != null)
                    _middleLayer.IsGlobal = _isGlobal;
            }
            get { return _isGlobal; }
        }

        /// <summary>
        /// Same cache-then-forward pattern for this controller's ID.
        /// </summary>
        public int MyControllerID
        {
            set
            {
                _myControllerID = value;
                if (_middleLayer != null)
                    _middleLayer.MyControllerID = _myControllerID;
            }
            get { return _myControllerID; }

        }

        /// <summary>ASC970バージョン</summary>
        public String ASC970Version
        {
            // The version string is cached and forwarded in the same way as the other settings.
            set
            {
                _ASC970Version = value;
                if (_middleLayer != null)
                    _middleLayer.ASC970Version = _ASC970Version;
            }
            get { return _ASC970Version; }
        }
        #endregion

        #region[公開イベント]

        /// <summary>キー押下イベント</summary>
        public event EventHandler<Cu950KeyEventArgs> KeyDownEX;

        /// <summary>キー解放イベント</summary>
        public event EventHandler<Cu950KeyEventArgs> KeyUpEX;

        /// <summary>キーイベント</summary>
        public event EventHandler<Cu950KeyEventArgs> KeyPressEX;

        /// <summary>ジョイスティック移動イベント</summary>
        public event EventHandler<Cu950JoystickEventArgs> JoystickMove;

        /// <summary>エラーイベント</summary>
        public event EventHandler<Cu950ErrorEventArgs> Error;

        #endregion

        #region[公開メソッド]

        /// <summary>コンストラクタ</summary>
        public Cu950Controller()
        {
            // Subscribing here, before Start is ever called, makes sure no message, error or
            // continue event from the middle layer goes unhandled.
            _middleLayer = new Cu950ReadWriteTimer();
            _middleLayer.ReceiveMessage += new EventHandler<Cu950InternalEventArgs>(_middleLayer_ReceiveMessage);
            _middleLayer.Error += new EventHandler<Cu950InternalEventArgs>(_middleLayer_Error);
            _middleLayer.ControllerEventContinues += new EventHandler(_middleLayer_ControllerEventContinues);
        }

        /// <summary>スタート</summary>
        /// <returns>処理結果</returns>
        public bool Start()
        {
            // A call that arrives on the thread named CU950ReadTimerThread is refused and returns
            // false without touching the middle layer. The same guard appears in Stop and Clear.
            if (String.Compare(Thread.CurrentThread.Name, "CU950ReadTimerThread") == 0)
            { return false; }

            // The joystick and shuttle baselines are reset only when the middle layer reports a
            // successful start. A failed start leaves them unchanged.
            if (_middleLayer.Start())
            {
                InitializeFields();
                return true;
            }
            return false;
        }

        /// <summary>ストップ</summary>
        /// <returns>処理結果</returns>
        public bool Stop()
        {
            if (String.Compare(Thread.CurrentThread.Name, "CU950ReadTimerThread") == 0)
            { return false; }

            // After a successful stop the baselines are zeroed, so the continue handler no longer
            // resends a joystick move, and the next move after a restart is always reported.
            if (_middleLayer.Stop())
            {
                InitializeFields();
                return true;
            }
            return false;
        }

        /// <summary>クリア</summary>
        public void Clear()
        {
            if (String.Compare(Thread.CurrentThread.Name, "CU950ReadTimerThread") == 0)
            { return; }

            // Unlike Start and Stop, Clear does not reset the remembered joystick and shuttle
            // values.
            _middleLayer.Clear();
        }

        /// <summary>Disposeパターン</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>クラスの破棄を行います。</summary>
        /// <param name="disposing">マネージド オブジェクトおよびアンマネージド オブジェクトを解放する場合は true。アンマネージド リソースだけを解放する場合は false。</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the managed middle layer is released, and only when disposing is true. Setting
            // the field to null makes a second Dispose call do nothing.
            if (disposing)
            {
                if (_middleLayer != null)
                {
                    _middleLayer.Dispose();
                    _middleLayer = null;
                }
            }
        }

        /// <summary>
        /// エラー処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _middleLayer_Error(object sender, Cu950InternalEventArgs e)
        {
            // The baselines are reset before subscribers are notified, so joystick repetition
            // stops as soon as the middle layer reports an error.
            InitializeFields();

            if ( Error != null)
            {
                // The middle layer's error value is wrapped in a new Cu950ErrorEventArgs, and the
                // controller, not the middle layer, is passed as the sender.
                Cu950ErrorEventArgs errorEventArgs = new Cu950ErrorEventArgs(e.Error);
                Error(this ,errorEventArgs);
            }
        }

        /// <summary>
        /// メッセージ受信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _middleLayer_ReceiveMessage(object sender, Cu950InternalEventArgs e)
        {
            // Empty messages are dropped. Otherwise the first character selects the parser: A for
            // push switches, B for the joystick, C for jog dial and shuttle. Any other first
            // character is ignored.
            if (e.Message.Length == 0) return;

            var data = e.Message.Substring (0, 1);
            switch (data)
            {
                case "A":
                    ParsePushSwitch(e.Message, e.Number,e.Shift);
                    break;
                case "B":
                    ParseJoystick(e.Message);
                    break;
                case "C":
                    ParseJogShuttle(e.Message, e.Number,e.ShuttleHold);
                    break;
            }
        }

        #endregion

        #region[プライベートメソッド]

        /// <summary>フィールド初期化</summary>
        void InitializeFields(){
            // Only the shuttle and joystick baselines are reset here. _keydown and the stored
            // event arguments are left as they are.
            _lastShuttling = 0;
            _lastZoom = 0;
            _lastPan = 0;
            _lastTilt = 0;
        }

         /// <summary>プッシュスイッチ解析</summary>
         /// <param name="message">受信メッセージ</param>
         /// <param name="number">数値キー</param>
         /// <param name="shift">シフトキー</param>
        void ParsePushSwitch(String message, Int64 number,KeyStatus shift)
        {
            if (message.Length == 0) return;

            // The two characters after the leading A are a key letter followed by + for press or -
            // for release. Most keys act only on +. Iris, focus and wiper map + and - to key-down
            // and key-up. For example, "Ar+" raises KeyDownEX for FocusNear and "Ar-" raises
            // KeyUpEX.
            var key = message.Substring(1, 2);
            switch (key)
            {
                case "A+":
                    // Most cases clear the pending numeric entry before acting. Esc first closes
                    // an open date-time search or camera menu, and raises the Esc event only when
                    // neither is shown.
                    _middleLayer.ClearNumericKey();
                    if (_middleLayer.IsDTSearchDisp)
                    {
                        _middleLayer.DTSearchExit();
                    }
                    else if (_middleLayer.IsCamMenuDisp)
                    {
                        _middleLayer.CamMenuExit();
                    }
                    else
                    {
                        _middleLayer.PushMonEscKey();
                        CallEventKeyPress(Cu950Function.Esc, number);
                    }
                    break;
                case "A-":
                    break;
                case "B+":
                    _middleLayer.ClearNumericKey();
                    // In date-time search the Set key raises DateTimeSearch with the entered time,
                    // closes the search and marks playback as running. In the camera menu it
                    // raises whatever function the menu maps the key to, and nothing for Nop.
                    if (_middleLayer.IsDTSearchDisp)
                    {
                        CallEventKeyPress(Cu950Function.DateTimeSearch, _middleLayer.GetSearchDttm());
                        _middleLayer.DTSearchExit();
                        _middleLayer.IsDvrPlayStatus = true;
                    }
                    else if (_middleLayer.IsCamMenuDisp)
                    {
                        var fn = _middleLayer.ConvertSetKeyToFunc();
                        if (fn != Cu950Function.Nop)
                        {
                            CallEventKeyPress(fn, number);
                        }
                    }
                    else
                    {
                        _middleLayer.PushCamSetKey();
                        CallEventKeyPress(Cu950Function.StartCamera, number);
                    }
                    break;
                case "B-":
                    break;
                case "D+":
                    _middleLayer.ClearNumericKey();
                    // Many keys act only while the main display is shown. The early break still
                    // clears the numeric entry first, because the clear happens before the check.
                    if (!_middleLayer.IsMainDisp) break;
                    // Shift off calls the preset whose number was entered, and shift on stores it.
                    // Both also ask the middle layer to show the matching operation guide.
                    if (shift == KeyStatus.KeyOff)
                    {
                        CallEventKeyPress(Cu950Function.PresetCall, number);
                        // P/Tプリセットコール指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.PresetCall , number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.PresetSetting, number);
                        // P/Tプリセットセッティング指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.PresetSetting , number);
                    }
                    break;
                case "D-":
                    break;
                case "G+":
                    _middleLayer.ClearNumericKey();
                    // While a sequence is paused these two keys step it back or forward.
                    // Otherwise, on the main display, they raise BackJump or Jump. Neither check
                    // passing means no event.
                    if (_middleLayer.IsSeqPause)
                    {
                        CallEventKeyPress(Cu950Function.DecSeqStep, number);
                    }
                    else if (_middleLayer.IsMainDisp)
                    {
                        CallEventKeyPress(Cu950Function.BackJump, number);
                    }
                    break;
                case "G-":
                    break;
                case "H+":
                    _middleLayer.ClearNumericKey();
                    if (_middleLayer.IsSeqPause)
                    {
                        CallEventKeyPress(Cu950Function.IncSeqStep, number);
                    }
                    else if (_middleLayer.IsMainDisp)
                    {
                        CallEventKeyPress(Cu950Function.Jump, number);
                    }
                    break;
                case "H-":
                    break;
                case "d+":
                    // Without shift, an entered number above zero shows that alarm live. With
                    // number 0 the key toggles arm on the selected alarm, but only when that alarm
                    // is neither active nor acknowledged.
                    if (!_middleLayer.IsMainDisp) break;
                    if (shift == KeyStatus.KeyOff)
                    {
                        _middleLayer.ClearNumericKey();
                        if (number > 0)
                        {
                            CallEventKeyPress(Cu950Function.AlarmLive, number);
                        }
                        else
                        {
                            if (_middleLayer.IsAlarmSelected
                                && !_middleLayer.IsAlarmActive
                                && !_middleLayer.IsAlarmAcked)
                            {
                                if (_middleLayer.IsAlarmArm)
                                {
                                    CallEventKeyPress(Cu950Function.AlarmDisarm, number);
                                }
                                else
                                {
                                    CallEventKeyPress(Cu950Function.AlarmArm, number);
                                }
                            }
                        }
                    }
                    else
                    {
                        _middleLayer.ClearNumericKey();
                        // The shifted key alternates all-arm and all-disarm using the
                        // AlarmAllArmOpe flag that this code itself flips. The first press after
                        // the flag is false sends AlarmAllArm.
                        if (_middleLayer.AlarmAllArmOpe)
                        {
                            CallEventKeyPress(Cu950Function.AlarmAllDisarm, number);
                            _middleLayer.AlarmAllArmOpe = false;
                        }
                        else
                        {
                            CallEventKeyPress(Cu950Function.AlarmAllArm, number);
                            _middleLayer.AlarmAllArmOpe = true;
                        }
                    }
                    break;
                case "d-":
                    break;
                case "e+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    // Playback of an alarm needs a selected alarm that is either active or
                    // acknowledged.
                    if (_middleLayer.IsAlarmSelected
                        && (_middleLayer.IsAlarmActive || _middleLayer.IsAlarmAcked))
                    {
                        CallEventKeyPress(Cu950Function.AlarmPlay, number);
                    }
                    break;
                case "e-":
                    break;
                case "f+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    // Without shift, reset needs the same selected and active-or-acknowledged
                    // alarm as playback. With shift, AlarmAllReset is sent with no alarm check.
                    if (shift == KeyStatus.KeyOff)
                    {
                        if (_middleLayer.IsAlarmSelected
                            && (_middleLayer.IsAlarmActive || _middleLayer.IsAlarmAcked))
                        {
                            CallEventKeyPress(Cu950Function.AlarmReset, number);
                        }
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.AlarmAllReset, number);
                    }
                    break;
                case "f-":
                    break;
                case "X+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    if (shift == KeyStatus.KeyOff)
                    {
                        CallEventKeyPress(Cu950Function.StopSequence, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.EndSequence, number);
                    }
                    break;
                case "X-":
                    break;
                case "Y+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    // A paused sequence with no number entered is restarted. Otherwise shift
                    // chooses between a single sequence and a group sequence for the entered
                    // number.
                    if (_middleLayer.IsSeqPause && number == 0)
                    {
                        CallEventKeyPress(Cu950Function.ReStartSequence, number);
                    }
                    else if (shift == KeyStatus.KeyOff)
                    {
                        CallEventKeyPress(Cu950Function.StartSequence, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.StartGroupSequence, number);
                    }
                    break;
                case "Y-":
                    break;
                case "J+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    // A tour type of 0 or more means a sequence is running, so the key ends it.
                    // Otherwise it stops recorder playback and clears the play flag.
                    if (_middleLayer.CurTourType >= 0)
                    {
                        CallEventKeyPress(Cu950Function.EndSequence, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.Stop, number);
                        _middleLayer.IsDvrPlayStatus = false;
                    }
                    break;
                case "J-":
                    break;
                case "K+":
                    _middleLayer.ClearNumericKey();
                    // The play key also confirms an open date-time search. Otherwise it toggles
                    // between Pause and Play based on IsDvrPlayStatus, which this code keeps in
                    // step with each event it sends.
                    if (_middleLayer.IsDTSearchDisp)
                    {
                        CallEventKeyPress(Cu950Function.DateTimeSearch, _middleLayer.GetSearchDttm());
                        _middleLayer.DTSearchExit();
                        _middleLayer.IsDvrPlayStatus = true;
                    }
                    else
                    {
                        if (_middleLayer.IsDvrPlayStatus)
                        {
                            CallEventKeyPress(Cu950Function.Pause, number);
                            _middleLayer.IsDvrPlayStatus = false;
                        }
                        else
                        {
                            CallEventKeyPress(Cu950Function.Play, number);
                            _middleLayer.IsDvrPlayStatus = true;
                        }
                    }
                    break;
                case "K-":
                    break;
                case "L+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    if (shift == KeyStatus.KeyOff)
                    {
                        CallEventKeyPress(Cu950Function.StartRecording, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.StopRecording, number);
                    }
                    break;
                case "L-":
                    break;
                case "Z+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    // Jumping to the latest image also marks playback as running, so the next
                    // play-key press sends Pause.
                    CallEventKeyPress(Cu950Function.GotoLast, number);
                    _middleLayer.IsDvrPlayStatus = true;
                    break;
                case "Z-":
                    break;
                case "p+":
                    // The lens keys (iris, auto, focus) neither clear the numeric entry nor check
                    // the main display, so they work on any screen.
                    CallEventKeyDown(Cu950Function.IrisClose, number);
                    break;
                case "p-":
                    CallEventKeyUp(Cu950Function.IrisClose, number);
                    break;
                case "q+":
                    CallEventKeyDown(Cu950Function.IrisOpen, number);
                    break;
                case "q-":
                    CallEventKeyUp(Cu950Function.IrisOpen, number);
                    break;
                case "t+":
                    CallEventKeyPress(Cu950Function.AutoOn, number);
                    break;

                case "t-":
                    break;
                case "u+":
                    CallEventKeyPress(Cu950Function.AutoOff, number);
                    break;
                case "u-":
                    break;
                case "r+":
                    CallEventKeyDown(Cu950Function.FocusNear, number);
                    break;
                case "r-":
                    CallEventKeyUp(Cu950Function.FocusNear, number);
                    break;
                case "s+":
                    CallEventKeyDown(Cu950Function.FocusFar, number);
                    break;
                case "s-":
                    CallEventKeyUp(Cu950Function.FocusFar, number);
                    break;
                case "o+":
                    CallEventKeyPress(Cu950Function.FocusAuto, number);
                    break;
                case "o-":
                    break;
                case "R+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    if (shift == KeyStatus.KeyOff)
                    {
                        CallEventKeyPress(Cu950Function.Aux1On, number);
                        // aux1指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.Aux1On, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.Aux1Off, number);
                        // aux1指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.Aux1Off, number);
                    }
                    break;
                case "R-":
                    break;
                case "S+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    if (shift == KeyStatus.KeyOff)
                    {
                        CallEventKeyPress(Cu950Function.Aux2On, number);
                        // aux2指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.Aux2On, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.Aux2Off, number);
                        // aux2指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.Aux2Off, number);
                    }
                    break;
                case "S-":
                    break;
                case "O+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    CallEventKeyDown(Cu950Function.Wiper, number);
                    // ワイパー指示表示要求
                    _middleLayer.DispOpeGide(Cu950Function.Wiper, 1);
                    break;
                case "O-":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    CallEventKeyUp(Cu950Function.Wiper, number);
                    // ワイパー指示表示要求
                    _middleLayer.DispOpeGide(Cu950Function.Wiper, 0);
                    break;
                case "P+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    if (shift == KeyStatus.KeyOff)
                    {
                        CallEventKeyPress(Cu950Function.DefOn, number);
                        // 夜霧指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.DefOn, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.DefOff, number);
                        // 夜霧指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.DefOff, number);
                    }
                    break;
                case "P-":
                    break;
                case "W+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    if (shift == KeyStatus.KeyOff)
                    {
                        CallEventKeyPress(Cu950Function.AudioOn, number);
                        // 音声指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.AudioOn, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.AudioOff, number);
                        // 音声指示表示要求
                        _middleLayer.DispOpeGide(Cu950Function.AudioOff, number);
                    }
                    break;
                case "W-":
                    break;
                case "U+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    if (shift == KeyStatus.KeyOff)
                    {
                        CallEventKeyPress(Cu950Function.DisplayMultiScreen, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.Layout, number);
                    }
                    break;
                case "U-":
                    break;
                case "V+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    CallEventKeyPress(Cu950Function.EleZoom, number);
                    break;
                case "V-":
                    break;
                case "T+":
                    break;
                case "T-":
                    break;
                case "i+":
                    _middleLayer.ClearNumericKey();
                    // Function keys F1 to F4 are translated by the middle layer for the current
                    // context. A Nop result sends no event.
                    var f1 = _middleLayer.ConvertFnKeyToFunc(Cu950Function.F1Key);
                    if (f1 != Cu950Function.Nop)
                    {
                        CallEventKeyPress(f1, number);
                    }
                    break;
                case "i-":
                    break;
                case "j+":
                    _middleLayer.ClearNumericKey();
                    var f2 = _middleLayer.ConvertFnKeyToFunc(Cu950Function.F2Key);
                    if (f2 != Cu950Function.Nop)
                    {
                        CallEventKeyPress(f2, number);
                    }
                    break;
                case "j-":
                    break;
                case "k+":
                    _middleLayer.ClearNumericKey();
                    var f3 = _middleLayer.ConvertFnKeyToFunc(Cu950Function.F3Key);
                    if (f3 != Cu950Function.Nop)
                    {
                        CallEventKeyPress(f3, number);
                    }
                    break;
                case "k-":
                    break;
                case "l+":
                    _middleLayer.ClearNumericKey();
                    var f4 = _middleLayer.ConvertFnKeyToFunc(Cu950Function.F4Key);
                    if (f4 != Cu950Function.Nop)
                    {
                        CallEventKeyPress(f4, number);
                    }
                    break;
                case "l-":
                    break;

                case "C+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    CallEventKeyPress(Cu950Function.StartDVR, number);
                    break;
                case "C-":
                    break;
                case "n+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    CallEventKeyPress(Cu950Function.Enter, number);
                    break;
                case "n-":
                    break;
                case "h+":
                    break;
                case "h-":
                    break;
                case "a+":
                    _middleLayer.ClearNumericKey();
                    if (!_middleLayer.IsMainDisp) break;
                    // The OSD key toggles all on-screen display on or off based on the middle
                    // layer's current IsOsdAllOn flag, and requests the matching guide.
                    if (_middleLayer.IsOsdAllOn)
                    {
                        CallEventKeyPress(Cu950Function.OSDAllOff, number);
                        _middleLayer.DispOpeGide(Cu950Function.OSDAllOff, number);
                    }
                    else
                    {
                        CallEventKeyPress(Cu950Function.OSDAllOn, number);
                        _middleLayer.DispOpeGide(Cu950Function.OSDAllOn, number);
                    }
                    break;
                case "a-":
                    break;
                case "Q+":
                    _middleLayer.ClearNumericKey();
                    // The monitor lock key toggles lock on or off based on IsMonitorLocked, but
                    // only on the main display.
                    if (_middleLayer.IsMainDisp)
                    {
                        if (_middleLayer.IsMonitorLocked)
                        {
                            CallEventKeyPress(Cu950Function.MonLockOff, number);
                        }
                        else
                        {
                            CallEventKeyPress(Cu950Function.MonLockOn, number);
                        }
                    }
                    break;
                case "Q-":
                    break;
            }
        }



        /// <summary>ジョイスティック解析</summary>
        /// <param name="message">受信メッセージ</param>
        void ParseJoystick(String message)
        {
            if (message.Length == 0) return;

            // The message layout is B, a direction letter, two hex digits of pan speed, two hex
            // digits of tilt speed and one decimal zoom digit. For example, "Bh1A056" gives
            // direction h, pan 0x1A = 26, tilt 5 and zoom 6.
            var direction = message.Substring(1, 1);
            var speed = Convert.ToInt32(message.Substring(2,2), 16);
            var tilt = Convert.ToInt32(message.Substring(4,2), 16);
            var zoom = Convert.ToInt32(message.Substring(6,1), 10);
            // Letters h, a and b negate pan, and f, g and h negate tilt. In the example, h makes
            // pan -26 and tilt -5.
            if (direction == "h" || direction == "a" || direction == "b")
            {
                speed = -speed;
            }
            if (direction == "f" || direction == "g" || direction == "h")
            {
                tilt = -tilt;
            }
            // Zoom digits 5 to 8 become -1 to -4. Other digits pass through unchanged, so 6 in the
            // example becomes -2, while 3 stays 3.
            switch (zoom)
            {
                case 5: // ワイドーテレ(1)
                    zoom = -1;
                    break;
                case 6: // ワイドーテレ(2)
                    zoom = -2;
                    break;
                case 7: // ワイドーテレ(3)
                    zoom = -3;
                    break;
                case 8: // ワイドーテレ(4)
                    zoom = -4;
                    break;
            }
            // 動作量に変化なし
            if (_lastPan == speed && _lastTilt == tilt && _lastZoom == zoom)
            {
                return;
            }
            // The baselines are updated after the event is raised, whether or not a handler is
            // attached.
            CallEventJoystickMove(speed, tilt, zoom, direction);
            _lastPan = speed;
            _lastTilt = tilt;
            _lastZoom = zoom;
            _lastdirect = direction;
        }

        /// <summary>ジョグダイアルシャトル解析</summary>
        /// <param name="message">受信メッセージ</param>
        /// <param name="number">数字</param>
        /// <param name="shuttleHold">シャトルホールド</param>
        void ParseJogShuttle(String message, Int64 number,ShuttleHoldStatus shuttleHold)
        {
            String wk_jogdial, wk_shuttling;

            // The message length sets which parts are present. "C1" (length 2) is a jog step only,
            // "C12" (length 3) is shuttle 12 only, and "C205" (length 4) is jog 2 with shuttle 05.
            // Any other length yields two empty strings, and both parsers then return at once.
            switch (message.Length)
            {
                case 2:
                    wk_jogdial = message.Substring(1, 1);
                    wk_shuttling = String.Empty;
                    break;
                case 3:
                    wk_jogdial = String.Empty;
                    wk_shuttling = message.Substring(1, 2);
                    break;
                case 4:
                    wk_jogdial = message.Substring(1, 1);
                    wk_shuttling = message.Substring(2, 2);
                    break;
                default:
                    wk_jogdial = String.Empty;
                    wk_shuttling = String.Empty;
                    break;
            }
            // The jog dial is always handled before the shuttle, and each parser ignores an empty
            // string.
            ParseJogDial(wk_jogdial, number, shuttleHold);
            ParseShuttling(wk_shuttling,number);
        }

        /// <summary>ジョグダイアル1周を解析する</summary>
        /// <param name="data">ジョグダイアル情報</param>
        /// <param name="number">数字</param>
        /// <param name="shuttleHold">シャトルホールド</param>
        void ParseJogDial(String data,Int64 number,ShuttleHoldStatus shuttleHold)
        {
            // Jog steps are ignored unless recorder playback is active. Value 1 moves forward and
            // 2 moves back: a skip while playing, or a single image while paused. Any other value
            // does nothing.
            if (data.Length == 0) return;

            // 再生中以外は無視
            if (!_middleLayer.IsDvrOrNdrPlay) return;

            if (data.CompareTo("1") == 0)
            {
                if (_middleLayer.IsDvrPlayStatus)
                {
                    CallEventKeyPress(Cu950Function.Skip,number);
                }
                else
                {
                    CallEventKeyPress(Cu950Function.NextImage, number);
                }
            }
            else if (data.CompareTo("2") == 0)
            {
                if (_middleLayer.IsDvrPlayStatus)
                {
                    CallEventKeyPress(Cu950Function.BackSkip, number);
                }
                else
                {
                    CallEventKeyPress(Cu950Function.PreviousImage, number);
                }
            }
        }

        /// <summary>シャトルを解析する</summary>
        /// <param name="shuttling">シャトル情報</param>
        /// <param name="number">数字</param>
        void ParseShuttling(String shuttling,Int64 number)
        {
            if (shuttling.Length == 0) return;

            // 再生中以外は無視
            if (!_middleLayer.IsDvrOrNdrPlay) return;

            // The two decimal digits become a position, such as "05" giving 5. The previous
            // position is updated only after StartShuttling has compared against it, so reordering
            // these lines would break the return-to-centre case.
            var wk_shuttling = Convert.ToInt32(shuttling, 10);
            StartShuttling(wk_shuttling, number);
            _lastShuttling = wk_shuttling;
            // The middle layer receives the same last position this controller keeps.
            _middleLayer.LastShuttling = _lastShuttling;
        }

        /// <summary>シャトル開始</summary>
        /// <param name="shuttling">シャトル</param>
        /// <param name="number">数字</param>
        void StartShuttling(int shuttling, Int64 number)
        {
            Trace.WriteLine("##### Shuttling=" + shuttling.ToString() + " #####");
            // Any shuttle message that gets this far marks playback as running, even if no event
            // is raised.
            _middleLayer.IsDvrPlayStatus = true;
            switch (shuttling)
            {
                // Returning to 0 picks the slowest speed in the direction the shuttle came from.
                // Coming from 3 sends Foward1, coming from 12 sends Rewind1, and coming from 0 or
                // any other value sends nothing.
                case 0:
                    if (_lastShuttling >= 1 && _lastShuttling <= 6)
                    {
                        CallEventKeyPress(Cu950Function.Foward1, number);
                    }
                    else if (_lastShuttling >= 11 && _lastShuttling <= 16)
                    {
                        CallEventKeyPress(Cu950Function.Rewind1, number);
                    }
                    break;
                // Positions 1 to 6 map to Foward2 to Foward7 and positions 11 to 16 map to Rewind2
                // to Rewind7. Positions 7 to 10 and anything above 16 raise no event.
                case 1:
                    CallEventKeyPress(Cu950Function.Foward2, number);
                    break;
                case 2:
                    CallEventKeyPress(Cu950Function.Foward3, number);
                    break;
                case 3:
                    CallEventKeyPress(Cu950Function.Foward4, number);
                    break;
                case 4:
                    CallEventKeyPress(Cu950Function.Foward5, number);
                    break;
                case 5:
                    CallEventKeyPress(Cu950Function.Foward6, number);
                    break;
                case 6:
                    CallEventKeyPress(Cu950Function.Foward7, number);
                    break;
                case 11:
                    CallEventKeyPress(Cu950Function.Rewind2, number);
                    break;
                case 12:
                    CallEventKeyPress(Cu950Function.Rewind3, number);
                    break;
                case 13:
                    CallEventKeyPress(Cu950Function.Rewind4, number);
                    break;
                case 14:
                    CallEventKeyPress(Cu950Function.Rewind5, number);
                    break;
                case 15:
                    CallEventKeyPress(Cu950Function.Rewind6, number);
                    break;
                case 16:
                    CallEventKeyPress(Cu950Function.Rewind7, number);
                    break;
            }
        }

        /// <summary>
        /// キーダウンイベント
        /// </summary>
        /// <param name="code">ファンクション</param>
        /// <param name="number">数字キー</param>
        void CallEventKeyDown(Cu950Function code,Int64 number)
        {
            // The arguments and the key-down flag are stored only when a subscriber exists.
            // Without one, nothing is recorded and the continue handler does not repeat.
            if (KeyDownEX != null)
            {
                _controllerEventArgs = new Cu950KeyEventArgs(code,number);
                _sender = this;
                _keydown = true;
                KeyDownEX(this,_controllerEventArgs);

            }
        }

        /// <summary>
        /// キーアップイベント
        /// </summary>
        /// <param name="code">ファンクション</param>
        /// <param name="number">数字キー</param>
        void CallEventKeyUp(Cu950Function code,Int64 number)
        {
            // Clearing the flag is what stops the repetition.
            _keydown = false;
            if (KeyUpEX != null)
            {
                // Key-up uses fresh arguments and leaves the stored key-down arguments in place.
                var wk_controllerEventArgs = new Cu950KeyEventArgs(code,number);
                KeyUpEX(this,wk_controllerEventArgs);
            }
        }

        /// <summary>
        /// キーイベント
        /// </summary>
        /// <param name="code">ファンクション</param>
        /// <param name="number">数字キー</param>
        void CallEventKeyPress(Cu950Function code,Int64 number)
        {
            if (KeyPressEX != null)
            {
                var wk_controllerEventArgs = new Cu950KeyEventArgs(code, number);
                KeyPressEX(this, wk_controllerEventArgs);
            }
        }

        /// <summary>
        /// This overload carries a search date and time in place of a number, and is used only for
        /// DateTimeSearch.
        /// </summary>
        void CallEventKeyPress(Cu950Function code,DateTime searchDttm)
        {
            if (KeyPressEX != null)
            {
                var wk_controllerEventArgs = new Cu950KeyEventArgs(code, searchDttm);
                KeyPressEX(this, wk_controllerEventArgs);
            }
        }

        /// <summary>
        /// ジョイスティック移動イベント
        /// </summary>
        /// <param name="pan">パン速度</param>
        /// <param name="tilt">チルト速度</param>
        /// <param name="zoom">ズーム速度</param>
        /// <param name="direct">移動方向</param>
        void CallEventJoystickMove(int pan,int tilt,int zoom,String direct)
        {
            if (JoystickMove != null)
            {
                // The arguments are stored for repetition only when a subscriber exists.
                _joystickEventArgs = new Cu950JoystickEventArgs(pan, tilt, zoom, direct);
                _sender = this;
                JoystickMove(this,_joystickEventArgs);
            }
        }

        /// <summary>
        /// 操作連続送信
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _middleLayer_ControllerEventContinues(object sender, EventArgs e)
        {
            // While the last reported position has any non-zero axis, the stored joystick
            // arguments are raised again unchanged. A centred stick (all zeros) ends the
            // repetition.
            if (_lastPan != 0 || _lastTilt != 0 || _lastZoom != 0)
            {
                if (JoystickMove != null && _sender != null && _joystickEventArgs != null )
                {
                        JoystickMove(_sender, _joystickEventArgs);
                }
            }
            // A held key's key-down is raised again on every continue tick, except for the wiper,
            // which is reported once per press.
            if (_keydown)
            {
                if (KeyDownEX != null)
                {
                    // ワイパーは連続送信しない
                    if (_controllerEventArgs == null || _controllerEventArgs.Code != Cu950Function.Wiper)
                    {
                        KeyDownEX(this, _controllerEventArgs);
                    }
                }
            }
        }
        #endregion

        #region[IMPLive連携メソッド]
        /// <summary>IMPLive連携(MPUｽﾃｰﾀｽ情報)</summary>
        public void RecvMpuStatus(Cu950MpuStatus mpusts)
        {
            // Status, error and alarm data from the video system are passed to the middle layer.
            // Any exception is caught and written to Trace, so it never reaches the caller. After
            // Dispose the calls do nothing.
            try {
                if (_middleLayer != null)
                {
                    _middleLayer.RecvMpuStatus(mpusts);
                }
            }
            catch (Exception ex) {
                Trace.WriteLine("Cu950Controller:RecvMpuStatus:Error:"+ex.Message);
            }
        }

        /// <summary>IMPLive連携(MPUｴﾗｰ情報)</summary>
        public void RecvMpuError(Cu950MpuError mpuerr)
        {
            try
            {
                if (_middleLayer != null)
                {
                    _middleLayer.RecvMpuError(mpuerr);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Cu950Controller:RecvMpuError:Error:"+ex.Message);
            }

        }

        /// <summary>IMPLive連携(MPUｱﾗｰﾑ情報)</summary>
        public void RecvMpuAlarm(int RequestID, int[] nAlarmIDList, short[] nAlarmStateList)
        {
            try
            {
                if (_middleLayer != null)
                {
                    // The alarm ID and state arrays are passed through unchanged with the request
                    // ID.
                    _middleLayer.RecvMpuAlarm(RequestID,nAlarmIDList,nAlarmStateList);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Cu950Controller:RecvMpuAlarm():Error:"+ex.Message);
            }
        }
        #endregion
    }
}
