/*
 * Wraps a native event-video library handle in a Windows Forms control. Open obtains the handle
 * and registers the control's window for the library's search-complete message, and Close or
 * Dispose releases it. Live viewing, per-window monitors, search, playback and download all need
 * that handle. They drive a shared state through myStateChange and share the metaSearch record,
 * the EventTargetCameraID list and metaDataList with the search and completion code. Most public
 * methods re-run themselves on the control's own thread, so the native calls and state changes
 * happen on one thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace CALRIVEX.Lib.EvApi
{
    // UserEvAPI: the connection, live, search and download members that the other parts call.
    public partial class UserEvAPI : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Subscribes the Resize and SetFrameTimer.Tick handlers once for the control's whole
        /// lifetime; Dispose later disposes the timer.
        /// </summary>
        public UserEvAPI()
        {
            this.BackColor = System.Drawing.Color.Black;
            this.Resize += new EventHandler(UserEvAPI_Resize);
            SetFrameTimer.Tick += new EventHandler(SetFrameTimer_Tick);
        }

        /// <summary>
        /// Connection settings, read only by Open and passed to EVAPI_Open; changing them while a
        /// handle is held has no effect until Close and Open again. Open rejects a null or empty
        /// IPAddr.
        /// </summary>
        public string IPAddr { get; set; } = "";
        public ushort Port { get; set; } = 80;
        public string UserName { get; set; } = "";
        public string Password { get; set; } = "";
        public int HttpTimeout { get; set; } = 10;     // seconds

        /// <summary>
        /// Cleared at the start of every Search before the new results are written.
        /// </summary>
        public string SearchResult { get; private set; } = "";
        public string FrameTime { get; private set; } = "";
        /// <summary>
        /// Starts as the Invalid value of the play-status enum until a status is reported.
        /// </summary>
        public int PSAPIPlayStatus { get; private set; } = (int)PSAPIPlayStatusArgs.StatusValue.Invalid;
        public int ResolutionWidth { get; private set; }
        public int ResolutionHeight { get; private set; }
        public int PicturePosTopX { get; private set; }
        public int PicturePosTopY { get; private set; }
        public int PicturePosBottomX { get; private set; }
        public int PicturePosBottomY { get; private set; }

        // 1: the event of that name is raised.
        public int ErrorEnable { get; set; }
        public int DownloadStatusEnable { get; set; }
        public int PSAPIPlayStatusEnable { get; set; }
        public int RecordStatusEnable { get; set; }
        public int DblclickEnable { get; set; }
        public int MouseDownEnable { get; set; }
        public int MouseUpEnable { get; set; }
        public int MouseMoveEnable { get; set; }
        public int MouseWheelEnable { get; set; }

        // 1: the audio input of the live camera is received.
        public int AudioRcvEnable { get; set; }
        public int Mute { get; set; }
        public int Volume { get; set; }
        public int FastLiveMode { get; set; }
        public int FastPlayMode { get; set; }
        public int GapClearImage { get; set; }
        public int SkipRecordGap { get; set; }
        public int PictureFitMode { get; set; }
        public int AutoLowRateModeTime { get; set; }
        public int SleepMilliseconds { get; set; }
        // The milliseconds between two frames in reverse playback.
        public int SetFrameFullrateTimerIntervalReversePlay { get; set; } = SETFRAME_NORMAL_TIMERINTERVAL;

        /// <summary>
        /// Per-window record handed out by GetMonitorInfo. Being a struct, it is returned by value,
        /// so editing the returned copy leaves the registered entry unchanged. AddMonitorInfo fills
        /// WindowHandle, CameraID, CameraIndex and an empty FrameTime, SetCurrentMonitor sets
        /// Current, and StartMultiLive combines AudioRcvEnable with the control-wide flag.
        /// </summary>
        public struct MonitorInfo
        {
            public IntPtr WindowHandle;
            public uint CameraID;
            public uint CameraIndex;
            public bool Current;
            public string FrameTime;
            public int ResolutionWidth;
            public int ResolutionHeight;
            public int PicturePosTopX;
            public int PicturePosTopY;
            public int PicturePosBottomX;
            public int PicturePosBottomY;
            public int AudioRcvEnable;
        }

        /// <summary>
        /// Returns 0 on success; every failure returns setEventError's value, with an error type
        /// telling the cases apart.
        /// </summary>
        public int Open()
        {
            if (this.InvokeRequired)
            {
                // Control.Invoke runs the same method on the thread that owns the control's
                // window, blocks until it finishes and hands back its result; the other methods
                // that test InvokeRequired repeat this pattern.
                return (int)this.Invoke(new Func<int>(Open));
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.Open(" + IPAddr + ":" + Port.ToString() + ")");

            // A second Open while a handle is held is refused, so the existing handle is never
            // overwritten or leaked.
            if (evHandle != IntPtr.Zero)
            {
                return setEventError(ErrorType.AlreadyOpened, "[Open]", null, null);
            }
            if (string.IsNullOrEmpty(IPAddr))
            {
                return setEventError(ErrorType.ParameterError, "IPAddr is empty.", null, null);
            }
            try
            {
                evHandle = Library.EVAPI_Open(IPAddr, Port, UserName, Password, HttpTimeout);
            }
            catch (Exception e)
            {
                // Any exception from the native call, such as the library failing to load, is
                // reported as DllNotFound.
                return setEventError(ErrorType.DllNotFound, e.Message, null, null);
            }
            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.OpenError, "[" + IPAddr + ":" + Port.ToString() + "]", null, null);
            }
            // Registers this control's window with the message that the library sends when an
            // asynchronous search ends; reading this.Handle creates the window handle if it does
            // not exist yet.
            Library.EVAPI_SetMessage(evHandle, this.Handle, (uint)EvMessage.USER_M_SEARCH_COMPLETE);
            myState = StateType.NO_OPERATION;
            return 0;
        }

        /// <summary>
        /// Closing without an open handle reports NotOpenedYet. Streams are stopped while the
        /// handle is still valid, then the handle is closed and zeroed, so IsOpened turns false and
        /// later calls report NotOpenedYet.
        /// </summary>
        public int Close()
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<int>(Close));
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.Close()");

            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.NotOpenedYet, "[Close]", null, null);
            }
            StopStreams();
            SetFrameTimer.Stop();
            Library.EVAPI_Close(evHandle);
            evHandle = IntPtr.Zero;
            myStateChange(StateType.NO_OPERATION);
            return 0;
        }

        public bool IsOpened()
        {
            return evHandle != IntPtr.Zero;
        }

        public int StartLive(uint CameraIndex)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<uint, int>(StartLive), CameraIndex);
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.StartLive(" + CameraIndex.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.NotOpenedYet, "[StartLive]", null, null);
            }
            // uint.MaxValue marks a failed index lookup; the error carries the index that was
            // asked for.
            uint CameraID = Library.EVAPI_GetCameraId(evHandle, CameraIndex);
            if (CameraID == uint.MaxValue)
            {
                return setEventError(ErrorType.GetCameraIDError, "[StartLive]", new uint[] { 0 }, new int[] { (int)CameraIndex });
            }
            // The previous streams are stopped and the event target list is reset to this one
            // camera before the new stream starts.
            StopStreams();
            EventTargetCameraID.Clear();
            EventTargetCameraID.Add(CameraID);
            LiveCameraIndex = CameraIndex;
            // Audio is asked for only when AudioRcvEnable is exactly 1. If RecvLive fails, its
            // negative value is returned and the state stays unchanged, although the old streams
            // are already stopped.
            int ret = RecvLive(CameraID, AudioRcvEnable == 1);
            if (ret < 0)
            {
                return ret;
            }
            myStateChange(StateType.LIVE);
            return 0;
        }

        public int StartMultiLive()
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<int>(StartMultiLive));
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.StartMultiLive()");

            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.NotOpenedYet, "[StartMultiLive]", null, null);
            }
            StopStreams();
            EventTargetCameraID.Clear();
            // Each registered monitor's camera is received in list order, with audio only when
            // both the control-wide and the per-monitor flag are 1. The first negative result ends
            // the loop before the LIVE state is set. With an empty list nothing is received, yet
            // the state still becomes LIVE.
            for (int i = 0; i < MonitorInfoList.Count; i++)
            {
                MonitorInfo info = MonitorInfoList[i].BaseInfo;
                int ret = RecvLive(info.CameraID, AudioRcvEnable == 1 && info.AudioRcvEnable == 1);
                if (ret < 0)
                {
                    return ret;
                }
            }
            myStateChange(StateType.LIVE);
            return 0;
        }

        public int AddMonitorInfo(IntPtr WindowHandle, uint CameraIndex)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<IntPtr, uint, int>(AddMonitorInfo), WindowHandle, CameraIndex);
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.AddMonitorInfo(" + WindowHandle.ToString() + ", " + CameraIndex.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.NotOpenedYet, "[AddMonitorInfo]", null, null);
            }
            // A window can be registered once only, so FindMonitorInfo finds at most one entry per
            // handle.
            if (FindMonitorInfo(WindowHandle) >= 0)
            {
                return setEventError(ErrorType.ParameterError, "Specified WindowHandle is already registered.", null, null);
            }
            uint CameraID = Library.EVAPI_GetCameraId(evHandle, CameraIndex);
            if (CameraID == uint.MaxValue)
            {
                return setEventError(ErrorType.GetCameraIDError, "[AddMonitorInfo]", new uint[] { 0 }, new int[] { (int)CameraIndex });
            }
            MonitorInfoInternal MonitorInfo = new MonitorInfoInternal();
            MonitorInfo.BaseInfo.WindowHandle = WindowHandle;
            MonitorInfo.BaseInfo.CameraID = CameraID;
            MonitorInfo.BaseInfo.CameraIndex = CameraIndex;
            MonitorInfo.BaseInfo.FrameTime = "";
            MonitorInfoList.Add(MonitorInfo);
            // The entry stays in the list even if the RecvLive below fails.
            ImageResolutionGetFlag = true;
            if (myState == StateType.LIVE)
            {
                // While live, the new camera starts at once, without audio.
                return RecvLive(CameraID, false);
            }
            return 0;
        }

        public int DelMonitorInfo(IntPtr WindowHandle)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<IntPtr, int>(DelMonitorInfo), WindowHandle);
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.DelMonitorInfo(" + WindowHandle.ToString() + ")");

            // Works without an open handle; the entry is removed either way.
            int index = FindMonitorInfo(WindowHandle);
            if (index < 0)
            {
                return setEventError(ErrorType.ParameterError, "Specified WindowHandle is not registered.", null, null);
            }
            uint CameraID = MonitorInfoList[index].BaseInfo.CameraID;
            MonitorInfoList.RemoveAt(index);
            // Example: windows A and B both show camera 5. Deleting A leaves B on camera 5, so the
            // stream continues; deleting B next finds no entry, so receiving stops and 5 leaves
            // ReceivingID.
            if (evHandle != IntPtr.Zero && ReceivingID.Contains(CameraID)
             && MonitorInfoList.FindIndex(m => m.BaseInfo.CameraID == CameraID) < 0)
            {
                // no other monitor shows this camera
                Library.EVAPI_RecvStream(evHandle, CameraID, 0);
                ReceivingID.Remove(CameraID);
            }
            return 0;
        }

        public int SetCurrentMonitor(IntPtr WindowHandle)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<IntPtr, int>(SetCurrentMonitor), WindowHandle);
            }
            if (FindMonitorInfo(WindowHandle) < 0)
            {
                return setEventError(ErrorType.ParameterError, "Specified WindowHandle is not registered.", null, null);
            }
            // Because handles are unique, exactly one entry ends up with Current true; an unknown
            // handle returns before any flag changes.
            for (int i = 0; i < MonitorInfoList.Count; i++)
            {
                MonitorInfoInternal MonitorInfo = MonitorInfoList[i];
                MonitorInfo.BaseInfo.Current = (MonitorInfo.BaseInfo.WindowHandle == WindowHandle);
                // Assigned back to the list so the change is stored even when the element read out
                // is a copy.
                MonitorInfoList[i] = MonitorInfo;
            }
            return 0;
        }

        public MonitorInfo GetMonitorInfo(int Index)
        {
            if (this.InvokeRequired)
            {
                return (MonitorInfo)this.Invoke(new Func<int, MonitorInfo>(GetMonitorInfo), Index);
            }
            // Valid indexes run from 0 to GetMonitorInfoNum() - 1. Outside that range an error is
            // raised and a default struct is returned, with a zero handle and a null FrameTime.
            if (Index < 0 || MonitorInfoList.Count <= Index)
            {
                setEventError(ErrorType.ParameterError, "index is out of range. (index:" + Index.ToString() + ")", null, null);
                return new MonitorInfo();
            }
            return MonitorInfoList[Index].BaseInfo;
        }

        /// <summary>
        /// Reads the count directly, without switching threads.
        /// </summary>
        public int GetMonitorInfoNum()
        {
            return MonitorInfoList.Count;
        }

        // Searches the recordings of the cameras (indexes) from start to end (local time, or UTC
        // with a "U" between date and time) and writes them to SearchResult, one line each:
        // camera index, start, end (UTC), SCH or VMD, event number, offset of the times, protection.
        // mode 0 returns when done; mode 1 returns at once and finishes on the library's message.
        public int Search(uint[] CameraIndex, string start, string end, uint type, int mode)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<uint[], string, string, uint, int, int>(Search), CameraIndex, start, end, type, mode);
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.Search(" + start + ", " + end + ", 0x" + type.ToString("X") + ", " + mode.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.NotOpenedYet, "[Search]", null, null);
            }
            if (CameraIndex == null || CameraIndex.Length < 1)
            {
                return setEventError(ErrorType.ParameterError, "camera index is empty.", null, null);
            }
            if (string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end))
            {
                return setEventError(ErrorType.ParameterError, "start or end time is empty.", null, null);
            }
            uint[] CameraID = new uint[CameraIndex.Length];
            // Every index is checked before any state changes; the first bad one ends the call
            // with an error.
            for (int i = 0; i < CameraIndex.Length; i++)
            {
                if (CheckCameraIndexRange(CameraIndex[i]) != 0)
                {
                    return setEventError(ErrorType.ParameterError, "index is out of range. (index:" + CameraIndex[i].ToString() + ")", null, null);
                }
                CameraID[i] = Library.EVAPI_GetCameraId(evHandle, CameraIndex[i]);
            }
            DateTime tmStart = String2DateTime(start);
            DateTime tmEnd = String2DateTime(end);
            // A time that String2DateTime cannot parse returns as MinValue; Exception is then
            // returned directly, without raising an error event.
            if (tmStart == DateTime.MinValue || tmEnd == DateTime.MinValue)
            {
                return (int)ErrorType.Exception;
            }
            // Equal start and end mean the whole span from OldestDate up to the current UTC time.
            if (tmStart == tmEnd)
            {
                tmStart = OldestDate;
                tmEnd = DateTime.UtcNow;
            }
            EventTargetCameraID.Clear();
            EventTargetCameraID.AddRange(CameraID);
            metaSearch.cameraID = 0;            // Not Used
            metaSearch.startTime = tmStart;
            metaSearch.endTime = tmEnd;
            metaSearch.type = type;
            metaSearch.syncmode = mode;
            SearchResult = "";
            // The same mode value goes to the library; any mode other than 0 is then handled as
            // asynchronous.
            Library.EVAPI_SetNonBlocking(evHandle, mode);
            myStateChange(StateType.SEARCH_SEARCHING);
            // The range passed to search is widened by SearchAdditionalTimeForDST seconds at each
            // end, while metaSearch keeps the unwidened times; with a margin of N seconds, N
            // seconds are added before start and after end.
            int ret = search(CameraID, tmStart.AddSeconds(-SearchAdditionalTimeForDST), tmEnd.AddSeconds(SearchAdditionalTimeForDST), type, ref metaDataList);
            if (ret < 0)
            {
                myStateChange(StateType.NO_OPERATION);
                return ret;
            }
            // In mode 0 the results are processed and the completion handler runs before
            // returning; in other modes both wait for the window message registered by Open.
            if (mode == 0)
            {
                SearchResultWork();
                OnUserMessageSearchComplete();
            }
            return 0;
        }

        // Plays the recording of a camera (index) from start (local time, or UTC with a "U" between
        // date and time): searches its recordings from start to now with mode 1 and waits in
        // PLAY_SEARCHING for the library's message that the search is done.
        public int Play(uint CameraIndex, string start)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<uint, string, int>(Play), CameraIndex, start);
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.Play(" + CameraIndex.ToString() + ", " + start + ")");

            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.NotOpenedYet, "[Play]", null, null);
            }
            if (string.IsNullOrEmpty(start))
            {
                return setEventError(ErrorType.ParameterError, "start time is empty.", null, null);
            }
            if (CheckCameraIndexRange(CameraIndex) != 0)
            {
                return setEventError(ErrorType.ParameterError, "index is out of range. (index:" + CameraIndex.ToString() + ")", null, null);
            }
            DateTime tmStart = String2DateTime(start);
            if (tmStart == DateTime.MinValue)
            {
                return (int)ErrorType.Exception;
            }
            uint CameraID = Library.EVAPI_GetCameraId(evHandle, CameraIndex);
            // Any live or playback stream and the frame timer are stopped and the state reset
            // before the new search starts.
            StopStreams();
            SetFrameTimer.Stop();
            myStateChange(StateType.NO_OPERATION);
            EventTargetCameraID.Clear();
            EventTargetCameraID.Add(CameraID);
            metaSearch.cameraID = (int)CameraID;
            metaSearch.startTime = tmStart;
            metaSearch.endTime = DateTime.UtcNow;
            metaSearch.type = PlaySearchType;
            metaSearch.syncmode = 1;
            Library.EVAPI_SetNonBlocking(evHandle, 1);
            myStateChange(StateType.PLAY_SEARCHING);
            // Unlike Search, the range is not widened and always ends at the current UTC time.
            int ret = search(new uint[] { CameraID }, metaSearch.startTime, metaSearch.endTime, PlaySearchType, ref metaDataList);
            if (ret < 0)
            {
                myStateChange(StateType.NO_OPERATION);
                return ret;
            }
            return 0;
        }

        // Downloads the recording of a camera (index) from start to end to fileName; with audio 1
        // its audio input too. Raises evDownloadStatus NoDownload when done.
        public int Download(uint CameraIndex, string start, string end, uint flag, string fileName, int audio)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<uint, string, string, uint, string, int, int>(Download), CameraIndex, start, end, flag, fileName, audio);
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.Download(" + CameraIndex.ToString() + ", " + start + ", " + end + ", 0x" + flag.ToString("X") + ", " + fileName + ", " + audio.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.NotOpenedYet, "[Download]", null, null);
            }
            if (string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end) || string.IsNullOrEmpty(fileName))
            {
                return setEventError(ErrorType.ParameterError, "start, end or fileName is empty.", null, null);
            }
            if (CheckCameraIndexRange(CameraIndex) != 0)
            {
                return setEventError(ErrorType.ParameterError, "index is out of range. (index:" + CameraIndex.ToString() + ")", null, null);
            }
            // A relative fileName resolves against the current directory; only its folder must
            // exist, not the file.
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(fileName))))
            {
                return setEventError(ErrorType.DirectoryNotExist, fileName, null, null);
            }
            DateTime tmStart = String2DateTime(start);
            DateTime tmEnd = String2DateTime(end);
            if (tmStart == DateTime.MinValue || tmEnd == DateTime.MinValue)
            {
                return (int)ErrorType.Exception;
            }
            uint CameraID = Library.EVAPI_GetCameraId(evHandle, CameraIndex);
            // Audio is added only for audio 1 and a nonzero audio-input ID; otherwise only the
            // camera is downloaded.
            uint AudioID = (audio == 1) ? GetAudioInIDFromCameraID(CameraID) : 0;
            uint[] ids = (AudioID > 0) ? new uint[] { CameraID, AudioID } : new uint[] { CameraID };
            EventTargetCameraID.Clear();
            EventTargetCameraID.Add(CameraID);
            // Stored for the completion handler, which runs synchronously right after the blocking
            // search.
            DownloadFileName = fileName;
            metaSearch.cameraID = (int)CameraID;
            metaSearch.startTime = tmStart;
            metaSearch.endTime = tmEnd;
            metaSearch.type = flag;
            metaSearch.syncmode = 0;
            Library.EVAPI_SetNonBlocking(evHandle, 0);
            myStateChange(StateType.DOWNLOAD_SEARCHING);
            int ret = search(ids, tmStart, tmEnd, flag, ref metaDataList);
            if (ret < 0)
            {
                myStateChange(StateType.NO_OPERATION);
                return ret;
            }
            OnUserMessageSearchComplete();
            return 0;
        }

        public int CancelDownload()
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<int>(CancelDownload));
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.CancelDownload()");

            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.NotOpenedYet, "[CancelDownload]", null, null);
            }
            // Only a running download is ended; it passes through DOWNLOAD_COMPLETE to
            // NO_OPERATION. In other states the call does nothing and returns 0.
            if (myState == StateType.DOWNLOAD_SEARCHING || myState == StateType.DOWNLOAD_DOWNLOADING)
            {
                Library.EVAPI_EndExport(evHandle);
                myStateChange(StateType.DOWNLOAD_COMPLETE);
                myStateChange(StateType.NO_OPERATION);
            }
            return 0;
        }

        // CommandB 0 (stop playback), 1 (stop live) and 2 (stop file playback) stop receiving.
        public int PlayControl(int CommandB, int speed)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<int, int, int>(PlayControl), CommandB, speed);
            }
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.PlayControl(" + CommandB.ToString() + ", " + speed.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                return setEventError(ErrorType.NotOpenedYet, "[PlayControl]", null, null);
            }
            if (CommandB < 0 || 2 < CommandB)
            {
                return setEventError(ErrorType.ParameterError, "CommandB is not supported. (CommandB:" + CommandB.ToString() + ")", null, null);
            }
            // Commands 0, 1 and 2 all take this same path: streams and the frame timer stop and
            // the state returns to NO_OPERATION.
            StopStreams();
            SetFrameTimer.Stop();
            myStateChange(StateType.NO_OPERATION);
            return 0;
        }

        // The current live image, or null while there is none.
        public Image SnapShot()
        {
            if (this.InvokeRequired)
            {
                return (Image)this.Invoke(new Func<Image>(SnapShot));
            }
            if (evHandle == IntPtr.Zero)
            {
                setEventError(ErrorType.NotOpenedYet, "[SnapShot]", null, null);
                return null;
            }
            dib_header_t dib_header = new dib_header_t();
            // A first call with no buffer returns the size needed; 0 or less returns null without
            // raising an error.
            int size = Library.EVAPI_GetDib(evHandle, IntPtr.Zero, 0, ref dib_header);
            if (size <= 0)
            {
                return null;
            }
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                if (Library.EVAPI_GetDib(evHandle, buffer, (uint)size, ref dib_header) != 0)
                {
                    setEventError(ErrorType.APIError, "[EVAPI_GetDib]", null, null);
                    return null;
                }
                // The header height is negative, so its negation gives a positive row count, and
                // each row is width*3 bytes of 24-bit pixels. Example: width 640 and height -480
                // give a 640x480 image with 1920-byte rows.
                using (Bitmap frame = new Bitmap(dib_header.width, (-1) * dib_header.height, dib_header.width * 3, System.Drawing.Imaging.PixelFormat.Format24bppRgb, buffer))
                {
                    // The copy owns its own pixel memory, so the unmanaged buffer can be freed in
                    // finally while the returned image stays valid.
                    return new Bitmap(frame);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Close and the timer disposal run only on the disposing path. BitmapBuffer is freed on
        /// either path and zeroed, so a second Dispose does not free it again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && evHandle != IntPtr.Zero)
            {
                Close();
            }
            if (disposing)
            {
                SetFrameTimer.Dispose();
            }
            if (BitmapBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(BitmapBuffer);
                BitmapBuffer = IntPtr.Zero;
            }
            base.Dispose(disposing);
        }
    }
}
