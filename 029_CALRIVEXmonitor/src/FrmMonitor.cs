/*
 * Applies one playback command from a PSAPI settings object to the view at UserViewCtrls[viewNum].
 * A visible view with play icon state 0 is switched from live into recorded playback. A view in
 * synchronized playback is released from sync and reopened. A view already playing receives the
 * command through PlayControl, or through a stop and reopen. A hidden view only stores its
 * settings and icon state. NowSetting guards the whole body, so a call that arrives while one is
 * running for that view does nothing. When opening or playing fails, the view returns to live from
 * the settings saved in ViewPSAPISet.
 */
using System;
using System.Xml.Linq;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Interop;


using CALRIVEX.Lib.RemoteTransObject;
using System.Windows.Threading;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.monitor.ImageWindow;
using System.Net;
using CALRIVEX.Lib.Common;
using WinForms = System.Windows.Forms;
using System.Management;

using Microsoft.Win32;

using CALRIVEX.Lib.XML;
using System.Security.Cryptography;
using System.Globalization;

namespace CALRIVEX.monitor
{
    public partial class FrmMonitor : Window
    {
        /// <summary>
        /// Returns nothing; the result is the state left on UserViewCtrls[viewNum] and on
        /// CgiDecoeder, and on the live-to-play path a message passed to mc.sendmessage. viewNum
        /// must be a valid index into UserViewCtrls. PSAPISet.PLAYCMD is compared with Equals on
        /// the live and sync paths, so a null there throws. The string switches further down match
        /// no case for an unknown command. For go-to-date commands PSAPISet.TIME is rewritten in
        /// place.
        /// </summary>
        private void opeInsMultiPlay(int viewNum, ClsPSAPISetting PSAPISet)
        {
            OutputLog.OutputLog("[call]opeInsMultiPlay:viewNum[" + viewNum + "]", LogLevel.Debug);
            // cmd records whether the play icon state was nonzero on entry. It is taken before any
            // branch calls setPlayIconState, so the check near the end still sees the entry state.
            // For example, a hidden view at state 0 that receives PLAY leaves with SPEED_NORMAL
            // set, but cmd stays false and the playback list is still updated.
            bool cmd = false;
            // NowSetting acts as a per-view busy flag. If it is already set, the whole body is
            // skipped and only the exit line is logged. Every return inside the body clears it
            // first, and the path that runs to the end clears it just before leaving.
            if (!UserViewCtrls[viewNum].NowSetting)
            {
                UserViewCtrls[viewNum].NowSetting = true;

                if (UserViewCtrls[viewNum].getPlayIconState == 0)
                {
                    cmd = false;
                }
                else
                {
                    cmd = true;
                }


                // A view that is not visible takes the final else branch. That branch stores the
                // settings and sets the icon state without opening any connection.
                if (UserViewCtrls[viewNum].IsVisible)
                {

                    // Icon state 0 is the state this branch treats as live, as its log line shows;
                    // the other states are handled by the sync branch or the command switch below.
                    if (UserViewCtrls[viewNum].getPlayIconState == 0)
                    {
                        // Only PLAY, GOTODATE and GOTOLAST move on from here. Any other command
                        // clears NowSetting and returns, which also skips the playback list update
                        // at the end of the method.
                        if (!PSAPISet.PLAYCMD.Equals(STR_PLAY) && !PSAPISet.PLAYCMD.Equals(STR_GOTODATE) && !PSAPISet.PLAYCMD.Equals(STR_GOTOLAST))
                        {
                            UserViewCtrls[viewNum].NowSetting = false;
                            OutputLog.OutputLog("[EXIT]opeInsMultiPlay:viewNum[" + viewNum + "]", LogLevel.Debug);
                            return;
                        }

                        OutputLog.OutputLog("### Live→再生", LogLevel.Debug);

                        #region Liveから再生への動作

                        //再生に切り替える際、以下の処理が必要

                        //0.（念のため）各モニタで現在行っている動作を中断させる
                        // Live-VISVR-再生と切り替えられるので。
                        //1.再生に切り替え
                        //2.プレイタイマーを動かす
                        //3.エラーフレーム書かれていなければ、クリアする。

                        if (!UserViewCtrls[viewNum].bgwIsBusy)
                        {

                            // Reached only when bgwIsBusy is false. With the error mark visible,
                            // the stop below is skipped entirely and control falls straight
                            // through to the playback setup after this block.
                            if (UserViewCtrls[viewNum].ErrorMarkVisible != Visibility.Visible)
                            {
                                // Audio is stopped before the stop command goes out through
                                // PlayControl(1, 1, 0), the call the log line labels as the live
                                // stop.
                                opeAudioStop(viewNum);

                                //全て解除する
                                OutputLog.OutputLog("###Live Stop PlayControl(1,1,0)", LogLevel.Debug);
                                int rc2 = UserViewCtrls[viewNum].PlayControl(1, 1, 0);
                                // On RET_OK the live settings are saved and the connection is
                                // dropped. Otherwise the code is reduced to its quotient by
                                // 10000000 times 1000, plus its last three digits. For example,
                                // -10000003 gives -1 * 1000 + (-3) = -1003, while -1003 itself
                                // gives 0 + (-3) = -3. Any other non-OK code falls through to the
                                // playback setup below, without saving, disconnecting or blanking.
                                if (rc2 == GENERAL.RET_OK) //stop
                                {
                                    //再生に切り替える前に、多重画面で動作しているものを全てエラーにして、その後、ここの動作に入る必要がある。
                                    UserViewCtrls[viewNum].savePSAPISettingData();
                                    OutputLog.OutputLog("opeInsMultiPlay:viewNum[" + viewNum + "] DisConnectHDR()",LogLevel.Debug);
                                    // savePSAPISettingData runs before DisConnectHDR, and
                                    // SettingBlackDisp is raised after it; all three happen only
                                    // when the stop returned RET_OK.
                                    DisConnectHDR(viewNum);
                                    UserViewCtrls[viewNum].SettingBlackDisp = true;

                                    //Disconnectの実行が必要。
                                    //Liveに切り替える際に、DisconnectHDRFirst()で、Playbackで動いているものを全て切断するが、ここでLiveのものが存在しないため、再生に切り替えると、データを送ってくる可能性が出てしまう。

                                }
                                else if ((rc2 / 10000000 * 1000 + rc2 % 1000) == EVWRI_ERR_REC_FORMAT)  //-1003;
                                {
                                    //もし、LiveにしたらVF001_07が発生した場合は、Liveにはできない。
                                    //つまり、ここで、FVwcMainを消去することはしない。

                                    //この関数内でNowSettingをクリアに持っていくの必要がないので。
                                    UserViewCtrls[viewNum].ViewPSAPISet = PSAPISet;

                                    // For the recording-format error, the requested settings
                                    // replace ViewPSAPISet and bgw is started unless it is already
                                    // running. The view is left as it is and the method returns,
                                    // so the playback list is not updated for this call.
                                    if (!UserViewCtrls[viewNum].bgwIsBusy)
                                    {
                                        UserViewCtrls[viewNum].bgw_start();
                                    }

                                    UserViewCtrls[viewNum].NowSetting = false;
                                    OutputLog.OutputLog("[EXIT]opeInsMultiPlay:viewNum[" + viewNum + "]", LogLevel.Debug);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // When bgw is busy on entry, nothing is switched. The requested
                            // settings are only parked in ViewPSAPISet and the method returns with
                            // NowSetting cleared; nothing in this method retries the request
                            // later.
                            UserViewCtrls[viewNum].ViewPSAPISet = PSAPISet;

                            UserViewCtrls[viewNum].NowSetting = false;

                            OutputLog.OutputLog("[EXIT]opeInsMultiPlay:viewNum[" + viewNum + "]", LogLevel.Debug);
                            return;
                        }

                        // From here the view is being set up for playback. The audio send button
                        // is hidden, and for any DeviceType other than 0 the receive button and
                        // its menu are shown.
                        OutputLog.OutputLog("opeInsMultiPlay:viewNum[" + viewNum + "] opeAudioSendBtnHidden()",LogLevel.Debug);
                            
                        //Playbackに入る際に音声送信ボタンを非表示にして
                        opeAudioSendBtnHidden(viewNum);
                        if (UserViewCtrls[viewNum].DeviceType != 0)
                        {
                            //音声受信ボタンを表示させる

                            //ボタンとメニューを表示
                            opeAudioRcvBtnVisible(viewNum);
                        }

                        // blnPrivacyMaskOnPlay chooses between clearing the privacy mask and
                        // applying the playback variant through opeSetPrivacyMaskOnPlay.
                        if (!blnPrivacyMaskOnPlay)
                        {
                            UserViewCtrls[viewNum].OpeClearPrivacyMask();
                        }
                        else
                        {
                            //再生ウィンドウで、プライバシーマスクをクリアする場合
                            UserViewCtrls[viewNum].opeSetPrivacyMaskOnPlay();
                        }


                        // The stream is configured from the requested PSAPISet in a fixed order
                        // ending with setPSAPI and setDecResolutionMode, all before OpenAny.
                        // Playback setups call clearQuickSyncVideo here, while every path that
                        // returns to live calls setQuickSyncVideo instead.
                        setStreamNum(Now_Div_Id, viewNum, PSAPISet.StreamFormat, PSAPISet.IPAddress, PSAPISet.CHNo);
                        clearQuickSyncVideo(viewNum);
                        //画質
                        setDispMode(viewNum);
                        setH264ColorRangeMode(viewNum);
                        UserViewCtrls[viewNum].setPSAPI(PSAPISet);
                        //デコーダ負荷軽減
                        setDecResolutionMode(viewNum);

                        //もし、なぜかOpenAnyがエラーになったら、前回の再生に戻りたい
                        //OpenAnyが成功してから、再生動作に入る。
                        opeSetSmoothFastPlay(viewNum);		//高速再生時に、プレーヤの表示を滑らかにする

                        // OpenAny counts as successful for any result above -1. The fisheye crop
                        // style and size are applied right after it, whether it succeeded or not.
                        int rc = UserViewCtrls[viewNum].OpenAny();
                        setFisheyeCropStyle(viewNum, PSAPISet, true);
                        setFisheyeCropSizePos(viewNum, false, PSAPISet);

                        if (rc > -1)
                        {
                            // setMpeg4H264Port follows setPlayRate, and both run only once OpenAny
                            // has succeeded.
                            setPlayRate(viewNum); //can not set before OpenAny .
                            setMpeg4H264Port(viewNum);

                            // VEStart is called with false before Play on every path that starts
                            // motion. The pause and frame-step cases call it with true after the
                            // player has stopped on a frame.
                            VEStart(viewNum, false);

                            // For GOTODATE the start time is built from PSAPISet.TIME; for PLAY
                            // and GOTOLAST, Play gets null and no start time.
                            if (PSAPISet.PLAYCMD.Equals(STR_GOTODATE))
                            {
                                string[] arrTIME_2;
                                // m_str_21st is prefixed to TIME and the result is written back
                                // into PSAPISet, so the caller's object holds the longer string
                                // afterwards. ParseExact then needs exactly 14 digits in
                                // yyyyMMddHHmmss order and throws FormatException otherwise;
                                // nothing here catches it.
                                PSAPISet.TIME = m_str_21st + PSAPISet.TIME;
                                DateTime dtSelectedTime;
                                dtSelectedTime = DateTime.ParseExact(PSAPISet.TIME, "yyyyMMddHHmmss", null);
                                // In a custom format string, '/' and ':' stand for the culture's
                                // date and time separators, not literal characters, so ToString
                                // can emit other separators under some cultures. The two checks
                                // below map them back to the invariant '/' and ':'. Splitting at
                                // the single space puts the date in [0] and the time in [1].
                                arrTIME_2 = dtSelectedTime.ToString("yyyy/MM/dd HH:mm:ss").Split(' ');
                                DateTimeFormatInfo myDTFI = DateTimeFormatInfo.CurrentInfo;
                                if(myDTFI.DateSeparator != DateTimeFormatInfo.InvariantInfo.DateSeparator){
                                    arrTIME_2[0] = arrTIME_2[0].Replace(myDTFI.DateSeparator, DateTimeFormatInfo.InvariantInfo.DateSeparator);
                                }
                                if (myDTFI.TimeSeparator != DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                                {
                                    arrTIME_2[1] = arrTIME_2[1].Replace(myDTFI.TimeSeparator, DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                                }
                                // Date and time are joined with 'U'. A TIME that reads
                                // 20240315123045 after the prefix becomes 2024/03/15U12:30:45, the
                                // form handed to Play.
                                string time = arrTIME_2[0] + "U" + arrTIME_2[1];
                                // For VISVR devices, the camera ID is looked up from the view's
                                // address, its HTTP port, the requested channel and the current
                                // UTC time. It is stored on the view before Play is called.
                                if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                {
                                    UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, PSAPISet.CHNo, System.DateTime.UtcNow);
                                }
                                
                                rc = UserViewCtrls[viewNum].Play(PSAPISet.CHNo, time, (int)INTELLIGENT_PLAYMODE.NORMAL);
                                arrTIME_2 = null;
                            }
                            else
                            {
                                if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                {
                                    UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, PSAPISet.CHNo, System.DateTime.UtcNow);
                                }

                                rc = UserViewCtrls[viewNum].Play(PSAPISet.CHNo, null, (int)INTELLIGENT_PLAYMODE.NORMAL);
                            }

                            // Play counts as successful above -1. On success the icon is set to
                            // normal speed, the recorder time is fetched and the play timer
                            // started. The CgiDecoeder state is set from the matching
                            // CGIPLAYStatus entry and ConnectFlg is raised.
                            if (rc > -1)
                            {
                                UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);

                                UserViewCtrls[viewNum].GetRecorderTime();

                                UserViewCtrls[viewNum].playTimerEnabled(true);

                                CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_NORMAL]);
                                UserViewCtrls[viewNum].ConnectFlg = true;

                                // Only this live-to-play path sends a monitor state notification;
                                // the sync and already-playing paths change state without one. The
                                // message carries the view number as chNo, STR_PLAY as the state,
                                // and this window's MonitorWindowNumber.
                                EventObj obj = new EventObj();
                                obj.FunctionNo = CLASS_TRANSACTION_FUNCTION.CALL_MONITOR_STATE_NOTIFICATION;
                                obj.MonitorStateNotice = new clsMonitorStateNotification();
                                obj.MonitorStateNotice.chNo = viewNum;
                                obj.MonitorStateNotice.MonitorState = STR_PLAY;
                                obj.MonitorWindowNumber = MonitorWindowNumber;
                                mc.sendmessage(obj);
                                obj.MonitorStateNotice = null;
                                obj = null;

                            }
                            else
                            {
                                //２系統送られてきて、再生開始後、1系統しか送られてこなかった場合は、１系統の動作にする。
                                UserViewCtrls[viewNum].Close();
                                //Monitorを１系統の動作のにする動作の場合、リアルタイムの動作をする必要がある。

                                if (!String.IsNullOrEmpty(UserViewCtrls[viewNum].ViewPSAPISet.IPAddress))
                                {
                                    // When Play fails after OpenAny succeeded, the view is closed.
                                    // If ViewPSAPISet still holds an address, the view is rebuilt
                                    // as live from those saved settings, in the same order as the
                                    // playback setup but with setQuickSyncVideo. If the saved
                                    // address is null or empty, the view is left closed.
                                    setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                    setQuickSyncVideo(viewNum);
                                    //画質
                                    setDispMode(viewNum);
                                    setH264ColorRangeMode(viewNum);
                                    UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                    setDecResolutionMode(viewNum);

                                    // opeAudioCheck runs only for view 0.
                                    if (viewNum == 0)
                                    {
                                        opeAudioCheck(viewNum);
                                    }

                                    usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);

                                    // opeLiveLocal comes last, after stream, display, audio and
                                    // privacy mask have all been set from the saved settings.
                                    opeLiveLocal(viewNum);

                                    // Clearing the saved address marks ViewPSAPISet as used. A
                                    // later STOP or failed play then finds nothing to restore and
                                    // leaves the view closed.
                                    UserViewCtrls[viewNum].ViewPSAPISet.IPAddress = null;

                                }

                            }
                            #endregion
                        }
                        else
                        {
                            // When OpenAny fails, the same live rebuild runs, but without a Close
                            // first and with a test for null only. The saved address is not
                            // cleared afterwards, so those settings stay available for another
                            // restore.
                            if (UserViewCtrls[viewNum].ViewPSAPISet.IPAddress != null)
                            {
                                setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                setQuickSyncVideo(viewNum);
                                //画質
                                setDispMode(viewNum);
                                setH264ColorRangeMode(viewNum);
                                UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                setDecResolutionMode(viewNum);

                                if (viewNum == 0)
                                {
                                    opeAudioCheck(viewNum);
                                }

                                usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);

                                opeLiveLocal(viewNum);
                            }
                        }
                    }
                    else if (UserViewCtrls[viewNum].getSyncMarkVisible == Visibility.Visible)
                    {
                        //同期再生中の場合は、同期再生を解除してから再生する
                        UserViewCtrls[viewNum].setSyncMarkVisible(Visibility.Hidden);
                        // The sync mark is hidden, playback is stopped and the play timer turned
                        // off before the connection is released.
                        UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.STOP, 1, 0);
                        UserViewCtrls[viewNum].playTimerEnabled(false);

                        // The address is read before any release call, and SyncPlayManageIPAddr is
                        // keyed by that address.
                        string syncIPAddr = UserViewCtrls[viewNum].IPAddr;
                        // SyncPlayManageIPAddr keeps a count per recorder address. While the count
                        // is above 0, the view only disconnects and the count drops by one. At 0
                        // or below, the view closes and the address is removed. Starting from 2,
                        // three releases give DisConnect (2 to 1), DisConnect (1 to 0), then Close
                        // with removal. An address not in the map is simply closed.
                        if (SyncPlayManageIPAddr.ContainsKey(syncIPAddr))
                        {
                            if (SyncPlayManageIPAddr[syncIPAddr] > 0)
                            {
                                UserViewCtrls[viewNum].DisConnect();
                                SyncPlayManageIPAddr[syncIPAddr]--;
                            }
                            else
                            {
                                UserViewCtrls[viewNum].Close();
                                SyncPlayManageIPAddr.Remove(syncIPAddr);
                            }
                        }
                        else
                        {
                            UserViewCtrls[viewNum].Close();
                        }

                        // HttpTimeout 5, SkipRecordGap 1 and OnRecordStatusEnable 0 are set on the
                        // released view before the command is checked, so they apply even when the
                        // method returns just below.
                        UserViewCtrls[viewNum].HttpTimeout = 5;
                        UserViewCtrls[viewNum].SkipRecordGap = 1;
                        UserViewCtrls[viewNum].OnRecordStatusEnable = 0;

                        // This command check comes after sync has already been released. A command
                        // other than PLAY, GOTODATE or GOTOLAST leaves the view stopped and either
                        // disconnected or closed. It then returns without reaching the playback
                        // list update.
                        if (!PSAPISet.PLAYCMD.Equals(STR_PLAY) && !PSAPISet.PLAYCMD.Equals(STR_GOTODATE) && !PSAPISet.PLAYCMD.Equals(STR_GOTOLAST))
                        {
                            UserViewCtrls[viewNum].NowSetting = false;
                            OutputLog.OutputLog("[EXIT]opeInsMultiPlay:viewNum[" + viewNum + "]", LogLevel.Debug);
                            return;
                        }

                        // The reopen mirrors the live-to-play setup from stream configuration
                        // onwards. It leaves out the bgw check, DisConnectHDR, the audio button
                        // changes, the privacy mask choice and the state notification.
                        setStreamNum(Now_Div_Id, viewNum, PSAPISet.StreamFormat, PSAPISet.IPAddress, PSAPISet.CHNo);
                        clearQuickSyncVideo(viewNum);
                        //画質
                        setDispMode(viewNum);
                        setH264ColorRangeMode(viewNum);
                        UserViewCtrls[viewNum].setPSAPI(PSAPISet);
                        //デコーダ負荷軽減
                        setDecResolutionMode(viewNum);

                        opeSetSmoothFastPlay(viewNum);
                        int rc = UserViewCtrls[viewNum].OpenAny();
                        setFisheyeCropStyle(viewNum, PSAPISet, true);
                        setFisheyeCropSizePos(viewNum, false, PSAPISet);

                        if (rc > -1)
                        {
                            setPlayRate(viewNum);
                            setMpeg4H264Port(viewNum);

                            VEStart(viewNum, false);

                            // Same time conversion as the live-to-play path: add the prefix,
                            // parse, restore the invariant separators, and join with 'U'.
                            if (PSAPISet.PLAYCMD.Equals(STR_GOTODATE))
                            {
                                string[] arrTIME_2;
                                PSAPISet.TIME = m_str_21st + PSAPISet.TIME;
                                DateTime dtSelectedTime;
                                dtSelectedTime = DateTime.ParseExact(PSAPISet.TIME, "yyyyMMddHHmmss", null);
                                arrTIME_2 = dtSelectedTime.ToString("yyyy/MM/dd HH:mm:ss").Split(' ');
                                DateTimeFormatInfo myDTFI = DateTimeFormatInfo.CurrentInfo;
                                if (myDTFI.DateSeparator != DateTimeFormatInfo.InvariantInfo.DateSeparator)
                                {
                                    arrTIME_2[0] = arrTIME_2[0].Replace(myDTFI.DateSeparator, DateTimeFormatInfo.InvariantInfo.DateSeparator);
                                }
                                if (myDTFI.TimeSeparator != DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                                {
                                    arrTIME_2[1] = arrTIME_2[1].Replace(myDTFI.TimeSeparator, DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                                }
                                string time = arrTIME_2[0] + "U" + arrTIME_2[1];
                                if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                {
                                    UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, PSAPISet.CHNo, System.DateTime.UtcNow);
                                }

                                rc = UserViewCtrls[viewNum].Play(PSAPISet.CHNo, time, (int)INTELLIGENT_PLAYMODE.NORMAL);
                                arrTIME_2 = null;
                            }
                            else
                            {
                                if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                {
                                    UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, PSAPISet.CHNo, System.DateTime.UtcNow);
                                }

                                rc = UserViewCtrls[viewNum].Play(PSAPISet.CHNo, null, (int)INTELLIGENT_PLAYMODE.NORMAL);
                            }

                            // On success the icon, recorder time, timer, CgiDecoeder and
                            // ConnectFlg are updated as on the live-to-play path, but no
                            // notification is sent.
                            if (rc > -1)
                            {
                                UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);
                                UserViewCtrls[viewNum].GetRecorderTime();
                                UserViewCtrls[viewNum].playTimerEnabled(true);

                                CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_NORMAL]);
                                UserViewCtrls[viewNum].ConnectFlg = true;
                            }
                            else
                            {
                                // A failed Play closes the view and restores live from
                                // ViewPSAPISet when an address is saved. This branch tests only
                                // for null and does not clear the saved address afterwards.
                                UserViewCtrls[viewNum].Close();

                                if (UserViewCtrls[viewNum].ViewPSAPISet.IPAddress != null)
                                {
                                    setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                    setQuickSyncVideo(viewNum);
                                    //画質
                                    setDispMode(viewNum);
                                    setH264ColorRangeMode(viewNum);
                                    UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                    setDecResolutionMode(viewNum);

                                    if (viewNum == 0)
                                    {
                                        opeAudioCheck(viewNum);
                                    }

                                    usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);
                                    opeLiveLocal(viewNum);
                                }
                            }
                        }
                        else
                        {
                            // A failed OpenAny restores live from ViewPSAPISet without closing
                            // first, again leaving the saved address in place.
                            if (UserViewCtrls[viewNum].ViewPSAPISet.IPAddress != null)
                            {
                                setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                setQuickSyncVideo(viewNum);
                                //画質
                                setDispMode(viewNum);
                                setH264ColorRangeMode(viewNum);
                                UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                setDecResolutionMode(viewNum);

                                if (viewNum == 0)
                                {
                                    opeAudioCheck(viewNum);
                                }

                                usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);
                                opeLiveLocal(viewNum);
                            }
                        }
                    }
                    else
                    {
                        //FF,StopFF,Rev,StopRev,Nextframe,Previeous,Pauseから戻ってくる際、前に頂点が表示されているかを確認し、すぐに解除
                        try
                        {
                            // Face frames are cleared only for view 0, while _isFace is set, the
                            // device is neither ASR500 nor VISVR, and MaskShow is false. The same
                            // conditions gate face detection in the pause and frame-step cases.
                            // Any exception here is logged at Debug level and the command still
                            // runs.
                            if (_isFace && viewNum == 0 && UserViewCtrls[viewNum].DeviceType != DeviceType_ASR500 && UserViewCtrls[viewNum].DeviceType != DeviceType_VISVR && !UserViewCtrls[viewNum].MaskShow)
                            {
                                UserViewCtrls[viewNum].ClearAllFaceFrame();
                            }
                        }
                        catch (Exception ex)
                        {
                            OutputLog.OutputLog("[Error]opeInsMultiPlay:[" + ex.ToString() + "]", LogLevel.Debug);
                        }

                        string play_cmd;
                        play_cmd = PSAPISet.PLAYCMD;

                        // Each case checks the PlayControl or Play result and updates the icon and
                        // CgiDecoeder state only on success; on failure the icon stays as it was.
                        // A PLAYCMD that matches no case leaves the view untouched.
                        switch (play_cmd)
                        {
                            case STR_PLAY:
                                // EqualParamPlay compares the requested settings with the view's
                                // current ones. If they match, playback is restarted in place. If
                                // not, the view is stopped, closed and reopened with the new
                                // settings.
                                if (PSAPISet.EqualParamPlay(UserViewCtrls[viewNum]))
                                {
                                    // At normal speed already, so nothing is sent and no state
                                    // changes.
                                    if (UserViewCtrls[viewNum].getPlayIconState == DEFINE.SPEED_NORMAL)
                                    {
                                    }
                                    else
                                    {
                                        //ここでVEStartを行う
                                        //PlayerStatusが止まったらVEStartができないので、 開始前にここで動作停止
                                        VEStart(viewNum, false);

                                        // STEPRESTART resumes the current session once VEStart has
                                        // run. On success the icon and CgiDecoeder go to normal
                                        // speed and setPlayConfirmStart is called.
                                        int rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.STEPRESTART, 1, 0);
                                        if (rc == GENERAL.RET_OK) //Playcontrol
                                        {
                                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);

                                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_NORMAL]);

                                            UserViewCtrls[viewNum].setPlayConfirmStart();
                                        }
                                    }
                                }
                                else
                                {
                                    // The play timer is turned off before STOP. If STOP fails,
                                    // only an error is logged; the timer stays off and the view is
                                    // otherwise left as it was.
                                    UserViewCtrls[viewNum].playTimerEnabled(false);

                                    int rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.STOP, 1, 0);
                                    if (rc == GENERAL.RET_OK) //stop
                                    {
                                        //２系統送られてきて、再生開始後、1系統しか送られてこなかった場合は、１系統の動作にする。

                                        UserViewCtrls[viewNum].Close();

                                        // ConnectFlg is lowered between Close and the reopen, and
                                        // raised again only when the new Play succeeds.
                                        UserViewCtrls[viewNum].ConnectFlg = false;

                                        // Reopen with the requested settings, in the live-to-play
                                        // order: stream, quick sync cleared, display mode, colour
                                        // range, setPSAPI, decoder resolution, smooth fast play,
                                        // OpenAny, then fisheye crop.
                                        setStreamNum(Now_Div_Id, viewNum, PSAPISet.StreamFormat, PSAPISet.IPAddress, PSAPISet.CHNo);
                                        clearQuickSyncVideo(viewNum);
                                        ////画質
                                        setDispMode(viewNum);
                                        setH264ColorRangeMode(viewNum);
                                        UserViewCtrls[viewNum].setPSAPI(PSAPISet);
                                        //デコーダ負荷軽減
                                        setDecResolutionMode(viewNum);

                                        opeSetSmoothFastPlay(viewNum);
                                        rc = UserViewCtrls[viewNum].OpenAny();
                                        setFisheyeCropStyle(viewNum, PSAPISet, true);
                                        setFisheyeCropSizePos(viewNum, false, PSAPISet);

                                        if (rc > -1)
                                        {
                                            VEStart(viewNum, false);

                                            if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                            {
                                                UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, PSAPISet.CHNo, System.DateTime.UtcNow);
                                            }

                                            // PLAY passes null as the time, so no start point is
                                            // given.
                                            rc = UserViewCtrls[viewNum].Play(PSAPISet.CHNo, null, (int)INTELLIGENT_PLAYMODE.NORMAL);
                                            if (rc > -1)
                                            {
                                                UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);
                                                UserViewCtrls[viewNum].GetRecorderTime();

                                                UserViewCtrls[viewNum].playTimerEnabled(true);

                                                CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_NORMAL]);
                                                UserViewCtrls[viewNum].ConnectFlg = true;
                                            }
                                            else
                                            {
                                                //２系統送られてきて、再生開始後、1系統しか送られてこなかった場合は、１系統の動作にする。

                                                UserViewCtrls[viewNum].Close();

                                                // If the new Play fails, the view is closed. When
                                                // the saved address is non-empty, the view returns
                                                // to live and the address is cleared afterwards.
                                                if (!String.IsNullOrEmpty(UserViewCtrls[viewNum].ViewPSAPISet.IPAddress))
                                                {
                                                    setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                                    setQuickSyncVideo(viewNum);
                                                    //画質
                                                    setDispMode(viewNum);
                                                    setH264ColorRangeMode(viewNum);
                                                    UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                                    setDecResolutionMode(viewNum);

                                                    if (viewNum == 0)
                                                    {
                                                        opeAudioCheck(viewNum);
                                                    }

                                                    usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);

                                                    opeLiveLocal(viewNum);

                                                    UserViewCtrls[viewNum].ViewPSAPISet.IPAddress = null;

                                                }
                                            }
                                        }
                                        else
                                        {
                                            // If OpenAny fails, live is restored from the saved
                                            // settings when the address is not null, and the
                                            // address is kept.
                                            if (UserViewCtrls[viewNum].ViewPSAPISet.IPAddress != null)
                                            {
                                                setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                                setQuickSyncVideo(viewNum);
                                                //画質
                                                setDispMode(viewNum);
                                                setH264ColorRangeMode(viewNum);
                                                UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                                setDecResolutionMode(viewNum);

                                                if (viewNum == 0)
                                                {
                                                    opeAudioCheck(viewNum);
                                                }

                                                usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);
                                                opeLiveLocal(viewNum);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        OutputLog.OutputLog("[Error]opeInsMultiPlay[Failed on PlayStop]", LogLevel.Error);
                                    }
                                }
                                break;

                            case STR_GOTODATE:
                                // The target time is converted once, before branching, so both the
                                // in-place jump and the reopen use the same string. As above,
                                // PSAPISet.TIME is rewritten with the m_str_21st prefix, and a
                                // value that does not parse as yyyyMMddHHmmss throws
                                // FormatException.
                                PSAPISet.TIME = m_str_21st + PSAPISet.TIME;
                                string[] arrTIME_2;
                                DateTime dtSelectedTime;
                                dtSelectedTime = DateTime.ParseExact(PSAPISet.TIME, "yyyyMMddHHmmss", null);
                                arrTIME_2 = dtSelectedTime.ToString("yyyy/MM/dd HH:mm:ss").Split(' ');
                                DateTimeFormatInfo myDTFI = DateTimeFormatInfo.CurrentInfo;
                                if (myDTFI.DateSeparator != DateTimeFormatInfo.InvariantInfo.DateSeparator)
                                {
                                    arrTIME_2[0] = arrTIME_2[0].Replace(myDTFI.DateSeparator, DateTimeFormatInfo.InvariantInfo.DateSeparator);
                                }
                                if (myDTFI.TimeSeparator != DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                                {
                                    arrTIME_2[1] = arrTIME_2[1].Replace(myDTFI.TimeSeparator, DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                                }
                                
                                string time = arrTIME_2[0] + "U" + arrTIME_2[1];
                                arrTIME_2 = null;

                                // With matching settings the player jumps without being stopped:
                                // VEStart runs, then Play on the view's current DispCH rather than
                                // PSAPISet.CHNo. Success here is tested as RET_OK rather than as
                                // any value above -1, and the play timer is not touched.
                                if (PSAPISet.EqualParamPlay(UserViewCtrls[viewNum]))
                                {
                                    VEStart(viewNum, false);
                                    if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                    {
                                        UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, UserViewCtrls[viewNum].DispCH, System.DateTime.UtcNow);
                                    }

                                    int rc = UserViewCtrls[viewNum].Play(UserViewCtrls[viewNum].DispCH, time, (int)INTELLIGENT_PLAYMODE.NORMAL);
                                    if (rc == GENERAL.RET_OK) //playptime
                                    {
                                        UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);
                                        
                                        CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_NORMAL]);

                                        UserViewCtrls[viewNum].setPlayConfirmStart();
                                    }
                                }
                                else
                                {
                                    // With different settings: stop, close and reopen as for PLAY,
                                    // except that Play receives the converted time.
                                    UserViewCtrls[viewNum].playTimerEnabled(false);

                                    int rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.STOP, 1, 0);
                                    if (rc == GENERAL.RET_OK) //stop
                                    {
                                        //2ブロック送られてきて、再生開始後、1ブロックしか送られてこなかった場合は、１ブロックの動作にする。

                                        UserViewCtrls[viewNum].Close();

                                        UserViewCtrls[viewNum].ConnectFlg = false;

                                        setStreamNum(Now_Div_Id, viewNum, PSAPISet.StreamFormat, PSAPISet.IPAddress, PSAPISet.CHNo);
                                        clearQuickSyncVideo(viewNum);
                                        ////画質
                                        setDispMode(viewNum);
                                        setH264ColorRangeMode(viewNum);
                                        UserViewCtrls[viewNum].setPSAPI(PSAPISet);
                                        //デコーダ負荷軽減
                                        setDecResolutionMode(viewNum);

                                        opeSetSmoothFastPlay(viewNum);
                                        // The OpenAny result follows the same rule. Above -1
                                        // continues to Play; anything else falls back to the saved
                                        // live settings.
                                        rc = UserViewCtrls[viewNum].OpenAny();

                                        if (rc > -1)
                                        {
                                            VEStart(viewNum, false);

                                            if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                            {
                                                UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, PSAPISet.CHNo, System.DateTime.UtcNow);
                                            }

                                            rc = UserViewCtrls[viewNum].Play(PSAPISet.CHNo, time, (int)INTELLIGENT_PLAYMODE.NORMAL);
                                            if (rc > -1)
                                            {
                                                UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);
                                                UserViewCtrls[viewNum].GetRecorderTime();

                                                UserViewCtrls[viewNum].playTimerEnabled(true);

                                                CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_NORMAL]);
                                                UserViewCtrls[viewNum].ConnectFlg = true;
                                            }
                                            else
                                            {
                                                //２系統送られてきて、再生開始後、1系統しか送られてこなかった場合は、１系統の動作にする。
                                                UserViewCtrls[viewNum].Close();

                                                if (!String.IsNullOrEmpty(UserViewCtrls[viewNum].ViewPSAPISet.IPAddress))
                                                {
                                                    setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                                    setQuickSyncVideo(viewNum);
                                                    //画質
                                                    setDispMode(viewNum);
                                                    setH264ColorRangeMode(viewNum);
                                                    UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                                    setDecResolutionMode(viewNum);

                                                    if (viewNum == 0)
                                                    {
                                                        opeAudioCheck(viewNum);
                                                    }

                                                    usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);
                                                    opeLiveLocal(viewNum);

                                                    UserViewCtrls[viewNum].ViewPSAPISet.IPAddress = null;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (UserViewCtrls[viewNum].ViewPSAPISet.IPAddress != null)
                                            {
                                                setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                                setQuickSyncVideo(viewNum);
                                                //画質
                                                setDispMode(viewNum);
                                                setH264ColorRangeMode(viewNum);
                                                UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                                setDecResolutionMode(viewNum);

                                                if (viewNum == 0)
                                                {
                                                    opeAudioCheck(viewNum);
                                                }

                                                usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);
                                                opeLiveLocal(viewNum);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        OutputLog.OutputLog("[Error]opeInsMultiPlay[Failed on PlayStop]", LogLevel.Error);
                                    }
                                }
                                break;


                            case STR_GOTOLAST:
                                // GOTOLAST follows the GOTODATE pattern with null in place of a
                                // time, both for the in-place Play on DispCH and for the reopen.
                                if (PSAPISet.EqualParamPlay(UserViewCtrls[viewNum]))
                                {
                                    VEStart(viewNum, false);
                                    if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                    {
                                        UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, UserViewCtrls[viewNum].DispCH, System.DateTime.UtcNow);
                                    }

                                    int rc = UserViewCtrls[viewNum].Play(UserViewCtrls[viewNum].DispCH, null, (int)INTELLIGENT_PLAYMODE.NORMAL);
                                    if (rc == GENERAL.RET_OK) //playptime
                                    {
                                        UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);

                                        CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_NORMAL]);
                                        UserViewCtrls[viewNum].setPlayConfirmStart();
                                    }
                                }
                                else
                                {
                                    UserViewCtrls[viewNum].playTimerEnabled(false);

                                    int rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.STOP, 1, 0);
                                    if (rc == GENERAL.RET_OK) //stop
                                    {
                                        //２系統送られてきて、再生開始後、1系統しか送られてこなかった場合は、１系統の動作にする。

                                        UserViewCtrls[viewNum].Close();

                                        UserViewCtrls[viewNum].ConnectFlg = false;

                                        setStreamNum(Now_Div_Id, viewNum, PSAPISet.StreamFormat, PSAPISet.IPAddress, PSAPISet.CHNo);
                                        clearQuickSyncVideo(viewNum);
                                        ////画質
                                        setDispMode(viewNum);
                                        setH264ColorRangeMode(viewNum);
                                        UserViewCtrls[viewNum].setPSAPI(PSAPISet);
                                        //デコーダ負荷軽減
                                        setDecResolutionMode(viewNum);

                                        opeSetSmoothFastPlay(viewNum);
                                        rc = UserViewCtrls[viewNum].OpenAny();

                                        if (rc > -1)
                                        {
                                            VEStart(viewNum, false);

                                            if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                            {
                                                UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, PSAPISet.CHNo, System.DateTime.UtcNow);
                                            }

                                            rc = UserViewCtrls[viewNum].Play(PSAPISet.CHNo, null, (int)INTELLIGENT_PLAYMODE.NORMAL); //最後まで再生
                                            if (rc > -1)
                                            {
                                                UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);
                                                UserViewCtrls[viewNum].GetRecorderTime();

                                                UserViewCtrls[viewNum].playTimerEnabled(true);

                                                CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_NORMAL]);
                                                UserViewCtrls[viewNum].ConnectFlg = true;
                                            }
                                            else
                                            {
                                                //２系統送られてきて、再生開始後、1系統しか送られてこなかった場合は、１系統の動作にする。

                                                UserViewCtrls[viewNum].Close();
                                                if (!String.IsNullOrEmpty(UserViewCtrls[viewNum].ViewPSAPISet.IPAddress))
                                                {
                                                    setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                                    setQuickSyncVideo(viewNum);
                                                    //画質
                                                    setDispMode(viewNum);
                                                    setH264ColorRangeMode(viewNum);
                                                    UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                                    setDecResolutionMode(viewNum);

                                                    if (viewNum == 0)
                                                    {
                                                        opeAudioCheck(viewNum);
                                                    }

                                                    usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);
                                                    opeLiveLocal(viewNum);

                                                    UserViewCtrls[viewNum].ViewPSAPISet.IPAddress = null;

                                                }

                                            }
                                        }
                                        else
                                        {
                                            if (UserViewCtrls[viewNum].ViewPSAPISet.IPAddress != null)
                                            {
                                                setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                                setQuickSyncVideo(viewNum);
                                                //画質
                                                setDispMode(viewNum);
                                                setH264ColorRangeMode(viewNum);
                                                UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);
                                                setDecResolutionMode(viewNum);

                                                if (viewNum == 0)
                                                {
                                                    opeAudioCheck(viewNum);
                                                }

                                                usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);
                                                opeLiveLocal(viewNum);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        OutputLog.OutputLog("[Error]opeInsMultiPlay[Failed on PlayStop]", LogLevel.Error);
                                    }
                                }
                                break;

                            case STR_PAUSE:
                                {
                                    // PAUSE is sent as STEP with a count of 1. On success the icon
                                    // and CgiDecoeder state switch to SPEED_PAUSE.
                                    int rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.STEP, 1, 0);
                                    if (rc == GENERAL.RET_OK) //step
                                    {
                                        UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_PAUSE, 0);

                                        CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_PAUSE]);

                                        // While paused on view 0 under the face conditions,
                                        // intelligent view is set to TYPE_FACE for channels 1 to 5
                                        // inclusive (five calls), and FaceDetect then runs once.
                                        if (_isFace && viewNum == 0 && UserViewCtrls[viewNum].DeviceType != DeviceType_ASR500 && UserViewCtrls[viewNum].DeviceType != DeviceType_VISVR && !UserViewCtrls[viewNum].MaskShow)
                                        {
                                            for (int ch = 1; ch <= 5; ch++)
                                            {
                                                UserViewCtrls[viewNum].SetIntelligentView(ch, (int)INTELLIGENT_TYPE.TYPE_FACE);
                                            }
                                            UserViewCtrls[viewNum].FaceDetect();
                                        }
                                        // VEStart is called with true once the player is paused.
                                        // The crop style is then read with GetFCropStyle and
                                        // passed straight back to SetFCropStyle.
                                        VEStart(viewNum, true);
                                        UserViewCtrls[viewNum].SetFCropStyle(UserViewCtrls[viewNum].GetFCropStyle());
                                    }
                                    break;
                                }
                            case STR_FF:
                                {
                                    // FF with STEP 1 means normal speed, and VEStart(false) is
                                    // called. Any other STEP calls VEStop before the speed change.
                                    if (PSAPISet.STEP == 1)
                                    {
                                        VEStart(viewNum, false);
                                    }
                                    else
                                    {
                                        VEStop(viewNum);
                                    }

                                    int rc;
                                    // DeviceType 0 with a STEP other than 1 uses PLAYMODE_FRDK
                                    // cast to int; every other combination uses LIBMULTIPLAY.FF.
                                    // STEP is passed as the second argument in both.
                                    if (UserViewCtrls[viewNum].DeviceType == 0 && PSAPISet.STEP != 1)
                                    {
                                        rc = UserViewCtrls[viewNum].PlayControl((int)PLAYMODE.PLAYMODE_FRDK, PSAPISet.STEP, 0);
                                    }
                                    else
                                    {
                                        rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.FF, PSAPISet.STEP, 0);
                                    }

                                    if (rc == GENERAL.RET_OK) //ff
                                    {
                                        // On success, a faster step reads the speed back from
                                        // GetPlaySpeed for the icon and sets SPEED_FF, while STEP
                                        // 1 sets SPEED_NORMAL. Both then call setPlayConfirmStart.
                                        if (PSAPISet.STEP != 1)
                                        {
                                            int speed = UserViewCtrls[viewNum].GetPlaySpeed;
                                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_FF, speed);

                                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_FF]);

                                            UserViewCtrls[viewNum].setPlayConfirmStart();
                                        }
                                        else
                                        {
                                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);
                                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_NORMAL]);
                                            UserViewCtrls[viewNum].setPlayConfirmStart();
                                        }

                                    }
                                    break;
                                }
                            case STR_REW:
                                {
                                    // Rewind always calls VEStop first, whatever the STEP.
                                    VEStop(viewNum);

                                    int rc;
                                    // Same device rule as FF: DeviceType 0 with a STEP other than
                                    // 1 uses PLAYMODE_REVDK, otherwise LIBMULTIPLAY.REV.
                                    if (UserViewCtrls[viewNum].DeviceType == 0 && PSAPISet.STEP != 1)
                                    {
                                        rc = UserViewCtrls[viewNum].PlayControl((int)PLAYMODE.PLAYMODE_REVDK, PSAPISet.STEP, 0);
                                    }
                                    else
                                    {
                                        rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.REV, PSAPISet.STEP, 0);
                                    }

                                    if (rc == GENERAL.RET_OK) //rev
                                    {
                                        // STEP 1 shows SPEED_REV and does not call
                                        // setPlayConfirmStart. Faster steps show SPEED_REV_FF with
                                        // the speed read from GetPlaySpeed, and do call it.
                                        if (PSAPISet.STEP == 1)
                                        {
                                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_REV, 0);
                                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_REV]);
                                        }
                                        else
                                        {
                                            int speed = UserViewCtrls[viewNum].GetPlaySpeed;
                                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_REV_FF, speed);
                                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_REV_FF]);
                                            UserViewCtrls[viewNum].setPlayConfirmStart();
                                        }
                                    }
                                    break;
                                }
                            case STR_NEXTFRAME:
                                {
                                    // NEXTFRAME moves one frame and leaves the view paused. Face
                                    // detection runs under the same conditions as pause, but
                                    // without the per-channel SetIntelligentView loop.
                                    int rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.NEXTFRAME, 1, 0);
                                    if (rc == GENERAL.RET_OK) //nextframe
                                    {
                                        UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_PAUSE, 0);

                                        CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_PAUSE]);

                                        if (_isFace && viewNum == 0 && UserViewCtrls[viewNum].DeviceType != DeviceType_ASR500 && UserViewCtrls[viewNum].DeviceType != DeviceType_VISVR && !UserViewCtrls[viewNum].MaskShow)
                                        {
                                            UserViewCtrls[viewNum].FaceDetect();
                                        }
                                        VEStart(viewNum, true);
                                        UserViewCtrls[viewNum].SetFCropStyle(UserViewCtrls[viewNum].GetFCropStyle());

                                    }
                                    break;
                                }
                            case STR_PREVFRAME:
                                {
                                    // PREVFRAME mirrors NEXTFRAME in the other direction, with the
                                    // same pause icon, face detection rule, VEStart(true) and crop
                                    // style reapply.
                                    int rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.PREVFRAME, 1, 0);
                                    if (rc == GENERAL.RET_OK) //previeous frame
                                    {
                                        UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_PAUSE, 0);

                                        CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_PAUSE]);

                                        if (_isFace && viewNum == 0 && UserViewCtrls[viewNum].DeviceType != DeviceType_ASR500 && UserViewCtrls[viewNum].DeviceType != DeviceType_VISVR && !UserViewCtrls[viewNum].MaskShow)
                                        {
                                            UserViewCtrls[viewNum].FaceDetect();
                                        }
                                        VEStart(viewNum, true);
                                        UserViewCtrls[viewNum].SetFCropStyle(UserViewCtrls[viewNum].GetFCropStyle());

                                    }
                                    break;
                                }
                            case STR_STOP:
                                {
                                    // If STOP fails, nothing changes. If it succeeds, the timer is
                                    // turned off and the view closed. The view then returns to
                                    // live only when ViewPSAPISet holds a non-empty address;
                                    // otherwise it stays closed with its icon unchanged.
                                    int rc = UserViewCtrls[viewNum].PlayControl(LIBMULTIPLAY.STOP, 1, 0);
                                    if (rc == GENERAL.RET_OK) //stop
                                    {

                                        UserViewCtrls[viewNum].playTimerEnabled(false);

                                        UserViewCtrls[viewNum].Close();

                                        if (!String.IsNullOrEmpty(UserViewCtrls[viewNum].ViewPSAPISet.IPAddress))
                                        {

                                            setStreamNum(Now_Div_Id, viewNum, UserViewCtrls[viewNum].ViewPSAPISet.StreamFormat, UserViewCtrls[viewNum].ViewPSAPISet.IPAddress, UserViewCtrls[viewNum].ViewPSAPISet.CHNo);
                                            setQuickSyncVideo(viewNum);
                                            //画質
                                            setDispMode(viewNum);
                                            setH264ColorRangeMode(viewNum);
                                            UserViewCtrls[viewNum].setPSAPI(UserViewCtrls[viewNum].ViewPSAPISet);

                                            setDecResolutionMode(viewNum);

                                            if (viewNum == 0)
                                            {
                                                opeAudioCheck(viewNum);
                                            }

                                            usrViewWrap_opeSetPrivacyMask(UserViewCtrls[viewNum], UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].DispCH);

                                            // opeSetSmoothLive is used here, where the playback
                                            // setups use opeSetSmoothFastPlay.
                                            opeSetSmoothLive(viewNum);
                                            VEStart(viewNum, false);
                                            if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
                                            {
                                                UserViewCtrls[viewNum].curVISVRCamID = RecRdd_GetVISVRCamID(UserViewCtrls[viewNum].IPAddr, UserViewCtrls[viewNum].HttpPort, UserViewCtrls[viewNum].DispCH, System.DateTime.UtcNow);
                                            }

                                            // The failure fallbacks call opeLiveLocal, but STOP
                                            // starts live directly: VEStart(false), the VISVR
                                            // camera ID for DispCH, then PlayLive on DispCH with
                                            // 1.
                                            UserViewCtrls[viewNum].PlayLive(UserViewCtrls[viewNum].DispCH, 1);

                                            // The saved address is cleared, the icon set to
                                            // SPEED_EXCLUDE_SPECIAL, and CgiDecoeder given the
                                            // matching status.
                                            UserViewCtrls[viewNum].ViewPSAPISet.IPAddress = null;
                                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_EXCLUDE_SPECIAL, 0);

                                            CgiDecoeder.setPlayState(viewNum, CgiDecoeder.CGIPLAYStatus[DEFINE.SPEED_EXCLUDE_SPECIAL]);
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    // For a hidden view, the stream settings are applied from PSAPISet in the
                    // usual order, but OpenAny, Play and PlayControl are never called.
                    setStreamNum(Now_Div_Id, viewNum, PSAPISet.StreamFormat, PSAPISet.IPAddress, PSAPISet.CHNo);
                    clearQuickSyncVideo(viewNum);
                    //画質
                    setDispMode(viewNum);
                    setH264ColorRangeMode(viewNum);
                    UserViewCtrls[viewNum].setPSAPI(PSAPISet);
                    //デコーダ負荷軽減
                    setDecResolutionMode(viewNum);

                    // BeforeConnectFlg is raised and SpecialPlayTime reset to null, so a date from
                    // an earlier GOTODATE does not remain when another command is stored.
                    UserViewCtrls[viewNum].BeforeConnectFlg = true;
                    UserViewCtrls[viewNum].SpecialPlayTime = null;

                    string play_cmd = PSAPISet.PLAYCMD;

                    // Only the icon state is recorded per command. STOP has no case and leaves the
                    // icon as it was.
                    switch (play_cmd)
                    {
                        case STR_PLAY:
                        case STR_GOTOLAST:
                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);
                            break;
                        case STR_GOTODATE:
                            // Same time conversion as the visible paths, but the result is kept in
                            // SpecialPlayTime instead of being passed to Play. A TIME that reads
                            // 20240315123045 after the prefix is stored as 2024/03/15U12:30:45.
                            PSAPISet.TIME = m_str_21st + PSAPISet.TIME;
                            string[] arrTIME_2;
                            DateTime dtSelectedTime = DateTime.ParseExact(PSAPISet.TIME, "yyyyMMddHHmmss", null);
                            arrTIME_2 = dtSelectedTime.ToString("yyyy/MM/dd HH:mm:ss").Split(' ');
                            DateTimeFormatInfo myDTFI = DateTimeFormatInfo.CurrentInfo;
                            if (myDTFI.DateSeparator != DateTimeFormatInfo.InvariantInfo.DateSeparator)
                            {
                                arrTIME_2[0] = arrTIME_2[0].Replace(myDTFI.DateSeparator, DateTimeFormatInfo.InvariantInfo.DateSeparator);
                            }
                            if (myDTFI.TimeSeparator != DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                            {
                                arrTIME_2[1] = arrTIME_2[1].Replace(myDTFI.TimeSeparator, DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                            }
                            UserViewCtrls[viewNum].SpecialPlayTime = arrTIME_2[0] + "U" + arrTIME_2[1];
                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);
                            arrTIME_2 = null;
                            break;

                        case STR_FF:
                            // For a hidden view, the FF and REW icons take PSAPISet.STEP directly
                            // as the speed, where the visible paths read GetPlaySpeed after the
                            // command.
                            if (PSAPISet.STEP == 1)
                            {
                                UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_NORMAL, 0);
                            }
                            else
                            {
                                UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_FF, PSAPISet.STEP);
                            }
                            break;
                        case STR_REW:
                            if (PSAPISet.STEP == 1)
                            {
                                UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_REV, 0);

                            }
                            else
                            {
                                UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_REV_FF, PSAPISet.STEP);
                            }
                            break;

                        case STR_NEXTFRAME:
                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_PAUSE, 0);
                            break;
                        case STR_PREVFRAME:
                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_PAUSE, 0);
                            break;
                        case STR_PAUSE:
                            UserViewCtrls[viewNum].setPlayIconState(DEFINE.SPEED_PAUSE, 0);
                            break;
                    }
                }

                // The playback list is updated only when the icon state was 0 on entry and no
                // early return was taken.
                if (!cmd)
                {
                    RecRdd_SetPlaybackListWhenInsMultiPlay(viewNum, PSAPISet);
                }
                // NowSetting is cleared here for every call that reached the end of the guarded
                // body.
                UserViewCtrls[viewNum].NowSetting = false;
            }
            // Logged for every call, including those skipped by the NowSetting guard.
            OutputLog.OutputLog("[EXIT]opeInsMultiPlay:viewNum[" + viewNum + "]", LogLevel.Debug);
        }
    }
}
