/*
 * Shows video from one of three hosted WinForms controls inside a WPF view and routes each call to
 * the control that matches DeviceType: windowsFormsHost2 with userEvAPI for DeviceType_ASR500,
 * windowsFormsHost3 with userViAPI for DeviceType_VISVR, and the UserPsapi in windowsFormsHost1
 * for every other value. Open, Connect and the PS-API side of PlayLive first resolve the IPAddr
 * host name through libResolveHost with a 5000 timeout and then require HlsState to be 0. Either
 * failure returns -99 before the control is touched. The visibility helpers pair each video host
 * with the PS-API host, so whichever helper runs last decides what is shown. Dispose tears down
 * the timers, the background worker, the event subscriptions and the hosted controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using System.Windows.Threading;

using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.ResolveHost;
using CALRIVEX.monitor.InformationBar;
using CALRIVEX.Lib.EvApi;
using CALRIVEX.Lib.VIApi;

using CALRIVEX.Lib.XML;
using LogLevel = CALRIVEX.Lib.WriteLog.LogLevel;

namespace CALRIVEX.monitor.ImageWindow
{
    public partial class UserView
    {
        /// <summary>
        /// Does all of its work only when disposing is true; with false it returns without touching
        /// anything. Each field except SelectAreaFrameDispUpdateTimer is used without a null check,
        /// so these fields must still be set when this runs. Each timer is stopped before its Tick
        /// handler is removed and the field is cleared, so the timer no longer calls back into this
        /// view.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (TextInfoOSDTimer.IsEnabled)
                {
                    TextInfoOSDTimer.Stop();
                }
                if (ScreenIDOSDTimer.IsEnabled)
                {
                    ScreenIDOSDTimer.Stop();
                }
                if (CameraTitleOSDTimer.IsEnabled)
                {
                    CameraTitleOSDTimer.Stop();
                }
                if (MaskHiddenTimer.IsEnabled)
                {
                    MaskHiddenTimer.Stop();
                }
                // Handlers are removed only after all four timers have been stopped, and each
                // field is set to null so the released timer is not kept reachable from this view.
                TextInfoOSDTimer.Tick -= TextInfoOSDTimer_Tick;
                TextInfoOSDTimer = null;
                ScreenIDOSDTimer.Tick -= ScreenIDOSDTimer_Tick;
                ScreenIDOSDTimer = null;
                CameraTitleOSDTimer.Tick -= CameraTitleOSDTimer_Tick;
                CameraTitleOSDTimer = null;
                MaskHiddenTimer.Tick -= MaskHiddenTimer_Tick;
                MaskHiddenTimer = null;

                // The worker's handlers are removed before it is disposed, so its DoWork and
                // completion callbacks no longer reach this view.
                bgw.DoWork -= bgw_DoWork;
                bgw.RunWorkerCompleted -= bgw_RunWorkerCompleted;
                bgw.Dispose();
                bgw = null;

                if (playConfirmTimer.IsEnabled)
                {
                    playConfirmTimer.Stop();
                }
                playConfirmTimer.Tick -= playConfirmTimer_Tick;
                playConfirmTimer = null;

                // Stop is called without checking IsEnabled here, because stopping a
                // DispatcherTimer that is not running has no effect.
                playtimer.Stop();
                playtimer.Tick -= playtimer_Tick;
                playtimer = null;

                if (RetrySetPSAITimer.IsEnabled)
                {
                    RetrySetPSAITimer.Stop();
                }
                RetrySetPSAITimer.Tick -= RetrySetPSAITimer_Tick;
                RetrySetPSAITimer = null;

                // These two helpers are only dropped, not disposed, so any other holder of the
                // same objects can keep using them.
                if (libResolveHost != null)
                {
                    libResolveHost = null;
                }
                if (lOutLog != null)
                {
                    lOutLog = null;
                }

                // The PS-API control's nine handlers are removed before the control is disposed,
                // and then the host's Child is cleared so the host no longer refers to a disposed
                // control.
                if (windowsFormsHost1.Child != null)
                {
                    UserPsapi psapi = (UserPsapi)windowsFormsHost1.Child;
                    psapi.OnError -= psapi_OnError;
                    psapi.OnPlayStatus -= UserView_OnPlayStatus;
                    psapi.MouseUp -= psapi_MouseUp;
                    psapi.OnRecordStatus -= UserView_OnRecordStatus;
                    psapi.MouseWheel -= UserView_MouseWheel;
                    psapi.DblClick -= UserView_DblClick;
                    psapi.MouseDown -= UserView_MouseDown;
                    psapi.MouseMove -= UserView_MouseMove;
                    psapi.OnImageRefresh -= UserView_OnImageRefresh;
                    windowsFormsHost1.Child.Dispose();
                    windowsFormsHost1.Child = null;
                }

                if (windowsFormsHost2.Child != null)
                {
                    // The subscriptions are removed from userEvAPI, and both userEvAPI and the
                    // host's child are disposed. Both steps run only when host2 has a child.
                    userEvAPI.evMouseUp -= ASR500_MouseUp;
                    userEvAPI.evError -= ASR500_OnError;
                    userEvAPI.evPSAPIPlayStatus -= ASR500_OnPlayStatus;
                    userEvAPI.evRecordStatus -= ASR500_OnRecordStatus;
                    userEvAPI.evMouseWheel -= ASR500_MouseWheel;
                    userEvAPI.evMouseDown -= ASR500_MouseDown;
                    userEvAPI.evMouseDblclick -= ASR500_DblClick;
                    userEvAPI.Dispose();
                    windowsFormsHost2.Child.Dispose();
                    windowsFormsHost2.Child = null;
                }

                if (windowsFormsHost3.Child != null)
                {
                    // Follows the same order as the host2 block, for userViAPI and
                    // windowsFormsHost3.
                    userViAPI.evMouseUp -= VISVR_MouseUp;
                    userViAPI.evError -= VISVR_OnError;
                    userViAPI.evPSAPIPlayStatus -= VISVR_OnPlayStatus;
                    userViAPI.evRecordStatus -= VISVR_OnRecordStatus;
                    userViAPI.evMouseWheel -= VISVR_MouseWheel;
                    userViAPI.evMouseDown -= VISVR_MouseDown;
                    userViAPI.evMouseDblclick -= VISVR_DblClick;
                    userViAPI.Dispose();
                    windowsFormsHost3.Child.Dispose();
                    windowsFormsHost3.Child = null;
                }

                // Unlike the other timers, this one is null-checked, so the view may be disposed
                // whether or not it was ever created.
                if (SelectAreaFrameDispUpdateTimer != null)
                {
                    if (SelectAreaFrameDispUpdateTimer.IsEnabled)
                    {
                        SelectAreaFrameDispUpdateTimer.Stop();
                    }
                    SelectAreaFrameDispUpdateTimer.Tick -= SelectAreaFrameDispUpdateTimer_Tick;
                    SelectAreaFrameDispUpdateTimer = null;
                }
            }
        }

        /// <summary>
        /// Returns -1 when the host for the current DeviceType has no child. It returns -99 when
        /// name resolution fails or HlsState is not 0, and otherwise returns whatever the control's
        /// Open returns. Because Connect calls this method for the two video device types, the
        /// address is resolved twice on that path.
        /// </summary>
        public int Open()
        {
            int ret = -1;
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Open DeviceType:[" + DeviceType.ToString() + "]", LogLevel.Info);

            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                {
                    // Hiding VISVR first and showing ASR500 last leaves host2 visible and the
                    // PS-API host hidden. Reversing the two calls would leave the PS-API host
                    // visible as well.
                    VISVRVisible(false);
                    ASR500Visible(true);
                    string ipAddr = "";
                    if (!libResolveHost.ResolveHostName(IPAddr, 5000, ref ipAddr))
                    {
                        lOutLog.OutputLog("ASR500: usrViewWpf viewNum:" + viewNum.ToString() + ",Open ResolveHostName: Error:" + ret.ToString(), LogLevel.Info);
                        userEvAPI.IPAddr = "0.0.0.0";
                        return -99;
                    }
                    userEvAPI.IPAddr = ipAddr;
                    lOutLog.OutputLog("ASR500: Open ResolveHostName: Set IPAddr:" + ipAddr + "Host:" + IPAddr, LogLevel.Info);

                    // The health check comes after the address is stored, so when HlsState is not
                    // 0 the control still keeps the newly resolved address while Open is refused.
                    if (HlsState != 0)
                    {
                        lOutLog.OutputLog("### ASR500:[usrViewWpf]viewNum:" + viewNum.ToString() + " Open ERROR: Health Check State NG ret:" + ret.ToString(), LogLevel.Info);
                        return -99;
                    }
                    ret = userEvAPI.Open();
                    lOutLog.OutputLog("ASR500 Opened:" + viewNum.ToString() + ", ViewNum:" + viewNum.ToString() + ", Chnl:" + DispCH.ToString() + ", Ret" + ret.ToString(), LogLevel.Info);
                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                {
                    ASR500Visible(false);
                    VISVRVisible(true);
                    string ipAddr = "";
                    if (!libResolveHost.ResolveHostName(IPAddr, 5000, ref ipAddr))
                    {
                        lOutLog.OutputLog("VISVR: usrViewWpf viewNum:" + viewNum.ToString() + ",Open ResolveHostName: Error:" + ret.ToString(), LogLevel.Info);
                        userViAPI.IPAddr = "0.0.0.0";
                        return -99;
                    }
                    userViAPI.IPAddr = ipAddr;
                    lOutLog.OutputLog("VISVR: Open ResolveHostName: Set IPAddr:" + ipAddr + "Host:" + IPAddr, LogLevel.Info);

                    if (HlsState != 0)
                    {
                        lOutLog.OutputLog("### VISVR:[usrViewWpf]viewNum:" + viewNum.ToString() + " Open ERROR: Health Check State NG ret:" + ret.ToString(), LogLevel.Info);
                        return -99;
                    }
                    ret = userViAPI.Open();
                    lOutLog.OutputLog("VISVR Opened:" + viewNum.ToString() + ", ViewNum:" + viewNum.ToString() + ", Chnl:" + DispCH.ToString() + ", Ret" + ret.ToString(), LogLevel.Info);
                }
            }
            else if (windowsFormsHost1.Child != null)
            {
                ASR500Visible(false);
                VISVRVisible(false);
                // Both video hosts are hidden here. ASR500Visible(false) and VISVRVisible(false)
                // each make the PS-API host visible again.
                UserPsapi psapi = (UserPsapi)windowsFormsHost1.Child;
                string ipAddr = "";
                if (!libResolveHost.ResolveHostName(IPAddr, 5000, ref ipAddr))
                {
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Open ResolveHostName: Error ret[" + ret.ToString() + "]", LogLevel.Info);
                    psapi.IPAddr = "0.0.0.0";
                    return -99;
                }
                psapi.IPAddr = ipAddr;
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Open ResolveHostName: Set IPAddr = [" + ipAddr + "] (Host=" + IPAddr + ")", LogLevel.Info);

                if (HlsState != 0)
                {
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Open ERROR: Health Check State NG ret[" + ret.ToString() + "]", LogLevel.Info);
                    return -99;
                }
                ret = psapi.Open();
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Open ret[" + ret.ToString() + "]", LogLevel.Info);
            }
            return ret;
        }

        /// <summary>
        /// For ASR500 and VISVR, uid is used only in the log line, and the result comes from Open,
        /// called after Close when the control is already open. Only the PS-API branch passes uid
        /// on to a Connect call. A missing host child returns -1, and a resolution or health-check
        /// failure returns -99.
        /// </summary>
        public int Connect(int uid)
        {
            int ret = -1;

            if (DeviceType == DeviceType_ASR500)
            {
                lOutLog.OutputLog("### Connect: ASR500", LogLevel.Info);
                if (windowsFormsHost2.Child == null)
                {
                    return -1;
                }
                string ipAddr = "";
                if (!libResolveHost.ResolveHostName(IPAddr, 5000, ref ipAddr))
                {
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect ResolveHostName: Error ret[" + ret.ToString() + "]", LogLevel.Info);
                    userEvAPI.IPAddr = "0.0.0.0";
                    return -99;
                }
                userEvAPI.IPAddr = ipAddr;
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect ResolveHostName: Set IPAddr = [" + ipAddr + "] (Host=" + IPAddr + ")", LogLevel.Info);

                if (HlsState != 0)
                {
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect ERROR: Health Check State NG ret[" + ret.ToString() + "]", LogLevel.Info);
                    return -99;
                }
                // This value is always replaced by the result of Open on the next lines. It only
                // marks that both checks have passed.
                ret = 0;
                if (userEvAPI.IsOpened())
                {
                    // An open control is closed first, so Open always starts from a closed state.
                    // Close also hides host2, and Open then shows it again.
                    Close();
                }
                ret = Open();
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Open[" + uid.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                lOutLog.OutputLog("### Connect: VISVR", LogLevel.Info);
                if (windowsFormsHost3.Child == null)
                {
                    return -1;
                }
                string ipAddr = "";
                if (!libResolveHost.ResolveHostName(IPAddr, 5000, ref ipAddr))
                {
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect ResolveHostName: Error ret[" + ret.ToString() + "]", LogLevel.Info);
                    userViAPI.IPAddr = "0.0.0.0";
                    return -99;
                }
                userViAPI.IPAddr = ipAddr;
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect ResolveHostName: Set IPAddr = [" + ipAddr + "] (Host=" + IPAddr + ")", LogLevel.Info);

                if (HlsState != 0)
                {
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect ERROR: Health Check State NG ret[" + ret.ToString() + "]", LogLevel.Info);
                    return -99;
                }
                ret = 0;
                if (userViAPI.IsOpened())
                {
                    lOutLog.OutputLog("$$$ IsOpened -> Close -> Open $$$", LogLevel.Info);
                    // As in the ASR500 branch, an open VISVR control is closed first and then
                    // opened again, instead of being connected in place.
                    Close();
                }
                ret = Open();
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Open[" + uid.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            }
            else if (windowsFormsHost1.Child != null)
            {
                UserPsapi psapi = (UserPsapi)windowsFormsHost1.Child;
                string ipAddr = "";
                if (!libResolveHost.ResolveHostName(IPAddr, 5000, ref ipAddr))
                {
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect ResolveHostName: Error ret[" + ret.ToString() + "]", LogLevel.Info);
                    psapi.IPAddr = "0.0.0.0";
                    return -99;
                }
                psapi.IPAddr = ipAddr;
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect ResolveHostName: Set IPAddr = [" + ipAddr + "] (Host=" + IPAddr + ")", LogLevel.Info);

                if (HlsState != 0)
                {
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect ERROR: Health Check State NG ret[" + ret.ToString() + "]", LogLevel.Info);
                    return -99;
                }
                // Only this branch forwards uid, after the same resolution and health-check steps
                // as Open.
                ret = psapi.Connect(uid);
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Connect uid:[" + uid.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            }
            return ret;
        }

        /// <summary>
        /// In the two video modes this also closes the hosted UserPsapi, but only when its UID is
        /// not -1. It then hides and closes the video control and returns early. In the fallback
        /// mode it closes the UserPsapi whatever its UID is.
        /// </summary>
        public void Close()
        {
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost1.Child != null && ((UserPsapi)windowsFormsHost1.Child).UID != -1)
                {
                    ((UserPsapi)windowsFormsHost1.Child).Close();
                    lOutLog.OutputLog("ASR500 Close viewNum:" + viewNum.ToString(), LogLevel.Info);
                }
                if (windowsFormsHost2.Child != null)
                {
                    // The host is hidden before the control is closed, and through
                    // ASR500Visible(false) the PS-API host becomes visible again.
                    ASR500Visible(false);
                    userEvAPI.Close();
                    lOutLog.OutputLog("ASR500: Close viewNum:" + viewNum.ToString(), LogLevel.Info);
                    return;
                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost1.Child != null && ((UserPsapi)windowsFormsHost1.Child).UID != -1)
                {
                    ((UserPsapi)windowsFormsHost1.Child).Close();
                    lOutLog.OutputLog("ASR500 Close viewNum:" + viewNum.ToString(), LogLevel.Info);
                }
                if (windowsFormsHost3.Child != null)
                {
                    VISVRVisible(false);
                    userViAPI.Close();
                    lOutLog.OutputLog("VISVR: Close viewNum:" + viewNum.ToString(), LogLevel.Info);
                    return;
                }
            }
            else if (windowsFormsHost1.Child != null)
            {
                ((UserPsapi)windowsFormsHost1.Child).Close();
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " Close", LogLevel.Info);
            }
        }

        /// <summary>
        /// For ASR500 and VISVR, disconnecting is the same as Close. Only the PS-API control has a
        /// separate DisConnect.
        /// </summary>
        public void DisConnect()
        {
            if (DeviceType == DeviceType_ASR500)
            {
                Close();
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:ASR500" + viewNum.ToString() + " Close", LogLevel.Info);
                return;
            }
            if (DeviceType == DeviceType_VISVR)
            {
                Close();
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:VISVR" + viewNum.ToString() + " Close", LogLevel.Info);
                return;
            }
            if (windowsFormsHost1.Child != null)
            {
                ((UserPsapi)windowsFormsHost1.Child).DisConnect();
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " DisConnect", LogLevel.Info);
            }
        }

        /// <summary>
        /// Always goes to the PS-API control, whatever DeviceType is. It returns -1 when host1 has
        /// no child, and otherwise the control's result.
        /// </summary>
        public int RecCtrl(int channel, int Command, int mode)
        {
            int ret = -1;
            if (windowsFormsHost1.Child != null)
            {
                ret = ((UserPsapi)windowsFormsHost1.Child).RecCtrl(channel, Command, mode);
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " RecCtrl ret[" + ret.ToString() + "]", LogLevel.Info);
            }
            return ret;
        }

        /// <summary>
        /// Returns null when the host for the current DeviceType has no child. When
        /// getPlayIconState is 0, the video branches prefer the frame time held in their monitor
        /// info, but only if that info belongs to this control's window handle. Otherwise they read
        /// the frame time from the control itself.
        /// </summary>
        public string GetFrameTime
        {
            get
            {
                string frameTime = null;
                if (DeviceType == DeviceType_ASR500)
                {
                    if (windowsFormsHost2.Child != null)
                    {
                        if (getPlayIconState == 0)
                        {
                            // Only the ASR500 branch refreshes the monitor info before comparing
                            // handles. The VISVR branch reads VISVRMonitorInfo as it stands.
                            MonitorInfoUpdate();
                            // The handle comparison keeps a frame time that belongs to another
                            // window from being returned for this view.
                            if (ASR500MonitorInfo.WindowHandle == userEvAPI.Handle)
                            {
                                frameTime = ASR500MonitorInfo.FrameTime;
                            }
                            else
                            {
                                frameTime = userEvAPI.FrameTime;
                            }
                        }
                        else
                        {
                            frameTime = userEvAPI.FrameTime;
                        }
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " GetFrameTime ret:[" + frameTime + "]", LogLevel.Info);
                    }
                }
                else if (DeviceType == DeviceType_VISVR)
                {
                    if (windowsFormsHost3.Child != null)
                    {
                        if (getPlayIconState == 0)
                        {
                            if (VISVRMonitorInfo.WindowHandle == userViAPI.Handle)
                            {
                                frameTime = VISVRMonitorInfo.FrameTime;
                            }
                            else
                            {
                                frameTime = userViAPI.FrameTime;
                            }
                        }
                        else
                        {
                            frameTime = userViAPI.FrameTime;
                        }
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " GetFrameTime ret:[" + frameTime + "]", LogLevel.Info);
                    }
                }
                else if (windowsFormsHost1.Child != null)
                {
                    frameTime = ((UserPsapi)windowsFormsHost1.Child).GetFrameTime;
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " GetFrameTime ret:[" + frameTime + "]", LogLevel.Info);
                }
                return frameTime;
            }
        }

        /// <summary>
        /// ASC970のチャンネルに対応するUserEvAPIのカメラのインデックス
        /// </summary>
        private uint ASR500CameraIndex(int channel)
        {
            // Without a configured camera ID, the index is the channel minus one, so channel 3
            // gives 2. Channel 0 gives -1, which the unchecked cast turns into 4294967295.
            uint index = (uint)(channel - 1);
            string cameraId = XMLServerInfo.getASR500CameraID((short)channel, userEvAPI.IPAddr, nowASR500CamID);
            // When the XML lookup returns an ID for this channel and address, the ID is parsed
            // with Convert.ToUInt32, which throws on non-numeric text, and then mapped to an index
            // by the control.
            if (!string.IsNullOrEmpty(cameraId))
            {
                index = (uint)userEvAPI.CameraID2Index(Convert.ToUInt32(cameraId));
                lOutLog.OutputLog("### CameraID2Index ASC970 ch: " + channel.ToString() + "-> UserEvAPI Index: " + index.ToString(), LogLevel.Error);
            }
            return index;
        }

        /// <summary>
        /// Returns -1 when the relevant host has no child, -99 on a failed health check or name
        /// resolution, and otherwise 0 or the control's start result. The channel argument is used
        /// differently in each branch: it is mapped to a camera index for ASR500, used only for
        /// logging for VISVR, and passed through as-is for PS-API.
        /// </summary>
        public int PlayLive(int channel, int mode)
        {
            int ret = -1;
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " PlayLive DeviceType:[" + DeviceType.ToString() + "]", LogLevel.Info);

            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                {
                    VISVRVisible(false);
                    ASR500Visible(true);
                    if (HlsState != 0)
                    {
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " PlayLive ERROR: Health Check State NG ret[" + ret.ToString() + "]", LogLevel.Info);
                        return -99;
                    }
                    // When evPlayLive has subscribers, starting the stream is left to them and 0
                    // is reported without calling StartLive.
                    if (evPlayLive != null)
                    {
                        evPlayLive(this, new EventArgs());
                        ret = 0;
                    }
                    else
                    {
                        ret = userEvAPI.StartLive(ASR500CameraIndex(channel));
                    }
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " ASR500 PlayLive channel:[" + channel.ToString() + "] mode:[" + mode.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                {
                    ASR500Visible(false);
                    VISVRVisible(true);
                    if (HlsState != 0)
                    {
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " PlayLive ERROR: Health Check State NG ret[" + ret.ToString() + "]", LogLevel.Info);
                        return -99;
                    }
                    // VISVR plays the camera held in curVISVRCamID; channel appears only in the
                    // log line.
                    ret = userViAPI.StartLive((uint)curVISVRCamID);
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VISVR PlayLive channel:[" + channel.ToString() + "] mode:[" + mode.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
                }
            }
            else if (windowsFormsHost1.Child != null)
            {
                ASR500Visible(false);
                VISVRVisible(false);
                UserPsapi psapi = (UserPsapi)windowsFormsHost1.Child;
                // Resolution and the health check run only while UID is -1. Any other UID goes
                // straight to PlayLive with the address already set.
                if (psapi.UID == -1)
                {
                    string ipAddr = "";
                    if (!libResolveHost.ResolveHostName(IPAddr, 5000, ref ipAddr))
                    {
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " PlayLive ResolveHostName Error ret[" + ret.ToString() + "]", LogLevel.Info);
                        psapi.IPAddr = "0.0.0.0";
                        return -99;
                    }
                    psapi.IPAddr = ipAddr;
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " PlayLive ResolveHostName: Set IPAddr = [" + ipAddr + "] (Host=" + IPAddr + ")", LogLevel.Info);

                    if (HlsState != 0)
                    {
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " PlayLive ERROR: Health Check State NG ret[" + ret.ToString() + "]", LogLevel.Info);
                        return -99;
                    }
                }
                // These three state fields are reset just before every PS-API live start, in the
                // same order each time.
                OnImageRefreshEnable = 1;
                _OccuredChangeResolution = false;
                _InhibitGetBitmapImage = true;
                ret = psapi.PlayLive(channel, mode);
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " PlayLive channel:[" + channel.ToString() + "] mode:[" + mode.ToString() + "] ret[" + ret.ToString() + "]", LogLevel.Info);
            }
            return ret;
        }

        public bool IsASR500Visible()
        {
            // Only Visibility.Visible counts, so Hidden and Collapsed both return false.
            return windowsFormsHost2.Visibility == Visibility.Visible;
        }

        private void ASR500Visible(bool bASR500)
        {
            // WPF elements may only be changed on their dispatcher's thread. From any other
            // thread, the method runs itself again through a synchronous Invoke and returns, so
            // the caller continues only after the change has been made.
            if (!windowsFormsHost2.Dispatcher.CheckAccess())
            {
                Action<bool> action = new Action<bool>(ASR500Visible);
                windowsFormsHost2.Dispatcher.Invoke(action, new object[] { bASR500 });
                action = null;
                return;
            }
            // Hidden is used rather than Collapsed, so the host keeps its place in the layout
            // while it is not shown.
            windowsFormsHost2.Visibility = bASR500 ? Visibility.Visible : Visibility.Hidden;
            // The PS-API host is always set to the opposite state, so showing this host hides
            // PS-API and hiding it shows PS-API.
            PSAPIVisible(!bASR500);
        }

        public bool IsVISVRVisible()
        {
            return windowsFormsHost3.Visibility == Visibility.Visible;
        }

        private void VISVRVisible(bool bVISVR)
        {
            if (!windowsFormsHost3.Dispatcher.CheckAccess())
            {
                Action<bool> action = new Action<bool>(VISVRVisible);
                windowsFormsHost3.Dispatcher.Invoke(action, new object[] { bVISVR });
                action = null;
                return;
            }
            // Follows the same rule as ASR500Visible: the PS-API host takes the opposite
            // visibility of host3.
            windowsFormsHost3.Visibility = bVISVR ? Visibility.Visible : Visibility.Hidden;
            PSAPIVisible(!bVISVR);
        }

        private void PSAPIVisible(bool bPSAPI)
        {
            if (!windowsFormsHost1.Dispatcher.CheckAccess())
            {
                Action<bool> action = new Action<bool>(PSAPIVisible);
                windowsFormsHost1.Dispatcher.Invoke(action, new object[] { bPSAPI });
                action = null;
                return;
            }
            // When PS-API is hidden, its image is cleared first, so an old frame does not show
            // when it becomes visible again. This step casts Child directly, so host1 must have a
            // child whenever hiding is requested.
            if (!bPSAPI)
            {
                ((UserPsapi)windowsFormsHost1.Child).ClearImage();
                lOutLog.OutputLog("###viewNum:" + viewNum.ToString() + ", PS-API visibility is false ->ClearImage", LogLevel.Info);
            }
            windowsFormsHost1.Visibility = bPSAPI ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
