/*
 * Handles the mouse, resize, timer and background-worker callbacks of a video view and exposes its
 * connection and stream properties. The view can carry one of three players: a UserPsapi control
 * in windowsFormsHost1, userEvAPI tied to windowsFormsHost2 for DeviceType_ASR500, or userViAPI
 * tied to windowsFormsHost3 for DeviceType_VISVR. ASR500 and VISVR mouse events are marshalled to
 * the UI thread and converted into the common UserView handlers. Setters forward a value to every
 * player present. Getters mostly read UserPsapi and fall back to -1 or null without it, while
 * ASR500 and VISVR views answer several with 0 or their own player's values. Overlay calls that
 * return the inactive code are retried by DispatcherTimers.
 */
using CALRIVEX.Lib.EvApi;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.VIApi;
using CALRIVEX.Lib.WriteLog;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Threading;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// Interaction logic for UserView.xaml
    /// </summary>
    public partial class UserView : UserControl
    {
        #region コールバック
        /// <summary>　イベントメソッド マウスムーブ</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserView_MouseMove(object sender, OnMouseArgs e)
        {
            // Draws drag-zoom box 1 while the left button is held. The area between MouseDownPoint
            // and the pointer is clipped to the picture, normalised to left/top and right/bottom
            // corners, and sent to BoxOperation. It acts only in select states 1 and 3, with the
            // button flag set and DigitalZoom equal to MIN_TIMER_INTERVAL.
            if (e != null)
            {
                // Both enabling paths below are blocked when the model list or the model is
                // missing, even the fisheye path that does not consult the list.
                if (this.IproForDragzoom == null || string.IsNullOrEmpty(this.Model))
                    return;

                if (this.SelectState != 1 && this.SelectState != 3)
                    return;

                // Moves with no button held, as recorded by this flag, are ignored, so hovering
                // draws nothing.
                if (this.blnMouseBottunDown == false)
                    return;

                bool blnEnableMouseMove = false;

                // ドラッグズーム有効
                if (this.DigitalZoom == MIN_TIMER_INTERVAL
                          && this.ErrorMarkVisible != Visibility.Visible
                          && this.getPlayIconState == 0
                          && this.IproForDragzoom.Contains(this.Model))
                {
                    // First path: a view with play icon state 0 and no error mark, whose model is
                    // contained in IproForDragzoom.
                    blnEnableMouseMove = true;
                }
                else if (
                        this.DigitalZoom == MIN_TIMER_INTERVAL
                        && this.ErrorMarkVisible != Visibility.Visible
                        && this.IsFisheyeMode()
                        && this.GetFCropStyle() != 0
                    )
                {
                    // Second path: a fisheye view with a crop style other than 0, whatever the
                    // play icon state.
                    blnEnableMouseMove = true;
                }

                if (blnEnableMouseMove)
                {
                    // Only button 1 draws a box, and only this path writes the trace log.
                    if (e.button == 1)
                    {

                        lOutLog.OutputLog(
                                            "[EVENT]" +
                                            "[UserView]" +
                                            "viewNum:" + this.viewNum.ToString(CultureInfo.InvariantCulture) +
                                            " UserView_MouseMove Button[" + e.button.ToString(CultureInfo.InvariantCulture) +
                                            "] Shift[" + e.shift.ToString(CultureInfo.InvariantCulture) +
                                            "] x[" + e.x.ToString(CultureInfo.InvariantCulture) +
                                            "] y[" + e.y.ToString(CultureInfo.InvariantCulture) + "]",
                                            LogLevel.TRACE
                        );


                        // 左ボタン
                                
                        Position _MouseDownPoint = this.MouseDownPoint;
                        // The current pointer position serves as the provisional end corner of the
                        // drag.
                        Position _MouseUpPoint = new Position() { PosX = e.x, PosY = e.y };

                        // This check comes after the enabling tests, so a move that passes them
                        // can still be dropped here.
                        if (IsDragZoomForFisheyeCamera() == false)
                        {
                            return;
                        }

                        // Local copies of the picture bounds let the quadrant narrowing below
                        // change the limits without touching the properties.
                        int _PicturePosTopX    = this.PicturePosTopX;
                        int _PicturePosBottomX = this.PicturePosBottomX;
                        int _PicturePosTopY    = this.PicturePosTopY;
                        int _PicturePosBottomY = this.PicturePosBottomY;

                        /* 4 Division Fisheye Camera */
                        /* 0:L_Top 1:R_Top 2:L_Bottom 3:R_Bottom */
                        if (QuadPTZSelectAreaVisible && (QuadPTZSelectArea >= 0))
                        {
                            // Width and height come from the full picture, and each quadrant takes
                            // integer halves of them. Example: bounds (0,0)-(640,480) with area 1
                            // become x 320..640 and y 0..240; an odd width of 641 halves to 320.
                            int    _PicturePosWidth =  PicturePosBottomX - PicturePosTopX;
                            int    _PicturePosHeight =  PicturePosBottomY - PicturePosTopY;

                            if (QuadPTZSelectArea == 0)
                            {
                                _PicturePosBottomX = _PicturePosTopX + _PicturePosWidth / 2;
                                _PicturePosBottomY = _PicturePosTopY + _PicturePosHeight / 2;
                            }
                            else if (QuadPTZSelectArea == 1)
                            {
                                _PicturePosTopX = _PicturePosTopX + _PicturePosWidth / 2;
                                _PicturePosBottomY = _PicturePosTopY + _PicturePosHeight / 2;
                            }
                            else if (QuadPTZSelectArea == 2)
                            {
                                _PicturePosBottomX = _PicturePosTopX + _PicturePosWidth / 2;
                                _PicturePosTopY = _PicturePosTopY + _PicturePosHeight / 2;
                            }
                            else if (QuadPTZSelectArea == 3)
                            {
                                _PicturePosTopX = _PicturePosTopX + _PicturePosWidth / 2;
                                _PicturePosTopY = _PicturePosTopY + _PicturePosHeight / 2;
                            }
                        }
                        
                        // box1 位置調整
                        // マウスの左クリックの位置
                        if (_MouseDownPoint.PosX < _PicturePosTopX)
                        {
                            // Each of the four clamps moves whichever end lies outside a bound
                            // onto that bound, but only when the drag crosses it. Example with
                            // TopX 100: down at 50 and up at 300 moves down to 100; down at 200
                            // and up at 50 moves up to 100. Down at 50 and up at 80 moves nothing,
                            // and the bounds test below then rejects the box.
                            if (_MouseUpPoint.PosX > _PicturePosTopX)
                                _MouseDownPoint.PosX = _PicturePosTopX;
                        }
                        else
                        {
                            if (_MouseUpPoint.PosX < _PicturePosTopX)
                                _MouseUpPoint.PosX = _PicturePosTopX;
                        }
                        if (_MouseDownPoint.PosX > _PicturePosBottomX)
                        {
                            if (_MouseUpPoint.PosX < _PicturePosBottomX)
                                _MouseDownPoint.PosX = _PicturePosBottomX;
                        }
                        else
                        {
                            if (_MouseUpPoint.PosX > _PicturePosBottomX)
                                _MouseUpPoint.PosX = _PicturePosBottomX;
                        }

                        if (_MouseDownPoint.PosY < _PicturePosTopY)
                        {
                            if (_MouseUpPoint.PosY > _PicturePosTopY)
                                _MouseDownPoint.PosY = _PicturePosTopY;
                        }
                        else
                        {
                            if (_MouseUpPoint.PosY < _PicturePosTopY)
                                _MouseUpPoint.PosY = _PicturePosTopY;
                        }
                        if (_MouseDownPoint.PosY > _PicturePosBottomY)
                        {
                            if (_MouseUpPoint.PosY < _PicturePosBottomY)
                                _MouseDownPoint.PosY = _PicturePosBottomY;
                        }
                        else
                        {
                            if (_MouseUpPoint.PosY > _PicturePosBottomY)
                                _MouseUpPoint.PosY = _PicturePosBottomY;
                        }

                        // These extents are signed; a negative value means the drag went left or
                        // up from the press point.
                        int PosWidth = _MouseUpPoint.PosX - _MouseDownPoint.PosX;
                        int PosHeight = _MouseUpPoint.PosY - _MouseDownPoint.PosY;

                        int X_left = _MouseDownPoint.PosX;
                        int Y_upper = _MouseDownPoint.PosY;
                        int X_right = _MouseUpPoint.PosX;
                        int Y_lower = _MouseUpPoint.PosY;
                        // Swaps the corners so that X_left ≤ X_right and Y_upper ≤ Y_lower.
                        // Example: down x 400 and up x 250 give width 150, left 250 and right 400.
                        if (PosWidth < 0)
                        {
                            PosWidth = PosWidth * -1;
                            X_right = X_left;
                            X_left = _MouseUpPoint.PosX;
                        }
                        if (PosHeight < 0)
                        {
                            PosHeight = PosHeight * -1;
                            Y_lower = Y_upper;
                            Y_upper = _MouseUpPoint.PosY;
                        }

                        // The box needs at least 5 pixels each way and must lie inside the
                        // possibly narrowed bounds. BoxOperation runs only after those tests pass,
                        // through short-circuit evaluation. Box1IsVisible is set only when
                        // BoxOperation returns 0, and the fixed leading arguments are the same on
                        // every move.
                        if (PosWidth >= 5 && PosHeight >= 5
                            && X_left >= _PicturePosTopX && X_right <= _PicturePosBottomX
                            && Y_upper >= _PicturePosTopY && Y_lower <= _PicturePosBottomY
                            && this.BoxOperation(1, 1, 16777215, 3, X_left, Y_upper, X_right, Y_lower)
                                  == 0)
                        {
                            // Mask1表示
                            this.Box1IsVisible = true;
                        }

                    }                    
                } 
            }
        }

        private void UserView_DblClick(object sender, OnMouseArgs e)
        {
            // isDoubleClick is set only when MyUserDblClicked has a subscriber, and before raising
            // it, so the handler already sees the flag.
            if (this.MyUserDblClicked != null)
            {
                this.isDoubleClick = true;
                this.MyUserDblClicked(this, e);
            }
        }

        /// <summary>
        /// May be called off the UI thread. Dispatcher.Invoke re-enters this method synchronously
        /// on the UI thread, where the second pass takes the CheckAccess branch, and the calling
        /// thread waits until that pass ends. Button and Shift are cast to short to build
        /// OnMouseArgs.
        /// </summary>
        private void ASR500_DblClick(object sender, CALRIVEX.Lib.EvApi.MouseArgs e0)
        {

            // Process this events from the UI thread

            // Ensure that this events are not handled concurrently by
            // first checking if the CheckAccess method returns true.
            if (this.Dispatcher.CheckAccess())
            {
                // Call the method directly
                lOutLog.OutputLog("[EVENT}###" +
                                     "viewNum:" + this.viewNum.ToString() +
                                      ":ASR500_DblClick call UserView_DblClick" , LogLevel.TRACE);

                UserView_DblClick(sender, new OnMouseArgs((short)e0.Button, (short)e0.Shift, e0.X, e0.Y));
            }
            else
            {
                // Schedule DblClick to be executed on the UI thread
                this.Dispatcher.Invoke(new Action<object, CALRIVEX.Lib.EvApi.MouseArgs>(ASR500_DblClick), new object[] { sender, e0 });
            }

        }

        /// <summary>
        /// Same marshalling as ASR500_DblClick, applied to VIApi mouse arguments.
        /// </summary>
        private void VISVR_DblClick(object sender, CALRIVEX.Lib.VIApi.MouseArgs e0)
        {

            // Process this events from the UI thread

            // Ensure that this events are not handled concurrently by
            // first checking if the CheckAccess method returns true.
            if (this.Dispatcher.CheckAccess())
            {
                // Call the method directly
                lOutLog.OutputLog("[EVENT}###" +
                                     "viewNum:" + this.viewNum.ToString() +
                                      ":VISVR_DblClick call UserView_DblClick", LogLevel.TRACE);

                UserView_DblClick(sender, new OnMouseArgs((short)e0.Button, (short)e0.Shift, e0.X, e0.Y));
            }
            else
            {
                // Schedule DblClick to be executed on the UI thread
                this.Dispatcher.Invoke(new Action<object, CALRIVEX.Lib.VIApi.MouseArgs>(VISVR_DblClick), new object[] { sender, e0 });
            }

        }


        /// <summary> マウスホイールイベント処理。 </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserView_MouseWheel(object sender, OnMouseWArgs e)
        {
            lOutLog.OutputLog("[EVENT]" +
                                "[UserView]" +
                                "viewNum:" + this.viewNum.ToString(CultureInfo.InvariantCulture) +
                                " UserView_MouseWheel Button[" + e.button.ToString(CultureInfo.InvariantCulture) +
                                "] Shift[" + e.shift.ToString(CultureInfo.InvariantCulture) +
                                "] wheel[" + e.wheel.ToString(CultureInfo.InvariantCulture) +
                                "] x[" + e.x.ToString(CultureInfo.InvariantCulture) +
                                "] y[" + e.y.ToString(CultureInfo.InvariantCulture) + "]",
                                LogLevel.TRACE
            );

            // Wheel events are forwarded only when DigitalZoom equals MIN_TIMER_INTERVAL and the
            // point lies strictly inside windowsFormsHost1. That host is tested for every device
            // type. Example: a host 632 wide accepts x above 0 and below 632, so a point exactly
            // on an edge is dropped.
            if (this.DigitalZoom == MIN_TIMER_INTERVAL)
            {
                System.Windows.Point ScreenPoint = new System.Windows.Point();
                ScreenPoint.X = e.x;
                ScreenPoint.Y = e.y;
                // e.x and e.y are treated as screen coordinates and converted to coordinates
                // relative to windowsFormsHost1 before the bounds test.
                System.Windows.Point dp = this.windowsFormsHost1.PointFromScreen(ScreenPoint);

                if (dp.X > 0 && dp.X < this.windowsFormsHost1.ActualWidth &&
                     dp.Y > 0 && dp.Y < this.windowsFormsHost1.ActualHeight )
                {
                    if (this.MyUserViewMouseWheel != null)
                    {
                        this.MyUserViewMouseWheel(this, e);
                    }
                }
            }
            e = null;
        }

        /// <summary>
        /// Marshals to the UI thread like ASR500_DblClick. Button, Shift and Wheel are cast to
        /// short to build OnMouseWArgs.
        /// </summary>
        private void ASR500_MouseWheel(object sender, CALRIVEX.Lib.EvApi.MouseArgs e)
        {
            // Process this events from the UI thread

            // Ensure that this events are not handled concurrently by
            // first checking if the CheckAccess method returns true.
            if (this.Dispatcher.CheckAccess())
            {
                // Call the method directly
                lOutLog.OutputLog("[EVENT]###" +
                                      ":ASR500_MouseWheel call UserView_MouseWheel", LogLevel.TRACE);

                UserView_MouseWheel(sender, new OnMouseWArgs((short)e.Button, (short)e.Shift, (short)e.Wheel, e.X, e.Y));
            }
            else
            {
                // Schedule MouseWheel to be executed on the UI thread
                this.Dispatcher.Invoke(new Action<object, CALRIVEX.Lib.EvApi.MouseArgs>(ASR500_MouseWheel), new object[] { sender, e });
            }

        }

        /// <summary>
        /// Same path as ASR500_MouseWheel, applied to VIApi wheel arguments.
        /// </summary>
        private void VISVR_MouseWheel(object sender, CALRIVEX.Lib.VIApi.MouseArgs e)
        {
            // Process this events from the UI thread

            // Ensure that this events are not handled concurrently by
            // first checking if the CheckAccess method returns true.
            if (this.Dispatcher.CheckAccess())
            {
                // Call the method directly
                lOutLog.OutputLog("[EVENT]###" +
                                      ":VISVR_MouseWheel call UserView_MouseWheel", LogLevel.TRACE);

                UserView_MouseWheel(sender, new OnMouseWArgs((short)e.Button, (short)e.Shift, (short)e.Wheel, e.X, e.Y));
            }
            else
            {
                // Schedule MouseWheel to be executed on the UI thread
                this.Dispatcher.Invoke(new Action<object, CALRIVEX.Lib.VIApi.MouseArgs>(VISVR_MouseWheel), new object[] { sender, e });
            }

        }

        #region ライブ画像受信タイムアウト処理用バックグラウンド処理

        public void bgw_start()
        {
            lOutLog.OutputLog(
                "[UserView]" +
                "ViewNum:" + this.viewNum.ToString() + " bgw_start",
                LogLevel.DEBUG
            );
            // BackgroundWorker throws InvalidOperationException when RunWorkerAsync is called
            // while it is still busy, so a second start before completion fails.
            this.bgw.RunWorkerAsync();
        }

        /// <summary> 処理実行完了時に呼び出され、ライブ画像受信タイムアウトチェック終了を親に返す。</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lOutLog.OutputLog(
                "[EVENT]" +
                "[UserView]" +
                "ViewNum:" + this.viewNum.ToString() + " bgw_RunWorkerCompleted",
                LogLevel.DEBUG
            );

            // チェック終了を親に返す処理
            if (OnStopLive != null)
            {
                // OnStopLive receives the worker's RunWorkerCompletedEventArgs as its arguments
                // and is raised after every run, whatever DoWork did.
                OnStopLive(this, e);
            }
        }
        #endregion

        /// <summary> 
        /// ライブ画像受信タイムアウトまで待機する。
        /// </summary>
        /// <returns></returns>
        private void bgw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorker _bw = sender as BackgroundWorker;
            // Only this control's own bgw sleeps. Thread.Sleep takes DeviceType_ASR500 as its
            // millisecond count, and the completed handler follows when the sleep ends.
            if (_bw != null && _bw.Equals(this.bgw))
            {
                Thread.Sleep(DeviceType_ASR500);

            }
        }

        #region SizeChanged

        /// <summary> 
        /// 親コントロールのサイズ変更処理
        /// </summary>
        /// <returns></returns>
        private void UsrView_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            lOutLog.OutputLog(
                "[EVENT]" +
                "[UserView]" +
                "viewNum:" + this.viewNum.ToString() +
                " UsrView_SizeChanged e.NewSize.Width:[" + e.NewSize.Width.ToString() +
                "] e.NewSize.Height:[" + e.NewSize.Height.ToString() +
                "]",
                LogLevel.DEBUG
            );

            //------
            this.viewBorder.Height = e.NewSize.Height;
            this.viewBorder.Width = e.NewSize.Width;
            // The child sizes follow fixed margins. Example for a 640x480 view: AlarmBorder
            // 636x476, title width 632, the three hosts 632 wide and 455 high (480-21-4), and
            // Dummy_Button 632x472.
            this.AlarmBorder.Height = e.NewSize.Height - 4;
            this.AlarmBorder.Width = e.NewSize.Width - 4;

            UsrViewTitle.Width = e.NewSize.Width - 4 - 4;
            this.windowsFormsHost1.Height = e.NewSize.Height - 21 - 4;
            this.windowsFormsHost1.Width = e.NewSize.Width - 8;
            // ASV-2158 START
            this.Dummy_Button.Height = e.NewSize.Height - 4 - 4;
            this.Dummy_Button.Width = e.NewSize.Width - 8;
            // ASV-2158 END
            this.windowsFormsHost2.Height = e.NewSize.Height - 21 - 4;
            this.windowsFormsHost2.Width = e.NewSize.Width - 8;
            this.windowsFormsHost3.Height = e.NewSize.Height - 21 - 4;
            this.windowsFormsHost3.Width = e.NewSize.Width - 8;
            //------

            // --------------------------------------
            // asインタフェースの時はWindowSize変更に伴うOSD再表示不用
            if (DeviceType != DeviceType_ASR500)
            {
                //photoViewer非NULL、即ち、photoViewerのPictBoxを使用中の場合のみ
                if (this.windowsFormsHost1.Child != null)
                {
                    for (int OsdId = 1; OsdId < 4; OsdId++)
                    {
                        string strOsdText = this.GetTitle(OsdId);
                        if (!(string.IsNullOrEmpty(strOsdText)))
                        {
                            lOutLog.OutputLog(
                                "[Call]" +
                                "[UserView]" +
                                "viewNum:" + this.viewNum.ToString() +
                                " UsrView_SizeChanged this.windowsFormsHost1.Height:[" + this.windowsFormsHost1.Height.ToString() +
                                "]",
                                LogLevel.DEBUG
                            );

                            int OsdPosY = (int)this.windowsFormsHost1.Height - (5 + osdFontSize) * (4 - OsdId);//マスク表示領域の、下辺を起点に表示される
                            // Proコマンド実行
                            int iOsdRet = this.TitleOperation(OsdId, 1, strOsdText, 0, OsdPosY, 0, "Arial", osdFontSize, 16777215, 0, 0);

                            // The check multiplies the part from the ten-millions digit up by 1000
                            // and adds the last three digits. Example: -10000003 gives -1000 + -3
                            // = -1003, and so does -10123003, because the middle digits are
                            // ignored. Other non-zero results are not retried.
                            if (iOsdRet != 0)
                            {
                                // 非活性状態の場合
                                if ((iOsdRet / 10000000) * 1000 + iOsdRet % 1000 == -1003)
                                {
                                    OSDInfo _OSDInfo = new OSDInfo();//TAGに渡すため、構造体は都度生成
                                    _OSDInfo.yPos = OsdPosY;
                                    _OSDInfo.text = strOsdText;

                                    switch (OsdId)
                                    {
                                        case 1:
                                            // Seeding the count at 1 and storing the text and Y in
                                            // Tag lets the tick handler repeat exactly this call.
                                            // A later resize that fails again overwrites Tag and
                                            // restarts the timer.
                                            this.nTextInfoRetryCount = 1;//更新中フラグをON
                                            this.TextInfoOSDTimer.Tag = _OSDInfo;//OSD表示内容をタイマーに保持させる
                                            this.TextInfoOSDTimer.Start();
                                            break;
                                        case 2:
                                            this.nScreenIDRetryCount = 1;//更新中フラグをON
                                            this.ScreenIDOSDTimer.Tag = _OSDInfo;//OSD表示内容をタイマーに保持させる
                                            this.ScreenIDOSDTimer.Start();
                                            break;
                                        default: //CameraTitle
                                            this.nCameraTitleRetryCount = 1;//更新中フラグをON
                                            this.CameraTitleOSDTimer.Tag = _OSDInfo;//OSD表示内容をタイマーに保持させる
                                            this.CameraTitleOSDTimer.Start();
                                            break;
                                    }
                                    _OSDInfo = null;
                                }
                            }
                            else
                            {
                                // Success clears the retry count for that line but does not stop a
                                // timer that is already running, so a pending tick still re-sends
                                // its stored text.
                                switch (OsdId)
                                {
                                    case 1:
                                        this.nTextInfoRetryCount = 0;
                                        break;
                                    case 2:
                                        this.nScreenIDRetryCount = 0;
                                        break;
                                    default:
                                        this.nCameraTitleRetryCount = 0;
                                        break;
                                }
                            }
                        }
                    }//for
                }
            }
            // --------------------------------------


        }



        ///<summary>TextInfoのタイマー割り込み処理</summary>
        private void TextInfoOSDTimer_Tick(object sender, EventArgs e)
        {
            // Each tick stops the timer first and restarts it only while the inactive code keeps
            // returning and the count is within MIN_TIMER_INTERVAL. The count starts at 1, so a
            // limit of 3 allows at most 3 ticks before the count returns to 0. Success or any
            // other error leaves the timer stopped without resetting the count.
            DispatcherTimer _timer = sender as DispatcherTimer;
            if (_timer != null)
            {
                _timer.Stop();
                if (_timer.Tag is OSDInfo)
                {
                    OSDInfo _OSDInfo = _timer.Tag as OSDInfo;//TAG情報からOSD表示内容を取得
                    // Uses the text and Y captured when the call failed, not the current host
                    // height.
                    int iOsdRet = this.TitleOperation(1, 1, _OSDInfo.text, 0, _OSDInfo.yPos, 0, "Arial", osdFontSize, 16777215, 0, 0);
                    if (iOsdRet != 0)
                    {
                        // 非活性状態の場合
                        if ((iOsdRet / 10000000) * 1000 + iOsdRet % 1000 == -1003)
                        {
                            this.nTextInfoRetryCount++;
                            if (this.nTextInfoRetryCount <= MIN_TIMER_INTERVAL)
                            {
                                _timer.Start();
                                return;
                            }
                            else
                            {
                                this.nTextInfoRetryCount = 0;
                            }
                        }
                    }
                }
            }
        }

        ///<summary>ScreenIDのタイマー割り込み処理</summary>
        private void ScreenIDOSDTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer _timer = sender as DispatcherTimer;
            if (_timer != null)
            {
                _timer.Stop();
                if (_timer.Tag is OSDInfo)
                {
                    OSDInfo _OSDInfo = _timer.Tag as OSDInfo;//TAG情報からOSD表示内容を取得
                    int iOsdRet = this.TitleOperation(2, 1, _OSDInfo.text, 0, _OSDInfo.yPos, 0, "Arial", osdFontSize, 16777215, 0, 0);
                    if (iOsdRet != 0)
                    {
                        // 非活性状態の場合
                        if ((iOsdRet / 10000000) * 1000 + iOsdRet % 1000 == -1003)
                        {
                            this.nScreenIDRetryCount++;
                            if (this.nScreenIDRetryCount <= MIN_TIMER_INTERVAL)
                            {
                                _timer.Start();
                                return;
                            }
                            else
                            {
                                this.nScreenIDRetryCount = 0;
                            }
                        }
                    }
                }
            }
        }

        ///<summary>CameraTitleのタイマー割り込み処理</summary>
        private void CameraTitleOSDTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer _timer = sender as DispatcherTimer;
            if (_timer != null)
            {
                _timer.Stop();
                if (_timer.Tag is OSDInfo)
                {
                    OSDInfo _OSDInfo = _timer.Tag as OSDInfo;//TAG情報からOSD表示内容を取得
                    int iOsdRet = this.TitleOperation(3, 1, _OSDInfo.text, 0, _OSDInfo.yPos, 0, "Arial", osdFontSize, 16777215, 0, 0);
                    if (iOsdRet != 0)
                    {
                        // 非活性状態の場合
                        if ((iOsdRet / 10000000) * 1000 + iOsdRet % 1000 == -1003)
                        {
                            this.nCameraTitleRetryCount++;
                            if (this.nCameraTitleRetryCount <= MIN_TIMER_INTERVAL)
                            {
                                _timer.Start();
                                return;
                            }
                            else
                            {
                                this.nCameraTitleRetryCount = 0;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region MaskHiddenTimer_Tick
        private void MaskHiddenTimer_Tick(object sender, EventArgs e)
        {

            // Hides every box whose MaskVisible entry is true by sending BoxOperation with that
            // key and zeros for all other arguments. An entry is marked false only when the call
            // returns 0.
            DispatcherTimer _timer = sender as DispatcherTimer;
            if (_timer != null)
            {
                _timer.Stop();

                // 表示状態スタックのマスクがありかつ非表示の指令が入っている場合
                for (int i = 0; i < this.MaskVisible.Keys.Count; i++)
                {
                    // Keys are taken by index through ElementAt, and the loop assigns only to
                    // existing keys.
                    int key = this.MaskVisible.Keys.ElementAt(i);
                    if (this.MaskVisible[key])
                    {
                        int iOsdRet = this.BoxOperation(key, 0, 0, 0, 0, 0, 0, 0);
                        if (iOsdRet == 0)
                        {
                            this.MaskVisible[key] = false;
                        }
                        else
                        {
                            // 非活性状態の場合
                            if ((iOsdRet / 10000000) * 1000 + iOsdRet % 1000 == -1003)
                            {
                                // On the inactive code the timer restarts, and the next tick scans
                                // again from the first key, skipping boxes already marked false.
                                // One shared count covers all boxes. Once it exceeds
                                // MIN_TIMER_INTERVAL it returns to 0 and the scan moves on,
                                // leaving that box marked visible. Any other error also leaves its
                                // entry true.
                                this.nMaskHiddenRetryCount++;
                                if (this.nMaskHiddenRetryCount <= MIN_TIMER_INTERVAL)
                                {
                                    _timer.Tag = key;
                                    _timer.Start();
                                    return;
                                }
                                else
                                {
                                    this.nMaskHiddenRetryCount = 0;
                                }
                            }
                        }
                    }
                }
            }

        }

        #endregion
        #endregion

        #region プロパティ

        /// <summary> PobType</summary>
        public int DeviceType
        {
            get
            {
                // ASR500 and VISVR are answered from the cached field. Any other type is re-read
                // from UserPsapi on each access and cached. Example: a cached 0 with no UserPsapi
                // hosted returns -1, not 0.
                if (this._DeviceType == DeviceType_ASR500)
                {
                    return this._DeviceType;
                }
                if (this._DeviceType == DeviceType_VISVR)
                {
                    return this._DeviceType;
                }
                if (this.windowsFormsHost1.Child != null)
                {
                    // The cast requires windowsFormsHost1's child to be a UserPsapi; any other
                    // child type would throw InvalidCastException.
                    this._DeviceType = ((UserPsapi)this.windowsFormsHost1.Child).DeviceType;
                    return this._DeviceType;
                }
                return -1;
            }
            set
            {
                // The field is updated on every set. UserPsapi is told only for types other than
                // ASR500 and VISVR, and only when it is hosted.
                this._DeviceType = value;
                if (this._DeviceType != DeviceType_ASR500 && this._DeviceType != DeviceType_VISVR && this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).DeviceType = value;
            }
        }

        /// <summary> IPアドレスを取得/設定する。</summary>
        public string IPAddr
        {
            get
            {
                // The address is only stored here and is not passed to any player, unlike the
                // other connection properties.
                return this._strHostName;
            }
            set
            {
                this._strHostName = value;
            }
        }
        /// <summary> http_portを取得/設定する。</summary>
        public int HttpPort
        {

            get
            {
                // Only UserPsapi is read, so ASR500 or VISVR views without it report -1.
                if (this.windowsFormsHost1.Child != null)
                {
                    return ((UserPsapi)this.windowsFormsHost1.Child).HttpPort;
                }
                return -1;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).HttpPort = value;

                // The Ev and Vi players take a ushort, so the value is narrowed; in an unchecked
                // context 70000 becomes 4464.
                if (this.windowsFormsHost2.Child != null)
                    this.userEvAPI.Port = (ushort)value;

                if (this.windowsFormsHost3.Child != null)
                    this.userViAPI.Port = (ushort)value;
            }
        }

        /// <summary> http_timeoutを取得/設定する。</summary>
        public int HttpTimeout
        {
            get
            {
                if (this.windowsFormsHost1.Child != null)
                {
                    return ((UserPsapi)this.windowsFormsHost1.Child).HttpTimeout;
                }
                return -1;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).HttpTimeout = value;

                if (this.windowsFormsHost2.Child != null)
                    this.userEvAPI.HttpTimeout = value;

                if (this.windowsFormsHost3.Child != null)
                {
                    // The Vi player ignores value and takes its timeout from
                    // ClsRegAccess.getRegData with the arguments 60, 1 and 3600. A new
                    // ClsRegAccess is created on every set.
                    ClsRegAccess _ClsRegAccess = new ClsRegAccess();
                    this.userViAPI.HttpTimeout = _ClsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Play", "VIDisconnectTimeout", 60, 1, 3600);
                }
            }
        }

        /// <summary>UIDを取得する。</summary>
        public int psapi_Uid
        {
            get
            {
                // Gives -1 when no UserPsapi is hosted.
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).UID;
                return -1;
            }
        }

        /// <summary> UserPsapiのプロパティ UserName ユーザ名を取得/設定する。</summary>
        public string UserName
        {
            get
            {
                // The getter reads only UserPsapi and gives null without it. The setter writes
                // every player present, so a name set on an Ev- or Vi-only view cannot be read
                // back.
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).UserName;
                return null;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).UserName = value;

                if (this.windowsFormsHost2.Child != null)
                    this.userEvAPI.UserName = value;

                if (this.windowsFormsHost3.Child != null)
                    this.userViAPI.UserName = value;
            }
        }

        /// <summary> UserPsapiのプロパティ Password パスワードを取得/設定する。</summary>
        public string Password
        {
            get
            {
                // Same fan-out as UserName: null without UserPsapi, while the setter reaches every
                // player present.
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).Password;
                return null;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).Password = value;

                if (this.windowsFormsHost2.Child != null)
                    this.userEvAPI.Password = value;

                if (this.windowsFormsHost3.Child != null)
                    this.userViAPI.Password = value;
            }
        }

        /// <summary>
        /// set error enable.
        /// </summary>
        public int OnErrorEnable
        {
            get
            {
                // One value goes to OnErrorEnable on UserPsapi and to ErrorEnable on the Ev and Vi
                // players. The getter gives -1 without UserPsapi.
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).OnErrorEnable;
                return -1;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).OnErrorEnable = value;

                if (this.windowsFormsHost2.Child != null)
                    this.userEvAPI.ErrorEnable = value;

                if (this.windowsFormsHost3.Child != null)
                    this.userViAPI.ErrorEnable = value;
            }
        }

        /// <summary> MPEG4モードのポート番号を取得/設定する。</summary>
        public int MPEG4Port
        {
            get
            {
                // ASR500 and VISVR report 0 and ignore writes. DeviceType is evaluated on each
                // test, which may read UserPsapi's own value.
                if (this.DeviceType == DeviceType_ASR500)
                {
                    return 0;
                }
                if (this.DeviceType == DeviceType_VISVR)
                {
                    return 0;
                }
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).MPEG4Port;
                return -1;
            }
            set
            {
                if (this.DeviceType == DeviceType_ASR500)
                    return;
                if (this.DeviceType == DeviceType_VISVR)
                    return;

                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).MPEG4Port = value;
            }
        }

        /// <summary>H264モードのポート番号を取得/設定する。</summary>
        public int H264Port
        {
            get
            {
                if (this.DeviceType == DeviceType_ASR500)
                {
                    return 0;
                }
                if (this.DeviceType == DeviceType_VISVR)
                {
                    return 0;
                }
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).H264Port;
                return -1;
            }
            set
            {
                // Writes are skipped whenever userEvAPI or userViAPI exists as an object, whatever
                // DeviceType is. The setter only acts when neither exists.
                if (userEvAPI != null)
                    return;
                if (userViAPI != null)
                    return;

                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).H264Port = value;
            }
        }

        /// <summary> MULTICASTモードのアドレスを取得/設定する。</summary>
        public string MulticastAddr  // ※引数：マルチキャストアドレス｛224.0.0.0～239.255.255.255｝
        {
            get
            {
                // Only UserPsapi carries a multicast address, so the getter gives null without it.
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).MulticastAddr;
                return null;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).MulticastAddr = value;
            }
        }

        /// <summary> MPEG4モードの映像サイズを取得/設定する。 </summary>
        public int MPEG4Resolution
        {
            get
            {
                // ASR500 and VISVR take the width from the player rather than from a stream
                // setting. With play icon state 0, the shared monitor info is used when its window
                // handle equals this player's handle; otherwise the player's own ResolutionWidth
                // is used. ASR500 refreshes that info with MonitorInfoUpdate first, and VISVR does
                // not. The setter reaches only UserPsapi.
                if (this.DeviceType == DeviceType_ASR500)
                {
                    if (this.getPlayIconState == 0)
                    {
                        this.MonitorInfoUpdate();   //モニタ情報取得
                        if (ASR500MonitorInfo.WindowHandle == this.userEvAPI.Handle)
                            return ASR500MonitorInfo.ResolutionWidth;
                        return this.userEvAPI.ResolutionWidth;
                    }
                    else
                        return this.userEvAPI.ResolutionWidth;
                }
                if (this.DeviceType == DeviceType_VISVR)
                {
                    if (this.getPlayIconState == 0)
                    {
                        if (VISVRMonitorInfo.WindowHandle == this.userViAPI.Handle)
                            return VISVRMonitorInfo.ResolutionWidth;
                        return this.userViAPI.ResolutionWidth;
                    }
                    else
                        return this.userViAPI.ResolutionWidth;
                }

                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).MPEG4Resolution;
                return -1;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).MPEG4Resolution = value;
            }
        }

        /// <summary> H264モードの映像サイズを取得/設定する。 </summary>
        public int H264Resolution
        {
            get
            {
                // Identical to MPEG4Resolution for ASR500 and VISVR, including returning a width.
                // Only the UserPsapi branch differs.
                if (this.DeviceType == DeviceType_ASR500)
                {
                    if (this.getPlayIconState == 0)
                    {
                        this.MonitorInfoUpdate();   //モニタ情報取得
                        if (ASR500MonitorInfo.WindowHandle == this.userEvAPI.Handle)
                            return ASR500MonitorInfo.ResolutionWidth;
                        return this.userEvAPI.ResolutionWidth;
                    }
                    else
                        return this.userEvAPI.ResolutionWidth;
                }
                if (this.DeviceType == DeviceType_VISVR)
                {
                    if (this.getPlayIconState == 0)
                    {
                        if (VISVRMonitorInfo.WindowHandle == this.userViAPI.Handle)
                            return VISVRMonitorInfo.ResolutionWidth;
                        return this.userViAPI.ResolutionWidth;
                    }
                    else
                        return this.userViAPI.ResolutionWidth;
                }
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).H264Resolution;
                return -1;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).H264Resolution = value;
            }
        }

        /// <summary> JPEGモードの映像サイズを取得/設定する。 </summary>
        public int JPEGResolution
        {
            get
            {
                // Unlike MPEG4Resolution, this also requires the Ev or Vi host to have a child and
                // returns -1 when it does not.
                if (this.DeviceType == DeviceType_ASR500)
                {
                    if (this.windowsFormsHost2.Child != null)
                    {
                        if (this.getPlayIconState == 0)
                        {
                            this.MonitorInfoUpdate();   //モニタ情報取得
                            if (ASR500MonitorInfo.WindowHandle == this.userEvAPI.Handle)
                                return ASR500MonitorInfo.ResolutionWidth;
                            return this.userEvAPI.ResolutionWidth;
                        }
                        else
                            return this.userEvAPI.ResolutionWidth;
                    }
                    return -1;
                }
                if (this.DeviceType == DeviceType_VISVR)
                {
                    if (this.windowsFormsHost3.Child != null)
                    {
                        if (this.getPlayIconState == 0)
                        {
                            if (VISVRMonitorInfo.WindowHandle == this.userViAPI.Handle)
                                return VISVRMonitorInfo.ResolutionWidth;
                            return this.userViAPI.ResolutionWidth;
                        }
                        else
                            return this.userViAPI.ResolutionWidth;
                    }
                    return -1;
                }
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).JPEGResolution;
                return -1;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).JPEGResolution = value;
            }
        }

        /// <summary> JPEGモードの映像サイズを取得 (Get use only.)
        /// Get Image Resolution (Out of camera specifications) </summary>
        public int GetImageResolution
        {
            get
            {
                // Same ASR500 and VISVR width logic as MPEG4Resolution, without the host check,
                // and read-only.
                if (this.DeviceType == DeviceType_ASR500)
                {
                    if (this.getPlayIconState == 0)
                    {
                        this.MonitorInfoUpdate();   //モニタ情報取得
                        if (ASR500MonitorInfo.WindowHandle == this.userEvAPI.Handle)
                            return ASR500MonitorInfo.ResolutionWidth;
                        return this.userEvAPI.ResolutionWidth;
                    }
                    else
                        return this.userEvAPI.ResolutionWidth;
                }
                if (this.DeviceType == DeviceType_VISVR)
                {
                    if (this.getPlayIconState == 0)
                    {
                        if (VISVRMonitorInfo.WindowHandle == this.userViAPI.Handle)
                            return VISVRMonitorInfo.ResolutionWidth;
                        return this.userViAPI.ResolutionWidth;
                    }
                    else
                        return this.userViAPI.ResolutionWidth;
                }
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).GetImageResolution;
                return -1;
            }
        }

        /// <summary> JPEGモードの映像の横幅を取得 (Get use only.) 
        /// Get Image Width] (Out of camera specifications)</summary>
        public int ImageResolutionWidth
        {
            get
            {
                // Matches JPEGResolution, including the -1 when the Ev or Vi host is empty.
                if (this.DeviceType == DeviceType_ASR500)
                {
                    if (this.windowsFormsHost2.Child != null)
                    {
                        if (this.getPlayIconState == 0)
                        {
                            this.MonitorInfoUpdate();   //モニタ情報取得
                            if (ASR500MonitorInfo.WindowHandle == this.userEvAPI.Handle)
                                return ASR500MonitorInfo.ResolutionWidth;
                            return this.userEvAPI.ResolutionWidth;
                        }
                        else
                            return this.userEvAPI.ResolutionWidth;
                    }
                    return -1;
                }
                if (this.DeviceType == DeviceType_VISVR)
                {
                    if (this.windowsFormsHost3.Child != null)
                    {
                        if (this.getPlayIconState == 0)
                        {
                            if (VISVRMonitorInfo.WindowHandle == this.userViAPI.Handle)
                                return VISVRMonitorInfo.ResolutionWidth;
                            return this.userViAPI.ResolutionWidth;
                        }
                        else
                            return this.userViAPI.ResolutionWidth;
                    }
                    return -1;
                }
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).ImageResolutionWidth;
                return -1;
            }
        }

        /// <summary> JPEGモードの映像の縦幅を取得 (Get use only.) 
        /// Get Image Height (Out of camera specifications)</summary>
        public int ImageResolutionHeight
        {
            get
            {
                // Chooses its source like ImageResolutionWidth, but every branch returns
                // ResolutionHeight.
                if (this.DeviceType == DeviceType_ASR500)
                {
                    if (this.windowsFormsHost2.Child != null)
                    {
                        if (this.getPlayIconState == 0)
                        {
                            this.MonitorInfoUpdate();   //モニタ情報取得
                            if (ASR500MonitorInfo.WindowHandle == this.userEvAPI.Handle)
                                return ASR500MonitorInfo.ResolutionHeight;
                            return this.userEvAPI.ResolutionHeight;
                        }
                        else
                            return this.userEvAPI.ResolutionHeight;
                    }
                    return -1;
                }
                if (this.DeviceType == DeviceType_VISVR)
                {
                    if (this.windowsFormsHost3.Child != null)
                    {
                        if (this.getPlayIconState == 0)
                        {
                            if (VISVRMonitorInfo.WindowHandle == this.userViAPI.Handle)
                                return VISVRMonitorInfo.ResolutionHeight;
                            return this.userViAPI.ResolutionHeight;
                        }
                        else
                            return this.userViAPI.ResolutionHeight;
                    }
                    return -1;
                }
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).ImageResolutionHeight;
                return -1;
            }
        }

        /// <summary> 使用するストリームのフォーマット(HTTPPUSHモードのみ有効)を取得/設定する。 </summary>
        public int StreamFormat
        {
            get
            {
                // ASR500 and VISVR views report 0 when their host has a child, which a
                // ClsPSAPISetting StreamFormat of 0 or -1 matches. The setter reaches only
                // UserPsapi.
                if (this.DeviceType == DeviceType_ASR500 && this.windowsFormsHost2.Child != null)
                {
                    return 0; // Default:PAL Y
                }
                if (this.DeviceType == DeviceType_VISVR && this.windowsFormsHost3.Child != null)
                {
                    return 0; // Default:PAL Y
                }
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).StreamFormat;
                return -1;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).StreamFormat = value;
            }
        }

        /// <summary> MPEG4モードのマルチキャストを自動設定するかどうかを設定する。0：手動で設定する、1：自動で設定 </summary>
        public int MulticastAutoConf  // ※引数：0(デフォルト)：手動で設定する、1：自動で設定
        {
            get
            {
                // Only UserPsapi carries this flag, so the getter gives -1 without it.
                if (this.windowsFormsHost1.Child != null)
                    return ((UserPsapi)this.windowsFormsHost1.Child).MulticastAutoConf;
                return -1;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                    ((UserPsapi)this.windowsFormsHost1.Child).MulticastAutoConf = value;
            }
        }

        #endregion
    }

}
