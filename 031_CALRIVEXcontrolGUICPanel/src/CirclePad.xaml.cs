/*
 * Turns presses on a round pad into pan and tilt values from -64 to 64 and raises onPointEvent
 * with them, repeating while the button is held. The eight direction pads write fixed pairs and
 * start a worker thread running PanTiltSend, which repeats until _threadStop is set. The centre
 * area derives the pair from the pointer position and starts CircleClickSend, which repeats until
 * _mouseDownFlg clears. Both loops read the volatile fields that the UI handlers write, and a
 * mouse-up, or leaving a pressed pad, clears both flags and sends a 0/0 event. A Windows Forms
 * timer blocks a new sender start for TIME_SPAN milliseconds, and each start is written to the
 * control log and, when a camera is selected, to the operation log.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CALRIVEX.control.GUI.WriteLog;
using CALRIVEX.Lib.WriteLog;
using System.Threading;
using CALRIVEX.control.GUI.IPanel;
using CALRIVEX.Lib.RegistryAccess;

namespace CALRIVEX.control.GUI.CPanel
{
    #region Region_項目１
    /// <summary>
    ///Circle Pad Events;
    /// </summary>
    public class MousePointEventArg : EventArgs
    {
        /// <summary>
        /// Pan値
        /// </summary>
        public short Pan { get; set; }

        /// <summary>
        /// Tilt値
        /// </summary>
        public short Tilt { get; set; }
    }
    #endregion


    /// <summary>
    /// 8方向ﾊﾟﾚｯﾄ
    /// </summary>
    public partial class CirclePad : UserControl, IDisposable
    {
        #region IDisposable メンバ

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Disposal leaves m_ClickTimer null, so the control must receive no further presses
            // afterwards, because a sender start sets that timer's interval.
            if (disposing)
            {
                m_ClickTimer.Tick -= new EventHandler(m_ClickTimer_Tick);
                m_ClickTimer.Dispose();
                m_ClickTimer = null;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region "レジストリ【TIME_SPAN】"
        /// <summary>
        /// レジストリ取得
        /// </summary>
        private int TIME_SPAN
        {
            get
            {
                // Fisheye Crop用カメラコントロール有効時は、タイマー値(ミリ秒)をレジストリから取得
                if (m_objInfoPanel.AvailableFisheyeCropCameraControl)
                {
                    // The value is read from the registry on every access and never cached, so
                    // each sleep in a repeat loop picks up a changed value. getRegData is passed a
                    // default of 100 ms, a minimum of 10 and a maximum of 10000. Without fisheye
                    // crop control the interval is fixed at 1000 ms.
                    return new ClsRegAccess().getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor\FisheyeControl", "CirclePadTimeSpan", 100/*Default*/ , 10/*Min*/, 10000/*Max*/);
                }
                else
                {
                    return 1000; 
                }
            }
        }
        #endregion

        #region "外部参照オブジェクト取得"
        /// <summary>
        /// 外部参照オブジェクト取得
        /// </summary>
        public UserCtrlInfoPart InfoPanel
        {
            // Must be assigned before the first press: TIME_SPAN dereferences it with no null
            // check, also from the sender threads, while in GetSelectedCameraID a null is caught
            // and yields -1.
            get {return m_objInfoPanel;}
            set {m_objInfoPanel = value;}
        }
        #endregion

        #region "メンバ定義"
        /// <summary>
        /// Pan値を保持
        /// </summary>
        private volatile short _pan;
        /// <summary>
        /// Tilt値を保持
        /// </summary>
        private volatile short _tilt;
        /// <summary>
        /// イベント発行元
        /// </summary>
        private volatile object _sender;
        /// <summary>
        /// マウスダウンフラグ
        /// </summary>
        private volatile bool _mouseDownFlg;

        /// <summary>
        /// 送信スレッドの停止要求
        /// </summary>
        /// <remarks></remarks>
        private volatile bool _threadStop;
        /// <summary>
        /// 現在有効な方向パッド送信スレッド
        /// </summary>
        private volatile Thread _panTiltThread;
        /// <summary>
        /// 直近での送信時間(直近で送信を行った時間でイベント発行から指定時間経ったら強制的にイベントを発行
        /// </summary>
        private DateTime _sendTime = System.DateTime.Now.Subtract(TimeSpan.FromSeconds(5000));
        /// <summary>
        /// 外部参照オブジェクト
        /// </summary>
        private UserCtrlInfoPart m_objInfoPanel;
        /// <summary>
        /// クリック受付可能フラグ
        /// </summary>
        private bool _isClick = true;
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// Event
        /// </summary>
        public event EventHandler<MousePointEventArg> onPointEvent;
        

        /// <summary>
        /// 初期化
        /// </summary>
        public CirclePad()
        {
            InitializeComponent();

            // A Windows Forms timer raises Tick through the creating thread's message loop, so
            // m_ClickTimer_Tick runs on the UI thread, the same thread that starts senders and
            // writes _isClick.
            m_ClickTimer = new System.Windows.Forms.Timer();
            m_ClickTimer.Tick += m_ClickTimer_Tick;
        }
        #endregion

        #region "メンバ関数"
        /// <summary>
        /// 座標からPan/Tilt値を算出する
        /// </summary>
        /// <param name="positionX"></param>
        /// <param name="positionY"></param>
        /// <remarks>
        ///                 ■▲
        ///                 □■▲
        ///                 □□◇◇
        ///                 □□◇◇
        ///             　▲▲□□◇◇ 　Tilt値
        ///                 □□◇◇
        ///                 □□◇◇
        ///                 □▲▲
        ///                 　Pan値
        /// </remarks>
        private void getPanTilt(double positionX, double positionY)
        {
            // Both axes use the same offset and scale, and the cast truncates toward zero: x = 85
            // gives (85 - 42.5) / 0.515625 = 82.4, which becomes 82 and is later clamped to 64; x
            // = 42.5 gives 0.
            _pan = (Int16)((positionX - 42.5) / 0.515625);              //Pan値を算出
            Int16 y = (Int16)((positionY - 42.5) / 0.515625);           //Tilt値を一時的に算出
            // y - y * 2 equals -y, so a smaller screen y gives a positive tilt: y = 20 gives
            // -43.6, which truncates to -43, so tilt is 43.
            _tilt = (Int16)(y - (y * 2));                               //符号を反転して値の正負を逆転

            //値の制御
            if (_pan > 64) _pan = 64; else if (_pan < -64) _pan = -64;     // 64 ≦ Pan値 ≧ -64
            // Clamping comes after the cast, so any point beyond the scaled range saturates at
            // ±64, the same values the direction pads send.
            if (_tilt > 64) _tilt = 64; else if (_tilt < -64) _tilt = -64; // 64 ≦ Tilt値 ≧ -64
        }
        #endregion

        #region "プラスパッド"
        /// <summary>
        /// プラスパッドの「Left/Up」をマウスアップした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Path_circle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The layout wires this release handler to every pad path and arrow image. Clearing
            // _mouseDownFlg ends CircleClickSend and setting _threadStop ends PanTiltSend, each at
            // its next loop check after the current sleep.
            _mouseDownFlg = false;
            _threadStop = true;
            _pan = 0;
            _tilt = 0;

            // The 0/0 event is the stop command; it is sent from the UI thread at once instead of
            // waiting for the worker loop to notice the flags.
            if (onPointEvent != null)
            {
                onPointEvent.Invoke(sender, new MousePointEventArg() { Pan = _pan, Tilt = _tilt });
            }
        }

        /// <summary>
        /// プラスパッドの「Left/Up」をマウスダウンした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Path_circle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The flags and the pair are set before circleClickThread checks _isClick, so a press
            // inside the blocking window starts no repeating sender; only move events and the
            // release stop are sent then.
            _mouseDownFlg = true;
            _threadStop = false;
            _sender = sender;

            // The position is taken relative to Path_circle, so getPanTilt's arithmetic applies
            // wherever the control sits.
            getPanTilt(e.GetPosition(Path_circle).X, e.GetPosition(Path_circle).Y);
            // This path does not check for a subscriber first; a thread still starts and raises
            // nothing while onPointEvent is null.
            circleClickThread();
        }

        /// <summary>
        /// プラスパッドの中をマウスを動かした
        /// マウスボタンが押されているときは、操作
        /// マウスボタンが押されていないときは停止
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Path_circle_MouseMove(object sender, MouseEventArgs e)
        {
            //=====マウス移動時にスレッドを停止要求するように処理変更=====
            _threadStop = true;
            // _threadStop was just set, which ends any PanTiltSend loop; CircleClickSend keeps
            // running because it watches _mouseDownFlg instead.
            if (_mouseDownFlg == true)
            {
                TimeSpan elapsedTime = System.DateTime.Now.Subtract(_sendTime);
                // Moves are limited to one event per 500 ms. _sendTime starts 5000 s in the past,
                // so the first move always passes. Moves inside the window are dropped, and _pan
                // and _tilt keep their older values.
                if (elapsedTime.TotalMilliseconds < 500)
                {
                    return;
                }

                _sendTime = System.DateTime.Now;
                // Writing the shared fields here also changes what CircleClickSend sends on its
                // next round.
                getPanTilt(e.GetPosition(Path_circle).X, e.GetPosition(Path_circle).Y);

                if (onPointEvent != null)
                {
                    onPointEvent.Invoke(sender, new MousePointEventArg() { Pan = _pan, Tilt = _tilt });
                }
            }
        }

        /// <summary>
        /// マウスボタンを押したまま、マウスがパッドの外に出た
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Path_circle_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving without a press changes nothing; leaving while pressed acts as a release, so
            // a stop is sent even though the button-up happens elsewhere.
            if (!_mouseDownFlg) { return; }

            _mouseDownFlg = false;
            _threadStop = true;
            _pan = 0;
            _tilt = 0;

            if (onPointEvent != null)
            {
                onPointEvent.Invoke(sender, new MousePointEventArg() { Pan = _pan, Tilt = _tilt });
            }
        }

        /// <summary>
        /// 方向パッドの「Left/Up」を使い続ける時のスレッド制御
        /// </summary>
        private void CircleClickSend()
        {
            //マウスを離されるまで送信状態を続ける。
            while (_mouseDownFlg && _panTiltThread == Thread.CurrentThread)
            {
                // Each field is read twice. If a UI handler changed _pan or _tilt between the
                // reads, this round sends nothing and the next round sends. The event is raised on
                // this worker thread, so subscribers that touch WPF elements must dispatch to the
                // UI thread.
                Int16 pan = _pan;
                Int16 tilt = _tilt;

                if (pan == _pan && tilt == _tilt)       //Pan/Tilt値が変化していないなら
                {
                    if (onPointEvent != null)
                    {
                        onPointEvent.Invoke(_sender, new MousePointEventArg() { Pan = _pan, Tilt = _tilt });
                    }
                }
                // The flag is checked only after the sleep, so the thread ends up to one TIME_SPAN
                // after release, about 100 ms by default or a second without fisheye crop control.
                Thread.Sleep(TIME_SPAN);
            }
            // The end entry shows the values left at exit, normally 0/0, because release and leave
            // reset them.
            ClsOutputCtrLog objLog = new ClsOutputCtrLog();
            objLog.OutputLog("[EVENT_CALL]onPointEvent ☆thread end☆ [Pan:" + _pan.ToString() + "][Tilt:" + _tilt.ToString() + "]", LogLevel.Info);
        }

        /// <summary>
        /// 方向パッドの「Left/Up」を使い続ける時のスレッドを開始
        /// </summary>
        private void circleClickThread()
        {
            // A second start within TIME_SPAN ms of the last one returns here; m_ClickTimer_Tick
            // sets _isClick back to true.
            if (!_isClick)
            {
                return;
            }
            //TIME_SPAN経過するまで次のクリックを受け付けない
            _isClick = false;
            // The interval is read once per start, so a registry change applies from the next
            // start.
            m_ClickTimer.Interval = TIME_SPAN;
            m_ClickTimer.Start();

            // A new thread is foreground unless IsBackground is set, so a loop still running keeps
            // the process alive until its flag is cleared.
            System.Threading.Thread thread = new Thread(new ThreadStart(CircleClickSend));
            _panTiltThread = thread;
            thread.Start();

            ClsOutputCtrLog objLog = new ClsOutputCtrLog();
            objLog.OutputLog("[EVENT_CALL]onPointEvent ★thread start★ [Pan:" + _pan.ToString() + "][Tilt:" + _tilt.ToString() + "]", LogLevel.Info);

            //カメラ操作記録　カメラ指定状態でのみ（全カメラ操作は除外）
            try
            {
                // The operation entry is written only when the lookup does not yield -1, and the
                // lookup runs twice, once for the check and once for the entry. Any exception from
                // logging is swallowed so the control keeps working.
                if (GetSelectedCameraID() != -1)
                {
                    CALRIVEX.Lib.OperationLog.clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(CALRIVEX.Lib.OperationLog.clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.Click, GetSelectedCameraID(), false);
                }
            }
            catch { }
        }
        #endregion

        #region "方向パッド"
        /// <summary>
        ///「右上」のパッドをマウスダウンした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_RU_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Without a subscriber a direction pad changes no flags and starts no thread. Each pad
            // writes a fixed pair from -64, 0 and 64, with positive pan to the right and positive
            // tilt upward, the same signs getPanTilt gives.
            if (onPointEvent == null)
            {
                return;
            }

            _mouseDownFlg = true;
            _threadStop = false;
            _sender = sender;

            _pan = 64;
            _tilt = 64;

            MouseDownSenderThread();
        }

        /// <summary>
        /// 「Right」のパッドをマウスダウンした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_R_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (onPointEvent == null)
            {
                return;
            }

            _mouseDownFlg = true;
            _threadStop = false;
            _sender = sender;

            _pan = 64;
            _tilt = 0;

            MouseDownSenderThread();
        }

        /// <summary>
        /// 「右下」のパッドをマウスダウンした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_RD_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (onPointEvent == null)
            {
                return;
            }

            _mouseDownFlg = true;
            _threadStop = false;
            _sender = sender;

            _pan = 64;
            _tilt = -64;

            MouseDownSenderThread();
        }

        /// <summary>
        /// 「Down」のパッドをマウスダウンした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_D_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (onPointEvent == null)
            {
                return;
            }

            _mouseDownFlg = true;
            _threadStop = false;
            _sender = sender;

            _pan = 0;
            _tilt = -64;

            MouseDownSenderThread();
        }

        /// <summary>
        /// 「左下」のパッドをマウスダウンした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_LD_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (onPointEvent == null)
            {
                return;
            }

            _mouseDownFlg = true;
            _threadStop = false;
            _sender = sender;

            _pan = -64;
            _tilt = -64;

            MouseDownSenderThread();
        }

        /// <summary>
        /// 「Left」のパッドをマウスダウンした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_L_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (onPointEvent == null)
            {
                return;
            }

            _mouseDownFlg = true;
            _threadStop = false;
            _sender = sender;

            _pan = -64;
            _tilt = 0;

            MouseDownSenderThread();
        }

        /// <summary>
        /// 「左上」のパッドをマウスダウンした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_LU_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (onPointEvent == null)
            {
                return;
            }

            _mouseDownFlg = true;
            _threadStop = false;
            _sender = sender;

            _pan = -64;
            _tilt = 64;

            MouseDownSenderThread();
        }

        /// <summary>
        /// 「上」のパッドをマウスダウンした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_U_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (onPointEvent == null)
            {
                return;
            }

            _mouseDownFlg = true;
            _threadStop = false;
            _sender = sender;

            _pan = 0;
            _tilt = 64;

            MouseDownSenderThread();
        }

        /// <summary>
        /// 方向パッドのボタンをマウスが離されるまで送信を継続する
        /// </summary>
        private void PanTiltSend()
        {
            // The loop stops on _threadStop, which release, leave and any move over the centre
            // area set. It sends the same pair every round without a change check.
            while (!_threadStop && _panTiltThread == Thread.CurrentThread) //マウスが押されている間はループさせる
            {
                if (onPointEvent != null)
                {
                    onPointEvent.Invoke(_sender, new MousePointEventArg() { Pan = _pan, Tilt = _tilt });
                }
                // The sleep follows the send, so the first repeat comes one TIME_SPAN after the
                // press.
                Thread.Sleep(TIME_SPAN);
            }
            ClsOutputCtrLog objLog = new ClsOutputCtrLog();
            objLog.OutputLog("[EVENT_CALL]onPointEvent ☆thread end☆ [Pan:" + _pan.ToString() + "][Tilt:" + _tilt.ToString() + "]", LogLevel.Info);
        }

        /// <summary>
        /// 方向パッドを押し続ける時のスレッドを開始
        /// </summary>
        private void MouseDownSenderThread()
        {
            // A direction press inside the blocking window leaves the flags and the pair set but
            // starts no loop, so nothing is sent until the release sends the 0/0 stop.
            if (!_isClick)
            {
                return;
            }
            //TIME_SPAN経過するまで次のクリックを受け付けない
            _isClick = false;
            m_ClickTimer.Interval = TIME_SPAN;
            m_ClickTimer.Start();

            System.Threading.Thread thread = new Thread(new ThreadStart(PanTiltSend));
            _panTiltThread = thread;
            thread.Start();

            ClsOutputCtrLog objLog = new ClsOutputCtrLog();
            objLog.OutputLog("[EVENT_CALL]onPointEvent ★thread start★ [Pan:" + _pan.ToString() + "][Tilt:" + _tilt.ToString() + "]", LogLevel.Info);

            //カメラ操作記録　カメラ指定状態でのみ（全カメラ操作は除外）
            try
            {
                if (GetSelectedCameraID() != -1)
                {
                    CALRIVEX.Lib.OperationLog.clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(CALRIVEX.Lib.OperationLog.clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.Click, GetSelectedCameraID(), false);
                }
            }
            catch { }
        }
        #endregion

        #region "タイマー"
        /// <summary>
        /// 連続クリック抑止タイマー
        /// </summary>
        private System.Windows.Forms.Timer m_ClickTimer;

        /// <summary>
        /// パッドを押してからTIME_SPAN経過後のタイマーイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ClickTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once; the next start sets a fresh interval.
            m_ClickTimer.Stop();
            _isClick = true;
        }
        #endregion

        #region "選択カメラ取得"
        /// <summary>
        /// 【メソッド】 選択カメラ取得
        /// </summary>
        /// <returns></returns>
        private int GetSelectedCameraID()
        {
            //■カメラ不定のとき -1を入れて置く - 取得できなかった場合に登録を行わなければ良いので
            int pSelectedCameraID = -1;

            // An exception before the camera number is read returns -1; an exception after it
            // returns the uncombined number.
            try
            {
                short unitNumber = 0;
                int selectedCameraID = 0;

                //カメラ番号を取得する際には戻り値を使わず引数を使う（引数で取得値を返してくる）
                m_objInfoPanel.getCameraNumber(out unitNumber, out selectedCameraID);

                //選択カメラID取得成功
                pSelectedCameraID = selectedCameraID;

                //ｸﾞﾛｰﾊﾞﾙ設定通りの振り方なら
                if (pSelectedCameraID > 0 && m_objInfoPanel.GlobalCamNumbering.Equals("1"))
                {
                    //ユニット番号と組み合わせた正式なカメラIDを返す
                    pSelectedCameraID = (unitNumber * 100000) + pSelectedCameraID;
                }
                
                // With global numbering "1" and a positive ID, the unit number times 100000 is
                // added: unit 3 with camera 12 gives 300012. The product is computed in int, so it
                // stays in range only for unit numbers up to 21474.
                return pSelectedCameraID;
            }
            catch (Exception)
            { }

            //------------
            // 戻り値
            //------------
            return pSelectedCameraID;
        }
        #endregion
    }
}
