/*
 * Reacts to commands decoded by CgiDecoeder for this monitor window: on-screen titles and alarm
 * borders, screen division and display pattern, synchronized playback, AVMD detection marks,
 * monitor off, audio mute, tour status, selection colour and error forwarding. Handlers that touch
 * the views run their work through Dispatcher.Invoke, which is synchronous, unless they are
 * already on the window's thread. opeStopDispView saves each visible view's playback position in
 * SpecialPlayTime and sets BeforeConnectFlg. opeStartDispView then reconnects only those flagged
 * views, live or playback. In synchronized playback all views on one recorder IP share one opened
 * connection, counted in SyncPlayManageIPAddr, and share a channel mask held in MaskTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Interop;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.monitor.RemoteTransObject;

namespace CALRIVEX.monitor {
    /// <summary>
    /// FrmMonitor.xaml の相互作用ロジック
    /// </summary>
    public partial class FrmMonitor : Window{
        /// <summary>
        /// Syncplay接続state保持
        /// </summary>
        private enum SyncConnectState
        {
            /// <summary>
            /// No defined.
            /// </summary>
            NONE,
            /// <summary>
            /// ND recorders only
            /// </summary>
            NDR,
            /// <summary>
            /// Single:1
            /// </summary>
            One,
            /// <summary>
            /// 複数:2 over
            /// </summary>
            OverList,
            /// <summary>
            /// other recorders only
            /// </summary>
            HDR,
            /// <summary>
            /// ND and other recorders
            /// </summary>
            NDRHDR
        }

        /// <summary>
        /// CGIParam_ClassからMonitor情報のEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="MonDispList"></param>
        private void CgiDecoeder_MonInfoEvent(object sender, Dictionary<int, clsMonDisp> MonDispList) {
            // Copies the per-view OSD texts and alarm state into the matching UserViewCtrls entry,
            // using each dictionary key as the view index.
            OutputLog.OutputLog("[EVENT]CgiDecoeder_MonInfoEvent", LogLevel.Debug);
            // The whole loop runs inside this delegate so that every view control is touched only
            // on the window's dispatcher thread.
            System.Action doact = delegate() {
                foreach (int key in MonDispList.Keys) {
                    // The flag is re-read on each key. If it is false when the first key is
                    // reached, no view is updated at all.
                    if (!flgUseMonToCon) {
                        break;
                    }
                    // The try block wraps each key on its own, so a key with no matching view (an
                    // index error) or a failing view call only skips that key, and the rest are
                    // still processed.
                    try {
                        //タイトルStatus
                        if (!string.IsNullOrEmpty(MonDispList[key].TITLE)) {
                            // OSD slot 1 shows TITLE. Slots 2 and 3 below follow the same rule
                            // with ScreenID and CameraTitle.
                            UserViewCtrls[key].setOSDonView(1, MonDispList[key].TITLE);
                        } else {
                            //送信デバイスの入力Title
                            string deviceTitle = UserViewCtrls[key].GetTitle(1);
                            // With no incoming text, TitleOperation is called with an empty string
                            // only when the slot already holds a title. Views that show nothing in
                            // that slot get no call.
                            if (!string.IsNullOrEmpty(deviceTitle)) {
                                UserViewCtrls[key].TitleOperation(1,
                                                            0, "", 0, 0, 0, "Arial", UserViewCtrls[key].osdFontSize, 0x00, 0x00, 0);
                            }
                        }
                        //送信端末Status
                        if (!string.IsNullOrEmpty(MonDispList[key].ScreenID)) {
                            // Same handling as slot 1: a non-empty ScreenID is shown, otherwise an
                            // existing slot-2 title is overwritten with empty text.
                            UserViewCtrls[key].setOSDonView(2, MonDispList[key].ScreenID);
                        } else {
                            //送信端末Title
                            string deviceTitle = UserViewCtrls[key].GetTitle(2);
                            if (!string.IsNullOrEmpty(deviceTitle)) {
                                UserViewCtrls[key].TitleOperation(2,
                                                            0, "", 0, 0, 0, "Arial", UserViewCtrls[key].osdFontSize, 0x00, 0x00, 0);
                            }
                        }
                        //送信カメラStatus
                        if (!string.IsNullOrEmpty(MonDispList[key].CameraTitle)) {
                            UserViewCtrls[key].setOSDonView(3, MonDispList[key].CameraTitle);
                        } else {
                            //送信カメラTitle
                            string deviceTitle = UserViewCtrls[key].GetTitle(3);
                            if (!string.IsNullOrEmpty(deviceTitle)) {
                                UserViewCtrls[key].TitleOperation(3,
                                                            0, "", 0, 0, 0, "Arial", UserViewCtrls[key].osdFontSize, 0x00, 0x00, 0);
                            }
                        }
                        //警報State(情報表示colorRedBAR)
                        if (!string.IsNullOrEmpty(MonDispList[key].ALARM)) {
                            // Only a non-empty ALARM value reaches setAlarmBorder. An empty value
                            // leaves the current border as it is.
                            setAlarmBorder(key, MonDispList[key].ALARM);
                        }
                    } catch (Exception ex) {
                        // The exception is logged at Debug level only, and the loop carries on
                        // with the next key.
                        OutputLog.OutputLog("[Error]CgiDecoeder_MonInfoEvent occured Exception" + ex.Message, LogLevel.Debug);
                    }
                }
            };
            // Invoke blocks until the delegate has finished, so the event source waits for all
            // views to be updated.
            this.Dispatcher.Invoke(doact);
        }

        /// <summary>
        /// CGIParam_ClassからDIVIDEDinformationのEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="MonDivState"></param>
        private void CgiDecoeder_MonDivEvent(object sender, clsCGIParts MonDivState) {
            // Applies a new screen division and display pattern, stores both in
            // CgiDecoeder.MonDivInfo, and then reconnects the views that became visible.
            OutputLog.OutputLog("[EVENT]CgiDecoeder_MonDivEvent", LogLevel.Debug);
            int screenNum;
            DIV div;
            bool DivChanged = false;

            // Face frames on view 0 are cleared on every division event, before anything is
            // parsed.
            if (_isFace) {
                UserViewCtrls[0].ClearAllFaceFrame();
            }

            // A SCREEN value that is not an integer skips the division step entirely. The PATTERN
            // handling below still runs.
            if (int.TryParse(MonDivState.SCREEN, out screenNum)) {
                //分割数Change
                div = chgDIVID(screenNum);
                short pattern = 0;
                // An unparsable PATTERN is treated as 0 for the comparison below, and TryParse
                // also leaves 0 on failure.
                if (!short.TryParse(MonDivState.PATTERN, out pattern)) {
                    pattern = 0;
                }

                // The layout is rebuilt when the division changes. It is also rebuilt under DIV_4
                // when the pattern moves to another group of four. With integer division, patterns
                // 4 to 7 all give 1 and pattern 3 gives 0, so going from 5 to 6 redraws nothing,
                // but going from 3 to 4 does. SCREEN is stored only when the layout was rebuilt.
                if ((Now_Div_Id != div) || ((div == DIV.DIV_4) && (pattern / 4 != Now_Disp_Pattern / 4))) {
                    //分割changeが発生した場合のみ未接続部のみ接続State
                    DivChanged = true;
                    //画面分割show
                    Div_Show(div, pattern);
                    //引数のSavepreservation
                    CgiDecoeder.MonDivInfo.SCREEN = MonDivState.SCREEN;
                }
            }

            //plex画focusPanel
            if (!string.IsNullOrEmpty(MonDivState.PATTERN)) {
                // DivChanged tells Chg_DispPattern whether the layout was just rebuilt. PATTERN is
                // stored afterwards even when it is empty.
                Chg_DispPattern(MonDivState.PATTERN, DivChanged);
            }
            //引数のSavepreservation
            CgiDecoeder.MonDivInfo.PATTERN = MonDivState.PATTERN;

            // The layout is updated before the views are reconnected, so the visibility produced
            // by the new division is in place when opeStartDispView tests IsVisible.
            CallUpdateLayout();

            //DIV対象Fisheye飛ばし
            DivChangeFisheye();

            // After the fisheye step and this setup, opeStartDispView reconnects only the views
            // whose BeforeConnectFlg is set.
            DivChangedSetup();

            // This handler may be raised off the window's thread. The reconnect is run on the
            // dispatcher either way, directly when access is already held.
            if (this.Dispatcher.CheckAccess()) {
                opeStartDispView();
            } else {
                System.Action doact = delegate() {
                    opeStartDispView();
                };
                this.Dispatcher.Invoke(doact);
            }
        }

        /// <summary>
        /// Runs UpdateLayout on the window's thread, calling it directly when already there and
        /// otherwise through a blocking Dispatcher.Invoke.
        /// </summary>
        private void CallUpdateLayout() {
            if (this.Dispatcher.CheckAccess()) {
                this.UpdateLayout();
            } else {
                System.Action doact = delegate() {
                    this.UpdateLayout();
                };
                this.Dispatcher.Invoke(doact);
            }
        }

        /// <summary>
        /// Disconnects one view and marks it for opeStartDispView to reconnect later. Views that
        /// are not visible are left untouched.
        /// </summary>
        private void opeStopDispView(int viewNum) {
            OutputLog.OutputLog("[Call]opeStopDispView", LogLevel.Debug);
            UserView userview = UserViewCtrls[viewNum];
            if (userview.IsVisible) {
                int nowPlayIconState = userview.getPlayIconState;
                // Icon state 0 is the live path. Any other value is treated as a playback mode.
                if (nowPlayIconState == 0) {
                    //肉眼再生
                    if (userview.ConnectFlg) {
                        //VM停止(WTSServe用)
                        opeAudioStop(userview.viewNum);
                        //VM配信
                        userview.PlayControl(1, 1, 0);
                        // Audio is stopped and PlayControl is sent before DisConnectHDR; only
                        // after that are the image and connection flag cleared.
                        OutputLog.OutputLog("opeStopDispView:viewNum[" + viewNum.ToString() + "] DisConnectHDR()", LogLevel.Debug);
                        DisConnectHDR(viewNum);
                        userview.ClearImage();
                        userview.ConnectFlg = false;
                        // BeforeConnectFlg is the marker opeStartDispView looks for. Without it
                        // this view would not be reconnected.
                        userview.BeforeConnectFlg = true;
                    }
                } else {
                    if (userview.ConnectFlg) {
                        userview.playTimerEnabled(false);
                        // When flgUseMonToCon is false, SpecialPlayTime is not touched and keeps
                        // whatever value it already had.
                        if (flgUseMonToCon) {
                            string DispTime = userview.GetFrameTime;
                            // The current frame time is cut to the length of TIME_FORMAT_TEXT.
                            // opeStartDispView later passes it to Play to resume at that position.
                            // A shorter string gives null, which sends the view down the
                            // live-settings path on restart.
                            if (DispTime.Length >= TIME_FORMAT_TEXT.Length) {
                                userview.SpecialPlayTime = DispTime.Substring(0, TIME_FORMAT_TEXT.Length);
                                if (userview.DeviceType == DeviceType_ASR500) {
                                    // For these two device types every space in the saved time is
                                    // replaced by 'U' before it is stored.
                                    userview.SpecialPlayTime = userview.SpecialPlayTime.Replace(' ', 'U');
                                    OutputLog.OutputLog("### ASR500: SpecialPlayTime" + userview.SpecialPlayTime, LogLevel.Debug);
                                } else if (userview.DeviceType == DeviceType_VISVR) {
                                    userview.SpecialPlayTime = userview.SpecialPlayTime.Replace(' ', 'U');
                                    OutputLog.OutputLog("### VISVR: SpecialPlayTime" + userview.SpecialPlayTime, LogLevel.Debug);
                                }
                            } else {
                                userview.SpecialPlayTime = null;
                            }
                        }

                        // A view in synchronized playback shares its recorder connection with
                        // other views on the same IP, so the session is only closed by the last
                        // view that stops.
                        if (userview.getSyncMarkVisible == Visibility.Visible) {
                            //視覚装置stop
                            userview.PlayControl(0, 1, 0);
                            userview.ClearImage();
                            //IP schedule分PHASEschedule分decrement
                            string IPAddr = userview.IPAddr;
                            // The counter holds how many extra views were attached to the opened
                            // session. For example, with three views on one IP the count is 2: the
                            // first two stops call DisConnect and count down 2 to 1 to 0, and the
                            // third stop calls Close and removes the IP.
                            if (SyncPlayManageIPAddr.ContainsKey(IPAddr)) {
                                if (SyncPlayManageIPAddr[IPAddr] > 0) {
                                    //PHASEschedule分decrement
                                    userview.DisConnect();
                                    SyncPlayManageIPAddr[IPAddr]--;
                                } else {
                                    //全PHASE終了したのでIP再生schedulefrom削除
                                    userview.Close();
                                    SyncPlayManageIPAddr.Remove(IPAddr);
                                }
                            } else {
                                // An IP with no counter entry is closed directly.
                                userview.Close();
                            }
                        } else {
                            // Outside synchronized playback, each view owns its own connection and
                            // closes it.
                            userview.PlayControl(0, 1, 0);
                            userview.ClearImage();
                            userview.Close();
                        }
                        // Both flags are set for playback views too, so the restart pass picks
                        // them up again.
                        userview.BeforeConnectFlg = true;
                        userview.ConnectFlg = false;
                    }
                }
            }
        }

        /// <summary>
        /// 再生State毎apprenticeperson設定
        /// </summary>
        private void opeStartDispView() {
            // Reconnects every visible view flagged by BeforeConnectFlg. It runs in two passes:
            // the first opens connections and starts non-synchronized views, and the second starts
            // all synchronized views together and applies one base view's play state to them.
            int true_viewNum = -1;
            bool blnSyncPlay = false;

            OutputLog.OutputLog("[Call]opeStartDispView", LogLevel.Debug);

            // ConnList maps each recorder IP to the view number that Open returned for it in this
            // pass, including -1 when Open failed.
            Dictionary<string, int> ConnList = new Dictionary<string, int>();

            foreach (UserView userview in UserViewCtrls) {
                //画面分割Change等でCollapsedtoなったController連続State信号を止めるためupdateinterface呼び出し
                userview.UpdateLayout();

                //UserViewCtrl isvisible時のみ実行
                if (userview.IsVisible && userview.BeforeConnectFlg) {
                    // The flag is cleared before reconnecting, so a view is handled only once per
                    // flagging even if the connect fails.
                    userview.BeforeConnectFlg = false;
                    int nowPlayIconState = userview.getPlayIconState;
                    // For live views, resolution, rate, port, multicast and privacy mask are set
                    // before opeLiveLocal starts the stream.
                    if (nowPlayIconState == 0) {
                        //肉眼
                        setResolutionALL(userview.viewNum);
                        setLiveRate(userview.viewNum);
                        setMpeg4H264Port(userview.viewNum);
                        userview.setMulticastAutoStartAndInetMode();
                        usrViewWrap_opeSetPrivacyMask(userview, userview.IPAddr, userview.DispCH);
                        opeLiveLocal(userview.viewNum, false);
                    } else {
                        //再生
                        if (!string.IsNullOrEmpty(userview.SpecialPlayTime)) {
                            // A view without the sync mark opens its own connection.
                            if (userview.getSyncMarkVisible != Visibility.Visible) {
                                
                                // The privacy mask for playback is applied before Open only when
                                // blnPrivacyMaskOnPlay is set.
                                if (blnPrivacyMaskOnPlay) {
                                    userview.opeSetPrivacyMaskOnPlay();
                                }

                                opeSetSmoothFastPlay(userview.viewNum);
                                true_viewNum = userview.Open();
                            } else {
                                // blnSyncPlay turns on the second pass once any synchronized view
                                // is met.
                                blnSyncPlay = true;
                                // Only the first synchronized view per IP calls Open. Later views
                                // on the same IP call Connect with the view number recorded here.
                                if (!ConnList.ContainsKey(userview.IPAddr)) {
                                    opeSetSmoothFastPlay(userview.viewNum);
                                    true_viewNum = userview.Open();
                                    ConnList[userview.IPAddr] = true_viewNum;
                                    if (true_viewNum > -1) {
                                        //IPAddr単位でphasecheck
                                        SyncPlayManageIPAddr[userview.IPAddr] = 0;
                                        userview.ConnectFlg = true;

                                        // Each IP gets its own copy of STR_SYNC_PLAYMASK. Every
                                        // view connecting to that IP sets the character at its
                                        // 1-based DispCH position, so channels 1 and 3 set indexes
                                        // 0 and 2.
                                        string mask = STR_SYNC_PLAYMASK;
                                        byte[] maskch = System.Text.Encoding.ASCII.GetBytes(mask);
                                        // A DispCH past the end of the mask leaves the mask
                                        // unchanged, while the view still counts as connected.
                                        if (userview.DispCH - 1 < maskch.Length) {
                                            // 0x31 is the ASCII character '1'.
                                            maskch[userview.DispCH - 1] = 0x31;
                                        }
                                        mask = System.Text.Encoding.ASCII.GetString(maskch);
                                        MaskTable[userview.IPAddr] = mask;
                                    }
                                } else {
                                    // If Open failed for this IP, the stored -1 stops every later
                                    // view on that IP from trying to connect.
                                    int conned_viewNum = ConnList[userview.IPAddr];
                                    if (conned_viewNum > -1) {
                                        opeSetSmoothFastPlay(userview.viewNum);
                                        true_viewNum = userview.Connect(conned_viewNum); // Connect to a State that has already been established
                                        if (true_viewNum > -1) {
                                            // This increment relies on the entry created when Open
                                            // succeeded, which the check above guarantees.
                                            SyncPlayManageIPAddr[userview.IPAddr]++;
                                            userview.ConnectFlg = true;

                                            string mask = MaskTable[userview.IPAddr];
                                            byte[] maskch = System.Text.Encoding.ASCII.GetBytes(mask);
                                            if (userview.DispCH - 1 < maskch.Length) {
                                                maskch[userview.DispCH - 1] = 0x31;
                                            }
                                            mask = System.Text.Encoding.ASCII.GetString(maskch);
                                            MaskTable[userview.IPAddr] = mask;
                                        }
                                    }
                                }
                            }
                            // The result of Open or Connect decides between starting playback and
                            // falling back to the live settings in the else branch.
                            if (true_viewNum > -1) {
                                setResolutionALL(userview.viewNum);
                                setPlayRate(userview.viewNum);
                                setMpeg4H264Port(userview.viewNum);
                                // Synchronized views are not started here. They are started
                                // together in the second pass so that they begin at the same time.
                                if (!blnSyncPlay) {
                                    VEStart(userview.viewNum, false);
                                    if (userview.DeviceType == DeviceType_VISVR) {
                                        // For this device type a camera ID is looked up from the
                                        // recorder for the current UTC time before Play.
                                        userview.curVISVRCamID = RecRdd_GetVISVRCamID(userview.IPAddr, userview.HttpPort, userview.DispCH, DateTime.UtcNow);
                                    }
                                    userview.Play(userview.DispCH, userview.SpecialPlayTime, 0);
                                    // DeviceType 0 always resumes in plain play state 1. Other
                                    // types restore the icon state the view had before the
                                    // restart.
                                    if (userview.DeviceType == 0) {
                                        UserViewCtrls[userview.viewNum].setPlayIconState(1, 0);
                                        CgiDecoeder.setPlayState(userview.viewNum, CgiDecoeder.CGIPLAYStatus[1]);
                                    } else {
                                        // VM停止
                                        switch (nowPlayIconState) {
                                            // The VE step is chosen by the restored state: states
                                            // 2, 4 and 5 stop it, and state 3 starts it. The
                                            // PlayControl call that follows then re-sends the
                                            // mode.
                                            case 2:
                                            case 4:
                                            case 5:
                                                VEStop(userview.viewNum);
                                                break;
                                            case 3:
                                                VEStart(userview.viewNum, true);
                                                break;
                                        }
                                        switch (nowPlayIconState) {
                                            case 2:
                                                userview.PlayControl(5, 1, 0); //順reverseslow
                                                break;
                                            case 3:
                                                userview.PlayControl(3, 1, 0); //pause
                                                break;
                                            case 4:
                                                userview.PlayControl(4, userview.getPlayStep, 0); //coma送り
                                                break;
                                            case 5:
                                                userview.PlayControl(5, userview.getPlayStep, 0); //slow再生
                                                break;
                                        }
                                    }
                                    //operationnotification更新コントロール
                                    userview.SpecialPlayTime = null;
                                    userview.playTimerEnabled(true);
                                    userview.ConnectFlg = true;
                                }
                            } else {
                                // If no IP in ConnList opened, the synchronized pass is cancelled
                                // so that the second loop and its base-state handling do not run.
                                if (blnSyncPlay && !ConnList.Values.Any(v => v > -1)) {
                                    blnSyncPlay = false;
                                }
                                // After a failed playback connect, the view falls back to a live
                                // stream, but only when ViewPSAPISet holds an address.
                                if (!string.IsNullOrEmpty(userview.ViewPSAPISet.IPAddress)) {
                                    setStreamNum(Now_Div_Id, userview.viewNum, userview.ViewPSAPISet.StreamFormat, userview.ViewPSAPISet.IPAddress, userview.ViewPSAPISet.CHNo);
                                    setQuickSyncVideo(userview.viewNum);
                                    setDispMode(userview.viewNum);
                                    setH264ColorRangeMode(userview.viewNum);
                                    userview.setPSAPI(userview.ViewPSAPISet);
                                    setDecResolutionMode(userview.viewNum);
                                    //StreamNumber実行
                                    opeLiveLocal(userview.viewNum);
                                }
                            }
                        }
                    }
                }
            }
            // Second pass: every connected view still holding a SpecialPlayTime is a synchronized
            // view opened or attached above.
            if (blnSyncPlay) {
                foreach (UserView userview in UserViewCtrls) {
                    if (userview.ConnectFlg && !string.IsNullOrEmpty(userview.SpecialPlayTime)) {
                        //mask情報Copy
                        if (MaskTable.ContainsKey(userview.IPAddr)) {
                            string mask = MaskTable[userview.IPAddr];
                            userview.MultiScreenChannel = mask;
                            //mask情報StatusDelete
                            MaskTable.Remove(userview.IPAddr);
                        }
                        VEStart(userview.viewNum, false);
                        if (userview.DeviceType == DeviceType_VISVR) {
                            userview.curVISVRCamID = RecRdd_GetVISVRCamID(userview.IPAddr, userview.HttpPort, userview.DispCH, DateTime.UtcNow);
                        }
                        userview.Play(userview.DispCH, userview.SpecialPlayTime, 0);
                        userview.playTimerEnabled(true);
                    }
                }

                // The base view is the first entry of OnSyncPlayViewList, or else of
                // SyncPlayReadyViewList. Its icon state is copied to all synchronized views.
                int basic_viewNum = -1;
                if (OnSyncPlayViewList.Count > 0) {
                    basic_viewNum = OnSyncPlayViewList[0];
                } else if (SyncPlayReadyViewList.Count > 0) {
                    basic_viewNum = SyncPlayReadyViewList[0];
                } else {
                    OutputLog.OutputLog("[Error]opeSyncSpecilicePlayinSyncPlay Not SyncPlay", LogLevel.Debug);
                    // With neither list filled, the method returns after Play has already been
                    // issued, so no base state is applied.
                    return;
                }

                int baseState = UserViewCtrls[basic_viewNum].getPlayIconState;
                int baseSendRestart = 0;
                // baseSendRestart is 1 only for base states 2 and 5. Both values go to
                // opeGetRestrtTime before the per-view commands are sent.
                if (baseState == 2 || baseState == 5) {
                    baseSendRestart = 1;
                }
                opeGetRestrtTime(baseState, baseSendRestart);
                // Only views in OnSyncPlayViewList get the base state. Views that appear only in
                // SyncPlayReadyViewList keep plain Play.
                foreach (int viewNum in OnSyncPlayViewList) {//接続Channelrepeat
                    // VM停止
                    switch (baseState) {
                        case 2:
                        case 4:
                        case 5:
                            VEStop(viewNum);
                            break;
                        case 3:
                            VEStart(viewNum, true);
                            break;
                    }
                    switch (baseState) {
                        case 1: //単コマ逆再生（reverseコマ戻し)
                            UserViewCtrls[viewNum].PlayControl(4, 1, 0);
                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[1]);
                            break;
                        case 2: //順reverse速
                            UserViewCtrls[viewNum].PlayControl(5, 1, 0);
                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[2]);
                            break;
                        case 3: //pause
                            UserViewCtrls[viewNum].PlayControl(3, 1, 0);
                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[3]);
                            break;
                        case 4: //単コマ再生
                            UserViewCtrls[viewNum].PlayControl(4, UserViewCtrls[viewNum].getPlayStep, 0);
                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[4]);
                            break;
                        case 5: //slow再生
                            UserViewCtrls[viewNum].PlayControl(5, UserViewCtrls[viewNum].getPlayStep, 0);
                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[5]);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// CGIParam_ClassからSyncplayinformationのEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="SyncPlayInfo"></param>
        private void CgiDecoeder_SyncPlayInfoEvent(object sender, clsSyncPlayInfo SyncPlayInfo) {
            // Handles a sync-play start or stop command, optionally limited to the monitors marked
            // in targetMon, by stopping locally or sending a message through mc.
            OutputLog.OutputLog("[EVENT]CgiDecoeder_SyncPlayInfoEvent", LogLevel.Debug);
            // This object is created on every path but sent only on the start paths. The stop
            // paths leave it unused.
            EventObj sendMes = new EventObj();

            //chengevalue
            if (string.IsNullOrEmpty(SyncPlayInfo.targetMon)) {
                //targetMon none
                //stop
                if (SyncPlayInfo.SYNCPLAY.Equals(STR_SYNC_STOP)) {
                    //stophandling
                    opeSyncPlayStop();
                } else if (SyncPlayInfo.SYNCPLAY.Equals(STR_SYNC_START)) {    
                    //start
                    //待受state変更
                    sendMes.FunctionNo = 18;
                    // With no target list, a start command sends FunctionNo 18 with OnOff false
                    // rather than FunctionNo 14.
                    sendMes.OnOff = false;
                    //視覚装置作成seal情報configuration
                    sendMes.MonitorWindowNumber = MonitorWindowNumber;
                    //eventnotification
                    mc.sendmessage(sendMes);
                    sendMes = null;
                } else {
                    //invalid
                    OutputLog.OutputLog("[Error]SyncPlay:Invalid Param", LogLevel.Error);
                }
            } else {
                //targetMon assignment
                //対象Channelname Save
                sendMes.SyncTargetMonList = new List<int>();
                //packet振分け
                if (SyncPlayInfo.SYNCPLAY.Equals(STR_SYNC_STOP)) { //stopcommand受信
                    // A stop command calls opeSyncPlayStop whether or not targets are given, so
                    // the target string is ignored here.
                    opeSyncPlayStop();
                } else if (SyncPlayInfo.SYNCPLAY.Equals(STR_SYNC_START)) { //startcommand受信

                    // targetMon is read one character per monitor index, and only '1' selects a
                    // monitor. For example, "0110" gives the list [1, 2].
                    for(int i = 0; i < SyncPlayInfo.targetMon.Length ; i++){
                        //対象ChannelSave
                        if(SyncPlayInfo.targetMon[i].Equals('1')){
                            sendMes.SyncTargetMonList.Add(i);
                        }
                    }  
                    if (sendMes.SyncTargetMonList.Count > 0) { //対象Channelyesthenstart
                        //syncplaystartrequest
                        sendMes.FunctionNo = 14;
                        // FunctionNo 14 with a non-empty SyncTargetMonList is sent only when at
                        // least one monitor was selected.
                        sendMes.MonitorWindowNumber = MonitorWindowNumber;
                        mc.sendmessage(sendMes);
                        sendMes = null;
                    } else { //対象ChannelnoといったらstopDEVICEServeby無効both操作
                        //待受state変更
                        sendMes.FunctionNo = 18;
                        // A start command whose targetMon selects nothing sends the same
                        // FunctionNo 18 message as a start with no targets.
                        sendMes.OnOff = false;
                        sendMes.MonitorWindowNumber = MonitorWindowNumber;
                        mc.sendmessage(sendMes);
                        sendMes = null;
                    }
                } else {
                    //invalid
                    OutputLog.OutputLog("[Error]SyncPlay:Invalid Param", LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// Resets the sync-play bookkeeping only: it clears the record-status flag on every listed
        /// view, empties nextDateDic and both view lists, and sets the state to NONE. Connections
        /// and playback are left running.
        /// </summary>
        private void opeSyncPlayStop() {
            OutputLog.OutputLog("[CALL]opeSyncPlayStop", LogLevel.Debug);

            int viewNum;
            // The flags are reset before the lists are cleared, because the lists are the only
            // record here of which views to reset.
            for (int i = 0; i < OnSyncPlayViewList.Count; i++) {
                viewNum = OnSyncPlayViewList[i];
                UserViewCtrls[viewNum].OnRecordStatusEnable = 0;
            }
            for (int i = 0; i < SyncPlayReadyViewList.Count; i++) {
                viewNum = SyncPlayReadyViewList[i];
                UserViewCtrls[viewNum].OnRecordStatusEnable = 0;
            }

            //いoffstatecheckStatus初期化
            nextDateDic.Clear();

            // Once both lists are empty, opeStartDispView can no longer find a base view for
            // synchronized playback.
            OnSyncPlayViewList.Clear();
            SyncPlayReadyViewList.Clear();

            //statewith無effectone
            nSyncConnectState = SyncConnectState.NONE;
        }

        /// <summary>
        /// CGIParam_ClassからAVMDinformationのEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="AVMDInfo"></param>
        private void CgiDecoeder_AVMDInfoEvent(object sender, clsAVMDInfo AVMDInfo) {
            // Sets the intelligent-detection marks on view 0 from the det array. Events for any
            // other channel are ignored.
            OutputLog.OutputLog("[EVENT]CgiDecoeder_AVMDInfoEvent", LogLevel.Debug);
            if (AVMDInfo.chnl == 0) {
                //Channel1only
                for (int i = 0; i < AVMDInfo.det.Length; i++) {
                    int iDetFlg = 0;
                    // Only the exact, case-sensitive string "TRUE" sets the flag. Any other entry,
                    // including "true", clears it.
                    if (AVMDInfo.det[i].Equals("TRUE")) {
                        iDetFlg = 1;
                    }
                    // Invoke is synchronous, so the delegate reads the loop's current i and
                    // iDetFlg before the loop moves on. The mark index is 1-based (i + 1).
                    if (!UserViewCtrls[AVMDInfo.chnl].Dispatcher.CheckAccess()) {
                        System.Action doact = delegate() {
                            UserViewCtrls[AVMDInfo.chnl].SetIntelligentView(i + 1, iDetFlg);
                        };
                        UserViewCtrls[AVMDInfo.chnl].Dispatcher.Invoke(doact);
                    } else {
                        UserViewCtrls[AVMDInfo.chnl].SetIntelligentView(i + 1, iDetFlg);
                    }
                }
            }
        }

        /// <summary>
        /// CGIParam_ClassからMonitorOffinformationのEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="OffMonList"></param>
        private void CgiDecoeder_MonitorOffEvent(object sender, List<int> OffMonList) {
            // Runs MonitorOff on the window's thread, directly when access is held and otherwise
            // through a blocking Invoke.
            OutputLog.OutputLog("[EVENT]CgiDecoeder_MonitorOffEvent", LogLevel.Debug);
            if (this.Dispatcher.CheckAccess()) {
                MonitorOff(OffMonList);
            } else {
                System.Action doact = delegate() {
                    MonitorOff(OffMonList);                    
                };
                this.Dispatcher.Invoke(doact);
            }
        }

        /// <summary>
        /// For each listed view index, stops a live or playback connection if one is open, and in
        /// all cases clears the image and sets blackPicture.
        /// </summary>
        private void MonitorOff(List<int> OffMonList) {
            OutputLog.OutputLog("[Call]MonitorOff", LogLevel.Debug);
            int ret = 0;
            foreach (int chn in OffMonList) {
                if (UserViewCtrls[chn].ConnectFlg) {
                    // Icon state 0 is the live path: audio is stopped first, and DisConnectHDR
                    // runs only if PlayControl returns 0.
                    if (UserViewCtrls[chn].getPlayIconState == 0) {//肉眼再生
                        //VM停止(WTSServe用)
                        opeAudioStop(chn);
                        ret = UserViewCtrls[chn].PlayControl(1, 1, 0);
                        if (ret == 0) {
                            OutputLog.OutputLog("MonitorOff:viewNum[" + chn.ToString() + "] DisConnectHDR()", LogLevel.Debug);
                            DisConnectHDR(chn);
                            UserViewCtrls[chn].ConnectFlg = false;
                        } else {
                            // The error code is rebuilt from the leading digit and the last three
                            // digits of ret. For example, ret = -10001003 gives -1 * 1000 + -3 =
                            // -1003, because C# integer division and remainder both keep the sign
                            // of the dividend.
                            long err = (ret / 10000000 * 1000) + (ret % 1000);
                            OutputLog.OutputLog("MonitorOff:viewNum[" + chn.ToString() + "] PlayControl Error err=" + err.ToString(), LogLevel.Debug);
                            // On -1003 the live address is cleared and the background worker is
                            // started if it is idle, so the view is forced to black. ConnectFlg
                            // stays true on this path.
                            if (err == -1003) {     // Connection Refused
                                UserViewCtrls[chn].ViewPSAPISet.IPAddress = null;
                                if (!UserViewCtrls[chn].bgwIsBusy) {
                                    UserViewCtrls[chn].bgw_start();
                                }
                                UserViewCtrls[chn].NowSetting = false;
                                OutputLog.OutputLog("MonitorOff:viewNum[" + chn.ToString() + "] ForceBlack Video. bgw_start()", LogLevel.Debug);
                            }
                        }
                    } else {//肉眼再生以outside
                        //視覚装置stop
                        ret = UserViewCtrls[chn].PlayControl(0, 1, 0);
                        //Controller情報Status
                        UserViewCtrls[chn].setPlayIconState(0, 0);
                        // The icon state has already been reset to 0 above, even when PlayControl
                        // failed. On failure ConnectFlg stays true and nothing is closed.
                        if (ret == 0) {
                            UserViewCtrls[chn].ConnectFlg = false;
                            UserViewCtrls[chn].playTimerEnabled(false);
                            // The same per-IP counter rule as opeStopDispView applies: DisConnect
                            // while the count is above 0, and Close plus removal when it reaches
                            // 0.
                            if (UserViewCtrls[chn].getSyncMarkVisible == Visibility.Visible) {
                                //syncplayマークHidden
                                UserViewCtrls[chn].setSyncMarkVisible(Visibility.Hidden);
                                //IP schedule分PHASEschedule分decrement
                                string IPAddr = UserViewCtrls[chn].IPAddr;
                                if (SyncPlayManageIPAddr.ContainsKey(IPAddr)) {
                                    if (SyncPlayManageIPAddr[IPAddr] > 0) {
                                        //PHASEschedule分decrement
                                        UserViewCtrls[chn].DisConnect();
                                        SyncPlayManageIPAddr[IPAddr]--;
                                    } else {
                                        //全PHASE終了したのでIP再生schedulefrom削除
                                        UserViewCtrls[chn].Close();
                                        SyncPlayManageIPAddr.Remove(IPAddr);
                                    }
                                } else {
                                    UserViewCtrls[chn].Close();
                                }
                                // These three settings are reset only on the synchronized path.
                                UserViewCtrls[chn].HttpTimeout = 5; //httptimeout init.
                                UserViewCtrls[chn].SkipRecordGap = 1; //コマreserveTimekind init.
                                UserViewCtrls[chn].OnRecordStatusEnable = 0; // available flagrelease
                            } else {
                                // A playback view without the sync mark closes its own connection.
                                UserViewCtrls[chn].Close();
                            }
                        }
                    }
                }
                // These two lines also run for views that were not connected, so every listed view
                // is blanked.
                UserViewCtrls[chn].ClearImage();
                UserViewCtrls[chn].blackPicture = true;  // 別threadfrom Video停止
                
            }
        }

        /// <summary>
        /// CGIParam_ClassからAudioinformationのEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="AudioInfo"></param>
        private void CgiDecoeder_AudioEvent(object sender, clsAudio AudioInfo) {
            // Runs opeAudio on the window's thread, directly or through a blocking Invoke.
            OutputLog.OutputLog("[EVENT]CgiDecoeder_AudioEvent", LogLevel.Debug);
            if (this.Dispatcher.CheckAccess()) {
                opeAudio(AudioInfo);
            }else{
                System.Action doact = delegate() {
                    opeAudio(AudioInfo);
                };
                this.Dispatcher.Invoke(doact);
            }
        }

        /// <summary>
        /// Switches the receive-audio mute and marks for view 0 on "start" or "stop". Other
        /// channels and other commands are only logged.
        /// </summary>
        private void opeAudio(clsAudio AudioInfo) {
            OutputLog.OutputLog("[Call]opeAudio", LogLevel.Debug);
            if (AudioInfo.chnl == 0) {
                if (AudioInfo.AudioOnOff.Equals("start")) {
                    // "start" acts only while view 0 is visible. It always hides the error mark,
                    // and unmutes only when Btn_AudioRcvMarkVisible is visible.
                    if (UserViewCtrls[AudioInfo.chnl].IsVisible) {
                        //Audioエラーマークhidden
                        if (UserViewCtrls[AudioInfo.chnl].AudioRcvErrorMarkVisible == Visibility.Visible) {
                            UserViewCtrls[AudioInfo.chnl].AudioRcvErrorMarkVisible = Visibility.Hidden;
                        }
                        //ミュート解除
                        if (Btn_AudioRcvMarkVisible == Visibility.Visible) {
                            UserViewCtrls[AudioInfo.chnl].AudioRcvMute = 0;
                            UserViewCtrls[AudioInfo.chnl].AudioRcvMarkVisible = Visibility.Visible;
                        }
                    }
                } else if (AudioInfo.AudioOnOff.Equals("stop")) {
                    //ミュート
                    if ((Btn_AudioRcvMarkVisible == Visibility.Visible) && (UserViewCtrls[AudioInfo.chnl].AudioRcvMute != 1)) {
                        // "stop" mutes regardless of visibility, and only if not already muted.
                        // The error mark is then hidden in every case.
                        UserViewCtrls[AudioInfo.chnl].AudioRcvMute = 1;
                        UserViewCtrls[AudioInfo.chnl].AudioRcvMarkVisible = Visibility.Hidden;
                    }
                    //Audioエラーマークhidden
                    if (UserViewCtrls[AudioInfo.chnl].AudioRcvErrorMarkVisible == Visibility.Visible) {
                        UserViewCtrls[AudioInfo.chnl].AudioRcvErrorMarkVisible = Visibility.Hidden;
                    }
                } else {
                    // An unknown command returns without changing any mark.
                    OutputLog.OutputLog("[Error]Recieved command is Undefine.", LogLevel.Debug);
                    return;
                }
            } else {
                OutputLog.OutputLog("[Error]The channel outside the range is specified. ", LogLevel.Debug);
            }
        }

        /// <summary>
        /// CGIParam_ClassからツアーStatusのEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="TourStatusList"></param>
        private void CgiDecoeder_TourStatusEvent(object sender, Dictionary<int, string> TourStatusList) {
            //ツアー車両states hunting分っていれforActualization
            List<int> ChgList = new List<int>();
            // Updates UsrViewTourStatus from the incoming codes and collects only the views whose
            // value actually changed, then acts on those.
            foreach (KeyValuePair<int, string> p in TourStatusList) {
                // Keys outside 0 to MAX_COUNT_VIEW - 1 are skipped, so they cannot index past
                // UsrViewTourStatus.
                if ((p.Key >= 0) && (MAX_COUNT_VIEW > p.Key)) {
                    int tourFlg = 0;
                    // "TR" and "GR" both map to 1. Every other value, including an empty string,
                    // maps to 0.
                    if (p.Value.Equals("TR")) {
                        tourFlg = 1;
                    } else if (p.Value.Equals("GR")) {
                        tourFlg = 1;
                    } else {
                        tourFlg = 0;
                    }
                    // An unchanged value is not added, so repeating the same status does not
                    // restart or stop VE again.
                    if (UsrViewTourStatus[p.Key] != tourFlg) {
                        UsrViewTourStatus[p.Key] = tourFlg;
                        ChgList.Add(p.Key);
                    }
                }
            }
            for (int i = 0; i < ChgList.Count(); i++) {
                int key = ChgList[i];
                //VM有効changeならstart
                if (UsrViewTourStatus[key] == 0) {
                    // A view whose status returned to 0 gets VEStart. One that became 1 gets
                    // VEStop and then CroppingStopAndNotify.
                    VEStart(key, true);
                } else {
                    VEStop(key);
                    CroppingStopAndNotify(key);
                }
            }
            // The cropping information is refreshed once for the whole batch, and only when at
            // least one view changed.
            if(ChgList.Count > 0){
                UpdateCroppingInfoFromMonitor("");
            }
        }

        /// <summary>
        /// CGIParam_ClassからMonitor選択情報のEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="SelColorList"></param>
        private void CgiDecoeder_MonSelDispEvent(object sender, Dictionary<int, string> SelColorList) {
            // Applies each selection colour to a view's information bar on the window's thread,
            // skipping keys outside the view range.
            System.Action doact = delegate() {
                foreach (KeyValuePair<int, string> p in SelColorList) {
                    if ((p.Key >= 0) && (MAX_COUNT_VIEW > p.Key)) {
                        try {
                            int MonNum = p.Key;
                            string SelectColor = p.Value;
                            // "off" is replaced by opaque grey in #AARRGGBB form. Any other value
                            // is passed through unchanged as the colour string.
                            if (SelectColor == "off") {
                                UserViewCtrls[MonNum].InformationBarColorChangeByASC970("#FF808080");
                            } else {
                                UserViewCtrls[MonNum].InformationBarColorChangeByASC970(SelectColor);
                            }
                        } catch {
                        }
                    }
                }
            };
            // Invoke blocks until all bars are recoloured. Exceptions from individual entries are
            // swallowed inside the loop.
            this.Dispatcher.Invoke(doact);

        }


        /// <summary>
        /// Forwards a CGI error message through mc after stamping it with this window's
        /// MonitorWindowNumber.
        /// </summary>
        private void CGI_ErrorEvent(object sender, EventObj sendMes) {
            OutputLog.OutputLog("[EVENT]CGI_ErrorEvent", LogLevel.Debug);
            // The window number is written over any value the sender set, so the receiver always
            // sees this window as the source.
            sendMes.MonitorWindowNumber = MonitorWindowNumber;
            mc.sendmessage(sendMes);
            sendMes = null;
        }

    }
}
