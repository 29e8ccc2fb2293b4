/*
 * Handles the connection lifecycle and viewing control for this control: closing the server
 * session, reporting server, camera and device details, starting live streams for one camera or
 * for every registered monitor window, registering and removing those monitor windows, and
 * starting recorded playback. Every public method first checks InvokeRequired and re-runs itself
 * through Invoke, so the body runs on the control's thread, and shared fields such as viServer,
 * MonitorInfoList, EventTargetCameraID, cameraInfo, deviceInfo and MyState are touched there. A
 * null viServer means "not opened", and most methods then report NotOpenedYet through
 * setEventError. GetNumCamera has to run before GetCameraInfo and GetDeviceInfo, because it fills
 * the arrays those two read. AddMonitorInfo replaces a window's procedure, and DelMonitorInfo or
 * DelAllMonitorInfo put the saved one back.
 */
using CALRIVEX.Lib.VIApi;
using System;
using System.Collections.Generic;
using System.Linq;
using Videoinsight.LIB;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Threading;
using System.Security.Authentication;

namespace CALRIVEX.Lib.VIApi
{
    public partial class UserVIAPI : UserControl
    {
        /// <summary>
        /// 閉じる
        /// </summary>
        /// <returns>0:正常終了</returns>
        /// <returns>0以外:エラー終了</returns>
        public int Close()
        {
            // Invoke runs Close again on the control's thread and unboxes its int result. Every
            // public method below opens with the same pattern, so the code after it runs only on
            // that thread.
            if (InvokeRequired)
                return (int)Invoke((Func<int>)Close);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Close()");

            // A Close before opening, or a second Close, does not throw. It returns whatever code
            // setEventError produces for NotOpenedYet.
            if (viServer == null)
                return setEventError(ErrorType.NotOpenedYet, "[Close]", null);

            // The server callbacks are detached before the streams are stopped, so frames,
            // metadata, disconnect or end-of-playback notices raised while stopping no longer
            // reach this control.
            viServer.OnNewFrame = null;
            viServer.OnMetadata = null;
            viServer.OnServerDisconnect = null;
            viServer.OnPlaybackReachedEnd = null;

            // Both streams are stopped whatever MyState holds, and any running download is
            // cancelled. All of this happens before viServer is dropped, because these calls still
            // need it.
            StopLiveStream();
            StopPlaybackStream();

            viServer.CancelDownload();

            // With the target list empty, GetCurrentID returns UInt32.MaxValue until StartLive or
            // Play sets a camera again.
            EventTargetCameraID.Clear();

            // After this, IsOpened returns false and the viServer guards in the other methods
            // report NotOpenedYet.
            viServer = null;

            // With no registered monitors, the single shared DispImage is released. Otherwise only
            // the image of the monitor marked Current is released. In both cases the resolution
            // falls back to DispImageDummy's width and height.
            if (MonitorInfoList.Count < 1)
            {
                // The zero check, DeleteObject and reset to IntPtr.Zero happen together under
                // CritDispImage, so a second Close finds IntPtr.Zero and does not delete the same
                // handle again.
                UA.EnterCriticalSection(ref CritDispImage);
                try
                {
                    if (DispImage != IntPtr.Zero)
                    {
                        UA.DeleteObject(DispImage);
                        DispImage = IntPtr.Zero;
                    }
                } finally {
                    UA.LeaveCriticalSection(ref CritDispImage);
                }
                ResolutionWidth = DispImageDummy.Width;
                ResolutionHeight = DispImageDummy.Height;
            }
            else
            {
                for (int i = 0; i < MonitorInfoList.Count; i++)
                {
                    // The entry is copied into a local, changed, and stored back at index i on the
                    // line after the resolution reset. MonitorInfoList entries are updated this
                    // way everywhere in this class.
                    MonitorInfoInternal mInfo = MonitorInfoList[i];

                    if (mInfo.BaseInfo.Current)
                    {
                        UA.EnterCriticalSection(ref CritDispImage);
                        try
                        {
                            if (mInfo.DispImage != IntPtr.Zero)
                            {
                                UA.DeleteObject(mInfo.DispImage);
                                mInfo.DispImage = IntPtr.Zero;
                            }
                        } finally {
                            UA.LeaveCriticalSection(ref CritDispImage);
                        }
                        mInfo.BaseInfo.ResolutionWidth = DispImageDummy.Width;
                        mInfo.BaseInfo.ResolutionHeight = DispImageDummy.Height;

                        MonitorInfoList[i] = mInfo;

                        // The loop stops at the first Current entry. SetCurrentMonitor leaves
                        // exactly one entry marked Current.
                        break;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// DataBaseに接続しているかを取得する
        /// </summary>
        /// <returns>true:接続状態 or false:未接続状態</returns>
        public bool IsOpened()
        {
            if (InvokeRequired)
                return (bool)Invoke((Func<bool>)IsOpened);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.IsOpened()");

            // Reports only whether a server object is held. Close sets it to null, so no call to
            // the server is made to check the link.
            return viServer != null;
        }

        /// <summary>
        /// デバイスの数を取得する
        /// </summary>
        /// <returns>デバイス登録されている数（＝０固定）</returns>
        public int GetNumDevice()
        {
            if (InvokeRequired)
                return (int)Invoke((Func<int>)GetNumDevice);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetNumDevice()");

            // Returns 0 whatever the state. The deviceInfo entries are instead indexed by camera
            // position, as filled by GetNumCamera.
            int numDevice = 0;
            return numDevice;
        }

        /// <summary>
        /// カメラの数を取得する
        /// </summary>
        /// <returns>カメラ登録されている数
        /// <para>　<paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.GetCameraInfo"/>で使用する</para>
        ///</returns>
        public int GetNumCamera()
        {
            if (InvokeRequired)
                return (int)Invoke((Func<int>)GetNumCamera);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetNumCamera()");

            if (viServer == null)
                return setEventError(ErrorType.NotOpenedYet, "[GetNumCamera]", null);

            // A null dictionary is treated as "not opened" and reported with NotOpenedYet at the
            // end of the method, not as zero cameras.
            Dictionary<int, CameraInformation> dic = viServer.GeCamerasMetadataEx();
            int numCamera;

            if (dic != null)
            {
                // This call is made with the server's own ID before the cameras are counted, and
                // its result is not used here.
                viServer.GetCamerasMetadataChnl(viServer.ServerInfomation.ID);
                numCamera = dic.Count;

                // Each call replaces both arrays. Index i in cameraInfo and deviceInfo therefore
                // describes the same dictionary entry, in the dictionary's enumeration order at
                // the time of the latest call.
                cameraInfo = new CameraInfo[numCamera];
                deviceInfo = new DeviceInfo[numCamera];

                int i = 0;
                foreach (KeyValuePair<int, CameraInformation> entry in dic)
                {
                    CameraInfo cInfo = new CameraInfo();
                    cInfo.CameraID = entry.Value.ID;
                    cInfo.CameraName = entry.Value.Name;
                    cInfo.Ch = (uint)entry.Value.cameraNumber;
                    // DeviceID is set to the camera's ID, so every camera gets its own DeviceInfo
                    // carrying that same ID.
                    cInfo.DeviceID = entry.Value.ID;
                    // Equals is an exact, case-sensitive match. "H264", "DIVX" and "MJPEG" map to
                    // their formats, and any other code (for example "h264" or "MP4V") falls back
                    // to MJPEG.
                    if (entry.Value.FourCC.Equals("H264"))
                        cInfo.Format = (int)CamFormat.VIAPI_CAM_FMT_H264;
                    else if (entry.Value.FourCC.Equals("DIVX"))
                        cInfo.Format = (int)CamFormat.VIAPI_CAM_FMT_DIVX;
                    else if (entry.Value.FourCC.Equals("MJPEG"))
                        cInfo.Format = (int)CamFormat.VIAPI_CAM_FMT_MJPEG;
                    else
                        cInfo.Format = (int)CamFormat.VIAPI_CAM_FMT_MJPEG;

                    cInfo.Framerate = entry.Value.FrameRate;
                    cInfo.HeightResolution = entry.Value.FrameHeight;
                    if (entry.Value.Active)
                        cInfo.IsCameraEnabled = (int)CamEnableFlag.VIAPI_CAM_ENABLED;
                    else
                        cInfo.IsCameraEnabled = (int)CamEnableFlag.VIAPI_CAM_DISABLED;
                    if (entry.Value.IsPTZ)
                        cInfo.PTZ = (int)CamPTZFlag.VIAPI_CAM_PTZ;
                    else
                        cInfo.PTZ = (int)CamPTZFlag.VIAPI_CAM_FIXED;

                    // The metadata has no quality value, so Quality is fixed at 0.
                    cInfo.Quality = 0;
                    cInfo.WidthResolution = entry.Value.FrameWidth;

                    DeviceInfo dInfo = new DeviceInfo();
                    dInfo.DeviceID = entry.Value.ID;
                    // The description is split at its first space. "Vendor Model X" gives Type
                    // "Vendor" and DeviceName "Model X". A description with no space becomes the
                    // whole DeviceName, and Type becomes "Unknown".
                    int indexOfSpace = entry.Value.Description.IndexOf(' ');
                    if (indexOfSpace != -1)
                    {
                        dInfo.DeviceName = entry.Value.Description.Substring(indexOfSpace + 1);
                        cInfo.Type = entry.Value.Description.Substring(0, indexOfSpace);
                    }
                    else
                    {
                        dInfo.DeviceName = entry.Value.Description;
                        cInfo.Type = "Unknown";
                    }

                    // Firmware and Serial are not taken from the metadata and are left null.
                    dInfo.Firmware = null;
                    dInfo.IPA = entry.Value.IPAddress;
                    // The camera's stored password and user name are copied unchanged into the
                    // DeviceInfo that GetDeviceInfo hands out. The HTTP port is cast to uint.
                    dInfo.Password = entry.Value.Password;
                    dInfo.Port = (uint)entry.Value.HTTPPort;
                    dInfo.Serial = null;
                    dInfo.UserID = entry.Value.UserName;

                    cameraInfo[i] = cInfo;
                    deviceInfo[i] = dInfo;

                    i++;
                }

                return numCamera;
            }

            return setEventError(ErrorType.NotOpenedYet, "[GetNumCamera]", null);
        }

        /// <summary>
        /// サーバーの情報を取得する
        /// </summary>
        /// <returns>サーバー情報が格納された構造体
        /// <para>　構造体情報：<see cref="CALRIVEX.Lib.VIApi.ServerInfo"/>
        /// 　</para><para>　null：<see cref="UserVIAPI(Control monitor)"/>がまだ図られていない場合</para>
        /// </returns>
        public ServerInfo GetServerInfo()
        {
            if (InvokeRequired)
                return (ServerInfo)Invoke((Func<ServerInfo>)GetServerInfo);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetServerInfo()");

            // Before opening, this returns null rather than raising an error event, unlike most
            // methods here.
            if (viServer == null)
                return null;

            ServerInfo info = new ServerInfo();
            info.ServerName = viServer.Metadata.ServerName;
            // The server serial reported here is the MAC address from the registration
            // information.
            info.ServerSerial = viServer.Metadata.Cameras.RegistrationInformation.MACAddress;
            info.Version = viServer.Metadata.Version;
            // TimeZone is filled only when viServerInfo is present. Otherwise it keeps the
            // ServerInfo default.
            if (viServerInfo != null)
                info.TimeZone = viServerInfo.TimeZoneInfo;

            return info;
        }
        /// <summary>
        /// デバイスの情報を取得する
        /// </summary>
        /// <param name="DeviceIndex">取得するデバイスの番号
        /// <para>　[0番 ～ <paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.GetNumDevice"/>値]</para>
        /// </param>
        /// <returns>デバイス情報が格納された構造体
        /// <para>　構造体情報：<see cref="CALRIVEX.Lib.VIApi.DeviceInfo"/>
        /// 　</para><para>　null：引数 <paramref name="DeviceIndex"/> が有効範囲ではない場合</para>
        /// </returns>
        public DeviceInfo GetDeviceInfo(UInt32 DeviceIndex)
        {
            if (InvokeRequired)
                return (DeviceInfo)Invoke((Func<UInt32, DeviceInfo>)GetDeviceInfo, (object)DeviceIndex);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetDeviceInfo(" + DeviceIndex + ")");
            // The index is checked only against the deviceInfo array. A null array (no successful
            // GetNumCamera yet) or an index past its end returns null without an error event. The
            // index is unsigned, so it cannot be negative.
            if (deviceInfo == null || DeviceIndex >= deviceInfo.Length)
                return null;
            return deviceInfo[DeviceIndex];
        }

        /// <summary>
        /// カメラの情報を取得する
        /// </summary>
        /// <param name="CameraIndex">取得するカメラの番号
        /// <para>　[0番 ～ <paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.GetNumCamera"/>値]</para>
        /// </param>
        /// <returns>カメラ情報が格納された構造体
        /// <para>　構造体情報：<see cref="CALRIVEX.Lib.VIApi.CameraInfo"/>
        /// 　</para><para>　null：引数 <paramref name="CameraIndex"/> が有効範囲ではない場合</para>
        /// </returns>
        public CameraInfo GetCameraInfo(UInt32 CameraIndex)
        {
            if (InvokeRequired)
                return (CameraInfo)Invoke((Func<UInt32, CameraInfo>)GetCameraInfo, (object)CameraIndex);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetCameraInfo(" + CameraIndex + ")");

            CameraInfo cInfo = new CameraInfo();

            if (viServer == null)
            {
                setEventError(ErrorType.NotOpenedYet, "[GetCameraInfo]", null);
                return null;
            }

            // The bound is the server metadata's current camera count, but the entry is read from
            // the cameraInfo array filled by the last GetNumCamera call.
            if (CameraIndex < viServer.Metadata.Cameras.Count)
            {
                return cameraInfo[CameraIndex];
            }
            else
            {
                // An out-of-range index is reported as ParameterError, with the index in the
                // message, and null is returned.
                setEventError(ErrorType.ParameterError, "index is out of range. (index:" + CameraIndex + ")", null);
                return null;
            }
        }

        /// <summary>
        /// 現在のカメラ番号を取得する
        /// </summary>
        /// <returns>現在のカメラ番号</returns>
        public UInt32 GetCurrentID()
        {
            if (InvokeRequired)
                return (UInt32)Invoke((Func<UInt32>)GetCurrentID);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetCurrentIndex()");

            // The first camera in EventTargetCameraID is returned; StartLive and Play each leave
            // exactly one there. UInt32.MaxValue is returned when no camera is set, for example
            // after Close or before any start.
            if (EventTargetCameraID.Count > 0)
                return EventTargetCameraID[0];
            else
                return UInt32.MaxValue;
        }

        /// <summary>
        /// (未使用)
        /// </summary>
        /// <param name="Timeout"></param>
        /// <returns></returns>
        public int EVAPISelect(UInt32 Timeout)
        {
            if (InvokeRequired)
                return (int)Invoke((Func<UInt32, int>)EVAPISelect, (object)Timeout);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.EVAPISelect(" + Timeout + ")");

            // Timeout is only traced. The method returns 0.
            int iRet = 0;

            return iRet;
        }

        /// <summary>
        /// マルチストリーム可能状態のカメラの数を取得する
        /// </summary>
        /// <returns>マルチストリーム可能状態のカメラの数（＝０固定）</returns>
        public UInt32 GetNumMutliStreamCameras()
        {
            if (InvokeRequired)
                return (UInt32)Invoke((Func<UInt32>)GetNumMutliStreamCameras);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetNumMutliStreamCameras()");

            // Returns 0 in every state.
            return 0;
        }

        /// <summary>
        /// (未使用)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public MultiStreamCameraInfo GetMutliStreamCameraInfo(UInt32 index)
        {
            if (InvokeRequired)
                return (MultiStreamCameraInfo)Invoke((Func<UInt32, MultiStreamCameraInfo>)GetMutliStreamCameraInfo, (object)index);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetMutliStreamCameraInfo(" + index + ")");

            // Returns null for every index.
            return null;
        }

        /// <summary>
        /// カメラの有効状態の取得
        /// </summary>
        /// <param name="id">確認するカメラのID</param>
        /// <returns>有効状態
        /// <para>　0 ：<paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.StartLive"/>メソッドで
        /// 　　　　　　<paramref name="id"/>は開始できない</para>
        /// <para>　1：<paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.StartLive"/>メソッドで
        /// 　　　　　　<paramref name="id"/>を開始できる</para>
        /// <para>　-1：<paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.StartLive"/>メソッドで 
        /// 　　　　　　<paramref name="id"/>を開始できるが、マルチストリーム不可</para>
        /// </returns>
        public int IsCameraEnabled(UInt32 id)
        {
            if (InvokeRequired)
                return (int)Invoke((Func<UInt32, int>)IsCameraEnabled, (object)id);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.IsCameraEnable(" + id + ")");

            // Returns 0 for every id. The documented meaning of 0 is that StartLive cannot start
            // that camera.
            int ret = 0;
            return ret;
        }

        /// <summary>
        /// ライブ映像の配信 開始
        /// </summary>
        /// <param name="CameraId">ライブ映像を開始する対象のカメラID</param>
        /// <returns>ステータス
        /// <para>　0 ：正常</para>
        /// <para>　エラー番号：異常 
        /// （<see cref="CALRIVEX.Lib.VIApi.UserVIAPI.CameraOpenError"/>など）</para>
        /// </returns>
        /// <remarks>
        /// 
        /// <para>　この機能は、指定したカメラから映像配信（今は静止画）を開始します。</para>
        /// <para>　コールバック <paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.NewFrame"/> は映像が配信された際に呼び出されます。【未使用】</para>
        /// 
        /// </remarks>
        public int StartLive(UInt32 CameraId)
        {
            if (InvokeRequired)
                return (int)Invoke((Func<UInt32, int>)StartLive, (object)CameraId);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.StartLive(" + CameraId + ")");

            if (viServer == null)
                return setEventError(ErrorType.NotOpenedYet, "[StartLive]", null);

            // The target list is reduced to this one camera, so GetCurrentID reports it.
            EventTargetCameraID.Clear();
            EventTargetCameraID.Add(CameraId);

            // Any live or playback stream is stopped first, so only the new live stream is running
            // afterwards.
            StopLiveStream();
            StopPlaybackStream();

            // The pause-skip and playback-sleep flags are reset to the same starting values that
            // Play uses.
            SkipNewFrameForPause = false;
            PlaybackNeedSleep = true;

            // The state becomes LIVE before the display tasks and the server stream start.
            myStateChange(MyStateType.LIVE);

            // The earlier display tasks are stopped before new cancellation sources replace the
            // fields their tokens came from.
            StopShowImage();

            // Two long-running tasks on the default scheduler drive the display:
            // ShowImageManageTask and ShowImageTask, each with its own token and the control's
            // window handle. Exceptions are caught and traced inside each task, and the
            // continuation traces the finish whether the task ran to completion or was cancelled.
            ctsShowImageManageTask = new CancellationTokenSource();
            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        ShowImageManageTask(ctsShowImageManageTask.Token, MyHWND);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                }, ctsShowImageManageTask.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default)
                .ContinueWith(t => Trace.WriteLine("UserVIAPI.ShowImageManageTask finished."),
                CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);

            ctsShowImageTask = new CancellationTokenSource();
            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        ShowImageTask(ctsShowImageTask.Token, MyHWND);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex, this.ToString());
                    }

                }, ctsShowImageTask.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default)
                .ContinueWith(t => Trace.WriteLine("UserVIAPI.ShowImageTask finished."),
                CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);

            // Under lockObjFrameBuffersSwitch, the GDI object of every buffered frame is deleted
            // and each list is cleared, so the new stream starts with empty frame buffers.
            lock (lockObjFrameBuffersSwitch)
            {
                for (int i = 0; i < FrameBuffers.Length; i++)
                {
                    List<FrameInfo> frameInfoList = FrameBuffers[i];

                    foreach (FrameInfo finfo in frameInfoList)
                    {
                        IntPtr surface = finfo.frame;
                        UA.DeleteObject(surface);
                    }

                    frameInfoList.Clear();
                }
            }

            // The server takes signed IDs, so CameraId is cast to Int32. A negative return is
            // reported as LiveStartError, carrying the camera ID.
            int[] cameraIDs = {(Int32)CameraId};
            if (viServer.StartLiveStream(cameraIDs) < 0)
                return setEventError(ErrorType.LiveStartError, "[VIScr.StartLiveStream]", new UInt32[] {CameraId});

            return 0;
        }

        /// <summary>
        /// ライブ映像の配信 終了
        /// </summary>
        /// <returns>状態配達
        /// <para>　0 ：正常</para>
        /// <para>　エラー番号：異常
        /// （<see cref="CALRIVEX.Lib.VIApi.UserVIAPI.LiveMethodError"/>など）</para>
        /// </returns>
        public int StopLive()
        {
            if (InvokeRequired)
                return (int)Invoke((Func<int>)StopLive);

            Trace.WriteLine("Lib_VIAPI.UserVIAPI.StopLive()");
            // Stopping live is done through PlayControl with PLAY_STOP and an argument of 1, not
            // by calling StopLiveStream directly.
            return PlayControl((int)ControlType.PLAY_STOP, 1);
        }

        /// <summary>
        /// 登録されているモニターを対象として、ライブ映像の配信を開始する
        /// </summary>
        /// <returns>状態配達
        /// <para>　0 ：正常</para>
        /// <para>　エラー番号：異常
        /// （<see cref="CALRIVEX.Lib.VIApi.UserVIAPI.CameraOpenError"/>など）</para>
        /// </returns>
        /// <remarks>
        /// 
        /// <para>　この機能は、登録されているモニターを対象に映像配信（今は静止画）を開始します。</para>
        /// <para>　コールバック <paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.NewFrame"/> は映像が配信された際に呼び出されます。【未使用】</para>
        /// <para>　<paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.AddMonitorInfo"/>と 
        /// <paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.StopLive"/>が対象。</para>
        /// 
        /// </remarks>
        public int StartMultiLive()
        {
            if (InvokeRequired)
                return (int)Invoke((Func<int>)StartMultiLive);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.StartMultiLive()");

            // iRet is never changed. When no monitors are registered, 0 is returned after the
            // streams are stopped, and the state is left as it was.
            int iRet = 0;

            if (viServer == null)
                return setEventError(ErrorType.NotOpenedYet, "[StartMultiLive]", null);

            StopLiveStream();
            StopPlaybackStream();

            if (MonitorInfoList.Count > 0)
            {
                // Each camera ID is requested once, in order of first appearance. Monitors showing
                // cameras 3, 5 and 3 give [3, 5].
                List<int> cidLst = new List<int>();
                for (int i = 0; i < MonitorInfoList.Count; i++)
                {
                    int cid = (int)MonitorInfoList[i].BaseInfo.CameraID;
                    if (!cidLst.Contains(cid))
                        cidLst.Add(cid);
                }

                if (cidLst.Count > 0)
                {
                    // The state is set to LIVE before starting. On failure it is set back to
                    // NO_OPERATION, and the error carries every requested ID as UInt32. Unlike
                    // StartLive, this path does not start the display tasks, clear the frame
                    // buffers or change EventTargetCameraID.
                    myStateChange(MyStateType.LIVE);

                    int[] cameraIDs = cidLst.ToArray();
                    if (viServer.StartLiveStream(cameraIDs) < 0)
                    {
                        myStateChange(MyStateType.NO_OPERATION);
                        return setEventError(ErrorType.LiveStartError, "[VIScr.StartLiveStream]", cidLst.Select(c => (UInt32)c).ToArray());
                    }
                }
            }

            return iRet;
        }

        /// <summary>
        /// モニター情報を登録する
        /// </summary>
        /// <param name="WindowHandle">モニター情報を登録するモニターのウィンドウハンドル</param>
        /// <param name="CameraID">モニターの情報として登録するカメラのID</param>
        /// <returns>登録したモニターのインデックス（１つ目は０）
        /// <para>　または 予約</para>
        /// </returns>
        /// <remarks>
        /// 
        /// <para>　この機能は、モニターのウィンドウハンドルと、表示するカメラのIDを登録します。</para>
        /// <para>　登録したら、自動的にその映像をダウンロードを開始します。</para>
        /// <para>　ブロック用途を考えていて、この機能では、シーケンスを担いません。</para>
        /// 
        /// </remarks>
        public int AddMonitorInfo(IntPtr WindowHandle, UInt32 CameraID)
        {
            if (InvokeRequired)
                return (int)Invoke((Func<IntPtr, UInt32, int>)AddMonitorInfo, (object)WindowHandle, (object)CameraID);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.AddMonitorInfo(" + WindowHandle + ", " + CameraID + ")");

            // If the handle is already registered, only its camera ID is updated and the existing
            // index is returned. The window procedure is not replaced a second time. While LIVE, a
            // changed camera calls LiveStreamAddCamera.
            for (int i = 0; i < MonitorInfoList.Count; i++)
            {
                if (MonitorInfoList[i].BaseInfo.WindowHandle == WindowHandle)
                {
                    MonitorInfoInternal minfo = MonitorInfoList[i];
                    bool cameraChanged = minfo.BaseInfo.CameraID != CameraID;
                    minfo.BaseInfo.CameraID = CameraID;
                    MonitorInfoList[i] = minfo;
                    if (cameraChanged && MyState == MyStateType.LIVE)
                        LiveStreamAddCamera();
                    return i;
                }
            }

            // While LIVE, notExist records whether any registered monitor already shows this
            // camera. A camera already on screen does not trigger LiveStreamAddCamera. Outside
            // LIVE the flag stays true and is not read.
            bool notExist = true;
            if (MyState == MyStateType.LIVE)
            {
                for (int i = 0; i < MonitorInfoList.Count; i++)
                {
                    if (MonitorInfoList[i].BaseInfo.CameraID == CameraID)
                        notExist = false;
                }
            }

            MonitorInfoInternal mInfo = new MonitorInfoInternal();
            mInfo.BaseInfo.WindowHandle = WindowHandle;
            mInfo.BaseInfo.CameraID = CameraID;

            // The delegate is kept in the list entry, so it stays reachable for as long as the
            // monitor is registered, while native code calls it as the window procedure.
            mInfo.NewWndPorc = RegisteredMonitorWndProc;
            // SetWindowLong with WNDPROC returns the previous procedure. It is saved in
            // OriginalWndPorc so the delete methods can restore it.
            mInfo.OriginalWndPorc = UA.SetWindowLong(mInfo.BaseInfo.WindowHandle, (int)UA.WindowLongFlags.WNDPROC, mInfo.NewWndPorc);

            mInfo.TitleOperationInfoTable = new Dictionary<int, TitleOperaionInfo>();

            MonitorInfoList.Add(mInfo);
            // The new entry's index is its position at the end of the list. With two monitors
            // already registered, 2 is returned.
            int ret = MonitorInfoList.Count - 1;

            if (MyState == MyStateType.LIVE)
            {
                if (notExist)
                {
                    Trace.WriteLine("Add Live stream : " + CameraID);
                    LiveStreamAddCamera();
                }
                else
                {
                    Trace.WriteLine("Specified CameraID is already existed.");
                }
            }

            // CurrentMonitorCheck runs after every add, delete and SetCurrentMonitor call, so it
            // sees the updated list.
            CurrentMonitorCheck();

            return ret;
        }

        /// <summary>
        /// モニター情報を削除する
        /// </summary>
        /// <param name="WindowHandle">モニター情報を削除するモニターのウィンドウハンドル</param>
        /// <returns>解放に成功した場合
        /// <para>　０</para>
        /// </returns>
        /// <returns>解放に失敗した場合、あるいは引数で指定する <paramref name="WindowHandle"/> が削除されていない場合
        /// <para>　エラー番号（<see cref="ErrorType.ParameterError"/>）</para>
        /// </returns>
        /// <remarks>
        /// 
        /// <para>　この機能は、<paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.AddMonitorInfo"/> で解放したいモニターの
        /// ウィンドウハンドルを指定します。</para>
        /// 
        /// </remarks>
        public int DelMonitorInfo(IntPtr WindowHandle)
        {
            if (InvokeRequired)
                return (int)Invoke((Func<IntPtr, int>)DelMonitorInfo, (object)WindowHandle);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.DelMonitorInfo(" + WindowHandle + ")");

            int ret = 0;

            int index = -1;
            for (int i = 0; i < MonitorInfoList.Count; i++)
            {
                if (WindowHandle == MonitorInfoList[i].BaseInfo.WindowHandle)
                {
                    index = i;
                    break;
                }
            }
            // An unregistered handle is reported as ParameterError, and nothing is changed.
            if (index < 0)
                return setEventError(ErrorType.ParameterError, "Specified WindowHandle is not registered.", null);

            // The camera ID is read before the entry is removed, because afterwards it is needed
            // to test whether another monitor still shows that camera.
            UInt32 camid = MonitorInfoList[index].BaseInfo.CameraID;

            // The original window procedure is restored while the entry, and with it
            // OriginalWndPorc, is still in the list.
            UA.SetWindowLong(MonitorInfoList[index].BaseInfo.WindowHandle, (int)UA.WindowLongFlags.WNDPROC, MonitorInfoList[index].OriginalWndPorc);

            // Removing the entry shifts every later monitor down one index. Indices returned
            // earlier by AddMonitorInfo for those monitors no longer match.
            MonitorInfoList.RemoveAt(index);

            // While LIVE, the camera is dropped from the stream only when no remaining monitor
            // shows it. When the last monitor goes, the state becomes NO_OPERATION; the stream
            // itself is not stopped here.
            if (MyState == MyStateType.LIVE)
            {
                bool existAsLiveStream = false;
                for (int i = 0; i < MonitorInfoList.Count; i++)
                {
                    if (MonitorInfoList[i].BaseInfo.CameraID == camid)
                    {
                        existAsLiveStream = true;
                        break;
                    }
                }
                if (!existAsLiveStream)
                    LiveStreamDelCamera();

                if (MonitorInfoList.Count < 1)
                    myStateChange(MyStateType.NO_OPERATION);
            }

            CurrentMonitorCheck();
            // The window's DirectX resources are released last, after the list and the
            // current-monitor check are updated.
            ReleaseDirectXGraphics(WindowHandle);

            return ret;
        }

        /// <summary>
        /// 配下のモニター情報を全て削除する
        /// </summary>
        /// <returns>解放に成功した場合
        /// <para>　０</para>
        /// </returns>
        /// <returns>解放に失敗した場合
        /// <para>　エラー番号（<see cref="ErrorType.ParameterError"/>）</para>
        /// </returns>
        /// <remarks>
        /// 
        /// <para>　この機能は、<paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.AddMonitorInfo"/> で確保した全てのモニター情報を解放し、
        /// アプリケーションが再度モニター情報を確保できるようにします。</para>
        /// 
        /// </remarks>
        public int DelAllMonitorInfo()
        {
            if (InvokeRequired)
                return (int)Invoke((Func<int>)DelAllMonitorInfo);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.DelAllMonitorInfo()");

            int ret = 0;

            // The live stream is stopped only in LIVE state. A playback stream is not touched
            // here.
            if (MyState == MyStateType.LIVE)
                StopLiveStream();

            // Each window gets its original procedure back and its DirectX resources released
            // before the list is cleared. Unlike DelMonitorInfo, CurrentMonitorCheck is not
            // called.
            for (int i = 0; i < MonitorInfoList.Count; i++)
            {
                UA.SetWindowLong(MonitorInfoList[i].BaseInfo.WindowHandle, (int)UA.WindowLongFlags.WNDPROC, MonitorInfoList[i].OriginalWndPorc);
                ReleaseDirectXGraphics(MonitorInfoList[i].BaseInfo.WindowHandle);
            }

            if (MyState == MyStateType.LIVE)
                myStateChange(MyStateType.NO_OPERATION);

            MonitorInfoList.Clear();

            return ret;
        }

        /// <summary>
        /// モニターの設定
        /// </summary>
        /// <param name="WindowHandle">設定するモニターのウィンドウハンドル</param>
        /// <returns>成功した場合
        /// <para>　０</para>
        /// </returns>
        /// <returns>解放に失敗した場合、あるいは引数で指定する <paramref name="WindowHandle"/> が
        /// 削除されていない場合
        /// <para>　エラー番号（<see cref="ErrorType.ParameterError"/>）</para>
        /// </returns>
        /// <remarks>
        /// 
        /// <para>　この機能は、入力モニター情報となっているかを指定します。</para>
        /// <para>　引数の <paramref name="WindowHandle"/> がそれに該当するなら状態を アクティブ にします。</para>
        /// 
        /// </remarks>
        public int SetCurrentMonitor(IntPtr WindowHandle)
        {
            if (InvokeRequired)
                return (int)Invoke((Func<IntPtr, int>)SetCurrentMonitor, (object)WindowHandle);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.SetCurrentMonitor(" + WindowHandle + ")");

            int ret = 0;

            int index = -1;
            // The first loop only checks that the handle is registered. The second loop marks the
            // match Current and clears all others. AddMonitorInfo never stores a handle twice, so
            // exactly one entry ends up Current, which Close depends on.
            for (int i = 0; i < MonitorInfoList.Count; i++)
            {
                if (MonitorInfoList[i].BaseInfo.WindowHandle == WindowHandle)
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
                return setEventError(ErrorType.ParameterError, "Specified WindowHandle is not registered.", null);

            for (int i = 0; i < MonitorInfoList.Count; i++)
            {
                MonitorInfoInternal mInfo = MonitorInfoList[i];
                if (mInfo.BaseInfo.WindowHandle == WindowHandle)
                {
                    mInfo.BaseInfo.Current = true;
                }
                else
                {
                    mInfo.BaseInfo.Current = false;
                }
                MonitorInfoList[i] = mInfo;
            }

            CurrentMonitorCheck();

            return ret;
        }

        /// <summary>
        /// モニター情報を取得する
        /// </summary>
        /// <param name="Index">モニター情報を取得したいモニターのインデックス
        /// <para>　[0番 ～ モニター登録している数]</para>
        /// </param>
        /// <returns>モニター情報が格納された構造体
        /// <para>　構造体情報：<see cref="CALRIVEX.Lib.VIApi.UserVIAPI.MonitorInfo"/>
        /// 　</para><para>　既定値：指定範囲外のインデックスが指定された場合</para>
        /// </returns>
        public MonitorInfo GetMonitorInfo(int Index)
        {
            if (InvokeRequired)
                return (MonitorInfo)Invoke((Func<int, MonitorInfo>)GetMonitorInfo, (object)Index);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetMonitorInfo(" + Index + ")");

            MonitorInfo minfo = new MonitorInfo();

            // An out-of-range index raises ParameterError and returns a newly constructed
            // MonitorInfo, not an error code.
            if (0 <= Index && Index < MonitorInfoList.Count)
            {
                minfo = MonitorInfoList[Index].BaseInfo;
            }
            else
            {
                setEventError(ErrorType.ParameterError, "index is out of range. (index:" + Index + ")", null);
            }

            return minfo;
        }

        /// <summary>
        /// モニターの数を取得する
        /// </summary>
        /// <returns>登録したモニターの数
        /// <para>　<paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.SetResolution"/> でリアルタイムにDirectXの再作成は不要</para>
        /// </returns>
        /// <remarks>
        /// 
        /// <para>　モニター情報の数の取得を行うと、<paramref name="CALRIVEX.Lib.VIApi.UserVIAPI.GetMonitorInfo"/> で 
        /// 特定のモニター情報をアクセスする場合に利用できます。</para>
        /// 
        /// </remarks>
        public int GetMonitorInfoNum()
        {
            if (InvokeRequired)
                return (int)Invoke((Func<int>)GetMonitorInfoNum);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetMonitorInfoNum()");

            // Valid indices for GetMonitorInfo run from 0 to this count minus 1.
            return MonitorInfoList.Count;
        }

        /// <summary>
        /// ビデオの再生
        /// </summary>
        /// <param name="CameraID">再生するカメラのID</param>
        /// <param name="start">再生の開始位置
        /// <para>　文字列形式（"2013 : 09 : 22 - 15 : 00 : 55"など）
        /// 　</para><para>　null ：保存されている映像を再生</para>
        /// </param>
        /// <returns>状態
        /// <para>　0 ：正常</para>
        /// <para>　エラー番号：異常（エラー通知の数やタイプは別途検討）</para>
        /// </returns>
        public int Play(UInt32 CameraID, String start)
        {
            if (InvokeRequired)
                return (int)Invoke((Func<UInt32, String, int>)Play, (object)CameraID, (object)start);

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Play(" + CameraID + ", " + start + ")");

            int iRet = 0;

            if (viServer == null)
                return setEventError(ErrorType.NotOpenedYet, "[Play]", null);

            // As in StartLive, the target list is set to this one camera, and both streams are
            // stopped before playback is prepared.
            EventTargetCameraID.Clear();
            EventTargetCameraID.Add(CameraID);

            StopLiveStream();
            StopPlaybackStream();

            // Every Play restarts with Direction 0 and Speed 1. The pause, sleep and frame-control
            // flags are also reset.
            Direction = 0;
            Speed = 1;

            SkipNewFrameForPause = false;
            PlaybackNeedSleep = true;
            PlaybackFrameControled = false;
            bool isGoToLast = false;
            // A null or empty start means "go to last". Playback begins GoToLastGoBackInterval
            // seconds before now, and the search window covers the last five minutes. With an
            // interval of 30, play starts 30 s ago and the search runs from 5 minutes ago to now,
            // all in UTC.
            if (String.IsNullOrEmpty(start))
                isGoToLast = true;

            DateTime SearchStartDT;
            DateTime SearchEndDT;
            DateTime PlayStartDT;
            if (isGoToLast)
            {
                PlayStartDT = DateTime.UtcNow.AddSeconds(-GoToLastGoBackInterval);
                SearchEndDT = DateTime.UtcNow;
                SearchStartDT = SearchEndDT.AddMinutes(-5);
            }
            else
            {
                // Otherwise the string is parsed to UTC. The search runs from that moment for
                // GetSearchInterval(0, Speed, false) seconds, and playback starts at the same
                // moment.
                PlayStartDT = String2DateTimeUTC(start);
                SearchStartDT = PlayStartDT;
                SearchEndDT = SearchStartDT.AddSeconds(GetSearchInterval(0, Speed, false));
            }

            // The state moves to PLAY_SEARCHING before the shared search parameters are filled in.
            myStateChange(MyStateType.PLAY_SEARCHING);

            // MetaDataSearchInfo is a shared field. It is set here to a record-type search for
            // this camera over the computed window, with syncmode 0.
            MetaDataSearchInfo.cameraID = (Int32)CameraID;
            MetaDataSearchInfo.startTime = SearchStartDT;
            MetaDataSearchInfo.endTime = SearchEndDT;
            MetaDataSearchInfo.type = (UInt32)MetadataType.TYPE_RECORD;
            MetaDataSearchInfo.syncmode = 0;
            CalledMultiSyncPause = false;
            // The displayed image is cleared before the search starts.
            ClearImage();

            // The search itself is deferred. A background task waits 10 ms and then posts PlaySub
            // to the control's thread with the computed times. Play therefore returns 0 before
            // PlaySub runs, and exceptions from the sleep or the post are traced, not returned.
            Task.Factory.StartNew(() => {
                try {
                    System.Threading.Thread.Sleep(10);
                    BeginInvoke(new Action<UInt32, DateTime, DateTime, DateTime, bool>(PlaySub), CameraID, PlayStartDT, SearchStartDT, SearchEndDT, isGoToLast);
                } catch(Exception ex) {
                    Trace.WriteLine(ex.ToString());
                }
            });

            return iRet;
      }

    }
}
