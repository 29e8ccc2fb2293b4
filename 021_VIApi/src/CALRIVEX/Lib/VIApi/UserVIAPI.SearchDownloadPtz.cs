/*
 * Wraps a video server object (viServer) in a UI control that offers recording search, clip
 * download, PTZ movement and preset calls. Each public entry point first re-invokes itself on the
 * control's thread, then checks the server, validates its input and changes state through
 * myStateChange. Search and Download store their target cameras in EventTargetCameraID and convert
 * time strings to UTC. Download hands completion to a 500 ms polling timer, which removes a
 * companion .inx file when the server stops downloading. All PTZ calls share
 * m_currentPTZOperation, so any new motion first stops the previous one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Forms;
using System.Timers;
using System.Diagnostics;
using Videoinsight.LIB;

namespace CALRIVEX.Lib.VIApi
{
	public partial class UserVIAPI : UserControl
	{
		#region 외부에 공개한 멤버 함수
		/// <summary>
		/// Returns 0 on success, the negative code from a synchronous search, or setEventError's
		/// value on a validation failure. In async mode it returns before the task runs, so task
		/// errors are reported only through setEventError.
		/// </summary>
		public int Search(uint[] CameraID, string start, string end, uint type, int mode)
		{
			// Invoke blocks until the re-entrant call finishes on the UI thread, so its return
			// value is the real result and all later steps run on that thread.
			if (this.InvokeRequired)
				return (int)Invoke(new Func<uint[], string, string, uint, int, int>(Search), new object[] { CameraID, start, end, type, mode });

			String szLog = "";
			// The null test sits in the loop condition so the trace is still written before the
			// null check below; for example IDs {3,7} log as "3/7".
			for (int i = 0; CameraID != null && i < CameraID.Length; i++)
			{
				if (szLog.Length > 0) szLog += "/";
				szLog += CameraID[i].ToString();
			}
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Search(" + szLog + ", " + start + ", " + end
													 + ", 0x" + type.ToString("X") + ", " + mode.ToString() + ")");
			int ret = 0;

			if (viServer == null) return setEventError(ErrorType.NotOpenedYet, "[Search]", null);
			if (CameraID == null) return setEventError(ErrorType.ParameterError, "camera index is null.", null);
			if (CameraID.Length == 0) return setEventError(ErrorType.ParameterError, "camera index is empty.", null);
			if (String.IsNullOrEmpty(start)) return setEventError(ErrorType.ParameterError, "start time is empty.", null);
			if (String.IsNullOrEmpty(end)) return setEventError(ErrorType.ParameterError, "end time is empty", null);

			// The list is replaced, not appended to, so afterwards it holds only this call's
			// cameras.
			EventTargetCameraID.Clear();
			for (int i = 0; i < CameraID.Length; i++)
				EventTargetCameraID.Add(CameraID[i]);

			DateTime StartDT = new DateTime();
			DateTime EndDT = new DateTime();

			try
			{
				StartDT = String2DateTimeUTC(start);
				EndDT = String2DateTimeUTC(end);
			}
			catch (Exception e)
			{
				// A parse failure is reported together with the requested camera IDs and ends the
				// call before any state change.
				return setEventError(ErrorType.Exception, e.ToString(), CameraID);
			}

			// Equal start and end mean "everything": the range widens to OldestDate through the
			// current UTC time, whatever instant was passed.
			if (StartDT == EndDT)
			{
				StartDT = OldestDate;
				EndDT = DateTime.UtcNow;
			}

			// Only the first camera is recorded here, but searchForSearch receives the whole
			// array.
			MetaDataSearchInfo.cameraID = (int) CameraID[0];
			MetaDataSearchInfo.startTime = StartDT;
			MetaDataSearchInfo.endTime = EndDT;
			MetaDataSearchInfo.type = type;
			MetaDataSearchInfo.syncmode = mode;

			myStateChange(MyStateType.SEARCH_SEARCHING);

			// In SYNC mode the UI thread blocks for the whole search, and the state then passes
			// through SEARCH_COMPLETE to NO_OPERATION.
			if (mode == (int)SRCH_MODE.SYNC)
			{
				int iRet = searchForSearch(CameraID, StartDT, EndDT, MetaDataList, MetaDataList_NoEndCut);
				if (iRet < 0)
				{
					ret = iRet;
					// A negative search result is cast straight to ErrorType and reported with the
					// server address and port as the message.
					setEventError((ErrorType)ret, "[" + IPAddr.ToString() + ":" + Port.ToString() + "]", null);
				}

				myStateChange(MyStateType.SEARCH_COMPLETE);
				myStateChange(MyStateType.NO_OPERATION);
			}
			else
			{
				// Captured here, where Invoke has guaranteed the UI thread, so the continuation
				// posts its state changes back onto that thread.
				var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
				Task.Factory.StartNew(() =>
				{
					// Exceptions are caught inside the task, so the continuation always runs and
					// the state always reaches NO_OPERATION.
					try
					{
						int iRet = searchForSearch(CameraID, StartDT, EndDT, MetaDataList, MetaDataList_NoEndCut);
						if (iRet < 0)
						{
							ret = iRet;
							setEventError((ErrorType)ret, "[" + IPAddr.ToString() + ":" + Port.ToString() + "]", null);
						}
					}
					catch(Exception e)
					{
						Trace.WriteLine(e.ToString());
						setEventError(ErrorType.Exception, e.ToString(), CameraID);
					}
				}).ContinueWith(t =>
				{
					// No continuation option filters on task status, so this runs after both
					// success and failure.
					myStateChange(MyStateType.SEARCH_COMPLETE);
					myStateChange(MyStateType.NO_OPERATION);
				}, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, uiScheduler);
			}

			return ret;
		}

		/// <summary>
		/// Acts only while the state is SEARCH_SEARCHING and otherwise returns 0 without doing
		/// anything. An async search task that is already running still posts SEARCH_COMPLETE and
		/// then NO_OPERATION when it ends.
		/// </summary>
		public int CancelSearch()
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<int>(CancelSearch));

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.CancelSearch()");
			int ret = 0;

			if (viServer == null) return setEventError(ErrorType.NotOpenedYet, "[CancelSearch]", null);

			if (MyState == MyStateType.SEARCH_SEARCHING)
			{
				if (viServer != null) viServer.CancelGetVideoFilesMetadata();

				myStateChange(MyStateType.NO_OPERATION);
			}

			return ret;
		}

		/// <summary>
		/// Returns 0 once the transfer has been started; completion is signalled later by
		/// TimerEventDownloadCheck moving the state to DOWNLOAD_COMPLETE.
		/// </summary>
		public int Download(UInt32 CameraID, string start, string end, UInt32 flag, string fileName, int audio = 0)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<UInt32, string, string, UInt32, string, int, int>(Download), new object[] { CameraID, start, end, flag, fileName, audio });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Download(" + CameraID.ToString() + ", " + start + ", " + end 
												+ ", 0x" + flag.ToString("X") + ", " + fileName + ")");

			int ret = 0;

			if (viServer == null) return setEventError(ErrorType.NotOpenedYet, "[Download]", null);

			// Set before the parameters are validated, so the target list changes even when the
			// call is rejected below.
			EventTargetCameraID.Clear();
			EventTargetCameraID.Add(CameraID);

			if (String.IsNullOrEmpty(start)) return setEventError(ErrorType.ParameterError, "start time is empty.", null);
			if (String.IsNullOrEmpty(end)) return setEventError(ErrorType.ParameterError, "end time is empty.", null);
			if (String.IsNullOrEmpty(fileName)) return setEventError(ErrorType.ParameterError, "fileName is empty.", null);

			UInt32[] idx = { CameraID };
			DateTime startDT = new DateTime();
			DateTime endDT = new DateTime();

			try
			{
				startDT = String2DateTimeUTC(start);
				endDT = String2DateTimeUTC(end);
			}
			catch (Exception e)
			{
				return setEventError(ErrorType.Exception, e.ToString(), idx);
			}

			// A bare name such as "clip.avi" has an empty directory part, and Directory.Exists
			// returns false for it, so the call is rejected with DirectoryNotExist.
			if (!Directory.Exists(Path.GetDirectoryName(fileName)))
				return setEventError(ErrorType.DirectoryNotExist, fileName, null);

			// The comparison is case-sensitive, so ".AVI" and ".mp4" are both rewritten; for
			// example "a.mp4" becomes "a.avi".
			if (Path.GetExtension(fileName) != ".avi")
				fileName = Path.ChangeExtension(fileName, ".avi");

			// Any existing file at the final path is removed first, so the result never mixes old
			// and new content.
			if (File.Exists(fileName))
				File.Delete(fileName);

			myStateChange(MyStateType.DOWNLOAD_SEARCHING);

			#region 해당 시간에 녹화파일이 존재하지 않는 경우
			// search fills MetaDataList, and GetDownloadSpan may narrow startDT and endDT by ref
			// according to flag; false means nothing is recorded in the span.
			search((int)CameraID, startDT, endDT, MetaDataList);
			if (GetDownloadSpan(MetaDataList, ref startDT, ref endDT, flag) == false)
			{
				// 녹화파일이 존재하지 않으므로 파일을 생성하여 0 키로 반환한다.
				try
				{
					// The empty file lets callers still find a file at the path. The state is left
					// at DOWNLOAD_SEARCHING and the timer is not started.
					FileStream fs = File.Create(fileName);
					if (fs != null) fs.Close();
					setEventDownloadStatus(DownloadStatus.statusValue.NoDownload, 0);
					return 0;
				}
				catch (Exception e)
				{
					return setEventError(ErrorType.Exception, e.ToString(), null);
				}
			}
			#endregion

			// downloadInfo.filepath is what the timer handler later uses to locate the .inx file.
			downloadInfo.camera = (int)CameraID;
			downloadInfo.start = startDT;
			downloadInfo.end = endDT;
			downloadInfo.filepath = fileName;

			myStateChange(MyStateType.DOWNLOAD_DOWNLOADING);

			download((int)CameraID, startDT, endDT, fileName);

			// The timer's interval and handler come from TimerSetup; this only starts polling of
			// viServer.IsDownloading.
			TimerDownloadCheck.Start();

			return ret;
		}

		/// <summary>
		/// Sets DOWNLOAD_COMPLETE unconditionally. If the timer fires afterwards, it no longer sees
		/// DOWNLOAD_DOWNLOADING and leaves the state as it is.
		/// </summary>
		public int CancelDownload()
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<int>(CancelDownload));

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIUAPI.CancelDownload()");
			int ret = 0;

			if (viServer == null) return setEventError(ErrorType.NotOpenedYet, "[CancelDownload]", null);

			viServer.CancelDownload();
			myStateChange(MyStateType.DOWNLOAD_COMPLETE);

			return ret;
		}

		/// <summary>
		/// Zoom always runs at fixed speed 50, and any dir other than in or out returns -1 with
		/// nothing sent.
		/// </summary>
		public int Zoom(uint CameraID, int dir)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<uint, int, int>(Zoom), new object[] { CameraID, dir });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Zoom(" + CameraID.ToString() + "," + dir.ToString() + ")");
			int ret = 0;

			switch (dir)
			{
				case (int)PTZDir.PTZ_ZOOM_IN :
					StartPtzOperation((int)CameraID,"cmdZoomIn",50);

					break;
				case (int)PTZDir.PTZ_ZOOM_OUT :
					StartPtzOperation((int)CameraID, "cmdZoomOut", 50);

					break;
				default :
					ret = -1;

					break;
			}

			return ret;
		}

		/// <summary>
		/// speed is passed to the server unchecked. PTZ_IRIS_STOP is the stop value here, as in
		/// Iris and Focus, and stops whichever command is current.
		/// </summary>
		public int PanTilt(uint CameraID, int dir, int speed)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<uint, int, int, int>(PanTilt), new object[] { CameraID, dir, speed });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PanTilt(" + CameraID.ToString() + ")");
			int ret = 0;

			switch (dir)
			{
				case (int)PTZDir.PTZ_PAN_LEFT :
					StartPtzOperation((int)CameraID, "cmdPanLeft", speed);
					break;
				case (int)PTZDir.PTZ_PAN_RIGHT :
					StartPtzOperation((int)CameraID, "cmdPanRight", speed);
					break;
				case (int)PTZDir.PTZ_TILT_UP :
					StartPtzOperation((int)CameraID, "cmdTiltUp", speed);
					break;
				case (int)PTZDir.PTZ_TILT_DOWN :
					StartPtzOperation((int)CameraID, "cmdTiltDown", speed);
					break;
				case (int)PTZDir.PTZ_PAN_LEFT_UP :
					StartPtzOperation((int)CameraID, "cmdLeftUp", speed);
					break;
				case (int)PTZDir.PTZ_PAN_LEFT_DOWN :
					StartPtzOperation((int)CameraID, "cmdDownLeft", speed);
					break;
				case (int)PTZDir.PTZ_PAN_RIGHT_UP :
					StartPtzOperation((int)CameraID, "cmdRightUp", speed);
					break;
				case (int)PTZDir.PTZ_PAN_RIGHT_DOWN :
					StartPtzOperation((int)CameraID, "cmdDownRight", speed);
					break;
				case (int)PTZDir.PTZ_IRIS_STOP :
					StopCurrentPtzOperation((int)CameraID);
					break;
				default :
					ret = -1;
					break;
			}

			return ret;
		}

		/// <summary>
		/// The shutter commands run at fixed speed 50; PTZ_IRIS_STOP sends the matching "Stop"
		/// command for the current operation.
		/// </summary>
		public int Iris(uint CameraID, int dir)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<uint, int, int>(Iris), new object[] { CameraID, dir });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Iris(" + CameraID.ToString() + "," + dir.ToString() + ")");
			int ret = 0;

			switch (dir)
			{
				case (int)PTZDir.PTZ_IRIS_IN :
					StartPtzOperation((int)CameraID, "cmdShutterOpen", 50);

					break;
				case (int)PTZDir.PTZ_IRIS_OUT :
					StartPtzOperation((int)CameraID, "cmdShutterClose", 50);

					break;
				case (int)PTZDir.PTZ_IRIS_STOP :
					StopCurrentPtzOperation((int)CameraID);
					break;
				default :
					ret = -1;

					break;
			}

			return ret;
		}

		/// <summary>
		/// The same pattern as Iris: fixed speed 50 for far and near, a shared stop, and -1 for any
		/// other direction.
		/// </summary>
		public int Focus(uint CameraID, int dir)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<uint, int, int>(Focus), new object[] { CameraID, dir });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Focus(" + CameraID.ToString() + "," + dir.ToString() + ")");
			int ret = 0;

			switch (dir)
			{
				case (int)PTZDir.PTZ_FOCUS_FAR :
					StartPtzOperation((int)CameraID, "cmdFocusFar", 50);
					break;
				case (int)PTZDir.PTZ_FOCUS_NEAR :
					StartPtzOperation((int)CameraID, "cmdFocusNear", 50);
					break;
				case (int)PTZDir.PTZ_IRIS_STOP :
					StopCurrentPtzOperation((int)CameraID);
					break;
				default :
					ret = -1;

					break;
			}

			return ret;
		}

		/// <summary>
		/// Calls RecallPreset on the server, not SetPreset; storing a position is done by the
		/// three-argument PresetReg.
		/// </summary>
		public int PresetSet(UInt32 CameraID, UInt32 presetNo, string presetName)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<UInt32, UInt32, string, int>(PresetSet), new object[] { CameraID, presetNo, presetName });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetSet(" + CameraID.ToString() + ")");
			int ret = 0;

			if (viServer == null) return setEventError(ErrorType.NotOpenedYet, "[PresetSet]", null);

			viServer.RecallPreset((int)CameraID, (int)presetNo, presetName);


			return ret;
		}

		public int PresetReg(uint CameraID, uint presetNo, string presetName)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<uint, uint, string, int>(PresetReg), new object[] { CameraID, presetNo, presetName });

			int ret = 0;
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetReg(" + CameraID.ToString() + ", " +  presetNo + ", " + presetName + ")" );

			if (viServer == null) return setEventError(ErrorType.NotOpenedYet, "[PresetReg]", null);

			viServer.SetPreset((int)CameraID, (int)presetNo, presetName);

			return ret;
		}

		public int PresetDel(uint CameraID, uint presetNo, string presetName)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<uint, uint, string, int>(PresetDel), new object[] { CameraID, presetNo, presetName });

			int ret = 0;
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetDel(" + CameraID.ToString() + ", " + presetNo + ", " + presetName + ")");

			if (viServer == null) return setEventError(ErrorType.NotOpenedYet, "[PresetDel]", null);

			viServer.DeletePreset((int)CameraID, (int)presetNo, presetName);

			return ret;
		}

		/// <summary>
		/// There are three outcomes: an empty ArrayList when no server is open, null when the
		/// server returns null, and otherwise a list with one PresetInfo per IPCPreset. An element
		/// of another type makes the cast throw.
		/// </summary>
		public ArrayList PresetGet(uint CameraID)
		{
			if (this.InvokeRequired) return (ArrayList)Invoke(new Func<uint, ArrayList>(PresetGet), new object[] { CameraID });

			ArrayList alPresets = new ArrayList();
			alPresets.Clear();
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetGet(" + CameraID.ToString() + ")");

			if (viServer == null)
			{
				setEventError(ErrorType.NotOpenedYet, "[PresetGet]", null);
				return alPresets;
			}

			alPresets = viServer.GetPTZPresets((int)CameraID);
			ArrayList presetInfos = null;
			if (alPresets != null)
			{
				presetInfos = new ArrayList();
				PresetInfo info = null;
				foreach( object o in alPresets)
				{
					info = new PresetInfo((IPCPreset)o);
					presetInfos.Add(info);
				}
			}

			return presetInfos;
		}


		/// <summary>
		/// This overload only logs and returns 0, and makes no server call.
		/// </summary>
		public int PresetReg(uint CameraID, uint presetNo)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<uint, uint, int>(PresetReg), new object[] { CameraID, presetNo });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetSet(" + CameraID.ToString() + ")");
			int ret = 0;

			return ret;
		}

		/// <summary>
		/// Only logs; the result is always 0.
		/// </summary>
		public int GetNumAudios(UInt32 DeviceIndex)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<UInt32, int>(GetNumAudios), new object[] { DeviceIndex });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetNumAudios(" + DeviceIndex.ToString() + ")");
			return 0;
		}
		
		/// <summary>
		/// Only logs; the result is always null.
		/// </summary>
		public AudioInfo GetAudioInfo(UInt32 DeviceIndex, UInt32 AudioIndex)
		{
			if (this.InvokeRequired) return (AudioInfo)Invoke(new Func<UInt32, UInt32, AudioInfo>(GetAudioInfo), new object[] { DeviceIndex, AudioIndex });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetAudioInfo(" + DeviceIndex.ToString() + ", " + AudioIndex.ToString() + ")");
			return null;
		}

		/// <summary>
		/// Only logs and returns 0; the window handle is not used beyond the trace.
		/// </summary>
		public int MultiAudioRcvEnable(IntPtr WindowHandle)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<IntPtr, int>(MultiAudioRcvEnable), new object[] { WindowHandle });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.MultiAudioRcvEnable(" + WindowHandle.ToString() + ")");
			return 0;
		}

		/// <summary>
		/// Only logs and returns 0 for every input.
		/// </summary>
		public int IsDownloadVideoAudio(UInt32 CameraIndex, string start, string end, UInt32 flag)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<UInt32, string, string, UInt32, int>(IsDownloadVideoAudio), new object[] { CameraIndex, start, end, flag });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.IsDownloadVideoAudio(" + CameraIndex.ToString() + ", " + start
													 + ", " + end + ", 0x" + flag.ToString("X") + ")");
			return 0;
		}

		/// <summary>
		/// vList and aList are passed through unchanged, and 0 is returned.
		/// </summary>
		public int SearchVideoAudioList(UInt32 CameraIndex, string start, string end, UInt32 flag, ref List<DataInfo> vList, ref List<DataInfo> aList)
		{
			if (this.InvokeRequired) return (int)Invoke(new DelegateSearchVideoAudioList(SearchVideoAudioList), new object[] { CameraIndex, start, end, flag, vList, aList });
		
			int ret = 0;

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.SearchVideoAudioList(" + CameraIndex.ToString() + ", " + start 
													+ ", " + end + ", 0x" + flag.ToString("X") + ", vList, aList)");

			return ret;
		}

		/// <summary>
		/// Only logs; listnew is left as given and 0 is returned.
		/// </summary>
		public int IntersectVideoAudioList(List<DataInfo> list1, List<DataInfo> list2, ref List<DataInfo> listnew)
		{
			if (this.InvokeRequired) return (int)Invoke(new DelegateIntersectVideoAudioList(IntersectVideoAudioList), new object[] { list1, list2, listnew });

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.IntersectVideoAudioList(list1, list2, listnew)");
			return 0;
		}

		/// <summary>
		/// This is an identity mapping, so 5 stays 5; in an unchecked context an ID above
		/// int.MaxValue becomes negative.
		/// </summary>
		public int CameraID2Index(UInt32 CameraID)
		{
			if (this.InvokeRequired) return (int)Invoke(new Func<UInt32, int>(CameraID2Index), new object[] { CameraID });

			return (int)CameraID;
		}

		/// <summary>
		/// This is the inverse identity; a negative index wraps to a large unsigned value in an
		/// unchecked context.
		/// </summary>
		public UInt32 Index2CameraID(int CameraIndex)
		{
			if (this.InvokeRequired) return (UInt32)Invoke(new Func<int, UInt32>(Index2CameraID), new object[] { CameraIndex });

			Trace.WriteLine("CALRIVEX.Lib.ViApi.UserViAPI.CameraIndex(" + CameraIndex.ToString() + ")");

			return (UInt32)CameraIndex;
		}

		// true 면 영상이 있다는 것
		public Boolean[] SearchPerMinute(int cam, string datetimestring)
		{
			// Unlike the other members this does not marshal to the UI thread. DateTime.Parse uses
			// the current culture, and a null viServer throws into the outer catch, which reports
			// the error and returns null.
			try
			{
				DateTime dt = DateTime.Parse(datetimestring);
				// Month, day and year are joined without zero padding, so March 7 becomes "3.7."
				// followed by the year.
				string s = dt.Month.ToString() + "." + dt.Day.ToString() + "." + dt.Year.ToString();
				VISvr.VideoPerMinute per = viServer.GetDateTimeTracker(cam, s);
				Boolean[] b = null;

				if (per != null)
				{
					// There is one flag per minute of the day (24*60 = 1440); index i is the
					// minute since midnight, so index 90 is 01:30.
					b = new Boolean[1440];
					try
					{
						for (int i = 0; i < 1440; i++)
						{
							b[i] = per.DoesVideoExist(i);
						}
					}
					catch (Exception ex)
					{
                        // An exception while filling the array is swallowed, so entries not yet
                        // reached stay false and the array is still returned.
                        ex.ToString();

					}
				}
				else
				{
					// A missing tracker yields an empty array rather than null, so null is
					// reserved for exceptions.
					b = new Boolean[0];
				}

				Trace.WriteLine("SearchPerMinute return " + b.Length + " items.");
				return b;
			}
			catch(Exception ex)
			{
				setEventError(ErrorType.Exception, ex.ToString(), null);
				return null;
			}

		}



        /// <summary>
        /// The server is sent a stop for the previous command before the new one starts, so only
        /// one motion runs at a time. m_currentPTZOperation is one field for the whole control, and
        /// the stop goes to the camid passed here.
        /// </summary>
        public void StartPtzOperation(int camid, string cmd,int speed)
        {
            if (viServer != null)
            {
                StopCurrentPtzOperation(camid);
                this.m_currentPTZOperation = cmd;
                viServer.StartPTZOperation(camid, this.m_currentPTZOperation,speed);
            }
        }



        /// <summary>
        /// The stop command is the running command with "Stop" appended, for example "cmdPanLeft"
        /// becomes "cmdPanLeftStop", sent at speed 0. Clearing the field afterwards makes further
        /// stop calls send nothing.
        /// </summary>
        public void StopCurrentPtzOperation(int camid)
        {
            if (viServer != null && this.m_currentPTZOperation != "")
            {
                viServer.StartPTZOperation(camid, this.m_currentPTZOperation + "Stop",0);
                this.m_currentPTZOperation = "";
            }
        }


		#endregion


		#region 내부 멤버 함수
		/// <summary>
		/// SynchronizingObject makes Elapsed run on this control's thread, so the handler can call
		/// myStateChange. The interval is 500 ms.
		/// </summary>
		private void TimerSetup()
		{
			TimerDownloadCheck.Elapsed += new System.Timers.ElapsedEventHandler(TimerEventDownloadCheck);
			TimerDownloadCheck.Interval = 500;
			TimerDownloadCheck.SynchronizingObject = this;
		}

		/// <summary>
		/// The timer is stopped on entry and restarted only while the server reports a download,
		/// which gives one check every 500 ms. If viServer is null the timer stays stopped and the
		/// state is unchanged.
		/// </summary>
		private void TimerEventDownloadCheck(Object obj, System.EventArgs ea)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.TimerEventDownloadCheck");
			TimerDownloadCheck.Stop();

			if (viServer != null)
			{
				/* 다운로드 중 */
				if (viServer.IsDownloading == true)
				{
					TimerDownloadCheck.Start();
					return;
				}
				#region 다운로드 완료 된 경우
				try
				{
					if (File.Exists(downloadInfo.filepath))
					{
						// The index file shares the video's folder and base name, so "a.avi" pairs
						// with "a.inx".
						string inx = string.Empty;
						inx += Path.GetDirectoryName(downloadInfo.filepath);
						inx += Path.DirectorySeparatorChar;
						inx += Path.GetFileNameWithoutExtension(downloadInfo.filepath);
						inx += ".inx";

						// There are at most three passes. A successful delete takes two passes,
						// because the next pass finds the file gone, logs and breaks. A failed
						// delete waits 100 ms before retrying.
						for (int iRetry = 0; iRetry < 3; iRetry++)
						{
							try
							{
								if (File.Exists(inx) == true)
								{
									File.Delete(inx);
								}
								else
								{
									Trace.WriteLine("### LibVIAPILight:TimerEventDownloadCheck:Deleted .inx File.");
									break;
								}
							}
							catch (Exception ex)
							{
								Trace.WriteLine("### LibVIAPILight:TimerEventDownloadCheck:DeleteError:" + ex.Message);
								System.Threading.Thread.Sleep(100);
							}
						}	
					}
				}
				catch
				{
				}

				#endregion
				// Completion is signalled only from DOWNLOAD_DOWNLOADING, so a cancel that already
				// set DOWNLOAD_COMPLETE is not repeated.
				if (MyState == MyStateType.DOWNLOAD_DOWNLOADING)
				{
					myStateChange(MyStateType.DOWNLOAD_COMPLETE);
				}
			}
		}
		#endregion
	}
}
