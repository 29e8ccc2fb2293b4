/*
 * Starts live video on one view of the monitor window and handles the screen and connection state
 * when that fails. opeLiveLocal takes a view from UserViewCtrls and, for the SDK device types,
 * opens or reuses one connection handle per IP address. It then sets up playback and calls
 * PlayLive; on success it updates the view and CGI state, and it can notify the share target
 * through mc. Any failed open, connect or play goes to opePlayLiveFailed, which shows the error
 * mark. For the -99 result it also tears down audio, mask and zoom, and then releases the
 * connection bookkeeping or restarts playback depending on the view's play state. Both methods
 * share the per-IP dictionaries LiveHDRManageUID (handle), LiveHDRManageIPA (count of extra views
 * on that handle) and SyncPlayManageIPAddr, and must keep them in step.
 */
using System;
using System.Collections.Generic;
using System.Web;

using WF = System.Windows.Forms;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;

using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.XML;
using System.Xml.Linq;
using CALRIVEX.monitor.ImageWindow;
using System.Windows.Threading;
using DrareRix;
using System.Diagnostics;
using System.Management;

namespace CALRIVEX.monitor
{
    /// <summary>
    /// FrmMonitor.xaml の相互作用ロジック
    /// </summary>
    public partial class FrmMonitor : Window
    {
        /// <summary>
        /// ライブを実行する（デバイスロード前）
        /// </summary>
        /// <param name="viewNum">操作対象の画面番号</param>
        /// <param name="nesProcSend">N+1関連の共有先への送信が必要か</param>
        private void opeLiveLocal(int viewNum, bool nesProcSend)
        {
            // The whole start sequence is inside one try, so an exception is logged at Assert
            // level and swallowed, leaving the view in whatever state had been reached when it was
            // thrown.
            try
            {
                OutputLog.OutputLog("[call]opeLiveLocal:viewNum[" + viewNum.ToString() + "]nesProcSend[" + nesProcSend.ToString() + "]");
                // The black-picture flag is reset before anything else, so it is cleared even when
                // the view is hidden and nothing is started.
                UserViewCtrls[viewNum].blackPicture = false;
                //マスク表示１回目ならFaceクリア
                try
                {
                    // Face frames are cleared only when face mode is on, the view is number 0, the
                    // device is neither ASR500 nor VISVR, and no privacy mask is shown yet; the
                    // separate try keeps a failure here from stopping the live start.
                    if (_isFace)
                    {
                        if (viewNum == 0)
                        {
                            if (UserViewCtrls[viewNum].DeviceType != DeviceType_ASR500 && UserViewCtrls[viewNum].DeviceType != DeviceType_VISVR)
                            {
                                if (UserViewCtrls[viewNum].MaskShow == false)
                                {
                                    UserViewCtrls[viewNum].ClearAllFaceFrame();
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    OutputLog.OutputLog("[Error]opeInsMultiPlay:[" + e.ToString() + "]");
                }
                //開けているビューのみ
                if (UserViewCtrls[viewNum].IsVisible)
                {
                    //表示座標取得
                    UserViewCtrls[viewNum].savePSAPISettingData();

                    // EV-9000ここから
                    // EV-9000で動画表示中にHTTP Loadを実施し、そのままSDK Playをすると
                    // EV-9000は直前のHTTP Load要求が動画表示要求だと思い込み、レスポンスを返すと同時に
                    // HTTP Loadで遷移するURIのデータも送信し始め、コンテンツが崩れることがあるため、
                    // SDK Loadの直前にHTTP Loadでabortさせる
                    if (UserViewCtrls[viewNum].DeviceType == DeviceType_ASR500 && UserViewCtrls[viewNum].IsASR500Visible())
                    {
                        // This close runs before the handle lookup below, so the ASR500 view is
                        // reset before it is opened again.
                        UserViewCtrls[viewNum].Close();
                    }
                    // EV-9000ここまで
                    // EV-9002ここから

                    if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR && UserViewCtrls[viewNum].IsVISVRVisible())
                    {
                        // The VISVR view is closed here too, before Open is called for it in the
                        // handle lookup below.
                        UserViewCtrls[viewNum].Close();
                    }
                    // EV-9002ここまで

                    //SDKVerの場合
                    if (UserViewCtrls[viewNum].DeviceType == (ushort)DeviceType.SA ||
                        UserViewCtrls[viewNum].DeviceType == (ushort)DeviceType.SR ||
                        UserViewCtrls[viewNum].DeviceType == (ushort)DeviceType.VB ||
                        UserViewCtrls[viewNum].DeviceType == (ushort)DeviceType.VR ||
                        UserViewCtrls[viewNum].DeviceType == DeviceType_ASR500 ||
                        UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                    {
                        // The IP address is the key of both live dictionaries, so several views
                        // showing channels of one device share a single handle.
                        string IP = UserViewCtrls[viewNum].IPAddr;
                        int nConnect;
                        // No handle is recorded for this IP yet, so this view becomes the first
                        // user and obtains one.
                        if (LiveHDRManageUID.ContainsKey(IP) == false)
                        {
                            int UID;
                            // ASR500 takes UID 0, which fails the UID > 0 test, so nothing is
                            // stored in the dictionaries; nConnect is also 0, which passes the
                            // negative check further down. An ASR500 view therefore takes this
                            // first-user branch on every call.
                            if (UserViewCtrls[viewNum].DeviceType == DeviceType_ASR500)
                            {
                                UID = 0;
                            }
                            else if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                            {
                                // Open returns the new handle, or a value of 0 or below when it
                                // fails.
                                UID = UserViewCtrls[viewNum].Open();
                            }
                            else
                            {
                                // The other SDK types (SA, SR, VB, VR) open their handle the same
                                // way as VISVR.
                                UID = UserViewCtrls[viewNum].Open();
                            }

                            nConnect = UID;
                            // Only a positive handle is registered, with a count of 0, meaning one
                            // view holds the handle and no extra views share it. A negative Open
                            // result leaves both dictionaries untouched and is caught by the
                            // nConnect check below.
                            if (UID > 0)
                            {
                                LiveHDRManageUID[IP] = UID;
                                LiveHDRManageIPA[IP] = 0;
                                OutputLog.OutputLog("###opeLiveLocal viewNum[" + viewNum.ToString() + "] IPAddress[" + IP + "] nConnect[" + LiveHDRManageIPA[IP].ToString() + "]");
                            }
                        }
                        else
                        {
                            // A later view on an already-open IP reuses the stored handle through
                            // Connect instead of opening a new one.
                            int UID = LiveHDRManageUID[IP];
                            nConnect = UserViewCtrls[viewNum].Connect(UID);
                            // -99 is let through this check, so the count below is still
                            // incremented before the later nConnect < 0 test sends -99 to the
                            // failure handler. For example, a count of 1 becomes 2, and
                            // opePlayLiveFailed then runs its -99 teardown, which decrements it
                            // again.
                            if (nConnect < 0 && nConnect != -99)
                            {
                                //開けないパターン
                                opePlayLiveFailed(viewNum, nConnect);
                                return;
                            }

                            if (LiveHDRManageIPA.ContainsKey(IP) == true)
                            {
                                // Each further view sharing the handle adds one to the count: the
                                // first view is 0, a second view makes it 1, a third makes it 2.
                                LiveHDRManageIPA[IP]++;
                                OutputLog.OutputLog("opeLiveLocal viewNum[" + viewNum.ToString() + "] IPAddress[" + IP + "] nConnect[" + LiveHDRManageIPA[IP].ToString() + "]");
                            }
                            else
                            {
                                OutputLog.OutputLog("[call]opeLiveLocal Add時,Keyなし");
                                // If a handle exists but no count entry does, the count restarts
                                // at 1, as though this were the second view on the IP.
                                LiveHDRManageIPA[IP] = 1;
                            }
                        }
                        // This catches a negative Open result from the first-user branch and the
                        // -99 that the Connect branch let through.
                        if (nConnect < 0)
                        {
                            //開けないパターン
                            opePlayLiveFailed(viewNum, nConnect);
                            return;
                        }
                        IP = null;
                    }

                    //同期再生設定
                    opeSetSmoothLive(viewNum);
                    //LIVE受信バッファ
                    opeSetDecBufferNum(viewNum);
                    // アスペクト比＆表示サイズVIEW再生
                    VEStart(viewNum, false);

                    //EV-9002ここから
                    if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                    {
                        // For VISVR, the camera ID for the displayed channel is looked up with the
                        // current UTC time after VEStart and before PlayLive, so it is in place
                        // when playback begins.
                        UserViewCtrls[viewNum].curVISVRCamID = this.RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, UserViewCtrls[viewNum].DispCH, DateTime.UtcNow);
                    }
                    //EV-9002ここまで

                    int ret = UserViewCtrls[viewNum].PlayLive(UserViewCtrls[viewNum].DispCH, 1);
                    // PlayLive returns 0 on success; any other value, including -99, is passed to
                    // opePlayLiveFailed as the failure code.
                    if (ret == 0)
                    {//カメラ再生成功時
                        // The play icon is set to the live state and the view is marked connected;
                        // opePlayLiveFailed later relies on both values.
                        UserViewCtrls[viewNum].setPlayIconState((byte)ST.UsrViewState, PlayState.LIVE_S);
                        UserViewCtrls[viewNum].ConnectFlg = true;
                        if (UserViewCtrls[viewNum].ErrorMarkVisible == Visibility.Visible)
                        {
                            UserViewCtrls[viewNum].ErrorMarkVisible = Visibility.Hidden;
                        }
                        // The CGI decoder's play state for this view is set from its status table
                        // entry for the live state.
                        CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[PlayState.LIVE_S]);
                        UserViewCtrls[viewNum].SettingBlackDisp = false;
                        //共有指示
                        if (nesProcSend == true)
                        {
                            // The share message is built only when nesProcSend is true. It carries
                            // the function number MonitorStateNotice, the view number as channel,
                            // the state text "LIVE" and this window's number.
                            EventObj sendObj = new EventObj();
                            sendObj.FunctionNo = (int)FuncType.MonitorStateNotice;
                            sendObj.MonitorStateNotice = new clsMonitorStateNotification();
                            sendObj.MonitorStateNotice.chNo = viewNum;
                            sendObj.MonitorStateNotice.MonitorState = "LIVE";
                            sendObj.MonitorWindowNumber = this.MonitorWindowNumber;
                            mc.sendmessage(sendObj);
                            sendObj.MonitorStateNotice = null;
                            sendObj = null;
                        }

                        // Snapshots are enabled only after playback has actually started.
                        Btn_SnapshotIsEnable = true;
                    }
                    else
                    {
                        //開けないパターン
                        opePlayLiveFailed(viewNum, ret);
                    }
                }
            }
            catch (Exception e)
            {
                // The log line includes both the message and the stack trace, so the failing step
                // can be found even though the exception is not rethrown.
                OutputLog.OutputLog("opeLiveLocal viewNum[" + viewNum.ToString() + "] occered exception Message[" + e.Message + "] staceTrace [" + e.StackTrace + "]", CALRIVEX.Lib.WriteLog.LogLevel.Assert);
            }
        }

        /// <summary>
        /// 開けなかったパターン時の画面
        /// </summary>
        /// <param name="viewNum">画面番号</param>
        private void opePlayLiveFailed(int viewNum, int contRet)
        {
            // The failure code is not logged here, only the view number.
            OutputLog.OutputLog("[call]opePlayLiveFailed:viewNum[" + viewNum.ToString() + "]");
            // A view that was showing the black setting screen has its image cleared and the flag
            // reset, whatever the failure code.
            if (UserViewCtrls[viewNum].SettingBlackDisp)
            {
                UserViewCtrls[viewNum].ClearImage();
                UserViewCtrls[viewNum].SettingBlackDisp = false;
            }
            // For -99 the connected flag is kept, so the teardown below can still see that
            // playback had been running and stop it.
            if (contRet != -99)
            {
                UserViewCtrls[viewNum].ConnectFlg = false;
            }
            // The error mark is shown for every failure code. Codes other than -99 stop here,
            // apart from the fisheye check at the end.
            UserViewCtrls[viewNum].ErrorMarkVisible = Visibility.Visible;
            //過負荷時のエラー対応
            if (contRet == -99)
            {
                // Everything in this block runs only for -99, the overload case.
                UserView tmpCtrl = UserViewCtrls[viewNum];
                // A null view ends the method early, which also skips the fisheye check at the
                // end.
                if (tmpCtrl == null)
                {
                    return;
                }
                else
                {
                    // Receive audio is muted and its mark is swapped for the error mark; send
                    // audio below gets the same mark swap, but without a mute.
                    if (tmpCtrl.AudioRcvMarkVisible == Visibility.Visible)
                    {
                        tmpCtrl.AudioRcvMute = (int)NSAudio.MUTE_ON;
                        tmpCtrl.AudioRcvMarkVisible = Visibility.Hidden;
                        tmpCtrl.AudioRcvErrorMarkVisible = Visibility.Visible;
                    }
                    if (tmpCtrl.AudioSndMarkVisible == Visibility.Visible)
                    {
                        tmpCtrl.AudioSndMarkVisible = Visibility.Hidden;
                        tmpCtrl.AudioSndErrorMarkVisible = Visibility.Visible;
                    }
                    // The privacy mask and drag zoom are cleared before the branch on play state,
                    // so all three branches start from a view without them.
                    if (tmpCtrl.MaskShow)
                    {
                        tmpCtrl.OpeClearPrivacyMask(false);
                    }
                    tmpCtrl.opeClearDragzoom();
                    //PLAY状態判定
                    int nowPlaystate = tmpCtrl.getPlayIconState;
                    // The play state picks one of three teardowns: live uses the LiveHDRManage
                    // dictionaries; other states without the sync mark stop playback and restart
                    // live with the saved settings; the sync-mark case unwinds shared sync
                    // playback.
                    if (nowPlaystate == PlayState.LIVE_S)
                    {
                        tmpCtrl.ErrorMarkVisible = Visibility.Visible;
                        OutputLog.OutputLog("lView.ConnectFlg[" + tmpCtrl.ConnectFlg + "]");
                        // Playback is stopped and the image cleared only if the view was still
                        // connected; the snapshot button is disabled only when this is the
                        // selected view.
                        if (tmpCtrl.ConnectFlg == true)
                        {
                            tmpCtrl.PlayControl((int)APICtrl.Play, (int)BTN.Init, 0);
                            tmpCtrl.ConnectFlg = false;
                            tmpCtrl.ClearImage();
                            if (tmpCtrl.viewNum == this.NowSelectViewNum)
                            {
                                this.Btn_SnapshotIsEnable = false;
                            }
                        }
                        // Only these device types are ever registered in the live dictionaries by
                        // opeLiveLocal, so the other types have nothing to release here.
                        if (tmpCtrl.DeviceType == (ushort)DeviceType.SA ||
                            tmpCtrl.DeviceType == (ushort)DeviceType.SR ||
                            tmpCtrl.DeviceType == (ushort)DeviceType.VB ||
                            tmpCtrl.DeviceType == (ushort)DeviceType.VR ||
                            tmpCtrl.DeviceType == DeviceType_ASR500 ||
                            tmpCtrl.DeviceType == DeviceType_VISVR)
                        {
                            // The handle entry is removed first, so the next opeLiveLocal for this
                            // IP goes through Open again rather than Connect.
                            if (LiveHDRManageUID.ContainsKey(tmpCtrl.IPAddr))
                            {
                                OutputLog.OutputLog("LiveHDRManageUID key IPA[" + tmpCtrl.IPAddr + "]");
                                LiveHDRManageUID.Remove(tmpCtrl.IPAddr);
                                OutputLog.OutputLog("LiveHDRManageUID Remove IPA[" + tmpCtrl.IPAddr + "]");

                                if (LiveHDRManageIPA.ContainsKey(tmpCtrl.IPAddr) == true)
                                {
                                    // A count of 0 means this view was the only one on the handle,
                                    // so it closes the handle and drops the count entry.
                                    int nConnect = LiveHDRManageIPA[tmpCtrl.IPAddr];
                                    OutputLog.OutputLog("MyOnError LiveHDRManageIPA[" + tmpCtrl.IPAddr + "] nConnect数[" + nConnect.ToString() + "]");
                                    if (nConnect == 0)
                                    {
                                        tmpCtrl.Close();
                                        LiveHDRManageIPA.Remove(tmpCtrl.IPAddr);
                                        OutputLog.OutputLog("LiveHDRManageIPA.Remove IPA[" + tmpCtrl.IPAddr + "]");
                                    }
                                    else if (nConnect > 0)
                                    {
                                        //一旦DisCnnect
                                        tmpCtrl.DisConnect();
                                        //自分を除き、同じIP持っているものがあったらそれを移動する
                                        LiveHDRManageIPA[tmpCtrl.IPAddr]--;

                                        // Other visible live views on the same IP are each
                                        // disconnected and have the count decremented; the view
                                        // that finds the count already at 0 closes the handle
                                        // instead. For example, with count 2: this view
                                        // disconnects and the count becomes 1; the next matching
                                        // view disconnects and it becomes 0; the one after that
                                        // closes and removes the entry. Every matching view gets
                                        // the error mark.
                                        foreach (UserView oldCtrls in UserViewCtrls)
                                        {
                                            if (tmpCtrl.Equals(oldCtrls) == false)
                                            {
                                                int checknowPlaystate = oldCtrls.getPlayIconState;
                                                if (oldCtrls.IPAddr.Equals(tmpCtrl.IPAddr) && oldCtrls.IsVisible == true && checknowPlaystate == PlayState.LIVE_S)
                                                {
                                                    // The count is tested before this view's own
                                                    // decrement, so 0 here means every other sharer has
                                                    // already let go and this view holds the last
                                                    // connection.
                                                    if (LiveHDRManageIPA[tmpCtrl.IPAddr] == 0)
                                                    {
                                                        if (oldCtrls.ConnectFlg == true)
                                                        {
                                                            oldCtrls.PlayControl((int)APICtrl.Play, (int)BTN.Init, 0);
                                                            oldCtrls.ConnectFlg = false;
                                                            if (oldCtrls.MaskShow)
                                                            {
                                                                oldCtrls.OpeClearPrivacyMask(false);
                                                            }
                                                            oldCtrls.ClearImage();
                                                        }
                                                        OutputLog.OutputLog("###MyOnError LiveHDRManageIPA[" + tmpCtrl.IPAddr + "] nConnect数[" + LiveHDRManageIPA[tmpCtrl.IPAddr].ToString() + "]");
                                                        // Close releases the shared handle itself, unlike
                                                        // DisConnect, which only drops this view's
                                                        // connection to it.
                                                        oldCtrls.Close();
                                                        LiveHDRManageIPA.Remove(tmpCtrl.IPAddr);
                                                        OutputLog.OutputLog("###LiveHDRManageIPA.Remove IPA[" + tmpCtrl.IPAddr + "]");
                                                        if (oldCtrls.ErrorMarkVisible != Visibility.Visible)
                                                        {
                                                            oldCtrls.ErrorMarkVisible = Visibility.Visible;
                                                        }
                                                        // The loop stops here because the count entry has
                                                        // just been removed, and indexing it again for a
                                                        // later view would throw.
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        if (oldCtrls.ConnectFlg == true)
                                                        {
                                                            oldCtrls.PlayControl((int)APICtrl.Play, (int)BTN.Init, 0);
                                                            oldCtrls.ConnectFlg = false;
                                                            if (oldCtrls.MaskShow)
                                                            {
                                                                oldCtrls.OpeClearPrivacyMask(false);
                                                            }
                                                            oldCtrls.ClearImage();
                                                        }
                                                        OutputLog.OutputLog("###MyOnError LiveHDRManageIPA[" + tmpCtrl.IPAddr + "] nConnect数[" + LiveHDRManageIPA[tmpCtrl.IPAddr].ToString() + "]");
                                                        // The view is disconnected from the still-open
                                                        // handle before the count is decremented, matching
                                                        // the order used for the failing view above.
                                                        oldCtrls.DisConnect();
                                                        LiveHDRManageIPA[tmpCtrl.IPAddr]--;

                                                        OutputLog.OutputLog("###LiveHDRManage Delete IPA[" + tmpCtrl.IPAddr + "] Count[" + LiveHDRManageIPA[tmpCtrl.IPAddr].ToString() + "]");
                                                        if (oldCtrls.ErrorMarkVisible != Visibility.Visible)
                                                        {
                                                            oldCtrls.ErrorMarkVisible = Visibility.Visible;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A negative count is handled like a count of 0: the
                                        // handle is closed and the count entry removed.
                                        tmpCtrl.Close();
                                        LiveHDRManageIPA.Remove(tmpCtrl.IPAddr);
                                        OutputLog.OutputLog("###[Error]LiveHDRManageIPA.Remove IPA[" + tmpCtrl.IPAddr + "]");
                                    }
                                }
                                else
                                {
                                    // With a handle but no count entry, only the close is done;
                                    // there is no count to remove.
                                    tmpCtrl.Close();
                                }
                            }
                            else
                            {
                                // With no handle recorded for the IP there is nothing to release,
                                // and only a log line is written.
                                OutputLog.OutputLog("LiveHDRManageUID no key IPA[" + tmpCtrl.IPAddr + "]");
                            }
                        }
                    }
                    //HDR
                    else if (tmpCtrl.getSyncMarkVisible != Visibility.Visible)
                    {
                        // For a non-live state without the sync mark, the play timer is stopped
                        // before the stop command and close, so the timer does not act on a closed
                        // view.
                        tmpCtrl.playTimerEnabled(false);
                        tmpCtrl.PlayControl((int)APICtrl.Stop, (int)BTN.Init, 0);
                        tmpCtrl.Close();
                        tmpCtrl.ConnectFlg = false;
                        if (tmpCtrl.AudioRcvMarkVisible == Visibility.Visible)
                        {
                            tmpCtrl.AudioRcvMute = (int)NSAudio.MUTE_ON;
                            tmpCtrl.AudioRcvMarkVisible = Visibility.Hidden;
                            tmpCtrl.AudioRcvErrorMarkVisible = Visibility.Visible;
                        }
                        // The icon is set back to live while the CGI decoder is told Stop, which
                        // prepares the view for the live restart below.
                        tmpCtrl.setPlayIconState((byte)ST.UsrViewState, PlayState.LIVE_S);
                        CgiDecoeder.setPlayState(tmpCtrl.viewNum, CgiDecoeder.CGIPLAYStatus[(int)CgiCtrl.Stop]);

                        //SDKバグ対策
                        if (tmpCtrl.ViewPSAPISet.IPAddress != null)
                        {
                            // The PSAPI settings saved by savePSAPISettingData in opeLiveLocal are
                            // applied again in this order before live is restarted. Without a
                            // saved address there is nothing to restore, so the image is only
                            // cleared.
                            setResolutionALL(tmpCtrl.viewNum);
                            setStreamNum(this.Now_Div_Id, tmpCtrl.viewNum, tmpCtrl.ViewPSAPISet.StreamFormat, tmpCtrl.ViewPSAPISet.IPAddress, tmpCtrl.ViewPSAPISet.CHNo);
                            setDispMode(viewNum);
                            setH264ColorRangeMode(viewNum);
                            tmpCtrl.setPSAPI(tmpCtrl.ViewPSAPISet);
                            setDecResolutionMode(tmpCtrl.viewNum);
                            setLiveRate(tmpCtrl.viewNum);
                            setMpeg4H264Port(tmpCtrl.viewNum);
                            // マイク設定
                            if (tmpCtrl.viewNum == 0)
                            {
                                // The microphone check is done only for view 0, as in the
                                // face-frame step of opeLiveLocal.
                                opeAudioCheck(tmpCtrl.viewNum);
                            }
                            // プライバシーマスク
                            usrViewWrap_opeSetPrivacyMask(tmpCtrl, tmpCtrl.IPAddr, tmpCtrl.DispCH);
                            // Live is restarted through the one-argument opeLiveLocal after all
                            // settings have been applied again.
                            opeLiveLocal(tmpCtrl.viewNum);
                        }
                        else
                        {
                            tmpCtrl.ClearImage();
                        }
                    }
                    else
                    {
                        //共有エラー
                        if (tmpCtrl.AudioRcvMarkVisible == Visibility.Visible)
                        {
                            // In the shared-sync case, receive audio is muted and marked in error
                            // in the same way as at the start of the -99 block.
                            tmpCtrl.AudioRcvMute = (int)NSAudio.MUTE_ON;
                            tmpCtrl.AudioRcvMarkVisible = Visibility.Hidden;
                            tmpCtrl.AudioRcvErrorMarkVisible = Visibility.Visible;
                        }
                        //共有ターゲットのプレイランプ消す
                        tmpCtrl.setSyncMarkVisible(Visibility.Hidden);
                        // The sync lamp has already been hidden, so this view no longer counts as
                        // a sync sharer in the loop below; playback is then stopped and the view
                        // reset to the live icon with CGI state Stop.
                        tmpCtrl.playTimerEnabled(false);
                        tmpCtrl.PlayControl((int)APICtrl.Stop, (int)BTN.Init, 0);
                        tmpCtrl.ClearImage();
                        tmpCtrl.ConnectFlg = false;
                        tmpCtrl.setPlayIconState((byte)ST.UsrViewState, PlayState.LIVE_S);
                        CgiDecoeder.setPlayState(tmpCtrl.viewNum, CgiDecoeder.CGIPLAYStatus[(int)CgiCtrl.Stop]);
                        //share同期再生
                        string checkIP = tmpCtrl.IPAddr;
                        // SyncPlayManageIPAddr follows the same counting rule as LiveHDRManageIPA,
                        // but the sharers are visible views on the same IP with their sync mark
                        // shown.
                        if (SyncPlayManageIPAddr.ContainsKey(checkIP))
                        {
                            // A positive count means other views share the sync connection: this
                            // one disconnects and decrements, and the loop releases the rest.
                            if (SyncPlayManageIPAddr[checkIP] > 0)
                            {
                                //一旦DisCnnect
                                tmpCtrl.DisConnect();
                                //自分を除き、同じIP持っているものがあったらそれを移動する
                                SyncPlayManageIPAddr[checkIP]--;
                                // As in the live branch, each sharer found while the count is
                                // above 0 disconnects and decrements, and the one that finds 0
                                // closes and removes the entry. Each sharer also gets the HTTP
                                // timeout and record-gap settings reset.
                                foreach (UserView oldCtrls in UserViewCtrls)
                                {
                                    if (tmpCtrl.Equals(oldCtrls) == false && oldCtrls.IPAddr.Equals(checkIP) && oldCtrls.IsVisible == true && oldCtrls.getSyncMarkVisible == Visibility.Visible)
                                    {
                                        // This test comes before the sharer's own decrement, so 0
                                        // marks the last holder of the connection.
                                        if (SyncPlayManageIPAddr[checkIP] == 0)
                                        {
                                            if (oldCtrls.ConnectFlg == true)
                                            {
                                                oldCtrls.PlayControl((int)APICtrl.Stop, (int)BTN.Init, 0);
                                                oldCtrls.ConnectFlg = false;
                                                if (oldCtrls.MaskShow)
                                                {
                                                    oldCtrls.OpeClearPrivacyMask(false);
                                                }
                                                oldCtrls.ClearImage();
                                            }
                                            OutputLog.OutputLog("MyOnError SyncPlayManageIPAddr[" + checkIP + "] nConnect数[" + SyncPlayManageIPAddr[tmpCtrl.IPAddr].ToString() + "]");
                                            // The last sharer closes the connection and the entry
                                            // is removed, so the break below avoids indexing a
                                            // missing key.
                                            oldCtrls.Close();
                                            SyncPlayManageIPAddr.Remove(checkIP);
                                            //SDKバグ対策
                                            oldCtrls.HttpTimeout = (int)HttpTimeoutSec.Default;
                                            //SDKバグ対策
                                            oldCtrls.SkipRecordGap = (int)NSTime.ON;
                                            OutputLog.OutputLog("SyncPlayManageIPAddr.Remove IPA[" + checkIP + "]");
                                            //共有エラーマーク表示
                                            if (oldCtrls.ErrorMarkVisible != Visibility.Visible)
                                            {
                                                oldCtrls.ErrorMarkVisible = Visibility.Visible;
                                            }
                                            // Leaving the loop here keeps later views from reading
                                            // the removed count entry.
                                            break;
                                        }
                                        else
                                        {
                                            if (oldCtrls.ConnectFlg == true)
                                            {
                                                oldCtrls.PlayControl((int)APICtrl.Stop, (int)BTN.Init, 0);
                                                oldCtrls.ConnectFlg = false;
                                                if (oldCtrls.MaskShow)
                                                {
                                                    oldCtrls.OpeClearPrivacyMask(false);
                                                }
                                                oldCtrls.ClearImage();
                                            }
                                            OutputLog.OutputLog("MyOnError SyncPlayManageIPAddr[" + checkIP + "] nConnect数[" + SyncPlayManageIPAddr[checkIP].ToString() + "]");
                                            // DisConnect leaves the shared connection open for the
                                            // sharers that remain, and the count is decremented
                                            // after it.
                                            oldCtrls.DisConnect();
                                            //SDKバグ対策
                                            oldCtrls.HttpTimeout = (int)HttpTimeoutSec.Default;
                                            //SDKバグ対策
                                            oldCtrls.SkipRecordGap = (int)NSTime.ON;
                                            SyncPlayManageIPAddr[checkIP]--;
                                            OutputLog.OutputLog("SyncPlayManageIPAddr Delete IPA[" + checkIP + "] Count[" + SyncPlayManageIPAddr[checkIP].ToString() + "]");

                                            //共有エラーマーク表示
                                            if (oldCtrls.ErrorMarkVisible != Visibility.Visible)
                                            {
                                                oldCtrls.ErrorMarkVisible = Visibility.Visible;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A count of 0 or below means no other sharer: the view closes and
                                // the entry is dropped.
                                tmpCtrl.Close();
                                SyncPlayManageIPAddr.Remove(checkIP);
                            }
                        }
                        else
                        {
                            // Without an entry for the IP, the view only closes.
                            tmpCtrl.Close();
                        }
                        //SDKバグ対策
                        tmpCtrl.HttpTimeout = (int)HttpTimeoutSec.Default;
                        //SDKバグ対策
                        tmpCtrl.SkipRecordGap = (int)NSTime.ON;


                        //ヘルプ消す
                        EventObj setCommandFormMsg = new EventObj();
                        // A CancelStateNotification with OnOff false is sent for this window once
                        // the shared sync teardown is done.
                        setCommandFormMsg.FunctionNo = (int)FuncType.CancelStateNotification;
                        setCommandFormMsg.OnOff = false;
                        setCommandFormMsg.MonitorWindowNumber = this.MonitorWindowNumber;
                        mc.sendmessage(setCommandFormMsg);
                        setCommandFormMsg = null;

                    }
                }

            }
            //フィッシュが表示されていたら閉じる
            if ((viewNum == this.NowSelectViewNum) && (fisheyeControl != null))
            {
                // The fisheye view is closed only when the failing view is the selected one and
                // the fisheye control is shown; this runs for every failure code that reaches the
                // end of the method.
                if (fisheyeControl.Visible != false)
                {
                    fisheyeControl.Close();
                }
            }
        }

    }
}
