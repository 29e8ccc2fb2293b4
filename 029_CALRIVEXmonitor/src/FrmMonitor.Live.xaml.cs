/*
 * Applies new camera settings to the monitor window's view panels, one panel per view number,
 * switching each to live display or to recorded playback. opePSAPISet drives the flow. It first
 * stops live views that are still connected through opeChkCGI. It then gives each view either to
 * opeLive or to opeInsMultiPlay, and finally refreshes the address list used for health polling.
 * opeLive brings a panel to live display and guards each panel with its NowSetting flag. When the
 * panel's worker is busy, it parks the settings in ViewPSAPISet. Per-device dictionaries of
 * connection counters decide whether a panel only disconnects or fully closes. The remaining
 * helpers derive per-panel decode, resolution, fast-draw and audio-button state from the current
 * screen layout (Now_Div_Id).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.monitor.ImageWindow;

using System.Xml.Serialization;

using CALRIVEX.Lib.XML;


using System.Diagnostics;

using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.WriteLog;

using System.Windows.Threading;

namespace CALRIVEX.monitor
{
    public partial class FrmMonitor : Window
    {
        // 映像変更処理のメインルーチン
        private void opePSAPISet(Dictionary<int, ClsPSAPISetting> PSAPISettingList)
        {
            // Entry point for a batch of view changes, keyed by view number; a view whose PLAYCMD
            // is empty is treated as live and any other as playback.
            OutputLog.OutputLog("[call]opePSAPISet", LogLevel.INFO);
            // 録画機器との接続チェックを事前に行う(接続チェック処理のためCGI切り替え是ではタイムアウトフラグを確認しない)
            foreach (int viewNum in PSAPISettingList.Keys)
            {
                // Only live entries are pre-checked here; playback entries go straight to the
                // second loop.
                if (string.IsNullOrEmpty(PSAPISettingList[viewNum].PLAYCMD))
                {
                    opeChkCGI(viewNum, PSAPISettingList[viewNum]);
                }
            }

            //  リアルタイム画像の設定変更
            foreach (int viewNum in PSAPISettingList.Keys)
            {
                // When flgUseMonToCon is false, no view in the batch is changed, but
                // UpdateIPAforHlsCheck still runs after the loop.
                if (!flgUseMonToCon)
                {
                    break;
                }
                // The fisheye window is tied to the currently selected view, so only that view's
                // change is compared against it.
                ClsPSAPISetting setPSAPISet = PSAPISettingList[viewNum];
                if (viewNum == NowSelectViewNum)
                {
                    if ((fisheyeControl != null) && (fisheyeControl.Visible == true))
                    {
                        // 選択中のカメラの情報が変わったら魚眼画面を閉じる
                        FisheyeControlWF.PSAPISettings old = fisheyeControl.PSAPISettingInfo;
                        // The fisheye is identified by address plus channel joined by a space; a
                        // new address or a new channel number makes the strings differ and closes
                        // the window.
                        string oldValue = old.IPAddr + " " + old.DispCH.ToString();
                        string newValue = setPSAPISet.IPAddress + " " + setPSAPISet.CHNo.ToString();

                        // Equal strings leave the fisheye open, so reapplying the same camera to
                        // the selected view keeps it.
                        if (!oldValue.Equals(newValue))
                        {
                            fisheyeControl.Close();
                        }
                    }
                }

                // 動作モードが再生か否かで分岐
                if (string.IsNullOrEmpty(setPSAPISet.PLAYCMD))
                {
                    // Live path; opeLive returns early without work when the panel already shows
                    // these settings.
                    opeLive(viewNum, setPSAPISet);
                }else{
                    // HlsState must be filled from the recorder status list before opeInsMultiPlay
                    // runs, because it is looked up by the same address and port that the playback
                    // will use.
                    setPSAPISet.HlsState = GetHlsStsFromRecStatusList(setPSAPISet.IPAddress, setPSAPISet.PortNo);
                    opeInsMultiPlay(viewNum, setPSAPISet);
                }
            }
            UpdateIPAforHlsCheck();
        }
        /// <summary>
        /// Keeps _HlsChkIPAPortList in step with the panels and sends a health-status request only
        /// when an entry was added or changed.
        /// </summary>
        private void UpdateIPAforHlsCheck()
        {
            // upd stays false when every panel's "address:port" already matches its entry, so an
            // unchanged layout sends nothing.
            bool upd = false;
            // Walks every panel, not only the views in the last batch, so panels set by other
            // paths are also picked up.
            for (int viewNum=0; viewNum < UserViewCtrls.Count; viewNum++)
            {
                string ipa = UserViewCtrls[viewNum].IPAddr;
                // Panels without an address are skipped and keep whatever entry they had; this
                // method does not remove entries.
                if (!string.IsNullOrEmpty(ipa))
                {
                    // Key format is address, colon, HttpPort; for example a panel with HttpPort 80
                    // yields "<address>:80".
                    ipa = ipa + ":" + UserViewCtrls[viewNum].HttpPort.ToString();
                    if (!_HlsChkIPAPortList.ContainsKey( viewNum))
                    {
                        _HlsChkIPAPortList.Add(viewNum, ipa);
                        upd = true;
                    }
                    else if(_HlsChkIPAPortList[viewNum] != ipa)
                    {
                        _HlsChkIPAPortList[viewNum] = ipa;
                        upd = true;
                    }
                }
            }
            if(upd)
            {
                // The request is built fresh per change and carries function number 23 with event
                // number 0.
                CALRIVEX.Lib.RemoteTransObject.EventObj eventobj = new CALRIVEX.Lib.RemoteTransObject.EventObj();
                eventobj.EventNo = 0;
                eventobj.FunctionNo = 23;
                eventobj.GetHealthStatusReq = new ClsGetHealthStatus();
                eventobj.GetHealthStatusReq.IPAPortList = new List<string>();
                try
                {
                    // Several views showing the same device produce one list entry, because
                    // duplicates are filtered with Contains below.
                    foreach (int viewNumKey in _HlsChkIPAPortList.Keys)
                    {
                        string ipa = "";
                        try
                        {
                            // The lookup is wrapped so an entry that cannot be read becomes an
                            // empty string and is skipped instead of aborting the list.
                            ipa = _HlsChkIPAPortList[viewNumKey];
                        }
                        catch (Exception){}
                        if((!string.IsNullOrEmpty(ipa)) && (!eventobj.GetHealthStatusReq.IPAPortList.Contains(ipa)) )
                        {
                            eventobj.GetHealthStatusReq.IPAPortList.Add(ipa);
                        }
                    }
                }
                catch (Exception)
                {}
                // The request goes out only when at least one non-empty "address:port" was
                // collected, tagged with this window's MonitorWindowNumber.
                if (eventobj.GetHealthStatusReq.IPAPortList.Count > 0)
                {
                    eventobj.MonitorWindowNumber = MonitorWindowNumber;
                    mc.sendmessage(eventobj);
                }
                // The request's list and references are released after sending.
                eventobj.GetHealthStatusReq.IPAPortList.Clear();
                eventobj.GetHealthStatusReq.IPAPortList = null;
                eventobj.GetHealthStatusReq = null;
                eventobj = null;
            }
        }

        // 映像変更処理（録画機器接続チェック）
        private void opeChkCGI(int viewNum, ClsPSAPISetting lPSAPISet)
        {
            // Pre-check for one live view: stops a connected panel before new settings are
            // applied.
            OutputLog.OutputLog("[call]opeChkCGI:viewNum[" + viewNum + "]", LogLevel.INFO);

            // A panel that is not connected is only logged; nothing is stopped.
            if (UserViewCtrls[viewNum].ConnectFlg == true)
            {
                OutputLog.OutputLog("opeChkCGI:viewNum[" + viewNum + "] connectFlg[" + UserViewCtrls[viewNum].ConnectFlg + ":true ]", LogLevel.INFO);

                // 操作チェック状態の場合
                if (UserViewCtrls[viewNum].getPlayIconState == 0)
                {
                    // Only panels whose play icon state is 0 are stopped here; any other state
                    // returns at once with the panel left as it is.
                    OutputLog.OutputLog("opeChkCGI:viewNum[" + viewNum + "] PlayIconState[" + UserViewCtrls[viewNum].getPlayIconState + "]", LogLevel.INFO);

                    // 録画機能付きデバイスの場合
                    if (UserViewCtrls[viewNum].DeviceType == DeviceType_ASR500 ||
                        UserViewCtrls[viewNum].DeviceType == 4 ||
                        UserViewCtrls[viewNum].DeviceType == 1 ||
                        UserViewCtrls[viewNum].DeviceType == 0 ||
                        UserViewCtrls[viewNum].DeviceType == 6 ||
                        UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                    {
                        // CGIのチェックを行う
                        OutputLog.OutputLog("opeChkCGI:viewNum[" + viewNum + "] DeviceType[" + UserViewCtrls[viewNum].DeviceType + "]", LogLevel.INFO);

                        // Audio sending on view 0 is stopped before playback is halted.
                        opeAudioStop(viewNum);

                        // The return value decides the cleanup: 0 means the stop worked and the
                        // recorder connection is released.
                        int ret = UserViewCtrls[viewNum].PlayControl(1, 1, 0);
                        OutputLog.OutputLog("opeChkCGI:viewNum[" + viewNum + "] PlayControl(1,1,0) ret[" + ret + "]", LogLevel.INFO);


                        // On success the panel is disconnected through the counter table, marked
                        // unconnected and set to show black, so opeLive later sees ConnectFlg
                        // false and skips its own stop step.
                        if (ret == 0)
                        {
                            opeDisConncetHDR(viewNum);
                            UserViewCtrls[viewNum].ConnectFlg = false;
                            UserViewCtrls[viewNum].SettingBlackDisp = true;
                        }
                        else
                        {
                            // On failure only ConnectFlg is cleared; the connection entries in the
                            // counter table are left untouched.
                            OutputLog.OutputLog("opeChkCGI:viewNum[" + viewNum + "]Live Stop Failed", LogLevel.INFO);
                            UserViewCtrls[viewNum].ConnectFlg = false;
                        }
                        // Device types outside the listed set fall through with state 0 and the
                        // panel unchanged.
                        return;
                    }
                }
                else
                {
                    OutputLog.OutputLog("opeChkCGI:viewNum[" + viewNum + "] PlayIconState[" + UserViewCtrls[viewNum].getPlayIconState + "]", LogLevel.INFO);
                    return;
                }
            }
            else
            {
                OutputLog.OutputLog("opeChkCGI:viewNum[" + viewNum + "] connectFlg[" + UserViewCtrls[viewNum].ConnectFlg + ":false]", LogLevel.INFO);
            }
        }

        // リアルタイム映像操作
        private void opeLive(int viewNum, ClsPSAPISetting lPSAPISet)
        {
            // Applies one live setting to one panel; the NowSetting flag makes a second call for
            // the same panel a no-op while the first is in progress.
            OutputLog.OutputLog("[call]opeLive:viewNum[" + viewNum + "]", LogLevel.INFO);

            // ret starts at 0, so a panel that was not connected goes straight to the full live
            // setup below; only a PlayControl call can make it non-zero.
            int ret = 0;
            // Passed to opeLiveLocal so it knows whether the stop-and-resend in the non-check
            // branch succeeded.
            bool SetCgiSucceed = false;
            // SetCGI成功ならば、Trueを設定する

            // 操作パネル画面が全面表示の場合は一旦マスク領域を削除する
            try
            {
                // Face frames are cleared only on view 0, while _isFace is set, for device types
                // other than the two named constants, and only when no mask is shown.
                if ((true == _isFace) &&
                (0 == viewNum) &&
                DeviceType_ASR500 != UserViewCtrls[viewNum].DeviceType &&
                DeviceType_VISVR != UserViewCtrls[viewNum].DeviceType &&
                (UserViewCtrls[viewNum].MaskShow == false)
                )
                {
                    UserViewCtrls[viewNum].ClearAllFaceFrame();
                }
            }
            catch (Exception expl)
            {
                OutputLog.OutputLog("[Error]opeInsMultiPlay:[" + expl.ToString() + "]", LogLevel.INFO);

            }

            // Trace of the entry state for this panel.
            OutputLog.OutputLog("$$$ opeLive: UserViewCtrls[" + viewNum + "].NowSetting:" +
                UserViewCtrls[viewNum].NowSetting +
                ", DeviceType: " + UserViewCtrls[viewNum].DeviceType,
                LogLevel.TRACE);

            // 表示担当しているviewでのみ処理を通る
            if (UserViewCtrls[viewNum].NowSetting == false)
            {
                // Every return from here on resets NowSetting to false before leaving, so the
                // panel never stays locked.
                UserViewCtrls[viewNum].NowSetting = true;

                OutputLog.OutputLog("$$$ opeLive: UserViewCtrls[" + viewNum + "].ConnectFlg:" +
                    UserViewCtrls[viewNum].ConnectFlg, LogLevel.TRACE);

                // 既に接続済みの場合のみ、ここから
                if (UserViewCtrls[viewNum].ConnectFlg)
                {
                    // 操作チェック状態場合
                    if (UserViewCtrls[viewNum].getPlayIconState == 0)
                    {
                        // Connected panel in play icon state 0: the panel is stopped before new
                        // settings are applied, unless nothing changed.
                        OutputLog.OutputLog("$$$ opeLive: UserViewCtrls[viewNum].DeviceType:" +
                            UserViewCtrls[viewNum].DeviceType, LogLevel.TRACE);

                        // ＰＳ－ＡＰＩ設定値と表示担当PS-API設定値が同値か調べる
                        if (lPSAPISet.EqualParamLive(UserViewCtrls[viewNum]) == true)
                        {
                            // Identical settings mean no work; the lock is released and the
                            // running stream is kept.
                            UserViewCtrls[viewNum].NowSetting = false;
                            OutputLog.OutputLog("$$$ <<<PSAPISet is same as View.PSAPI=>No job, return>>>",
                                LogLevel.TRACE);
                            return;
                        }

                        // bgWorkerBusyでない（ビジー状態でない）時だけ処理を行う
                        if (UserViewCtrls[viewNum].bgwIsBusy == false)
                        {
                            // このタイミングで音声出力を一旦止める（音声受信は次の設定タイミング待ちとする）
                            // （SetCGIが失敗するパターンの場合の為にこのタイミングで）
                            opeAudioStop(viewNum);

                            // 画像処理を停止
                            ret = UserViewCtrls[viewNum].PlayControl(1, 1, 0);
                            // A successful stop releases the recorder connection through
                            // DisConnectHDR and leaves ret at 0, so the full setup below runs.
                            if (ret == 0)
                            {
                                OutputLog.OutputLog("opeLive:viewNum[" + viewNum + "] DisConnectHDR()",
                                    LogLevel.INFO);

                                DisConnectHDR(viewNum);
                                UserViewCtrls[viewNum].ConnectFlg = false;
                                UserViewCtrls[viewNum].SettingBlackDisp = true;
                            }
                            else
                            {
                                // The code is folded from the return value: whole tens of millions
                                // times 1000 plus the last three digits. For example -10001003
                                // gives -1×1000 + -3 = -1003. Integer division and remainder both
                                // keep the sign in C#.
                                int errCode = (ret / 10000000) * 1000 + (ret % 1000);
                                // On -1003 the settings are parked in ViewPSAPISet and the panel's
                                // background worker is started, if idle, to apply them later.
                                // Other non-zero codes fall through with ret non-zero, so the
                                // setup below is skipped.
                                if (errCode == -1003)
                                {
                                    UserViewCtrls[viewNum].ViewPSAPISet = lPSAPISet;
                                    if (UserViewCtrls[viewNum].bgwIsBusy == false)
                                    {
                                        // The busy flag is checked again, because the worker may
                                        // have started between the outer check and this point.
                                        UserViewCtrls[viewNum].bgw_start();
                                    }
                                    UserViewCtrls[viewNum].NowSetting = false;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // ビジーの場合は次にCGI設定する映像を保存して処理戻り
                            UserViewCtrls[viewNum].ViewPSAPISet = lPSAPISet;
                            // A busy worker will pick up ViewPSAPISet itself, so nothing else is
                            // done now.
                            UserViewCtrls[viewNum].NowSetting = false;
                            return;
                        }
                    }
                    // 操作チェック状態でない場合
                    else
                    {
                        // bgWorkerの処理の途中でもSetCGIを行いたい場合がある為
                        // !bgwIsBusyは判定を入れない
                        {
                            // PS-API経由の擬似再生を停止する為処理が必要
                            UserViewCtrls[viewNum].playTimerEnabled(false);

                            // 切り戻し前にチェックCGIをかけておく
                            // ※1台目への瞬断スイッチ時、まだチェックが終わっていないSetCGIのSpareによる瞬断続行が生じるのを予防
                            ret = UserViewCtrls[viewNum].PlayControl(0, 1, 0);
                            // Non-zero here skips the whole setup below; a -1003 result is parked
                            // for the worker in the final else branch.
                            if (ret == 0)
                            {
                                // Set only in this branch; the check-state branch always leaves it
                                // false.
                                SetCgiSucceed = true;

                                // 接続失敗から把握系の設定途中での設定切り替えによる瞬断再発生を予防
                                UserViewCtrls[viewNum].ConnectFlg = false;

                                // The sync mark shows the panel was on a shared recorder stream,
                                // so its reference in SyncPlayManageIPAddr is released. Without
                                // the mark, the panel is simply closed.
                                if (UserViewCtrls[viewNum].getSyncMarkVisible == Visibility.Visible)
                                {
                                    UserViewCtrls[viewNum].setSyncMarkVisible(Visibility.Hidden);

                                    // 録画機器ストリームマネージャに登録されているIPアドレスであるか確認
                                    string Ipaddress = UserViewCtrls[viewNum].IPAddr;
                                    // Counter rule: above 0 means other users remain, so only this
                                    // panel disconnects and the count drops by one; at 0 the panel
                                    // closes and the address leaves the table. Example: count 1 →
                                    // DisConnect, count 0; the next release → Close, entry
                                    // removed.
                                    if (true == SyncPlayManageIPAddr.ContainsKey(Ipaddress))
                                    {
                                        // 録画機器ストリームマネージャに登録されている
                                        if (SyncPlayManageIPAddr[Ipaddress] > 0)
                                        {
                                            // DisConnect rather than Close keeps the shared
                                            // recorder connection for the views still counted.
                                            UserViewCtrls[viewNum].DisConnect();

                                            // カウンタマイナス１
                                            SyncPlayManageIPAddr[Ipaddress]--;
                                        }
                                        else
                                        {
                                            // カウンタが0の場合、切断し設定マネージャから削除
                                            UserViewCtrls[viewNum].Close();
                                            SyncPlayManageIPAddr.Remove(Ipaddress);
                                        }
                                    }
                                    else
                                    {
                                        // 録画機器ストリームマネージャに登録されていない場合には切断
                                        UserViewCtrls[viewNum].Close();

                                    }

                                    // Httpタイムアウトの設定値を設定（インターバル時間以上の値を設定する）
                                    // ※状態把握系で行うとマルチトランザクション時のタイムアウト発生が起こる為キャプション側に移動
                                    UserViewCtrls[viewNum].HttpTimeout = 5;

                                    // 単画面再生時のレコードヘッダー取り扱い方法を設定
                                    // 0:初回のみ、1:毎回、2:もたれ4秒以上発生時は毎回
                                    UserViewCtrls[viewNum].SkipRecordGap = 1;

                                }
                                else
                                {
                                    UserViewCtrls[viewNum].Close();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 未接続の場合
                    if (UserViewCtrls[viewNum].getSyncMarkVisible == Visibility.Visible)
                    {
                        // An unconnected panel only loses a leftover sync mark; ret stays 0 and
                        // setup continues.
                        UserViewCtrls[viewNum].setSyncMarkVisible(Visibility.Hidden);
                    }

                }

                // フィッシュアイ矩形選択条件の取得と設定
                setFisheyeCropStyle(viewNum, lPSAPISet, true);
                // フィッシュアイの切り出し位置を指定サイズに戻す
                setFisheyeCropSizePos(viewNum, false, lPSAPISet);

                // Setup order matters: resolution, stream, display mode and colour first, then
                // setPSAPI, then setDecResolutionMode, which reads the stored settings. Mouse
                // input stays disabled until the end.
                if (ret == 0)
                {
                    // 解像度を設定
                    setResolutionALL(viewNum);

                    // マウスイベントを無効にする
                    UserViewCtrls[viewNum].MouseMoveEnable = 0;

                    // ストリームを設定
                    setStreamNum(Now_Div_Id, viewNum, lPSAPISet.StreamFormat, lPSAPISet.IPAddress, lPSAPISet.CHNo);
                    // dispModeSelectを設定
                    setDispMode(viewNum);
                    // H264カラーとレンジの設定
                    setH264ColorRangeMode(viewNum);

                    // PsAPI情報を保持する
                    UserViewCtrls[viewNum].setPSAPI(lPSAPISet);

                    // 保存モードを設定する（PSAPI情報を保持してから設定する必要あり）
                    setDecResolutionMode(viewNum);

                    // ドラッグズームモードを無効にする
                    UserViewCtrls[viewNum].opeClearDragzoom();

                    // プライバシーマスク
                    usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], lPSAPISet.IPAddress, lPSAPISet.CHNo);

                    // リアルタイム画面が表示
                    if (UserViewCtrls[viewNum].IsVisible)
                    {
                        // リアルタイム映像が表示され場合：Live動作
                        setLiveRate(viewNum);

                        // MPEG4かH.264のポート値を設定する
                        setMpeg4H264Port(viewNum);

                        // 音声受信状態を調べる
                        if (viewNum == 0)
                        {
                            // Audio buttons belong to view 0 only, so other views skip the audio
                            // check.
                            opeAudioCheck(viewNum);
                        }

                        // Debug trace of whether the stop-and-resend succeeded.
                        System.Diagnostics.Trace.WriteLine("nesSendCGI[" + SetCgiSucceed + "]");

                        // リアルタイム開始処理
                        opeLiveLocal(viewNum, SetCgiSucceed);
                    }
                    else
                    {
                        // リアルタイム映像が表示されない場合：Clip動作
                        UserViewCtrls[viewNum].BeforeConnectFlg = true;
                        // A hidden panel is not started; it is marked for a later connect and its
                        // play icon reset.
                        UserViewCtrls[viewNum].setPlayIconState(0, 0);
                    }
                    // マウスイベントを有効にする
                    UserViewCtrls[viewNum].MouseMoveEnable = 1;
                }
                else
                {
                    // Same folding as above; only -1003 is acted on, and the pending settings are
                    // parked for the background worker.
                    int ret_att = (ret / 10000000) * 1000 + (ret % 1000);
                    if (ret_att == -1003)
                    {
                        // ビジーの場合は次にCGI設定する映像を保存して処理戻り
                        UserViewCtrls[viewNum].ViewPSAPISet = lPSAPISet;
                        if (UserViewCtrls[viewNum].bgwIsBusy == false)
                        {
                            UserViewCtrls[viewNum].bgw_start();
                        }
                    }
                }

                // 設定中フラグを解除する
                UserViewCtrls[viewNum].NowSetting = false;
            }
        }

        // 音声操作用ボタン表示制御
        private void opeAudioCheck(int viewNum)
        {
            // Sets the error marks, the window's audio buttons and the panel's audio marks to
            // match what the panel reports it can receive or send.
            OutputLog.OutputLog("[call]opeAudioCheck:viewNum[" + viewNum + "]", LogLevel.INFO);

            // エラーマーク：非表示にする
            if (UserViewCtrls[viewNum].AudioRcvErrorMarkVisible == Visibility.Visible)
            {
                // Stale receive and send error marks are hidden at the start of every check.
                UserViewCtrls[viewNum].AudioRcvErrorMarkVisible = Visibility.Hidden;
            }
            if (UserViewCtrls[viewNum].AudioSndErrorMarkVisible == Visibility.Visible)
            {
                UserViewCtrls[viewNum].AudioSndErrorMarkVisible = Visibility.Hidden;
            }

            // 音声受信チェックボタン
            if (UserViewCtrls[viewNum].checkAudioRecep() == true)
            {
                // Receiving is possible: the window button is shown and AudioRcvEnable is set to
                // 1.
                if (Btn_AudioRcvMarkVisible == Visibility.Hidden)
                {
                    Btn_AudioRcvMarkVisible = Visibility.Visible;
                }

                UserViewCtrls[viewNum].AudioRcvEnable = 1;								// 音声受信：可能状態
                // AudioRcvMute 0 restores the receive mark; any other value keeps it hidden.
                if (UserViewCtrls[viewNum].AudioRcvMute == 0)							// （ボタン操作前の）前回の受信状態
                {
                    UserViewCtrls[viewNum].AudioRcvMarkVisible = Visibility.Visible;
                }
                else
                {
                    if (UserViewCtrls[viewNum].AudioRcvMarkVisible == Visibility.Visible)
                    {
                        UserViewCtrls[viewNum].AudioRcvMarkVisible = Visibility.Hidden;
                    }
                }
            }
            else
            {
                // Receiving impossible: the button, enable flag and mark are all turned off
                // together.
                if (Btn_AudioRcvMarkVisible != Visibility.Hidden)
                {
                    Btn_AudioRcvMarkVisible = Visibility.Hidden;
                }

                UserViewCtrls[viewNum].AudioRcvEnable = 0;								// 音声受信：不可能状態
                UserViewCtrls[viewNum].AudioRcvMarkVisible = Visibility.Hidden;
            }

            // 音声送信チェックボタン
            if (UserViewCtrls[viewNum].checkAudioTrans() == true)
            {
                // The send button only follows checkAudioTrans; the send mark itself is not turned
                // on here.
                if (Btn_AudioSndMarkVisible == Visibility.Hidden)
                {
                    Btn_AudioSndMarkVisible = Visibility.Visible;
                }
            }
            else
            {
                if (Btn_AudioSndMarkVisible != Visibility.Hidden)
                {
                    Btn_AudioSndMarkVisible = Visibility.Hidden;
                }

                // When sending is impossible, a visible send mark is hidden too.
                if (UserViewCtrls[viewNum].AudioSndMarkVisible == Visibility.Visible)
                {
                    UserViewCtrls[viewNum].AudioSndMarkVisible = Visibility.Hidden;
                }
            }
        }

        // HDR通知の終了
        private void DisConnectHDR(int viewNum)
        {
            // Releases the recorder connection only for the listed device types; for any other
            // type the panel is neither disconnected nor closed here.
            OutputLog.OutputLog("[Call]DisConnectHDR viewNum[" + viewNum + "]", LogLevel.INFO);

            if (UserViewCtrls[viewNum].DeviceType == 4 ||
                UserViewCtrls[viewNum].DeviceType == 1 ||
                UserViewCtrls[viewNum].DeviceType == 0 ||
                UserViewCtrls[viewNum].DeviceType == 6 ||
                UserViewCtrls[viewNum].DeviceType == DeviceType_ASR500 ||	// ASR500
                UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
            {
                // HDR管理テーブルのカウンタ数を調べ、切断またはCloseする
                opeDisConncetHDR(viewNum);
            }
        }

        // 音声送信ストップ
        private void opeAudioStop(int viewNum)
        {
            // Stops audio sending only on view 0 and only while its send mark is visible; other
            // views return without change.
            OutputLog.OutputLog("[Call]opeAudioStop viewNum[" + viewNum + "]", LogLevel.INFO);

            // 音声送信も止める
            if (UserViewCtrls[viewNum].AudioSndMarkVisible == Visibility.Visible && viewNum == 0)
            {
                // The mark is hidden after the stop request whatever AudioSend returns.
                int ret = UserViewCtrls[viewNum].AudioSend(0);  // 停止（前回が送信中で、今回が停止の場合）
                UserViewCtrls[viewNum].AudioSndMarkVisible = Visibility.Hidden;
            }
        }

        // 音声送信
        private void opeAudioSendBtnHidden(int viewNum)
        {
            // Hides the window's send button only when view 0 is the target and its panel is
            // visible.
            OutputLog.OutputLog("[Call]opeAudioSendBtnHidden viewNum[" + viewNum + "]", LogLevel.INFO);

            if (Btn_AudioSndMarkVisible == Visibility.Visible &&
                viewNum == 0 &&
                UserViewCtrls[viewNum].IsVisible)
            {
                Btn_AudioSndMarkVisible = Visibility.Hidden;
            }
        }

        // 音声受信
        private void opeAudioRcvBtnVisible(int viewNum)
        {
            // Shows the window's receive button for view 0 only when its panel is visible; it
            // never hides the button.
            OutputLog.OutputLog("[Call]opeAudioRcvBtnVisible viewNum[" + viewNum + "]", LogLevel.INFO);

            if (viewNum == 0 &&
                UserViewCtrls[viewNum].IsVisible)
            {
                Btn_AudioRcvMarkVisible = Visibility.Visible;
            }
        }


        /// <summary>
        /// //高速描画モード設定(Live)
        /// </summary>
        /// <param name="viewNum"></param>
        private void opeSetSmoothLive(int viewNum)
        {
            // Sets FastLiveMode for a panel from the current screen count and the mSmoothFastLive
            // threshold.
            OutputLog.OutputLog("[Call]opeSetSmoothLive viewNum[" + viewNum + "]", LogLevel.INFO);

            // Maps the layout to its screen count; any layout not listed counts as 1.
            short now_pattern = 0;
            switch (Now_Div_Id)
            {
                case DIV.DIV_1:
                    now_pattern = 1;
                    break;
                case DIV.DIV_2:
                    now_pattern = 2;
                    break;
                case DIV.DIV_3:
                    now_pattern = 3;
                    break;
                case DIV.DIV_4:
                    now_pattern = 4;
                    break;
                case DIV.DIV_5:
                    now_pattern = 5;
                    break;
                case DIV.DIV_6:
                    now_pattern = 6;
                    break;
                case DIV.DIV_7:
                    now_pattern = 7;
                    break;
                case DIV.DIV_9:
                    now_pattern = 9;
                    break;
                case DIV.DIV_10:
                    now_pattern = 10;
                    break;
                case DIV.DIV_13:
                    now_pattern = 13;
                    break;
                case DIV.DIV_16:
                    now_pattern = 16;
                    break;
                default:
                    now_pattern = 1;
                    break;
            }

            // Fast drawing turns on when the screen count is at or below the threshold. Example:
            // threshold 4 with DIV_4 → 4 ≤ 4 → 1; with DIV_9 → 9 > 4 → 0. Values not listed, such
            // as 8, turn it off.
            switch (mSmoothFastLive)
            {
                case 0: // 設定が無かった場合
                    UserViewCtrls[viewNum].FastLiveMode = 0;
                    break;

                case 1:	// 1画面以上
                case 2:	// 2画面以上
                case 3:	// 3画面以上
                case 4:	// 4画面以上
                case 5:	// 5画面以上
                case 6:	// 6画面以上
                case 7:	// 7画面以上
                case 9:	// 9画面以上
                case 10:	// 10画面以上
                case 13:	// 13画面以上
                case 16:	// 16画面以上
                    if (now_pattern <= mSmoothFastLive)
                    {
                        UserViewCtrls[viewNum].FastLiveMode = 1;
                    }
                    else
                    {
                        UserViewCtrls[viewNum].FastLiveMode = 0;
                    }
                    break;

                // 1～16以外は高速描画を無効とする
                default:
                    UserViewCtrls[viewNum].FastLiveMode = 0;
                    break;
            }
        }
        /// <summary>
        /// //転送間引き対策
        /// </summary>
        /// <param name="viewNum"></param>
        private void opeSetDecBufferNum(int viewNum)
        {
            // Chooses the transfer thinning mode and decode buffer count for a panel from
            // mDecBufferNum and the layout.
            OutputLog.OutputLog("[Call]opeSetDecBufferNum viewNum[" + viewNum + "]", LogLevel.INFO);

            OutputLog.OutputLog("[mDecBufferNum-Before]" + mDecBufferNum, LogLevel.INFO);
            OutputLog.OutputLog("[Now_Disp_Pattern]" + Now_Disp_Pattern, LogLevel.INFO);
            OutputLog.OutputLog("[MonitorWindowNumber]" + MonitorWindowNumber, LogLevel.INFO);

            // Thinning is used only when mDecBufferNum is non-zero and the layout has 1 to 4
            // screens; every other case sets TransIntervalMode 0 and leaves DecBufferNum
            // unchanged.
            if (mDecBufferNum != 0)
            {
                if ((Now_Div_Id == DIV.DIV_1) ||
                    (Now_Div_Id == DIV.DIV_2) ||
                    (Now_Div_Id == DIV.DIV_3) ||
                    (Now_Div_Id == DIV.DIV_4))
                {

                    OutputLog.OutputLog("Set TransIntervalMode = " + 1, LogLevel.INFO);
                    UserViewCtrls[viewNum].TransIntervalMode = 1;


                    // Values 1 to 4 are raised to 5 and written back to the field, so later calls
                    // also see 5. Example: 3 → 5. Zero never reaches here, and values of 5 or more
                    // pass through unchanged.
                    if (mDecBufferNum >= 1 && mDecBufferNum <= 4)
                    {
                        mDecBufferNum = 5;
                    }

                    OutputLog.OutputLog("[mDecBufferNum-After]" + mDecBufferNum, LogLevel.INFO);
                    UserViewCtrls[viewNum].DecBufferNum = mDecBufferNum;
                    return;
                }
            }
            OutputLog.OutputLog("Set TransIntervalMode = " + 0, LogLevel.INFO);
            UserViewCtrls[viewNum].TransIntervalMode = 0;

        }

        /// <summary>
        /// //高速描画モード設定(Play)
        /// </summary>
        /// <param name="viewNum"></param>
        private void opeSetSmoothFastPlay(int viewNum)
        {
            // Playback counterpart of opeSetSmoothLive, setting FastPlayMode with the same
            // threshold rule from mSmoothFastPlay and also refreshing the playback timing values.
            OutputLog.OutputLog("[Call]opeSetSmoothFastPlay viewNum[" + viewNum + "]", LogLevel.INFO);

            short now_pattern = 0;
            switch (Now_Div_Id)
            {
                case DIV.DIV_1:
                    now_pattern = 1;
                    break;
                case DIV.DIV_2:
                    now_pattern = 2;
                    break;
                case DIV.DIV_3:
                    now_pattern = 3;
                    break;
                case DIV.DIV_4:
                    now_pattern = 4;
                    break;
                case DIV.DIV_5:
                    now_pattern = 5;
                    break;
                case DIV.DIV_6:
                    now_pattern = 6;
                    break;
                case DIV.DIV_7:
                    now_pattern = 7;
                    break;
                case DIV.DIV_9:
                    now_pattern = 9;
                    break;
                case DIV.DIV_10:
                    now_pattern = 10;
                    break;
                case DIV.DIV_13:
                    now_pattern = 13;
                    break;
                case DIV.DIV_16:
                    now_pattern = 16;
                    break;
                default:
                    now_pattern = 1;
                    break;
            }

            // Same rule as live: FastPlayMode 1 when the screen count ≤ mSmoothFastPlay for a
            // listed threshold, otherwise 0.
            switch (mSmoothFastPlay)
            {
                // 設定が無かった場合
                case 0:
                    UserViewCtrls[viewNum].FastPlayMode = 0;
                    break;

                case 1:	// 1画面以上
                case 2:	// 2画面以上
                case 3:	// 3画面以上
                case 4:	// 4画面以上
                case 5:	// 5画面以上
                case 6:	// 6画面以上
                case 7:	// 7画面以上
                case 9:	// 9画面以上
                case 10:	// 10画面以上
                case 13:	// 13画面以上
                case 16:	// 16画面以上
                    if (now_pattern <= mSmoothFastPlay)
                    {
                        UserViewCtrls[viewNum].FastPlayMode = 1;
                    }
                    else
                    {
                        UserViewCtrls[viewNum].FastPlayMode = 0;
                    }
                    break;

                // 1～16以外は高速描画を無効とする
                default:
                    UserViewCtrls[viewNum].FastPlayMode = 0;
                    break;
            }

            // 早送り画像描画間隔設定値を再設定（画面分割数に応じて変更する）
            // （録画時間管理も含み動的に変更できるのでここで設定し直しておく）
            CALRIVEX.Lib.RegistryAccess.ClsRegAccess reg = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
            // A new registry accessor is created on every call, so changed values take effect on
            // the next playback setup without a restart.
            int StoredSleep4OrLess = reg.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Play", "StoredSleep4OrLess", 0, 0, int.MaxValue);
            int StoredSleepOther = reg.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Play", "StoredSleepOther", 0, 0, int.MaxValue);

            // Layouts of 4 screens or fewer use StoredSleep4OrLess; 5 or more use
            // StoredSleepOther. Unlisted layouts count as 1 screen.
            if (now_pattern <= 4)
            {
                // SleepMilliseconds : 4画面以下
                UserViewCtrls[viewNum].SleepMilliseconds = StoredSleep4OrLess;
            }
            else
            {
                // SleepMilliseconds : 5画面以上 & その他
                UserViewCtrls[viewNum].SleepMilliseconds = StoredSleepOther;
            }

            // AutoLowRateModeTime is read with 10000 passed where the sleep values pass 0.
            UserViewCtrls[viewNum].AutoLowRateModeTime =
                reg.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Play", "AutoLowRateModeTime", 10000, 0, int.MaxValue);
        }

        // HDR通知の終了
        private void opeDisConncetHDR(int viewNum)
        {
            // Releases one panel's use of a recorder connection, counted per address in
            // LiveHDRManageIPA.
            OutputLog.OutputLog("###[Call]opeDisConncetHDR viewNum[" + viewNum + "]", LogLevel.INFO);

            string ipaddr = UserViewCtrls[viewNum].IPAddr;
            // An address missing from the counter table is closed outright, and its UID entry is
            // dropped if present.
            if (LiveHDRManageIPA.ContainsKey(ipaddr))
            {
                int mgwrCountVal = LiveHDRManageIPA[ipaddr];
                // Count ≥ 1: other users remain, so only this panel disconnects and the count
                // drops by one. Example: 2 → DisConnect, 1.
                if (mgwrCountVal >= 1)
                {
                    // 現状PsAPI保持に印写存在するストリームの登録情報がないため、
                    // 切断処理は行わない
                    UserViewCtrls[viewNum].DisConnect();
                    // The decremented count is written back so the next release sees it.
                    LiveHDRManageIPA[ipaddr] = mgwrCountVal - 1;
                }
                else
                {
                    // カウンタが0の場合、切断し設定マネージャから削除
                    UserViewCtrls[viewNum].Close();
                    // At count 0 both the counter entry and the matching UID entry are removed
                    // after Close, so a later connect starts fresh.
                    LiveHDRManageIPA.Remove(ipaddr);
                    if (LiveHDRManageUID.ContainsKey(ipaddr))
                    {
                        LiveHDRManageUID.Remove(ipaddr);
                    }
                }
            }
            else
            {
                // 録画機器ストリームマネージャに登録されていない場合には切断
                UserViewCtrls[viewNum].Close();
                // The UID entry is removed even when no counter entry existed, so the two tables
                // do not hold stale addresses.
                if (LiveHDRManageUID.ContainsKey(ipaddr))
                {
                    LiveHDRManageUID.Remove(ipaddr);
                }
            }
        }

        /// <summary>
        /// Picks the per-layout row of the JPEG, MPEG-4 and H.264 resolution tables and the H.264
        /// stream table for one panel, then refreshes the decode mode and quick-sync data.
        /// </summary>
        private void setResolutionALL(int viewNum)
        {
            OutputLog.OutputLog("[Call]setResolutionALL", LogLevel.INFO);

            // Row 0 is used for DIV_1 and any layout not listed. The tables must hold at least
            // four rows, since the highest row used is 3.
            int Resolutiontableindex = 0;

            switch (Now_Div_Id)
            {
                case DIV.DIV_4:
                    Resolutiontableindex = 1;
                    break;

                case DIV.DIV_9:
                    Resolutiontableindex = 2;
                    break;

                case DIV.DIV_16:
                    Resolutiontableindex = 3;
                    break;

                case DIV.DIV_7:
                    // In DIV_7, views 0 to 2 use row 1 and the rest row 3; DIV_10 splits at views
                    // 0 to 1, DIV_13 at view 0 alone, DIV_5 uses rows 1 and 2 split at view 2, and
                    // DIV_6 uses rows 1 and 3 split at view 3.
                    if (viewNum > 2)
                    {
                        Resolutiontableindex = 3;
                    }
                    else
                    {
                        Resolutiontableindex = 1;
                    }
                    break;

                case DIV.DIV_10:
                    if (viewNum > 1)
                    {
                        Resolutiontableindex = 3;
                    }
                    else
                    {
                        Resolutiontableindex = 1;
                    }
                    break;

                case DIV.DIV_13:
                    if (viewNum > 0)
                    {
                        Resolutiontableindex = 3;
                    }
                    else
                    {
                        Resolutiontableindex = 1;
                    }
                    break;

                case DIV.DIV_2:
                    Resolutiontableindex = 1;

                    break;

                case DIV.DIV_3:
                    Resolutiontableindex = 1;

                    break;

                case DIV.DIV_5:
                    if (viewNum < 2)
                    {
                        Resolutiontableindex = 1;
                    }
                    else
                    {
                        Resolutiontableindex = 2;
                    }
                    break;

                case DIV.DIV_6:
                    if (viewNum < 3)
                    {
                        Resolutiontableindex = 1;
                    }
                    else
                    {
                        Resolutiontableindex = 3;
                    }
                    break;

                case DIV.DIV_1:

                    break;
            }

            // クイックシンク用に保存したビデオのレートとタイプを消去
            clearQuickSyncVideo(viewNum);

            // The quick-sync data is cleared before these four setters and saved again after them,
            // so it reflects the new resolution and stream.
            setResolutionNum(viewNum, m_JpegResolution[Resolutiontableindex]);
            setMpeg4ResolutionNum(viewNum, m_Mpeg4Resolution[Resolutiontableindex]);
            setH264ResolutionNum(viewNum, m_H264Resolution[Resolutiontableindex]);
            setH264StreamNum(viewNum, m_H264StreamNo[Resolutiontableindex]);

            setDecResolutionMode(viewNum);

            // クイックシンク用にビデオのレートとタイプを保存
            setQuickSyncVideo(viewNum);
        }

        /// <summary>
        /// Sets the panel's decode resolution mode to 3 or 0 from its stream format and the H.264
        /// resolution for its layout row. Its row mapping matches setResolutionALL and must be kept
        /// in step with it.
        /// </summary>
        private void setDecResolutionMode(int viewNum)
        {
            OutputLog.OutputLog("[Call]setDecResolutionMode(viewNum : " + viewNum + ")", LogLevel.INFO);

            // Row selection repeats setResolutionALL case by case, so both methods read the same
            // H.264 table entry for a panel.
            int Resolutiontableindex = 0;

            switch (Now_Div_Id)
            {
                case DIV.DIV_4:
                    Resolutiontableindex = 1;
                    break;

                case DIV.DIV_9:
                    Resolutiontableindex = 2;
                    break;

                case DIV.DIV_16:
                    Resolutiontableindex = 3;
                    break;

                case DIV.DIV_7:
                    if (viewNum > 2)
                    {
                        Resolutiontableindex = 3;
                    }
                    else
                    {
                        Resolutiontableindex = 1;
                    }
                    break;

                case DIV.DIV_10:
                    if (viewNum > 1)
                    {
                        Resolutiontableindex = 3;
                    }
                    else
                    {
                        Resolutiontableindex = 1;
                    }
                    break;

                case DIV.DIV_13:
                    if (viewNum > 0)
                    {
                        Resolutiontableindex = 3;
                    }
                    else
                    {
                        Resolutiontableindex = 1;
                    }
                    break;

                case DIV.DIV_2:
                    Resolutiontableindex = 1;

                    break;

                case DIV.DIV_3:
                    Resolutiontableindex = 1;

                    break;

                case DIV.DIV_5:
                    if (viewNum < 2)
                    {
                        Resolutiontableindex = 1;
                    }
                    else
                    {
                        Resolutiontableindex = 2;
                    }
                    break;

                case DIV.DIV_6:
                    if (viewNum < 3)
                    {
                        Resolutiontableindex = 1;
                    }
                    else
                    {
                        Resolutiontableindex = 3;
                    }
                    break;

                case DIV.DIV_1:

                    break;
            }

            // iPropsAPIデフォルト値 0: Bモード
            // 3: Aモード（コントローラ設定使用)
            int setValue = 0;
            // Only stream formats 3 and 6 can get mode 3; every other format gets 0.
            if (UserViewCtrls[viewNum].StreamFormat == 3 ||
                UserViewCtrls[viewNum].StreamFormat == 6)
            {
                // 配信タイプがH.264（Stream形式を問わず）の場合
                // H.264解像度設定値が「安定」か「高速」の場合だけ
                // 保存モードをAモードに変更する
                if (m_H264Resolution[Resolutiontableindex] != 0)
                {
                    setValue = 3;
                }
            }

            // The property is written only when the value changes; an equal value is just logged.
            if (UserViewCtrls[viewNum].DecResolutionMode != setValue)
            {
                UserViewCtrls[viewNum].DecResolutionMode = setValue;
                OutputLog.OutputLog("PS-API No"
                    + viewNum
                    + " setDecResolutionMode:" + setValue,
                    LogLevel.TRACE);
            }
            else
            {
                OutputLog.OutputLog("PS-API No"
                    + viewNum
                    + " setDecResolutionMode:not set(" + setValue + ")",
                    LogLevel.TRACE);
            }
        }

        /// <summary>
        /// Short form that starts live display with SetCgiSucceed assumed true.
        /// </summary>
        private void opeLiveLocal(int viewNum)
        {
            opeLiveLocal(viewNum, true);
        }
    }
}
