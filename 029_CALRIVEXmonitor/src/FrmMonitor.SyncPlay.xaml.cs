/*
 * Starts and steers synchronised recorder playback across several monitor views. A one-shot
 * DispatcherTimer carries in its Tag either a list of views to start or a playback command.
 * Starting stops whatever each view was doing, loads the requested recorder settings, opens one
 * connection per recorder address with other views on that address joining it, and plays each
 * connected view from its requested time. Two shared lists hold the group: OnSyncPlayViewList for
 * views playing in sync and SyncPlayReadyViewList for views waiting to be aligned. Play-type
 * commands first pause every view, pick a reference frame time, and send all views to that UTC
 * time, folding waiting views into the playing list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using Microsoft.Win32;
using System.Net;

using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.monitor.RemoteTransObject;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.OperationLog;
using CALRIVEX.Lib.RemoteTransObject;
using System.Windows.Threading;
using System.Net.NetworkInformation;

namespace CALRIVEX.monitor
{
    /// <summary>
    /// FrmMonitor.xaml の相互作用ロジック
    /// </summary>
    public partial class FrmMonitor : Window
    {
        #region SyncPlay
        /// <summary>
        /// SyncPlayコマンドタイマー起動処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncPlayTimer_Tick(object sender, EventArgs e)
        {
            OutputLog.OutputLog("[EVENT]SyncPlayTimer_Tick");
            DispatcherTimer timer = sender as DispatcherTimer;
            if (timer != null)
            {
                // The timer is one-shot: it stops itself before its Tag is handled, so each start
                // or command runs once.
                timer.Stop();
                if (timer.Tag != null)
                {
                    if (timer.Tag is List<clsSyncPlaySetNotification>)
                    {
                        OutputLog.OutputLog("[Call]SyncPlayStart");

                        // A start request discards the previous group, and both lists are rebuilt
                        // only from this request.
                        OnSyncPlayViewList.Clear();
                        SyncPlayReadyViewList.Clear();

                        List<clsSyncPlaySetNotification> SyncPlaySetList = timer.Tag as List<clsSyncPlaySetNotification>;
                        if (SyncPlaySetList != null)
                        {
                            // The list is passed by reference before any entry is read, so
                            // whatever list RecRdd_SetRedundant leaves behind is the one
                            // processed.
                            RecRdd_SetRedundant(ref SyncPlaySetList);

                            List<int> viewList = new List<int>(SyncPlaySetList.Count);
                            //SyncPlayのメインVEを再生中なら停止する
                            //ライブの場合は表示を残したままVE切断する
                            for (int i = 0; i < SyncPlaySetList.Count; i++)
                            {
                                // ChNo is used directly as the index into UserViewCtrls.
                                int nViewNum = SyncPlaySetList[i].ChNo;
                                // Play icon state 0 means live. A connected live view stops its
                                // audio and stream. When the stop returns 0, its settings are
                                // saved, the decoder is detached and ConnectFlg is cleared;
                                // otherwise only the settings are saved.
                                if (UserViewCtrls[nViewNum].getPlayIconState == 0)//ライブ
                                {
                                    if (UserViewCtrls[nViewNum].ConnectFlg == true)
                                    {
                                        opeAudioStop(nViewNum);       // 音声個別パネル解除 2009/12/24 Add

                                        // ライブの黒画面か、CGI接続前のライブ映像であれば
                                        int res = UserViewCtrls[nViewNum].PlayControl(1, 1, 0);
                                        if (res == 0)//黒画面のはず
                                        {
                                            UserViewCtrls[nViewNum].savePSAPISettingData();

                                            OutputLog.OutputLog("SyncPlayTimer_Tick:viewNum[" + i.ToString() + "] DisConnectHDR()");
                                            this.DisConnectHDR(nViewNum);

                                            UserViewCtrls[nViewNum].ConnectFlg = false;
                                        }
                                        else
                                        {
                                            UserViewCtrls[nViewNum].savePSAPISettingData();
                                        }
                                    }
                                }
                                else
                                {
                                    // A playback view must stop with result 0 to take part. On
                                    // failure the entry is skipped completely, so the view keeps
                                    // its current settings and is not added to viewList.
                                    int res = UserViewCtrls[nViewNum].PlayControl(0, 1, 0);
                                    if (res != 0)
                                    {
                                        continue;
                                    }

                                    UserViewCtrls[nViewNum].Close();
                                    UserViewCtrls[nViewNum].ConnectFlg = false;
                                }

                                OutputLog.OutputLog("SyncPlayTimer_Tick:viewNum[" + nViewNum.ToString() + "] opeAudioSendBtnHidden()");
                                opeAudioSendBtnHidden(nViewNum);
                                if (UserViewCtrls[nViewNum].DeviceType != 0)
                                {
                                    opeAudioRcvBtnVisible(nViewNum);
                                }

                                // blnPrivacyMaskOnPlay decides whether privacy masks are cleared
                                // or switched to their playback form.
                                if (blnPrivacyMaskOnPlay == false)
                                {
                                    UserViewCtrls[nViewNum].OpeClearPrivacyMask();
                                }
                                else
                                {
                                    UserViewCtrls[nViewNum].opeSetPrivacyMaskOnPlay();
                                }
                                UserViewCtrls[nViewNum].opeClearDragzoom();

                                // UserViewの状態の設定
                                UserViewCtrls[nViewNum].IPAddr = SyncPlaySetList[i].IPAddress;
                                // The view takes the recorder address, device type, port, channel
                                // and credentials from the request. opeConnectSyncPlay later
                                // groups views by this IPAddr.
                                UserViewCtrls[nViewNum].DeviceType = SyncPlaySetList[i].DeviceType;
                                UserViewCtrls[nViewNum].HttpPort = SyncPlaySetList[i].PortNum;
                                UserViewCtrls[nViewNum].DispCH = SyncPlaySetList[i].DispCH;
                                UserViewCtrls[nViewNum].UserName = SyncPlaySetList[i].UserName;
                                UserViewCtrls[nViewNum].Password = SyncPlaySetList[i].PassWD;
                                if (nViewNum >= 0 && nViewNum < MAX_COUNT_VIEW)
                                {
                                    UserViewCtrls[nViewNum].MulticastAutoConf = 1;
                                }

                                int hlsSts = 0;
                                // HLS state is looked up per address and port in the recorder
                                // status list.
                                hlsSts = GetHlsStsFromRecStatusList(SyncPlaySetList[i].IPAddress, SyncPlaySetList[i].PortNum);
                                UserViewCtrls[nViewNum].HlsState = hlsSts;
                                // Sync mode uses HttpTimeout 1, SkipRecordGap 0 and
                                // OnRecordStatusEnable 1; DisConnect and the failure path below
                                // restore 5, 1 and 0. Devices of type DeviceType_ASR500 or
                                // DeviceType_VISVR get a timeout of 5 even in sync.
                                UserViewCtrls[nViewNum].HttpTimeout = 1;
                                UserViewCtrls[nViewNum].SkipRecordGap = 0;
                                UserViewCtrls[nViewNum].OnRecordStatusEnable = 1;

                                if (SyncPlaySetList[i].DeviceType == DeviceType_ASR500)
                                {
                                    UserViewCtrls[nViewNum].HttpTimeout = 5;
                                }
                                if (SyncPlaySetList[i].DeviceType == DeviceType_VISVR)
                                {
                                    UserViewCtrls[nViewNum].HttpTimeout = 5;
                                }

                                // Only views that passed the stop step reach viewList. The sync
                                // mark set here, together with a play icon other than PLAY_NONE,
                                // later sends DisConnect into its sync-release branch.
                                viewList.Add(nViewNum);
                                UserViewCtrls[nViewNum].setSyncMarkVisible(Visibility.Visible);
                                // Fisheye crop style and position, the quad PTZ selection area,
                                // crop zoom and quick-sync video are reset for every joining view.
                                setFisheyeCropStyle(nViewNum, null, false);
                                setFisheyeCropSizePos(nViewNum, false, null);
                                UserViewCtrls[nViewNum].QuadPTZSelectAreaVisible = false;
                                UserViewCtrls[nViewNum].opeSetImageInfo(UserViewCtrls[nViewNum].IPAddr, UserViewCtrls[nViewNum].DispCH);
                                UserViewCtrls[nViewNum].SetDevMaxChannel();
                                UserViewCtrls[nViewNum].FCropZoomClear();
                                clearQuickSyncVideo(nViewNum);
                            }
                            // opeConnectSyncPlay returns true only when at least one recorder
                            // connection was opened, and only then are the views played.
                            bool blnconnect = opeConnectSyncPlay(viewList);
                            if (blnconnect == true)
                            {
                                opePlaySyncPlay(SyncPlaySetList);
                            }
                            else
                            {
                                // timerモードを戻す
                                for (int i = 0; i < SyncPlaySetList.Count; i++)
                                {
                                    // When nothing could be opened, each requested view gets its
                                    // non-sync timer settings back and loses its sync mark. An
                                    // event with FunctionNo 18 and OnOff true then goes out
                                    // through mc.
                                    int nViewNum = SyncPlaySetList[i].ChNo;
                                    UserViewCtrls[nViewNum].HttpTimeout = 5;
                                    UserViewCtrls[nViewNum].SkipRecordGap = 1;
                                    UserViewCtrls[nViewNum].OnRecordStatusEnable = 0;
                                    UserViewCtrls[nViewNum].setSyncMarkVisible(Visibility.Hidden);
                                }
                                EventObj eventobj = new EventObj();
                                eventobj.FunctionNo = 18;
                                eventobj.OnOff = true;
                                eventobj.MonitorWindowNumber = MonitorWindowNumber;
                                mc.sendmessage(eventobj);
                            }
                        }
                        // UpdateIPAforHlsCheck runs after every start request, whether or not it
                        // succeeded.
                        UpdateIPAforHlsCheck();
                    }
                    else if (timer.Tag is clsSyncPlayCmdNotification)
                    {
                        // A command notification acts on the group that an earlier start request
                        // built.
                        clsSyncPlayCmdNotification opeCmd = timer.Tag as clsSyncPlayCmdNotification;
                        if (opeCmd != null)
                        {
                            OutputLog.OutputLog("[Call]SyncPlay-SpecilicePlay Cmd:[" + opeCmd.PlayCmd + "]");
                            opeSyncSpecilicePlayinSyncPlay(opeCmd);
                        }
                    }
                }
            }
        }

        private void opeSyncSpecilicePlayinSyncPlay(clsSyncPlayCmdNotification lPlayCmd)
        {
            OutputLog.OutputLog("[Call]opeSyncSpecilicePlayinSyncPlay");
            // The command string selects one of three groups: pause, single-frame stepping, or
            // play-type commands that first realign all views to a common time.
            string Cmd = lPlayCmd.PlayCmd;

            switch (Cmd)
            {
                case STR_PAUSE:
                    {
                        // Sync State
                        // 同期再生開始済みViewList
                        List<int> OnSyncPlayViewList_copy = new List<int>(OnSyncPlayViewList);

                        //次フレーム送りを実行する際にタイムスタンプが取得できなかったViewList    
                        List<int> SyncPlayReadyViewList_copy = new List<int>(SyncPlayReadyViewList);

                        for (int i = 0; i < OnSyncPlayViewList_copy.Count; i++)
                        {
                            int viewnum = OnSyncPlayViewList_copy[i];

                            // A playing view gets the pause command only when MonitorGrid's child
                            // at the same index is visible; a waiting view always gets it. Both
                            // kinds end with play icon and CGI state 3, VEStart, and their crop
                            // style reapplied.
                            if (MonitorGrid.Children[viewnum].Visibility == Visibility.Visible)
                            {
                                UserViewCtrls[viewnum].PlayControl(3, 1, 0);
                            }
                            UserViewCtrls[viewnum].setPlayIconState(3, 0);
                            CgiDecoeder.setPlayState(viewnum, CgiDecoeder.CGIPLAYStatus[3]);
                            VEStart(viewnum, true);
                            UserViewCtrls[viewnum].SetFCropStyle(UserViewCtrls[viewnum].GetFCropStyle());
                        }

                        for (int i = 0; i < SyncPlayReadyViewList_copy.Count; i++)
                        {
                            int viewnum = SyncPlayReadyViewList_copy[i];

                            UserViewCtrls[viewnum].PlayControl(3, 1, 0);
                            UserViewCtrls[viewnum].setPlayIconState(3, 0);
                            CgiDecoeder.setPlayState(viewnum, CgiDecoeder.CGIPLAYStatus[3]);
                            VEStart(viewnum, true);
                            UserViewCtrls[viewnum].SetFCropStyle(UserViewCtrls[viewnum].GetFCropStyle());
                        }
                        break;
                    }
                case STR_NEXTFRAME:
                case STR_PREVFRAME:
                    {
                        // Frame stepping needs every playing view in state 3. If any view is in
                        // another state, the command is dropped without touching any view.
                        foreach (int viewnum in OnSyncPlayViewList)
                        {
                            int nPlayState = UserViewCtrls[viewnum].getPlayIconState;//現在のモード
                            if (nPlayState != 3)
                            {
                                OutputLog.OutputLog("[Error]opeSyncSpecilicePlayinSyncPlay PlayCommand[" + lPlayCmd.PlayCmd + "] does not work in this playstate.");
                                return;
                            }
                        }
                        if (lPlayCmd.PlayCmd.Equals(STR_NEXTFRAME))
                        {
                            // Next frame steps only the view with the oldest frame time, and
                            // previous frame only the view with the newest, so one step moves the
                            // view furthest out toward the others. When no view has a readable
                            // time, the command is dropped.
                            int selectview = this.opeGetTimeinSyncPlay(0);
                            if (selectview != -1)
                            {
                                UserViewCtrls[selectview].PlayControl(6, 1, 0);
                                VEStart(selectview, true);
                                UserViewCtrls[selectview].SetFCropStyle(UserViewCtrls[selectview].GetFCropStyle());
                            }
                            else
                            {
                                OutputLog.OutputLog("[Error]opeSyncSpecilicePlayinSyncPlay[It does not get oldest time in SyncPlayView for NextFrame.]");
                                return;
                            }
                        }
                        else
                        {
                            int selectview = this.opeGetTimeinSyncPlay(1);
                            if (selectview != -1)
                            {
                                UserViewCtrls[selectview].PlayControl(7, 1, 0);
                                VEStart(selectview, true);
                                UserViewCtrls[selectview].SetFCropStyle(UserViewCtrls[selectview].GetFCropStyle());
                            }
                            else
                            {
                                OutputLog.OutputLog("[Error]opeSyncSpecilicePlayinSyncPlay[It does not get Newest time in SyncPlayView for PrevFrame.]");
                                return;
                            }
                        }
                        break;
                    }
                case STR_PLAY:
                case STR_BPLAY:
                case STR_FF:
                case STR_REW:
                case STR_GOTODATE:
                    {
                        int selectviewnum;
                        // The reference view is the first playing view, or the first waiting view
                        // when none is playing. With neither, the command is dropped.
                        if (OnSyncPlayViewList.Count > 0)
                        {
                            selectviewnum = OnSyncPlayViewList[0];
                        }
                        else if (SyncPlayReadyViewList.Count > 0)
                        {
                            selectviewnum = SyncPlayReadyViewList[0];
                        }
                        else
                        {
                            OutputLog.OutputLog("[Error]opeSyncSpecilicePlayinSyncPlay Not SyncPlay");
                            return;
                        }

                        // The reference view's icon state stands for the whole group. PLAY while
                        // it is already 1 and BPLAY while it is already 2 are ignored, so
                        // repeating them does not pause and realign the views.
                        int nPlayState = UserViewCtrls[selectviewnum].getPlayIconState;

                        //再生コマンド時、現在のモードが同じなら無視する
                        if (lPlayCmd.PlayCmd.Equals(STR_PLAY) && nPlayState == 1)
                        {
                            return;
                        }
                        else if (lPlayCmd.PlayCmd.Equals(STR_BPLAY) && nPlayState == 2)
                        {
                            return;
                        }

                        // Backward commands (BPLAY and REW) use direction 1, which picks the
                        // newest frame as reference; the others use 0, the oldest.
                        int param = 0;
                        if (lPlayCmd.PlayCmd.Equals(STR_BPLAY) || lPlayCmd.PlayCmd.Equals(STR_REW))
                        {
                            param = 1;
                        }

                        // This pauses every view. When a reference time is found and parses, all
                        // views are sent to it and SyncPlayReadyViewList is emptied into
                        // OnSyncPlayViewList, so the loops below then also cover views that were
                        // waiting.
                        string framTime = this.opeGetRestrtTime(nPlayState, param);//基準となるFrameTimeを取得する

                        if (lPlayCmd.PlayCmd.Equals(STR_PLAY))
                        {
                            // Visible views get the actual playback command. Every view, visible
                            // or not, gets the new icon and CGI state and starts play
                            // confirmation. PLAY calls VEStart, while the backward and fast modes
                            // call VEStop.
                            foreach (int viewnum in OnSyncPlayViewList)
                            {
                                if (UserViewCtrls[viewnum].IsVisible == true)
                                {
                                    this.VEStart(viewnum, false);
                                    UserViewCtrls[viewnum].PlayControl(4, 1, 0);//再生
                                }
                                UserViewCtrls[viewnum].setPlayIconState(1, 0);
                                CgiDecoeder.setPlayState(viewnum, CgiDecoeder.CGIPLAYStatus[1]);
                                UserViewCtrls[viewnum].setPlayConfirmStart();//確認開始
                            }
                        }
                        else if (lPlayCmd.PlayCmd.Equals(STR_BPLAY))
                        {
                            foreach (int viewnum in OnSyncPlayViewList)
                            {
                                if (UserViewCtrls[viewnum].IsVisible == true)
                                {
                                    this.VEStop(viewnum);
                                    UserViewCtrls[viewnum].PlayControl(5, 1, 0);//逆再生
                                }
                                UserViewCtrls[viewnum].setPlayIconState(2, 0);
                                CgiDecoeder.setPlayState(viewnum, CgiDecoeder.CGIPLAYStatus[2]);
                                UserViewCtrls[viewnum].setPlayConfirmStart();//確認開始
                            }
                        }
                        else if (lPlayCmd.PlayCmd.Equals(STR_FF))
                        {
                            foreach (int viewnum in OnSyncPlayViewList)
                            {
                                if (UserViewCtrls[viewnum].IsVisible == true)
                                {
                                    this.VEStop(viewnum);
                                    // Fast forward reuses command 4 and fast rewind command 5,
                                    // with the requested STEP as the second argument. The icon
                                    // then shows the speed the view reports back.
                                    UserViewCtrls[viewnum].PlayControl(4, lPlayCmd.STEP, 0);//早送り
                                }
                                int speed = UserViewCtrls[viewnum].GetPlaySpeed;
                                UserViewCtrls[viewnum].setPlayIconState(4, speed);
                                CgiDecoeder.setPlayState(viewnum, CgiDecoeder.CGIPLAYStatus[4]);
                                UserViewCtrls[viewnum].setPlayConfirmStart();//確認開始
                            }
                        }
                        else if (lPlayCmd.PlayCmd.Equals(STR_REW))
                        {
                            foreach (int viewnum in OnSyncPlayViewList)
                            {
                                if (UserViewCtrls[viewnum].IsVisible == true)
                                {
                                    this.VEStop(viewnum);
                                    UserViewCtrls[viewnum].PlayControl(5, lPlayCmd.STEP, 0);//逆再生早送り
                                }
                                int speed = UserViewCtrls[viewnum].GetPlaySpeed;
                                UserViewCtrls[viewnum].setPlayIconState(5, speed);
                                CgiDecoeder.setPlayState(viewnum, CgiDecoeder.CGIPLAYStatus[5]);
                                UserViewCtrls[viewnum].setPlayConfirmStart();//確認開始
                            }
                        }
                        else if (lPlayCmd.PlayCmd.Equals(STR_GOTODATE))
                        {
                            // GOTODATE plays each visible view from PlayDateTime on its own
                            // channel, refreshing the camera ID first for VISVR devices. All views
                            // in the list get icon and CGI state 1.
                            for (int i = 0; i < OnSyncPlayViewList.Count; i++)
                            {
                                int viewnum = OnSyncPlayViewList[i];
                                if (UserViewCtrls[viewnum].Visibility == Visibility.Visible)
                                {
                                    this.VEStart(viewnum, false);
                                    if (UserViewCtrls[viewnum].DeviceType == DeviceType_VISVR)
                                    {
                                        UserViewCtrls[viewnum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewnum].IPAddr, UserViewCtrls[viewnum].HttpPort, UserViewCtrls[viewnum].DispCH, DateTime.UtcNow);
                                    }
                                    UserViewCtrls[viewnum].Play(UserViewCtrls[viewnum].DispCH, lPlayCmd.PlayDateTime, 0);
                                }
                                UserViewCtrls[viewnum].setPlayIconState(1, 0);
                                CgiDecoeder.setPlayState(viewnum, CgiDecoeder.CGIPLAYStatus[1]);
                            }
                        }
                        break;
                    }
            }
        }


        /// <summary>
        /// SyncPlayビュー中 一番古い／新しい時刻で一番早い／遅いフレーム取得
        /// </summary>
        /// <param name="direction">0:oldest　1:newest</param>
        /// <returns>View番号</returns>
        private int opeGetTimeinSyncPlay(int direction)
        {
            OutputLog.OutputLog("[Call]opeGetTimeinSyncPlay");
            int viewnum;

            // -1 is returned when no view yields a usable frame time.
            int selectview = -1;
            // This fixed DateTime marks "nothing chosen yet", and the first usable frame time
            // replaces it. Later times replace the choice only when strictly older (direction 0)
            // or newer (direction 1), so on a tie the earlier view in list order wins. Any other
            // direction keeps the first usable view.
            DateTime dtFirstTime = new DateTime(1999, 12, 31, 23, 59, 59);
            DateTime dtForCompare = new DateTime(1999, 12, 31, 23, 59, 59);
            bool flgNGTime = false;

            //同期再生中のビュー
            if (OnSyncPlayViewList.Count > 0)
            {
                for (int i = 0; i < OnSyncPlayViewList.Count; i++)
                {
                    viewnum = OnSyncPlayViewList[i];

                    // A view whose frame time comes back flagged through flgNGTime is skipped.
                    DateTime dt = UserViewCtrls[viewnum].GetFrameTimeForSync(out flgNGTime);
                    if (flgNGTime == false)
                    {
                        if (dtFirstTime.Equals(dtForCompare))
                        {
                            dtFirstTime = dt;
                            selectview = viewnum;
                        }
                        else
                        {
                            if (direction == 0)//一番古い
                            {
                                if (dtFirstTime > dt)
                                {
                                    dtFirstTime = dt;
                                    selectview = viewnum;
                                }
                            }
                            else if (direction == 1)//一番新しい
                            {
                                if (dtFirstTime < dt)
                                {
                                    dtFirstTime = dt;
                                    selectview = viewnum;
                                }
                            }
                        }
                    }
                }
            }

            //次フレーム送りを実行する際にタイムスタンプが取得できなかったビュー
            if (SyncPlayReadyViewList.Count > 0)
            {
                // Waiting views compete with the playing ones on equal terms, and the scan
                // continues from the best time found so far.
                for (int i = 0; i < SyncPlayReadyViewList.Count; i++)
                {
                    viewnum = SyncPlayReadyViewList[i];

                    DateTime dt = UserViewCtrls[viewnum].GetFrameTimeForSync(out flgNGTime);
                    if (flgNGTime == false)
                    {
                        if (dtFirstTime.Equals(dtForCompare))
                        {
                            dtFirstTime = dt;
                            selectview = viewnum;
                        }
                        else
                        {
                            if (direction == 0)//一番古い
                            {
                                if (dtFirstTime > dt)
                                {
                                    dtFirstTime = dt;
                                    selectview = viewnum;
                                }
                            }
                            else if (direction == 1)//一番新しい
                            {
                                if (dtFirstTime < dt)
                                {
                                    dtFirstTime = dt;
                                    selectview = viewnum;
                                }
                            }
                        }
                    }
                }
            }

            return selectview;
        }

        /// <summary>
        /// SyncPlay　FrameTime取得
        /// </summary>
        /// <param name="PlayState"></param>
        /// <param name="direction">0:oldest　1:newest</param>
        /// <returns></returns>
        private string opeGetRestrtTime(int PlayState, int direction)
        {
            OutputLog.OutputLog("[Call]opeGetRestrtTime playState[" + PlayState.ToString() + "]　direction[" + direction.ToString() + "]");
            string DateFormat = null;

            // The date pattern comes from m_DayFormat (0 to 4) and the time pattern from
            // m_TimeFormat (0 or 1). An unknown value leaves its part null, which concatenation
            // treats as empty. Day format 4 with time format 0 gives "yyyy/MM/dd HH:mm:ss".
            switch (this.m_DayFormat)
            {
                case 0:
                    DateFormat = "dd/MM/yyyy";
                    break;
                case 1:
                    DateFormat = "dd/MMM/yyyy";
                    break;
                case 2:
                    DateFormat = "MM/dd/yyyy";
                    break;
                case 3:
                    DateFormat = "MMM/dd/yyyy";
                    break;
                case 4:
                    DateFormat = "yyyy/MM/dd";
                    break;
            }

            string TimeFormat = null;

            switch (this.m_TimeFormat)
            {
                case 0:
                    TimeFormat = " HH:mm:ss";
                    break;
                case 1:
                    TimeFormat = " hh:mm:ss tt";
                    break;
            }

            
            //同期再生中のビュー
            foreach (int viewnum in OnSyncPlayViewList)
            {
                // MultiSyncPause is called on every view, playing and waiting, before any frame
                // time is read for comparison.
                UserViewCtrls[viewnum].MultiSyncPause();
            }

            //次フレーム送りを実行する際にタイムスタンプが取得できなかったビュー
            foreach (int viewnum in SyncPlayReadyViewList)
            {
                UserViewCtrls[viewnum].MultiSyncPause();
            }

            // A null or empty reference time returns null without sending any view to a new time.
            string strFrameTime = opeGetSyncFramTime(direction, DateFormat + TimeFormat);

            string MultiSyncTime = null;
            if (strFrameTime != null && strFrameTime.Length > 0)
            {
                MultiSyncTime = opeMultiSyncTime(strFrameTime, DateFormat + TimeFormat, PlayState);
            }

            return MultiSyncTime;
        }

        /// <summary>
        /// SyncPlayの他ビュー再生
        /// </summary>
        /// <param name="framTime"></param>
        /// <param name="DateTimeFormat"></param>
        /// <param name="playState"></param>
        private string opeMultiSyncTime(string framTime, string DateTimeFormat, int playState)
        {
            OutputLog.OutputLog("[Call]opeMultiSyncTime framTime[" + framTime + "] DateTimeFormat[" + DateTimeFormat + "] playState[" + playState.ToString() + "]");

            //ローカルタイムをUTCタイムに変換する
            DateTime dothat;
            // The frame time is parsed with the current culture and the display pattern it was
            // read in. A failed parse returns null and leaves both lists unchanged.
            if (!DateTime.TryParseExact(framTime, DateTimeFormat, null, System.Globalization.DateTimeStyles.None, out dothat))
            {
                OutputLog.OutputLog("[Error]opeMultiSyncTime framTime parse failed");
                return null;
            }
            // With DateTimeStyles.None the parsed value has no kind, so ToUniversalTime treats it
            // as local time. In a custom format string, '/' and ':' become the current culture's
            // separators, so the two replacements restore the invariant '/' and ':'.
            string strUTCTime = dothat.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss");
            string[] time = strUTCTime.Split(' ');
            System.Globalization.DateTimeFormatInfo currentInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            if (currentInfo.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
            {
                time[0] = time[0].Replace(currentInfo.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
            }
            if (currentInfo.TimeSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator)
            {
                time[1] = time[1].Replace(currentInfo.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
            }
            // The result has the form yyyy/MM/ddUHH:mm:ss, with U joining date and time. It is
            // sent to every view and returned.
            strUTCTime = time[0] + "U" + time[1];
            time = null;

            //同期再生中のビュー
            foreach (int viewnum in OnSyncPlayViewList)
            {
                // Each playing view is sent to the time, and any pending nextDateDic entry for it
                // is discarded.
                UserViewCtrls[viewnum].MultiSyncTime(strUTCTime, 0);
                if (nextDateDic.ContainsKey(viewnum))
                {
                    nextDateDic.Remove(viewnum);
                }
            }

            //次フレーム送りを実行する際にタイムスタンプが取得できなかったビュー
            while (SyncPlayReadyViewList.Count > 0)
            {
                // Waiting views are drained from the front. Each is sent to the time, leaves
                // SyncPlayReadyViewList and joins OnSyncPlayViewList at most once, so the loop
                // ends with the waiting list empty.
                int viewnum = SyncPlayReadyViewList[0];

                UserViewCtrls[viewnum].MultiSyncTime(strUTCTime, 0);
                SyncPlayReadyViewList.Remove(viewnum);

                OutputLog.OutputLog("Remove viewNum[" + viewnum.ToString() + "] From SyncPlayReadyViewList");

                if (OnSyncPlayViewList.Contains(viewnum) == false)
                {
                    OnSyncPlayViewList.Add(viewnum);
                    OutputLog.OutputLog("Add viewNum[" + viewnum.ToString() + "] To OnSyncPlayList");
                }
                if (nextDateDic.ContainsKey(viewnum))
                {
                    nextDateDic.Remove(viewnum);
                }
            }

            return strUTCTime;
        }

        /// <summary>
        /// 基準となるフレームの取得処理
        /// </summary>
        /// <param name="direction">0:oldest　1:newest</param>
        /// <param name="DateTimeFormat"></param>
        /// <returns>基準となるフレームの時刻</returns>
        private string opeGetSyncFramTime(int direction, string DateTimeFormat)
        {
            OutputLog.OutputLog("[Call]opeGetSyncFramTime direction[" + direction.ToString() + "] DateTimeFormat[" + DateTimeFormat + "]");
            // Candidate times come from getNowTime of each playing view. Waiting views are
            // consulted only when no playing view supplied one.
            string framTime = null;

            //同期再生中のビュー
            foreach (int viewnum in this.OnSyncPlayViewList)
            {
                string comparedTime = UserViewCtrls[viewnum].getNowTime;

                if (!string.IsNullOrEmpty(comparedTime))
                {
                    // A '*' marker is stripped before the time is compared.
                    if (comparedTime.Contains("*"))//Edge
                    {
                        comparedTime = comparedTime.Replace("*", "");
                    }

                    if (string.IsNullOrEmpty(framTime))
                    {
                        framTime = comparedTime;
                    }
                    else
                    {
                        DateTime framDateTime;
                        DateTime compDateTime;

                        // When both strings parse, the older (direction 0) or newer (direction 1)
                        // is kept. An unparsable candidate is ignored. An unparsable current
                        // choice is replaced by a parsable candidate, or reset to null so the next
                        // non-empty time starts over. With direction 0, 10:00:05 followed by
                        // 10:00:02 keeps 10:00:02.
                        if (DateTime.TryParseExact(framTime, DateTimeFormat, null, System.Globalization.DateTimeStyles.None, out framDateTime))
                        {
                            if (DateTime.TryParseExact(comparedTime, DateTimeFormat, null, System.Globalization.DateTimeStyles.None, out compDateTime))
                            {
                                if (direction == 0)//一番古い
                                {
                                    if (framDateTime > compDateTime)
                                    {
                                        framTime = comparedTime;
                                    }
                                }
                                else if (direction == 1)//一番新しい
                                {
                                    if (framDateTime < compDateTime)
                                    {
                                        framTime = comparedTime;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (DateTime.TryParseExact(comparedTime, DateTimeFormat, null, System.Globalization.DateTimeStyles.None, out compDateTime))
                            {
                                framTime = comparedTime;
                            }
                            else
                            {
                                framTime = null;
                            }
                        }
                    }
                }
            }

            //全ての再生中ビューのタイムスタンプが取得できなかったら
            //次フレーム送りを実行する際にタイムスタンプが取得できなかったビュー
            if (string.IsNullOrEmpty(framTime))
            {
                // The waiting views are compared by the same rules.
                foreach (int viewnum in this.SyncPlayReadyViewList)
                {
                    string comparedTime = UserViewCtrls[viewnum].getNowTime;

                    if (!string.IsNullOrEmpty(comparedTime))
                    {
                        if (comparedTime.Contains("*"))//Edge
                        {
                            comparedTime = comparedTime.Replace("*", "");
                        }

                        if (string.IsNullOrEmpty(framTime))
                        {
                            framTime = comparedTime;
                        }
                        else
                        {
                            DateTime framDateTime;
                            DateTime compDateTime;

                            if (DateTime.TryParseExact(framTime, DateTimeFormat, null, System.Globalization.DateTimeStyles.None, out framDateTime))
                            {
                                if (DateTime.TryParseExact(comparedTime, DateTimeFormat, null, System.Globalization.DateTimeStyles.None, out compDateTime))
                                {
                                    if (direction == 0)//一番古い
                                    {
                                        if (framDateTime > compDateTime)
                                        {
                                            framTime = comparedTime;
                                        }
                                    }
                                    else if (direction == 1)//一番新しい
                                    {
                                        if (framDateTime < compDateTime)
                                        {
                                            framTime = comparedTime;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (DateTime.TryParseExact(comparedTime, DateTimeFormat, null, System.Globalization.DateTimeStyles.None, out compDateTime))
                                {
                                    framTime = comparedTime;
                                }
                                else
                                {
                                    framTime = null;
                                }
                            }
                        }
                    }
                }
            }

            return framTime;
        }


        /// <summary>
        /// 新SyncPlay
        /// </summary>
        /// <param name="viewList"></param>
        private bool opeConnectSyncPlay(List<int> viewList)
        {
            OutputLog.OutputLog("[Call]opeConnectSyncPlay");
            bool retval = false;
            int totalConect = 0;
            int totalNDRConnect = 0;
            // Maps each recorder address to the ID returned by the first Open for it in this call,
            // negative failure results included, so later views on a failed address are skipped
            // without another Open.
            Dictionary<string, int> SyncPlayIPAddr = new Dictionary<string, int>();
            for (int i = 0; i < viewList.Count; i++)
            {
                int viewnum = viewList[i];

                // Hidden views and views without an address are not connected and not counted.
                if (this.UserViewCtrls[viewnum].Visibility == System.Windows.Visibility.Visible)
                {
                    string ipaddr = this.UserViewCtrls[viewnum].IPAddr;

                    if (string.IsNullOrEmpty(ipaddr) == false)
                    {
                        if (SyncPlayIPAddr.ContainsKey(ipaddr) == false)
                        {
                            //racecondition対策
                            opeSetSmoothFastPlay(viewnum);

                            // The first visible view for an address opens the recorder connection,
                            // and the returned ID is stored even when negative.
                            int rddid = this.UserViewCtrls[viewnum].Open();

                            SyncPlayIPAddr[ipaddr] = rddid;
                            if (rddid > -1)
                            {
                                if (UserViewCtrls[viewnum].ErrorMarkVisible == System.Windows.Visibility.Visible)
                                {
                                    UserViewCtrls[viewnum].ErrorMarkVisible = System.Windows.Visibility.Hidden;
                                }
                                // The opener sets the share count to 0. Each view that joins with
                                // Connect adds 1, and DisConnect later counts this back down
                                // before it closes the connection.
                                SyncPlayManageIPAddr[ipaddr] = 0;

                                // The channel mask starts from STR_SYNC_PLAYMASK. The character at
                                // index DispCH - 1 is set to ASCII 49, the digit '1', when that
                                // index lies inside the string, so DispCH 3 changes the third
                                // character. Views that join the same address mark their own
                                // channel in the mask kept in MaskTable.
                                string maskTemp = STR_SYNC_PLAYMASK;
                                byte[] maskByte = System.Text.Encoding.ASCII.GetBytes(maskTemp);
                                if ((UserViewCtrls[viewnum].DispCH - 1) < maskByte.Length)
                                {
                                    maskByte[UserViewCtrls[viewnum].DispCH - 1] = 49;//同期再生のチャンネル
                                }
                                maskTemp = System.Text.Encoding.ASCII.GetString(maskByte);
                                MaskTable[ipaddr] = maskTemp;

                                // ConnectFlg and SyncConnect mark the view for opePlaySyncPlay.
                                // Play rate and MPEG4/H264 port are set per view, with the port
                                // offset advancing by 2 on each call.
                                UserViewCtrls[viewnum].ConnectFlg = true;
                                UserViewCtrls[viewnum].SyncConnect = true;
                                setPlayRate(viewnum);
                                setMpeg4H264Port(viewnum);

                                UserViewCtrls[viewnum].GetRecorderTime();
                                totalConect++;

                                // Device types 1, 6, DeviceType_ASR500 and DeviceType_VISVR count
                                // as NDR connections for the state chosen at the end.
                                if ((UserViewCtrls[viewnum].DeviceType == 1) 
                                    || (UserViewCtrls[viewnum].DeviceType == DeviceType_ASR500)
                                    || (UserViewCtrls[viewnum].DeviceType == DeviceType_VISVR)
                                    || (UserViewCtrls[viewnum].DeviceType == 6))
                                {
                                    totalNDRConnect++;
                                }
                                // The result becomes true only here, so it reports whether at
                                // least one Open succeeded. Joins alone cannot set it, because
                                // they require a successful Open for their address.
                                retval = true;
                            }
                        }
                        else
                        {
                            int rddid = SyncPlayIPAddr[ipaddr];
                            if (rddid > -1)
                            {
                                //racecondition対策
                                opeSetSmoothFastPlay(viewnum);

                                int opeflg = 0;
                                // A later view on an opened address joins that connection by ID
                                // instead of opening its own. A negative result leaves the view
                                // unconnected and uncounted.
                                opeflg = this.UserViewCtrls[viewnum].Connect(rddid);
                                if (opeflg > -1)
                                {
                                    if (UserViewCtrls[viewnum].ErrorMarkVisible == System.Windows.Visibility.Visible)
                                    {
                                        UserViewCtrls[viewnum].ErrorMarkVisible = System.Windows.Visibility.Hidden;
                                    }
                                    SyncPlayManageIPAddr[ipaddr]++;

                                    string maskTemp = MaskTable[UserViewCtrls[viewnum].IPAddr];
                                    byte[] maskByte = System.Text.Encoding.ASCII.GetBytes(maskTemp);
                                    if ((UserViewCtrls[viewnum].DispCH - 1) < maskByte.Length)
                                    {
                                        maskByte[UserViewCtrls[viewnum].DispCH - 1] = 49;//同期再生のチャンネル
                                    }
                                    maskTemp = System.Text.Encoding.ASCII.GetString(maskByte);
                                    MaskTable[ipaddr] = maskTemp;

                                    UserViewCtrls[viewnum].ConnectFlg = true;
                                    UserViewCtrls[viewnum].SyncConnect = true;
                                    setPlayRate(viewnum);
                                    setMpeg4H264Port(viewnum);

                                    UserViewCtrls[viewnum].GetRecorderTime();
                                    totalConect++;

                                    if ((UserViewCtrls[viewnum].DeviceType == 1)
                                        || (UserViewCtrls[viewnum].DeviceType == DeviceType_ASR500)
                                        || (UserViewCtrls[viewnum].DeviceType == DeviceType_VISVR)
                                        || (UserViewCtrls[viewnum].DeviceType == 6))
                                    {
                                        totalNDRConnect++;
                                    }
                                }
                            }
                        }
                    }
                    ipaddr = null;
                }
            }
            SyncPlayIPAddr.Clear();
            SyncPlayIPAddr = null;

            // If every counted connection is NDR the state is NDR, if only some are it is NDRHDR,
            // and if none are it is HDR. With no connections at all, both totals are 0, which also
            // gives NDR.
            if (totalConect == totalNDRConnect)
            {
                nSyncConnectState = SyncConnectState.NDR;
            }
            else if (totalNDRConnect > 0)
            {
                nSyncConnectState = SyncConnectState.NDRHDR;
            }
            else
            {
                nSyncConnectState = SyncConnectState.HDR;
            }

            return retval;
        }


        private void opePlaySyncPlay(List<clsSyncPlaySetNotification> SyncPlaySetList)
        {
            OutputLog.OutputLog("[Call]opePlaySyncPlay");
            for (int i = 0; i < SyncPlaySetList.Count; i++)
            {
                int viewnum = SyncPlaySetList[i].ChNo;

                string ipaddr = this.UserViewCtrls[viewnum].IPAddr;
                if (string.IsNullOrEmpty(ipaddr) == false)
                {
                    // MaskTable holds one mask per address. The first entry for an address in list
                    // order receives it as MultiScreenChannel and removes it, so later entries on
                    // the same address keep their previous value.
                    if (MaskTable.ContainsKey(ipaddr) == true)
                    {
                        string mask = MaskTable[ipaddr];
                        this.UserViewCtrls[viewnum].MultiScreenChannel = mask;
                        MaskTable.Remove(ipaddr);
                    }
                }

                // Only views flagged by opeConnectSyncPlay are played, and SyncConnect is cleared
                // right after Play whatever Play returns.
                if (UserViewCtrls[viewnum].SyncConnect == true)
                {
                    this.VEStart(viewnum, false);

                    if (UserViewCtrls[viewnum].DeviceType == DeviceType_VISVR)
                    {
                        UserViewCtrls[viewnum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewnum].IPAddr, UserViewCtrls[viewnum].HttpPort, UserViewCtrls[viewnum].DispCH, DateTime.UtcNow);
                    }
                    // Each view starts at the PlayDateTime of its own request entry, on its own
                    // channel.
                    int res = UserViewCtrls[viewnum].Play(UserViewCtrls[viewnum].DispCH, SyncPlaySetList[i].PlayDateTime, 0);
                    this.UserViewCtrls[viewnum].SyncConnect = false;
                    // On success the view shows play state 1, starts its play timer and joins
                    // OnSyncPlayViewList. A FunctionNo 3 event with state SYNC for this view goes
                    // out through mc when mc is set. A view whose Play fails stays out of the
                    // group.
                    if (res == 0)
                    {
                        UserViewCtrls[viewnum].setPlayIconState(1, 0);
                        UserViewCtrls[viewnum].playTimerEnabled(true);
                        CgiDecoeder.setPlayState(viewnum, CgiDecoeder.CGIPLAYStatus[1]);

                        OnSyncPlayViewList.Add(viewnum);

                        OutputLog.OutputLog("Add viewNum[" + viewnum.ToString() + "] to OnSyncPlayList");

                        EventObj eventObj = new EventObj();
                        eventObj.FunctionNo = 3;
                        eventObj.MonitorStateNotice = new clsMonitorStateNotification();
                        eventObj.MonitorStateNotice.chNo = viewnum;
                        eventObj.MonitorStateNotice.MonitorState = "SYNC";
                        if (mc != null)
                        {
                            eventObj.MonitorWindowNumber = MonitorWindowNumber;
                            mc.sendmessage(eventObj);
                        }
                        eventObj = null;
                    }
                }
            }
        }
        #endregion
    }
}
