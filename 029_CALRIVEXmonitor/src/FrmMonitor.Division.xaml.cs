/*
 * Lays out the form's camera view panes for the current split mode and handles a view's request to
 * stop its live stream. Div_Show picks one of three layout routines from the DIV value and the
 * current display pattern. Each routine first stops and hides every view slot up to MAX_COUNT_VIEW
 * and clears leftover sync-playback state, then sets each pane's margin, size and OSD font size
 * from MonitorGrid's actual size. Chg_DispPattern then decides which panes of the 1 to 4 splits
 * are shown. opeDispChange ties these steps together after a window-size change, and setLiveRate
 * derives a per-view frame rate from the split count.
 */
using System;
using CALRIVEX.Lib.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;

using System.Diagnostics;
using System.Threading;
using System.Web;
using CALRIVEX.Lib.XML;
using CALRIVEX.Lib.WriteLog;

using CALRIVEX.monitor.WriteLog;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.monitor.Properties;

using Form = System.Windows.Forms.Form;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using PointF = System.Drawing.PointF;

using System.Windows.Forms.Integration;
using System.Management;

namespace CALRIVEX.monitor
{
    /// <summary>
    /// FrmMonitor.xaml の相互作用ロジック
    /// </summary>
    public partial class FrmMonitor : Window
    {
        /// <summary>
        /// EVENT[イベント]FrmMonitor_OnStopLive
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void FrmMonitor_OnStopLive(object sender, EventArgs e)
        {
            OutputLog.OutputLog("[EVENT]FrmMonitor_OnStopLive", LogLevel.Trace);

            // The handler acts only when the sender is a UserView and _flgUseMonToCon is set. Any
            // other sender, or a cleared flag, makes the handler do nothing beyond the trace log.
            UserView sndUserView = sender as UserView;
            if (null != sndUserView && 
                _flgUseMonToCon)
            {
                int ControlResult = 0;
                // A non-zero play icon state calls PlayControl(0, 1, 0) without touching audio. A
                // zero state stops this view's audio first and then calls PlayControl(1, 1, 0).
                if (sndUserView.getPlayIconState != 0)
                {
                    ControlResult = sndUserView.PlayControl(0, 1, 0);
                }
                else
                {
                    //非同期完了を待たずにオーディオ処理を停止してしまう
                    //非同期ならOperMultiPlayの後にしないといけない
                    //同期ならオーディオ制御は前に実施
                    opeAudioStop(sndUserView.viewNum);
                    ControlResult = sndUserView.PlayControl(1, 1, 0);
                }
                OutputLog.OutputLog("FrmMonitor_OnStopLive playControl result[" + ControlResult.ToString() + "]", LogLevel.Trace);
                // A ControlResult of 0 is the success path; non-zero results go on only to the
                // retry test below.
                if (ControlResult == 0)
                {
                    // The view is marked disconnected before it is closed or has its live stream
                    // dropped.
                    sndUserView.ConnectFlg = false;
                    // The play icon state is read again after PlayControl. A non-zero value closes
                    // this view's control entirely, while zero only drops the live stream through
                    // DisConnectHDR.
                    if (sndUserView.getPlayIconState != 0)
                    {
                        this.UserViewCtrls[sndUserView.viewNum].Close();
                    }
                    else
                    {
                        OutputLog.OutputLog("FrmMonitor_OnStopLive:viewNum[" + sndUserView.viewNum.ToString() + "] DisConnectHDR()", LogLevel.Trace);
                        //LIVEストリーム再接続
                        DisConnectHDR(sndUserView.viewNum);
                        
                    }
                    //2011/10/07 追加
                    if (string.IsNullOrEmpty(sndUserView.ViewPSAPISet.IPAddress))
                    {
                        // A null or empty IPAddress in ViewPSAPISet means no new target is
                        // pending, so the pane is cleared and flagged to show black instead of
                        // reconnecting.
                        sndUserView.ClearImage();
                        sndUserView.blackPicture = true;
                    }
                    else
                    {
                        //受信ストリーム数設定
                        //2011/09/15 受信ストリーム数設定変更
                        setStreamNum(this.Now_Div_Id, sndUserView.viewNum, sndUserView.ViewPSAPISet.StreamFormat, sndUserView.ViewPSAPISet.IPAddress, sndUserView.ViewPSAPISet.CHNo);
                        // setQuickSyncVideo, setDispMode, setH264ColorRangeMode, setPSAPI and
                        // setDecResolutionMode run after the stream count is set and before any
                        // playback or live start, so the new connection opens with the view's
                        // current settings.
                        setQuickSyncVideo(sndUserView.viewNum);
                        setDispMode(sndUserView.viewNum);
                        setH264ColorRangeMode(sndUserView.viewNum);
                        sndUserView.setPSAPI(sndUserView.ViewPSAPISet);
                        setDecResolutionMode(sndUserView.viewNum);
                        // A non-empty PLAYCMD selects playback instead of live. QuickSync is
                        // cleared for this view, opeInsMultiPlay starts, and PLAYCMD is then set
                        // to null so the command runs once.
                        if (!string.IsNullOrEmpty(sndUserView.ViewPSAPISet.PLAYCMD))
                        {
                            clearQuickSyncVideo(sndUserView.viewNum);
                            opeInsMultiPlay(sndUserView.viewNum, sndUserView.ViewPSAPISet);
                            sndUserView.ViewPSAPISet.PLAYCMD = null;
                        }
                        else
                        {
                            // Without a play command, the view reconnects to live using the same
                            // ViewPSAPISet.
                            opeLive(sndUserView.viewNum, sndUserView.ViewPSAPISet);
                        }
                        // IPAddress is consumed here, so the next stop of this view falls into the
                        // black-screen branch unless a new address is stored first.
                        sndUserView.ViewPSAPISet.IPAddress = null;
                    }
                }
                else if(ControlResult / 10000000 * 1000 + ControlResult % 1000 == -1003 && !sndUserView.bgwIsBusy) //Ver1.1.1対象
                {
                    //切断を再試行
                    sndUserView.bgw_start();
                }
            }
        }

        /// <summary>
        /// Maps an integer split number to its DIV value. Any number other than 1 to 7, 9, 10, 13
        /// or 16 leaves DIV.None. The layout routines cast the DIV back to an integer and use it as
        /// the pane count, so the enum's numeric values matter.
        /// </summary>
        private DIV chgDIVID(int p)
        {
            DIV rDiv = DIV.None;
            OutputLog.OutputLog("[CALL]chgDIVID DIVID[" + p.ToString() + "]", LogLevel.Trace);
            switch (p)
            {
                case 1:
                    rDiv = DIV.DIV_1;
                    break;
                case 4:
                    rDiv = DIV.DIV_4;
                    break;
                case 9:
                    rDiv = DIV.DIV_9;
                    break;
                case 16:
                    rDiv = DIV.DIV_16;
                    break;
                #region ネイティブアルゴリズム対応 TYPE7対応 Ver1.2.1追加
                case 7:
                    rDiv = DIV.DIV_7;
                    break;
                case 10:
                    rDiv = DIV.DIV_10;
                    break;
                case 13:
                    rDiv = DIV.DIV_13;
                    break;
                case 2:
                    rDiv = DIV.DIV_2;
                    break;
                case 3:
                    rDiv = DIV.DIV_3;
                    break;
                case 5:
                    rDiv = DIV.DIV_5;
                    break;
                case 6:
                    rDiv = DIV.DIV_6;
                    break;
                #endregion
            }
            return rDiv;
        }

        /// <summary>
        /// Toggles between a borderless maximized window and a normal tool window, swaps the
        /// maximize and restore icons, changes the button tooltip, and then lays out the current
        /// split again.
        /// </summary>
        private void chgFormSize()
        {
            OutputLog.OutputLog("[CALL]chgFormSize", LogLevel.Trace);
            // The size toggle is refused while either sync playback list is non-empty, so window
            // style and state stay as they are.
            if (0 < this.OnSyncPlayViewList.Count)
            {
                return;
            }
            else if (0 < this.SyncPlayReadyViewList.Count)
            {
                return;
            }
            if (this.WindowState == WindowState.Normal)
            {
                // WindowStyle is set to None before maximizing, so the maximized window has no
                // title bar or border.
                this.WindowStyle = WindowStyle.None;
                this.WindowState = WindowState.Maximized;
                imageMax.Visibility = Visibility.Hidden;
                imageRestore.Visibility = Visibility.Visible;
                enlarge.ToolTip = Properties.Resources.msg2002;//2011/5/11 ボタン仕様書修正によるツールチップ変更
            }
            else
            {
                WindowStyle = WindowStyle.ToolWindow;
                this.WindowState = WindowState.Normal;
                imageMax.Visibility = Visibility.Visible;
                imageRestore.Visibility = Visibility.Hidden;
                enlarge.ToolTip = Properties.Resources.msg2001;//2011/5/11 ボタン仕様書修正によるツールチップ変更
            }
            // Pane positions and sizes are computed from MonitorGrid's actual size, so the split
            // is laid out again after the window size changes.
            opeDispChange();
        }
        private void opeDispChange()
        {
            // A DIV whose numeric value is 0 has no layout, so nothing is redrawn.
            if ((short)this.Now_Div_Id == 0)
            {
                return;
            }
            OutputLog.OutputLog("[CALL]opeDispChange Now_Div_ID[" + this.Now_Div_Id.ToString() + "]", LogLevel.Trace);

            // The 1 to 4 splits get no visibility from their layout routines; Eql_Div_Show and
            // NEql_Div_Show2 only hide panes for them. SaveVisible therefore runs before Div_Show
            // and LoadVisible after it for these splits. The other splits make their panes visible
            // inside the layout routine.
            if (this.Now_Div_Id == DIV.DIV_1 ||
                this.Now_Div_Id == DIV.DIV_2 || 
                this.Now_Div_Id == DIV.DIV_3 || 
                this.Now_Div_Id == DIV.DIV_4)
            {
                SaveVisible();
            }

            Div_Show(this.Now_Div_Id, this.Now_Disp_Pattern);

            if (this.Now_Div_Id == DIV.DIV_1 ||
                this.Now_Div_Id == DIV.DIV_2 ||
                this.Now_Div_Id == DIV.DIV_3 ||
                this.Now_Div_Id == DIV.DIV_4)
            {
                LoadVisible();
            }

            CallUpdateLayout(); //ver1.20.2

            //2011/11/04 描画処理変更に伴い、レイアウト終了後に描画開始
             opeStartDispView();
             // When _isFace is set, only view 0's face frames are cleared after the new layout.
             if (_isFace)
                 UserViewCtrls[0].ClearAllFaceFrame();

            DivChangedSetup();
        }

        /// <summary>
        /// Chooses the layout routine for a DIV and records it as the current split. For the 1 to 4
        /// splits the display pattern is kept.
        /// </summary>
        private void Div_Show(DIV id, short pattern)
        {
            OutputLog.OutputLog("[CALL]Div_Show", LogLevel.Trace);
            // Returns before the view controls exist, leaving Now_Div_Id unchanged.
            if (UserViewCtrls == null)
            {
                return;
            }

            if ((short)id == 0)
            {
                return;
            }
            // && binds tighter than ||, so DIV_4 goes to the equal grid only with a pattern below
            // 4. DIV_4 with pattern 4 or more falls through to NEql_Div_Show2, which lays four
            // panes side by side in one row. For example, DIV_4 with pattern 5 fails the first
            // test and passes the second.
            if (id == DIV.DIV_1 || id == DIV.DIV_4 && pattern < 4 || id == DIV.DIV_9 || id == DIV.DIV_16)
            {
                Eql_Div_Show(id);
            }
            #region ネイティブアルゴリズム対応 type7対応 Ver1.2.1追加
            else if (id == DIV.DIV_2 || id == DIV.DIV_3 || id == DIV.DIV_4 ||id == DIV.DIV_5 || id == DIV.DIV_6)
            {
                NEql_Div_Show2(id);
            }
            #endregion
            else
            {
                // The remaining values, DIV_7, DIV_10 and DIV_13 from chgDIVID, use the mixed
                // large and small pane layout.
                NEql_Div_Show(id);
            }
            this.Now_Div_Id = id;
            // The pattern is reset for every split above 4. The 1 to 4 splits keep it because
            // Chg_DispPattern uses it to pick which pane or page is shown.
            if (this.Now_Div_Id != DIV.DIV_1 &&
                this.Now_Div_Id != DIV.DIV_2 && 
                this.Now_Div_Id != DIV.DIV_3 && 
                this.Now_Div_Id != DIV.DIV_4)
            {
                this.Now_Disp_Pattern = 0; //分割画面を切り替えるとトリガーをリセット
            }
        }

        //2011/10/18 1CH分割-> 均等分割へ一時変更Start
        /// <summary>
        /// 均等分割時の表示メソッド
        /// </summary>
        /// <param name="ID">分割方法</param>
        private void Eql_Div_Show(DIV ID)
        {
            // Runs on the UI thread only. A call from another thread re-invokes this method
            // synchronously through the Dispatcher, blocking until the layout is done, and then
            // returns without doing the work a second time.
            if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
            {
                Eql_Div_Show_Delegate d = new Eql_Div_Show_Delegate(this.Eql_Div_Show);
                this.Dispatcher.Invoke(d, ID);
                return;//他スレッドでのinvokeだったら呼び出しなおしして実際の処理は抜ける
            }

            int rootNum = 0;
            int divNum = 0;
            int num = 0;
            double w = 0d;
            double h = 0d;
            double allW = 0d;
            double allH = 0d;
            Point p = new Point();
            Thickness margin = new Thickness();
            OutputLog.OutputLog("[CALL]Eql_Div_Show", LogLevel.Trace);

            // divNum is the DIV's numeric value and rootNum its integer square root (1 to 1, 4 to
            // 2, 9 to 3, 16 to 4), giving a rootNum by rootNum grid of w by h cells. For example,
            // a 900x600 grid at DIV_9 gives 300x200 cells.
            divNum = (int)ID;
            rootNum = (int)Math.Sqrt(divNum);
            w = this.MonitorGrid.ActualWidth / rootNum;
            h = this.MonitorGrid.ActualHeight / rootNum;
            // allW and allH are a quarter of the grid each way, the 16-split cell size. They size
            // the panes beyond the pane count in the 9 split.
            allW = this.MonitorGrid.ActualWidth / 4.0d;
            allH = this.MonitorGrid.ActualHeight / 4.0d;
            for (num = 0; num < MAX_COUNT_VIEW; num++)
            {
                // Every pane is stopped and hidden first. Only the 9 and 16 splits make panes
                // visible again here; the 1 and 4 splits leave visibility to the caller.
                this.opeStopDispView(num);
                this.UserViewCtrls[num].Visibility = Visibility.Hidden;
                // A visible sync mark gets the pane's sync settings put back to HttpTimeout 5,
                // SkipRecordGap 1, record status 0 and play icon state 0, and its CGI play state
                // set to CGIPLAYStatus[0].
                if (this.UserViewCtrls[num].getSyncMarkVisible == Visibility.Visible)
                {
                    this.UserViewCtrls[num].setSyncMarkVisible(Visibility.Hidden);
                    this.UserViewCtrls[num].HttpTimeout = 5;
                    this.UserViewCtrls[num].SkipRecordGap = 1;
                    this.UserViewCtrls[num].OnRecordStatusEnable = 0;
                    this.UserViewCtrls[num].setPlayIconState(0, 0);
                    this.CgiDecoeder.setPlayState(num, this.CgiDecoeder.CGIPLAYStatus[0]); //再生ステータスを「停止」にしておく
                    // BeforeConnectFlg is the same flag setLiveRate copies from ConnectFlg before
                    // disconnecting; it is cleared here.
                    if (this.UserViewCtrls[num].BeforeConnectFlg)
                    {
                        this.UserViewCtrls[num].BeforeConnectFlg = false;
                    }
                }

                if (divNum > 4)
                {
                    // _intOsdFontSize is indexed by density: 0 for 1 pane, 1 for 4, 2 for 9 and 3
                    // for 16. Index 3 is also used for the small panes of DIV_7, DIV_10 and
                    // DIV_13.
                    if (divNum == 9)
                    {
                        this.UserViewCtrls[num].osdFontSize = _intOsdFontSize[2];
                    }
                    else
                    {
                        this.UserViewCtrls[num].osdFontSize = _intOsdFontSize[3];
                    }

                    if (num < divNum)//1ch分割時かどうか
                    {
                        // Pane num goes to column num % rootNum and row num / rootNum. For
                        // example, with DIV_9 and 300x200 cells, pane 5 goes to column 2, row 1,
                        // so its margin is (600, 200).
                        p.X = w * (num % rootNum);
                        p.Y = h * (num / rootNum);
                        margin.Left = p.X;
                        margin.Top = p.Y;
                        this.UserViewCtrls[num].Margin = margin;
                        this.UserViewCtrls[num].Width = w;
                        this.UserViewCtrls[num].Height = h;
                        this.UserViewCtrls[num].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Panes past the pane count keep their previous margin and stay hidden;
                        // only their size is set to a quarter cell.
                        this.UserViewCtrls[num].Width = allW;
                        this.UserViewCtrls[num].Height = allH;
                    }

                }
                else
                {
                    if (divNum == 1)
                    {
                        this.UserViewCtrls[num].osdFontSize = _intOsdFontSize[0];
                    }
                    else
                    {
                        this.UserViewCtrls[num].osdFontSize = _intOsdFontSize[1];
                    }
                    // DIV_1 places every pane at the origin at full size. Chg_DispPattern later
                    // makes just one of them visible.
                    if (ID == DIV.DIV_1)
                    {
                        p.X = 0;
                        p.Y = 0;
                    }
                    else
                    {
                        // For DIV_4, panes wrap by num % divNum, so each group of four shares the
                        // same 2x2 cells. For example, pane 6 gives 6 % 4 = 2, which is column 0,
                        // row 1. Chg_DispPattern then shows one group at a time.
                        p.X = w * ((num % divNum) % rootNum);
                        p.Y = h * ((num % divNum) / rootNum);
                    }
                    margin.Left = p.X;
                    margin.Top = p.Y;
                    this.UserViewCtrls[num].Margin = margin;
                    this.UserViewCtrls[num].Width = w;
                    this.UserViewCtrls[num].Height = h;
                }
            }
        }
        //2011/10/18 1CH分割-> 均等分割へ一時変更 手を加えた
        /// <summary>
        /// 均等分割の表示パターン変更時処理
        /// </summary>
        /// <param name="Param">パターン</param>
        private void Chg_DispPattern(string Param, bool blnStopDisp)
        {
            OutputLog.OutputLog("[CALL]Chg_DispPattern param[" + Param + "]", LogLevel.Trace);
            // Param must parse as a short; otherwise nothing changes, not even Now_Disp_Pattern.
            // The parsed value is a pane index for DIV_1 and a page index for DIV_2, DIV_3 and
            // DIV_4. Other splits only record it.
            if (short.TryParse(Param, out short lNumPrm))
            {
                this.Now_Disp_Pattern = lNumPrm;
                // blnStopDisp set to true skips every opeStopDispView call in this method, so only
                // visibility changes. False stops display on each pane before its visibility is
                // set.
                DIV now_Div_Id = this.Now_Div_Id;
                switch (now_Div_Id)
                {
                    case DIV.DIV_1:
                        {
                            //分割パターンに従って表示を変更する
                            if (!blnStopDisp)
                            {
                                if (this.Dispatcher.CheckAccess()) // UIKit か ?
                                {
                                    this.opeStopDispView(lNumPrm);
                                }
                                else
                                {
                                    // Dispatcher.Invoke blocks until the delegate has run. So a
                                    // lambda that captures lNumPrm or the loop counter i sees the
                                    // value of the current iteration.
                                    System.Action action = delegate () { this.opeStopDispView(lNumPrm); };
                                    this.Dispatcher.Invoke(action, new object[0]);
                                }
                            }
                            if (this.Dispatcher.CheckAccess()) // UIKit か ?
                            {
                                // In DIV_1 the pattern is the index of the single pane to show.
                                // For example, pattern 3 shows pane 3, and the loop below hides
                                // all the others.
                                this.UserViewCtrls[lNumPrm].Visibility = Visibility.Visible;
                            }
                            else
                            {
                                System.Action action = delegate () { this.UserViewCtrls[lNumPrm].Visibility = Visibility.Visible; };
                                this.Dispatcher.Invoke(action, new object[0]);
                            }


                            // Every other pane is stopped, unless blnStopDisp is set, and hidden,
                            // so exactly one pane is left visible.
                            for (short i = 0; i < this.UserViewCtrls.Count; i++)
                            {
                                if (i != lNumPrm)
                                {
                                    if (!blnStopDisp)
                                    {
                                        if (this.Dispatcher.CheckAccess()) // UIKit か ?
                                        {
                                            this.opeStopDispView(i);
                                        }
                                        else
                                        {
                                            System.Action action = delegate () { this.opeStopDispView(i); };
                                            this.Dispatcher.Invoke(action, new object[0]);
                                        }
                                    }
                                    #region 2011/07/20 ctrls[i].hidden存在にするとRemote側の不感気味なので、Visibilityで隠すようにすnる
                                    if (this.UserViewCtrls[i].Dispatcher.CheckAccess()) // UIKit か ?
                                    {
                                        this.UserViewCtrls[i].Visibility = Visibility.Hidden;
                                    }
                                    else
                                    {
                                        System.Action action = delegate () { this.UserViewCtrls[i].Visibility = Visibility.Hidden; };
                                        this.Dispatcher.Invoke(action, new object[0]);
                                    }
                                    #endregion
                                }
                            }
                            break;
                        }
                        //分割パターンに従って表示を変更する
                    case DIV.DIV_4:
                        {
                            // A page starts at pane 4 × pattern, wrapped at 16 so pages cycle over
                            // sixteen panes. For example, pattern 5 gives 20 % 16 = 4, so panes 4
                            // to 7 are shown; pattern 3 shows panes 12 to 15.
                            short startNum = (short)(4 * lNumPrm);
                            startNum = (short)(startNum % 16);
                            for (short sVisibleLoop = 0; sVisibleLoop < 4; sVisibleLoop++)
                            {
                                //2011/07/21132 4分割ループクローズ
                                if (!blnStopDisp)
                                {
                                    if (this.Dispatcher.CheckAccess()) // UIKit か ?
                                    {
                                        this.opeStopDispView(startNum + sVisibleLoop);
                                    }
                                    else
                                    {
                                        System.Action action = delegate () { this.opeStopDispView(startNum + sVisibleLoop); };
                                        this.Dispatcher.Invoke(action, new object[0]);
                                    }
                                }
                                #region 2011/07/20 ctrls[i].hidden存在にするとRemote側の不感気味なので、Visibilityで隠すようにすnる
                                if(this.UserViewCtrls[startNum + sVisibleLoop].Dispatcher.CheckAccess()) // UIKit か ?
                                {
                                    this.UserViewCtrls[startNum + sVisibleLoop].Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    System.Action action = delegate () { this.UserViewCtrls[startNum + sVisibleLoop].Visibility = Visibility.Visible; };
                                    this.Dispatcher.Invoke(action, new object[0]);
                                }
                                #endregion
                            }
                            // The second pass stops and hides every pane outside [startNum,
                            // startNum + 4), clearing panes from any earlier page.
                            for (short i = 0; i < this.UserViewCtrls.Count; i++)
                            {
                                if (i < startNum || i >= (startNum + 4))
                                {
                                    //2011/07/21 132 else->if
                                    if (!blnStopDisp)
                                    {
                                        if (this.Dispatcher.CheckAccess()) // UIKit か ?
                                        {
                                            this.opeStopDispView(i);
                                        }
                                        else
                                        {
                                            System.Action action = delegate () { this.opeStopDispView(i); };
                                            this.Dispatcher.Invoke(action, new object[0]);
                                        }
                                    }
                                    #region 2011/07/20 ctrls[i].hidden存在にするとRemote側の不感気味なので、Visibilityで隠すようにすnる
                                    if(this.Dispatcher.CheckAccess()) // UIKit か ?
                                    {
                                        this.UserViewCtrls[i].Visibility = Visibility.Hidden;
                                    }
                                    else
                                    {
                                        System.Action action = delegate () { this.UserViewCtrls[i].Visibility = Visibility.Hidden; };
                                        this.Dispatcher.Invoke(action, new object[0]); 
                                    }
                                    #endregion
                                }
                            }
                            break;
                        }
                    case DIV.DIV_2:
                        //分割パターンに従って表示を変更する
                        for (short i = 0; i < this.UserViewCtrls.Count; i++)
                        {
                            //2011/07/21132 2分割ループクローズ
                            if (!blnStopDisp)
                            {
                                if (this.Dispatcher.CheckAccess()) // UIKit か ?
                                {
                                    this.opeStopDispView(i);
                                }
                                else
                                {
                                    System.Action action = delegate () { this.opeStopDispView(i); };
                                    this.Dispatcher.Invoke(action, new object[0]);
                                }
                            }
                            #region 2011/07/20 ctrls[i].hidden存在にするとRemote側の不感気味なので、Visibilityで隠すようにすnる
                            if(this.Dispatcher.CheckAccess()) // UIKit か ?
                            {
                                // DIV_2 pages are pairs: pattern p shows panes 2p and 2p + 1, so p
                                // = 3 shows panes 6 and 7. No wrap is applied, so a page past the
                                // last pane leaves every pane hidden.
                                if (i >= 2 * lNumPrm && i < 2 * lNumPrm + 2)
                                {
                                    this.UserViewCtrls[i].Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.UserViewCtrls[i].Visibility = Visibility.Hidden;
                                }
                            }
                            else
                            {
                                System.Action action = delegate() {
                                if (i >= 2 * lNumPrm && i < 2 * lNumPrm + 2)
                                {
                                    this.UserViewCtrls[i].Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.UserViewCtrls[i].Visibility = Visibility.Hidden;
                                }
                                };
                                this.Dispatcher.Invoke(action, new object[0]); 
                            }
                            #endregion
                        }
                        break;
                    case DIV.DIV_3:
                        //分割パターンに従って表示を変更する
                        for (short i = 0; i < this.UserViewCtrls.Count; i++)
                        {
                            //2011/07/21132 3分割ループクローズ
                            if (!blnStopDisp)
                            {
                                if (this.Dispatcher.CheckAccess()) // UIKit か ?
                                {
                                    this.opeStopDispView(i);
                                }
                                else
                                {
                                    System.Action action = delegate () { this.opeStopDispView(i); };
                                    this.Dispatcher.Invoke(action, new object[0]);
                                }
                            }
                            #region 2011/07/20 ctrls[i].hidden存在にするとRemote側の不感気味なので、Visibilityで隠すようにすnる
                            if (this.Dispatcher.CheckAccess()) // UIKit か ?
                            {
                                // DIV_3 pages are triples: pattern p shows panes 3p to 3p + 2, so
                                // p = 2 shows panes 6, 7 and 8.
                                if (i >= 3 * lNumPrm && i < 3 * lNumPrm + 3)
                                {
                                    this.UserViewCtrls[i].Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.UserViewCtrls[i].Visibility = Visibility.Hidden;
                                }
                            }
                            else
                            { 
                                System.Action action = delegate() {
                                if (i >= 3 * lNumPrm && i < 3 * lNumPrm + 3)
                                {
                                    this.UserViewCtrls[i].Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.UserViewCtrls[i].Visibility = Visibility.Hidden;
                                }
                                };    
                                Dispatcher.Invoke(action, new object[0]); 
                            }
                            #endregion 
                        }
                        break;
                }

            }
        }
        //2011/10/18 1CH分割-> 均等分割へ一時変更 手を加えた
        /// <summary>
        /// ネイティブアルゴリズム対応 DIV_7以上対応版 Ver1.2.1追加
        /// </summary>
        /// <param name="id">分割方法</param>
        private void NEql_Div_Show(DIV id)
        {
            // Uses the same UI-thread marshalling as Eql_Div_Show before computing anything.
            if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
            {
                NEql_Div_Show_Delegate d = new NEql_Div_Show_Delegate(this.NEql_Div_Show);
                this.Dispatcher.Invoke(d, id);
                return;//他スレッドでのinvokeだったら呼び出しなおしして実際の処理は抜ける
            }

            // i is the number of large half-size panes in the chosen split: 3 for DIV_7, 2 for
            // DIV_10 and 1 for DIV_13. The switch sets it before the large-pane test reads it.
            int i = 0;
            int stNo = 0;
            Point P = new Point();
            OutputLog.OutputLog("[CALL]NEql_Div_Show", LogLevel.Trace);
            // The quarter and half sizes are recomputed from the current grid before any pane is
            // placed.
            opeMakeNEDivArray();

            for (stNo = 0; stNo < MAX_COUNT_VIEW; stNo++)
            {
                this.opeStopDispView(stNo);
                this.UserViewCtrls[stNo].Visibility = Visibility.Hidden;
                if (this.UserViewCtrls[stNo].getSyncMarkVisible == Visibility.Visible)
                {
                    this.UserViewCtrls[stNo].setSyncMarkVisible(Visibility.Hidden);
                    this.UserViewCtrls[stNo].HttpTimeout = 5;
                    this.UserViewCtrls[stNo].SkipRecordGap = 1;
                    this.UserViewCtrls[stNo].OnRecordStatusEnable = 0;
                    this.UserViewCtrls[stNo].setPlayIconState(0, 0);
                    this.CgiDecoeder.setPlayState(stNo, this.CgiDecoeder.CGIPLAYStatus[0]); //再生ステータスを「停止」にしておく
                    if (this.UserViewCtrls[stNo].BeforeConnectFlg)
                    {
                        this.UserViewCtrls[stNo].BeforeConnectFlg = false;
                    }
                }
                // Only panes below the pane count are placed and shown. The rest get quarter size
                // and OSD size 11, keep their previous margin, and stay hidden.
                if (stNo < (short)id)//1ch分割時かどうか
                {
                    //例外は16でつめる
                    Thickness margin = new Thickness();
                    switch (id)
                    {
                        case DIV.DIV_7:
                            i = 3;
                            if (stNo >= i)
                            {
                                UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[3];

                                // In DIV_7, panes 3 to 6 form a 2x2 block in the bottom-right
                                // quadrant. For example, an 800x600 grid gives quarter 200x150 and
                                // half 400x300; pane 6 has offset 3, so column 1, row 1, at (400 +
                                // 200, 300 + 150) = (600, 450).
                                P.X = NE_DIV_Width_Array[1] + NE_DIV_Width_Array[0] * ((stNo - i) % 2);
                                P.Y = NE_DIV_Height_Array[1] + NE_DIV_Height_Array[0] * ((stNo - i) / 2);
                                margin.Left = P.X;
                                margin.Top = P.Y;
                                this.UserViewCtrls[stNo].Margin = margin;

                                this.UserViewCtrls[stNo].Width = NE_DIV_Width_Array[0];
                                this.UserViewCtrls[stNo].Height = NE_DIV_Height_Array[0];
                            }
                            break;
                        case DIV.DIV_10:
                            i = 2;
                            if (stNo >= i)
                            {
                                UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[3];

                                // In DIV_10, panes 2 to 9 fill the bottom half as two rows of four
                                // quarter panes. For example, pane 7 has offset 5, so column 1,
                                // row 1, at (quarterW, halfH + quarterH).
                                P.X = NE_DIV_Width_Array[0] * ((stNo - i) % 4);
                                P.Y = NE_DIV_Height_Array[1]+NE_DIV_Height_Array[0] *((stNo- i) / 4);
                                margin.Left = P.X;
                                margin.Top = P.Y;
                                this.UserViewCtrls[stNo].Margin = margin;

                                this.UserViewCtrls[stNo].Width = NE_DIV_Width_Array[0];
                                this.UserViewCtrls[stNo].Height = NE_DIV_Height_Array[0];
                            }
                            break;

                        case DIV.DIV_13:
                            i = 1;
                            if (stNo >= i)
                            {
                                UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[3];

                                // In DIV_13, panes 1 to 4 form a 2x2 block in the top-right
                                // quadrant. For example, pane 4 has offset 3, so it sits at (halfW
                                // + quarterW, quarterH).
                                if (1 <= stNo && stNo < 5)
                                {
                                    P.X = NE_DIV_Width_Array[1] + NE_DIV_Width_Array[0] * ((stNo - i) % 2);
                                    P.Y = NE_DIV_Height_Array[0] * ((stNo - i) / 2);
                                }
                                else if ((5 <= stNo && stNo < 7) || (9 <= stNo && stNo < 11))
                                {
                                    // Panes 5, 6, 9 and 10 take the left half of the bottom area.
                                    // For example, pane 9 gets x = quarterW * (8 % 4) = 0 and y =
                                    // halfH + quarterH * (4 / 4) = halfH + quarterH.
                                    P.X = NE_DIV_Width_Array[0] * ((stNo - i) % 4);
                                    P.Y = NE_DIV_Height_Array[1]+NE_DIV_Height_Array[0] * ((stNo-5) / 4);
                                }
                                else
                                {
                                    // Panes 7, 8, 11 and 12 take the right half of the bottom
                                    // area. Pane 7 gets x = quarterW * (6 % 4) = halfW and y =
                                    // quarterH * (6 / 4 + 1) = halfH; pane 12 lands at (3 *
                                    // quarterW, 3 * quarterH).
                                    P.X = NE_DIV_Width_Array[0] * ((stNo-i) % 4);
                                    P.Y = NE_DIV_Height_Array[0] * ((stNo - i) / 4+1);
                                }
                                margin.Left = P.X;
                                margin.Top = P.Y;
                                this.UserViewCtrls[stNo].Margin = margin;

                                this.UserViewCtrls[stNo].Width = NE_DIV_Width_Array[0];
                                this.UserViewCtrls[stNo].Height = NE_DIV_Height_Array[0];
                            }
                            break;
                    }
                    // Panes below i are the large ones, placed in half-size quadrants by (stNo %
                    // 2, stNo / 2): pane 0 top-left, pane 1 top-right, pane 2 bottom-left. This
                    // leaves the bottom-right quadrant free for DIV_7's small block.
                    if (stNo < i)
                    {
                        UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[1];
                        
                        P.X = NE_DIV_Width_Array[1] * (stNo % 2);
                        P.Y = NE_DIV_Height_Array[1] * (stNo / 2);
                        margin.Left = P.X;
                        margin.Top = P.Y;
                        this.UserViewCtrls[stNo].Margin = margin;

                        this.UserViewCtrls[stNo].Width = NE_DIV_Width_Array[1];
                        this.UserViewCtrls[stNo].Height = NE_DIV_Height_Array[1];
                    }
                    this.UserViewCtrls[stNo].Visibility = Visibility.Visible;
                }
                else//16分割だった場合前回の1ch分割表示方法を引き継がないように戻しておく
                {
                    UserViewCtrls[stNo].osdFontSize = 11;

                    this.UserViewCtrls[stNo].Width = NE_DIV_Width_Array[0];
                    this.UserViewCtrls[stNo].Height = NE_DIV_Height_Array[0];
                }
            }
        }

        /// <summary>
        /// ネイティブアルゴリズム対応 DIV_2～DIV_6対応版 Ver1.2.1追加
        /// </summary>
        /// <param name="id">分割方法</param>
        private void NEql_Div_Show2(DIV id)
        {
            // Uses the same UI-thread marshalling as Eql_Div_Show.
            if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
            {
                NEql_Div_Show_Delegate d = new NEql_Div_Show_Delegate(this.NEql_Div_Show2);
                this.Dispatcher.Invoke(d, id);
                return;//他スレッドでのinvokeだったら呼び出しなおしして実際の処理は抜ける
            }

            int stNo = 0;
            Point p = new Point();
            OutputLog.OutputLog("[CALL]NEql_Div_Show2", LogLevel.Trace);
            // Every pane is stopped, hidden and cleared of sync state as in the other layouts.
            // Only DIV_5 and DIV_6 set visibility here; DIV_2 to DIV_4 leave it to LoadVisible and
            // Chg_DispPattern.
            for (stNo = 0; stNo < MAX_COUNT_VIEW; stNo++)
            {
                this.opeStopDispView(stNo);
                this.UserViewCtrls[stNo].Visibility = Visibility.Hidden;
                if (this.UserViewCtrls[stNo].getSyncMarkVisible == Visibility.Visible)
                {
                    this.UserViewCtrls[stNo].setSyncMarkVisible(Visibility.Hidden);
                    this.UserViewCtrls[stNo].HttpTimeout = 5;
                    this.UserViewCtrls[stNo].SkipRecordGap = 1;
                    this.UserViewCtrls[stNo].OnRecordStatusEnable = 0;
                    this.UserViewCtrls[stNo].setPlayIconState(0, 0);
                    this.CgiDecoeder.setPlayState(stNo, this.CgiDecoeder.CGIPLAYStatus[0]); //再生ステータスを「停止」にしておく
                    if (this.UserViewCtrls[stNo].BeforeConnectFlg)
                    {
                        this.UserViewCtrls[stNo].BeforeConnectFlg = false;
                    }
                }
                Thickness margin = new Thickness();
                int columnNum = 1;
                int rowNum = 1;
                switch (id)
                {
                    case DIV.DIV_2:
                        columnNum = 2; rowNum = 1;
                        // DIV_2 to DIV_4 place panes in one row of columnNum full-height columns,
                        // and panes beyond the count wrap onto the same columns. For example,
                        // DIV_3 on a 900-wide grid puts pane 4 at 4 % 3 = 1, so x = 300 with width
                        // 300.
                        p.X = this.MonitorGrid.ActualWidth * (stNo % columnNum) / columnNum;
                        p.Y = 0;
                        margin.Left = p.X;
                        margin.Top = p.Y;
                        this.UserViewCtrls[stNo].Margin = margin;
                        this.UserViewCtrls[stNo].Width = this.MonitorGrid.ActualWidth / columnNum;
                        this.UserViewCtrls[stNo].Height = this.MonitorGrid.ActualHeight/ rowNum;
                        UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[1];
                        break;
                    case DIV.DIV_3:
                        columnNum = 3; rowNum = 1;
                        p.X = this.MonitorGrid.ActualWidth * (stNo % columnNum) / columnNum;
                        p.Y = 0;
                        margin.Left = p.X;
                        margin.Top = p.Y;
                        this.UserViewCtrls[stNo].Margin = margin;
                        this.UserViewCtrls[stNo].Width = this.MonitorGrid.ActualWidth / columnNum;
                        this.UserViewCtrls[stNo].Height = this.MonitorGrid.ActualHeight  / rowNum;
                        UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[1];
                        break;
                    case DIV.DIV_4:
                        columnNum = 4; rowNum = 1;
                        p.X = this.MonitorGrid.ActualWidth * (stNo % columnNum) / columnNum;
                        p.Y = 0;
                        margin.Left = p.X;
                        margin.Top = p.Y;
                        this.UserViewCtrls[stNo].Margin = margin;
                        this.UserViewCtrls[stNo].Width = this.MonitorGrid.ActualWidth / columnNum;
                        this.UserViewCtrls[stNo].Height = this.MonitorGrid.ActualHeight / rowNum;
                        UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[1];
                        break;
                    case DIV.DIV_5:
                        // In DIV_5, positions 0 and 1 of each group of five are full-height
                        // columns across the left two thirds. The rest stack in three rows in the
                        // right third. For example, on a 900x600 grid pane 4 gets x = 600 and y =
                        // 600 * ((4 - 2) % 3) / 3 = 400, with size 300x200.
                        if(stNo % (short)id < 2)
                        {
                            columnNum = 3; rowNum = 1;
                            p.X = this.MonitorGrid.ActualWidth * (stNo % columnNum) / columnNum;
                            p.Y = 0;
                            margin.Left = p.X;
                            margin.Top = p.Y;
                            this.UserViewCtrls[stNo].Margin = margin;
                            this.UserViewCtrls[stNo].Width = this.MonitorGrid.ActualWidth / columnNum;
                            this.UserViewCtrls[stNo].Height = this.MonitorGrid.ActualHeight / rowNum;
                            UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[1];
                        }
                        else
                        {
                            columnNum = 3; rowNum = 3;
                            p.X = this.MonitorGrid.ActualWidth * 2 / columnNum;
                            p.Y = this.MonitorGrid.ActualHeight * ((stNo - 2) % rowNum) / rowNum;
                            margin.Left = p.X;
                            margin.Top = p.Y;
                            this.UserViewCtrls[stNo].Margin = margin;
                            this.UserViewCtrls[stNo].Width = this.MonitorGrid.ActualWidth / columnNum;
                            this.UserViewCtrls[stNo].Height = this.MonitorGrid.ActualHeight / rowNum;
                            UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[1];
                        }
                        // Only the first five panes are shown; higher panes still get a position
                        // but stay hidden.
                        if (stNo < (short)id)
                        {
                            this.UserViewCtrls[stNo].Visibility = Visibility.Visible;
                        }
                        break;
                    case DIV.DIV_6:
                        // In DIV_6, the first three of each group of six are full-height
                        // quarter-width columns. The others stack in three rows in the right
                        // quarter; for example, pane 5 gets x = 3W / 4 and y = H * 2 / 3.
                        if (stNo % (short)id < 3)
                        {
                            columnNum = 4; rowNum = 1;
                            p.X = this.MonitorGrid.ActualWidth * ((stNo) % columnNum) / columnNum;
                            p.Y = 0;
                            margin.Left = p.X;
                            margin.Top = p.Y;
                            this.UserViewCtrls[stNo].Margin = margin;
                            this.UserViewCtrls[stNo].Width = this.MonitorGrid.ActualWidth / columnNum;
                            this.UserViewCtrls[stNo].Height = this.MonitorGrid.ActualHeight / rowNum;
                            UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[1];
                        }
                        else
                        {
                            columnNum = 4; rowNum = 3;
                            p.X = this.MonitorGrid.ActualWidth * 3 / columnNum;
                            p.Y = this.MonitorGrid.ActualHeight * ((stNo-3) % rowNum) / rowNum;
                            margin.Left = p.X;
                            margin.Top = p.Y;
                            this.UserViewCtrls[stNo].Margin = margin;
                            this.UserViewCtrls[stNo].Width = this.MonitorGrid.ActualWidth / columnNum;
                            this.UserViewCtrls[stNo].Height = this.MonitorGrid.ActualHeight / rowNum;
                            UserViewCtrls[stNo].osdFontSize = _intOsdFontSize[1];
                        }
                        if (stNo < (short)id)
                        {
                            this.UserViewCtrls[stNo].Visibility = Visibility.Visible;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// ネイティブアルゴリズム対応 分割サイズ用配列変数に値を設定するメソッド
        /// </summary>
        private void opeMakeNEDivArray()
        {
            double dMonW, dMonH;
            // Index 0 holds a quarter and index 1 a half of the grid's width and height, which
            // NEql_Div_Show reads as the small and large pane sizes. Fresh arrays replace both
            // fields on every call, so the sizes match the grid as it was at call time.
            double[] dDivW = new double[2];
            double[] dDivH = new double[2];
            OutputLog.OutputLog("[CALL]opeMakeNEDivArray", LogLevel.Trace);
            dMonW = this.MonitorGrid.ActualWidth;       //幅取得
            dMonH = this.MonitorGrid.ActualHeight;      //高さ取得

            dDivW[0] = dMonW / 4.0d;                     //4分割4x1（横）
            dDivW[1] = dMonW / 2.0d;                     //4分割2x2（横）

            dDivH[0] = dMonH / 4.0d;                     //4分割4x1（縦）
            dDivH[1] = dMonH / 2.0d;                     //4分割2x2（縦）

            NE_DIV_Width_Array = dDivW;
            NE_DIV_Height_Array = dDivH;
        }

        /// <summary>
        /// レート設定
        /// </summary>
        ///<param name="i">ViewNum</param>
        private void setLiveRate(int i)
        {
            // The per-view rate is m_JpegRate times 10, divided by the pane count in integer
            // arithmetic. For example, m_JpegRate 30 with DIV_4 gives 300 / 4 = 75. chgRate then
            // maps that value against _cameraLiveRateArray, and the result is applied as
            // TransFrameRate.
            int _intRate = (m_JpegRate * 10) / (short)Now_Div_Id;
            int leaveNum = chgRate(_intRate, _cameraLiveRateArray);

            // A connected view is torn down first in the same order the stop-live handler uses for
            // a zero play icon state: stop audio, PlayControl(1, 1, 0), then DisConnectHDR.
            // BeforeConnectFlg keeps the connected state before ConnectFlg is cleared.
            if (this.UserViewCtrls[i].ConnectFlg)
            {
                this.UserViewCtrls[i].BeforeConnectFlg = this.UserViewCtrls[i].ConnectFlg;
                opeAudioStop(i);
                this.UserViewCtrls[i].PlayControl(1, 1, 0);
                OutputLog.OutputLog("setLiveRate:viewNum[" + i.ToString() + "] DisConnectHDR()", LogLevel.Trace);
                //LIVEストリーム再接続

                DisConnectHDR(i);
                this.UserViewCtrls[i].ConnectFlg = false;
            }
            // The new rate is stored on the view whether or not it was connected.
            this.UserViewCtrls[i].TransFrameRate = leaveNum;
            // m_JpegRateSetting records the JPEG rate these values were derived from.
            m_JpegRateSetting = m_JpegRate;
            OutputLog.OutputLog("[CALL]setLiveRate rate=" + leaveNum + ", split=" + Now_Div_Id, LogLevel.Trace);
        }
    }
}
