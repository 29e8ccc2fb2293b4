/*
 * Exposes the settings of a video server connection as properties of a Windows Forms user control,
 * and provides the title overlay call and the Open call that makes the connection. Every property
 * that has a get or set body, plus TitleOperation and Open, re-runs itself through Control.Invoke
 * when called off the UI thread, so that work always happens on the control's thread. Most
 * settings sit in underscore fields. A few read the entry flagged Current in MonitorInfoList and
 * fall back to the control-level field when no entry is current. Some setters also push the new
 * value to viServer once it exists. Open releases the current display image, creates the VISvr,
 * wires its callbacks and copies the cached fields onto it, so values set before Open take effect
 * when the connection is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Videoinsight.LIB;
using System.Diagnostics;

namespace CALRIVEX.Lib.VIApi
{
	/// <summary>
	/// For VideoInsight ACT En "x"XXK/V Active Server Plus 1.6.X or later server camera connection and control functions
	/// </summary>
	public partial class UserVIAPI : UserControl
	{
		// --------------------------------------------------
		// --------------------------------------------------
		// Properties
		// --------------------------------------------------
		// --------------------------------------------------

		/// <summary>Current monitor's Live display switching (key frame / full frame display switching)</summary>
		public int FastLiveMode
		{
			// When the caller is on a thread other than the one that owns the control's handle,
			// Control.Invoke runs the getter on the UI thread and blocks until the result comes
			// back. Every property with a body in this file repeats this pattern.
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getFastLiveMode));
				}
				else
				{
					return getFastLiveMode();
				}
			}
			// Writes are marshalled the same way, and Invoke is synchronous, so the value is
			// applied before the setter returns to a background caller.
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setFastLiveMode(value);
					}));
				}
				else
				{
					setFastLiveMode(value);
				}
			}
		}
		/// <summary>
		/// Returns the FastLiveMode of the first monitor entry flagged Current. If the list is
		/// empty, or no entry is current, it falls back to the control-level _FastLiveMode field.
		/// </summary>
		private int getFastLiveMode()
		{
			if (0 < MonitorInfoList.Count)
			{
				for (int ii = 0; ii < MonitorInfoList.Count; ii++)
				{
					if (MonitorInfoList[ii].BaseInfo.Current == true)
					{
						UserVIAPI.MonitorInfoInternal monitorInfo = MonitorInfoList[ii];
						return monitorInfo.BaseInfo.FastLiveMode;
					}
				}
			}
			return this._FastLiveMode;
		}
		/// <summary>
		/// The value is written to exactly one place: the current monitor entry if there is one,
		/// otherwise the control-level field. In both cases a connected server's OnlyKeyFrameLive
		/// becomes true only for 0, so 0 means key frames only while 1 or 2 means full frames.
		/// </summary>
		private void setFastLiveMode(int value)
		{
			if (0 < MonitorInfoList.Count)
			{
				for (int ii = 0; ii < MonitorInfoList.Count; ii++)
				{
					if (MonitorInfoList[ii].BaseInfo.Current == true)
					{
						UserVIAPI.MonitorInfoInternal monitorInfo = MonitorInfoList[ii];
						monitorInfo.BaseInfo.FastLiveMode = value;
						// The edited entry is stored back at index ii so that the list holds the
						// new FastLiveMode.
						MonitorInfoList[ii] = monitorInfo;
						if (this.viServer != null)
						{
							viServer.OnlyKeyFrameLive = (value == 0);
						}
						// Returning here leaves _FastLiveMode untouched, so that field keeps the
						// last value set while no monitor was current. Open reads that field, not
						// the monitor's value.
						return;
					}
				}
				// This is reached when the list has entries but none is flagged Current, and the
				// value is then handled exactly as in the empty-list case.
				this._FastLiveMode = value;
			}
			else
			{
				this._FastLiveMode = value;
			}

			// Pushes the control-level value to an open connection. Before Open, viServer is null,
			// so the value waits in the field until Open copies it.
			if (this.viServer != null)
			{
				if (this._FastLiveMode == 0)
				{
					viServer.OnlyKeyFrameLive = true;
				}
				else
				{
					viServer.OnlyKeyFrameLive = false;
				}
			}
			return;
		}

		/// <summary>Display magnification(0_No-support)</summary>
		public int EleZoom
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getZoom));
				}
				else
				{
					return getZoom();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setZoom(value);
					}));
				}
				else
				{
					setZoom(value);
				}
			}
		}

		/// <summary>
		/// Returns the stored _Zoom field, which the setter below never writes.
		/// </summary>
		private int getZoom()
		{
			return this._Zoom;
		}
		/// <summary>
		/// Writes to EleZoom only log a trace line; the incoming value is discarded.
		/// </summary>
		private void setZoom(int value)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Zoom:No-Support");
			return;
		}

		/// <summary>Current monitor's Returns the time displayed at the bottom right of the operation panel screen(Format yyyy/MM/dd(ddd) HH:mm:ss) (For Acceleration library function.)</summary>
		public string FrameTime
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (string)this.Invoke(new Func<string>(getFrameTime));
				}
				else
				{
					return getFrameTime();
				}
			}
			private set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setFrameTime(value);
					}));
				}
				else
				{
					setFrameTime(value);
				}
			}
		}
		/// <summary>
		/// Prefers the FrameTime text of the monitor entry flagged Current and otherwise returns
		/// the control-level _FrameTime.
		/// </summary>
		private string getFrameTime()
		{
			if (0 < MonitorInfoList.Count)
			{
				for (int ii = 0; ii < MonitorInfoList.Count; ii++)
				{
					if (MonitorInfoList[ii].BaseInfo.Current == true)
					{
						UserVIAPI.MonitorInfoInternal monitorInfo = MonitorInfoList[ii];
						return monitorInfo.BaseInfo.FrameTime;
					}
				}
			}
			return this._FrameTime;
		}
		/// <summary>
		/// Only the control-level field is written, so while a current monitor entry exists the
		/// getter keeps returning that entry's FrameTime instead of this value.
		/// </summary>
		private void setFrameTime(string value)
		{
			this._FrameTime = value;
		}

		/// <summary>Current monitor's Resolution height (From sdkResolutionGet)</summary>
		public int ResolutionHeight
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getResolutionHeight));
				}
				else
				{
					return getResolutionHeight();
				}
			}
			// The setter is private, so only code inside the class writes this pair. For example,
			// Open resets it to the size of DispImageDummy when there are no monitor entries.
			private set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setResolutionHeight(value);
					}));
				}
				else
				{
					setResolutionHeight(value);
				}
			}
		}
		private int getResolutionHeight()
		{
			return this._ResolutionHeight;
		}
		private void setResolutionHeight(int value)
		{
			this._ResolutionHeight = value;
		}

		/// <summary>Current monitor's Resolution width (From sdkResolutionGet)</summary>
		public int ResolutionWidth
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getResolutionWidth));
				}
				else
				{
					return getResolutionWidth();
				}
			}
			private set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setResolutionWidth(value);
					}));
				}
				else
				{
					setResolutionWidth(value);
				}
			}
		}

		private int getResolutionWidth()
		{
			return this._ResolutionWidth;
		}
		private void setResolutionWidth(int value)
		{
			this._ResolutionWidth = value;
		}

		/// <summary>If recording data is not detected for the specified period, VIAPI will consider it a disconnection and acquire the screen even if there is no recording data.(sec)</summary>
		public int SkipRecordGap
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getSkipRecordGap));
				}
				else
				{
					return getSkipRecordGap();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setSkipRecordGap(value);
					}));
				}
				else
				{
					setSkipRecordGap(value);
				}
			}
		}
		private int getSkipRecordGap()
		{
			return this._SkipRecordGap;
		}
		/// <summary>
		/// Stores the gap in seconds as given; this setter neither validates the value nor forwards
		/// it to the server.
		/// </summary>
		private void setSkipRecordGap(int value)
		{
			this._SkipRecordGap = value;
		}

		/// <summary>Current monitor's Display image clear during the interruption（0=to previous,1=black）</summary>
		public int GapClearImage
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getGapClearImage));
				}
				else
				{
					return getGapClearImage();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setGapClearImage(value);
					}));
				}
				else
				{
					setGapClearImage(value);
				}
			}
		}
		private int getGapClearImage()
		{
			return this._GapClearImage;
		}
		/// <summary>
		/// Stored as given; values other than the documented 0 and 1 are not rejected here.
		/// </summary>
		private void setGapClearImage(int value)
		{
			this._GapClearImage = value;
		}

		/// <summary>Current monitor's Display freeze （0=OFF,1=On)</summary>
		/// <remarks>
		/// When PauseLatestFrame = True, the image will not be updated until PauseLatestFrame = False.
		/// </remarks>
		public bool PauseLatestFrame
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (bool)this.Invoke(new Func<bool>(getPauseLatestFrame));
				}
				else
				{
					return getPauseLatestFrame();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setPauseLatestFrame(value);
					}));
				}
				else
				{
					setPauseLatestFrame(value);
				}
			}
		}
		private bool getPauseLatestFrame()
		{
			return this._PauseLatestFrame;
		}
		/// <summary>
		/// Only the field changes here; no server call or repaint is made by this setter.
		/// </summary>
		private void setPauseLatestFrame(bool value)
		{
			_PauseLatestFrame = value;
			return;
		}

		/// <summary>Current monitor's Range X coordinate of player image start point (pixel)</summary>
		public int PicturePosTopX
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getPicturePosTopX));
				}
				else
				{
					return getPicturePosTopX();
				}
			}
			// Like the resolution pair, the four picture corner coordinates are set only from
			// inside the class, and each accessor is a plain field read or write.
			private set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setPicturePosTopX(value);
					}));
				}
				else
				{
					setPicturePosTopX(value);
				}
			}
		}
		private int getPicturePosTopX()
		{
			return this._PicturePosTopX;
		}
		private void setPicturePosTopX(int value)
		{
			this._PicturePosTopX = value;
		}

		/// <summary>Current monitor's Range Y coordinate of player image start point (pixel)</summary>
		public int PicturePosTopY
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getPicturePosTopY));
				}
				else
				{
					return getPicturePosTopY();
				}
			}
			private set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setPicturePosTopY(value);
					}));
				}
				else
				{
					setPicturePosTopY(value);
				}
			}
		}
		private int getPicturePosTopY()
		{
			return this._PicturePosTopY;
		}
		private void setPicturePosTopY(int value)
		{
			this._PicturePosTopY = value;
		}

		/// <summary>Current monitor's Range X coordinate of player image end point (pixel)</summary>
		public int PicturePosBottomX
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getPicturePosBottomX));
				}
				else
				{
					return getPicturePosBottomX();
				}
			}
			private set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setPicturePosBottomX(value);
					}));
				}
				else
				{
					setPicturePosBottomX(value);
				}
			}
		}
		private int getPicturePosBottomX()
		{
			return this._PicturePosBottomX;
		}
		private void setPicturePosBottomX(int value)
		{
			this._PicturePosBottomX = value;
		}

		/// <summary>Current monitor's Range Y coordinate of player image end point (pixel)</summary>
		public int PicturePosBottomY
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getPicturePosBottomY));
				}
				else
				{
					return getPicturePosBottomY();
				}
			}
			private set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setPicturePosBottomY(value);
					}));
				}
				else
				{
					setPicturePosBottomY(value);
				}
			}
		}
		private int getPicturePosBottomY()
		{
			return this._PicturePosBottomY;
		}
		private void setPicturePosBottomY(int value)
		{
			this._PicturePosBottomY = value;
		}

		/// <summary>Normal playback frame interval (milliseconds)  From sdkSpeedGet</summary>
		/// <remarks> An error value is displayed when accessing before Open method.</remarks>
		public int PlaySearchInterval
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getPlaySearchInterval));
				}
				else
				{
					return getPlaySearchInterval();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setPlaySearchInterval(value);
					}));
				}
				else
				{
					setPlaySearchInterval(value);
				}

			}
		}
		private int getPlaySearchInterval()
		{
			return this._PlaySearchInterval;
		}
		/// <summary>
		/// Logs and stores the interval in milliseconds. The five related interval setters below
		/// work the same way, and none of them passes its value to viServer.
		/// </summary>
		private void setPlaySearchInterval(int value)
		{
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.PlaySearchInterval.set  (" + value.ToString() + ")");
			this._PlaySearchInterval = value;
		}

		/// <summary>Current monitor's Fast forward playback frame interval (milliseconds)  From sdkSpeedGet</summary>
		public int HispeedPlaySearchInterval
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getHispeedPlaySearchInterval));
				}
				else
				{
					return getHispeedPlaySearchInterval();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setHispeedPlaySearchInterval(value);
					}));
				}
				else
				{
					setHispeedPlaySearchInterval(value);
				}
			}
		}
		private int getHispeedPlaySearchInterval()
		{
			return this._HispeedPlaySearchInterval;
		}
		private void setHispeedPlaySearchInterval(int value)
		{
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.HispeedPlaySearchInterval.set  (" + value.ToString() + ")");
			this._HispeedPlaySearchInterval = value;
		}

		/// <summary>Current monitor's Frame-advance playback interval (milliseconds)  From sdkSpeedGet</summary>
		public int FramePlaySearchInterval
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getFramePlaySearchInterval));
				}
				else
				{
					return getFramePlaySearchInterval();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setFramePlaySearchInterval(value);
					}));
				}
				else
				{
					setFramePlaySearchInterval(value);
				}
			}
		}
		private int getFramePlaySearchInterval()
		{
			return this._FramePlaySearchInterval;
		}
		private void setFramePlaySearchInterval(int value)
		{
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.FramePlaySearchInterval.set  (" + value.ToString() + ")");
			this._FramePlaySearchInterval = value;
		}

		/// <summary>Current monitor's Reverse normal playback frame interval (milliseconds)  From sdkSpeedGet</summary>
		public int RevPlaySearchInterval
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getRevPlaySearchInterval));
				}
				else
				{
					return getRevPlaySearchInterval();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setRevPlaySearchInterval(value);
					}));
				}
				else
				{
					setRevPlaySearchInterval(value);
				}
			}
		}
		private int getRevPlaySearchInterval()
		{
			return this._RevPlaySearchInterval;
		}
		private void setRevPlaySearchInterval(int value)
		{
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.RevPlaySearchInterval.set  (" + value.ToString() + ")");
			this._RevPlaySearchInterval = value;
		}

		/// <summary>Current monitor's Reverse fast forward playback frame interval (milliseconds)  From sdkSpeedGet</summary>
		public int HispeedRevPlaySearchInterval
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getHispeedRevPlaySearchInterval));
				}
				else
				{
					return getHispeedRevPlaySearchInterval();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setHispeedRevPlaySearchInterval(value);
					}));
				}
				else
				{
					setHispeedRevPlaySearchInterval(value);
				}
			}
		}
		private int getHispeedRevPlaySearchInterval()
		{
			return this._HispeedRevPlaySearchInterval;
		}
		private void setHispeedRevPlaySearchInterval(int value)
		{
			System.Diagnostics.Trace.WriteLine("Lib_VIAPI.UserVIAPI.HispeedRevPlaySearchInterval.set  (" + value.ToString() + ")");
			this._HispeedRevPlaySearchInterval = value;
		}

		/// <summary>Current monitor's Reverse Frame-advance playback frame interval (milliseconds)  From sdkSpeedGet</summary>
		public int FrameRevPlaySearchInterval
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getFrameRevPlaySearchInterval));
				}
				else
				{
					return getFrameRevPlaySearchInterval();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setFrameRevPlaySearchInterval(value);
					}));
				}
				else
				{
					setFrameRevPlaySearchInterval(value);
				}
			}
		}
		private int getFrameRevPlaySearchInterval()
		{
			return this._FrameRevPlaySearchInterval;
		}
		private void setFrameRevPlaySearchInterval(int value)
		{
			System.Diagnostics.Trace.WriteLine("Lib_VIAPI.UserVIAPI.FrameRevPlaySearchInterval.set  (" + value.ToString() + ")");
			this._FrameRevPlaySearchInterval = value;
		}

		/// <summary>Screen display mode (0=Transform if (If the playback resolution is different, change the display size,1=Only default or the same resolution once)</summary>
		public int DispMode
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getDispMode));
				}
				else
				{
					return getDispMode();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setDispMode(value);
					}));
				}
				else
				{
					setDispMode(value);
				}

			}
		}
		private int getDispMode()
		{
			return this._DispMode;
		}
		/// <summary>
		/// Stores the mode and logs it; 0 and 1 are the documented values, but any integer is kept.
		/// </summary>
		private void setDispMode(int value)
		{
			this._DispMode = value;
			System.Diagnostics.Trace.WriteLine("$$$ setDispMode: " + value.ToString());
			return;
		}

		/// <summary>Current monitor's Shared memory initial value （ unit MB）</summary>
		public int BufferNum
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getBufferNum));
				}
				else
				{
					return getBufferNum();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setBufferNum(value);
					}));
				}
				else
				{
					setBufferNum(value);
				}

			}
		}
		private int getBufferNum()
		{
			return this._BufferNum;
		}
		/// <summary>
		/// Stores the size in MB as given; no server call is made here.
		/// </summary>
		private void setBufferNum(int value)
		{
			this._BufferNum = value;
			return;
		}

		/// <summary>Current monitor's Go again interval</summary>
		public int GoToLastGoBackInterval
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getGoToLastGoBackInterval));
				}
				else
				{
					return getGoToLastGoBackInterval();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setGoToLastGoBackInterval(value);
					}));
				}
				else
				{
					setGoToLastGoBackInterval(value);
				}
			}
		}
		private int getGoToLastGoBackInterval()
		{
			return this._GoToLastGoBackInterval;
		}
		/// <summary>
		/// Stored as given, with no conversion or range check.
		/// </summary>
		private void setGoToLastGoBackInterval(int value)
		{
			this._GoToLastGoBackInterval = value;
			return;
		}

		/// <summary>Current monitor's Use QSV Hardware decoding (true / false)</summary>
		public bool HardwareDecoding
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (bool)this.Invoke(new Func<bool>(getHardwareDecoding));
				}
				else
				{
					return getHardwareDecoding();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setHardwareDecoding(value);
					}));
				}
				else
				{
					setHardwareDecoding(value);
				}
			}
		}
		private bool getHardwareDecoding()
		{
			return this._HardwareDecoding;
		}
		/// <summary>
		/// Unlike the buffering, stream, sampling and cache setters, this one does not touch
		/// viServer. The value reaches the server only as UseHWCodec, when Open creates the
		/// connection.
		/// </summary>
		private void setHardwareDecoding(bool value)
		{
			this._HardwareDecoding = value;
			return;
		}

		/// <summary>Current monitor's Accumulate received data and supports playing in only for AI camera (true:Buffering / false:No buffering)</summary>
		public bool EnableRecvFrmBuffering
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (bool)this.Invoke(new Func<bool>(getEnableRecvFrmBuffering));
				}
				else
				{
					return getEnableRecvFrmBuffering();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setEnableRecvFrmBuffering(value);
					}));
				}
				else
				{
					setEnableRecvFrmBuffering(value);
				}
			}
		}
		private bool getEnableRecvFrmBuffering()
		{
			return this._EnableRecvFrmBuffering;
		}
		/// <summary>
		/// Caches the flag and, when a connection exists, copies it to the server at once. Before
		/// Open, the cached value is applied by Open itself.
		/// </summary>
		private void setEnableRecvFrmBuffering(bool value)
		{
			this._EnableRecvFrmBuffering = value;
			if (this.viServer != null)
			{
				this.viServer.EnableRecvFrmBuffering = this._EnableRecvFrmBuffering;
			}
			return;
		}

		/// <summary>Current monitor's Use a dual stream camera second stream (From sdkUse2ndStream)</summary>
		public bool Use2ndStream
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (bool)this.Invoke(new Func<bool>(getUse2ndStream));
				}
				else
				{
					return getUse2ndStream();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setUse2ndStream(value);
					}));
				}
				else
				{
					setUse2ndStream(value);
				}

			}
		}
		private bool getUse2ndStream()
		{
			// Each read, including one routed through Invoke, writes the cached flag to the trace
			// before returning it.
			Trace.WriteLine("UserVIAPI.getUse2ndStream: " + _Use2ndStream.ToString());
			return this._Use2ndStream;
		}
		/// <summary>
		/// The flag is cached first so Open can apply it later. The trace line and the server
		/// update happen only when a connection exists.
		/// </summary>
		private void setUse2ndStream(bool value)
		{
			this._Use2ndStream = value;
			if (this.viServer != null)
			{
				Trace.WriteLine("UserVIAPI.setUse2ndStream: " + _Use2ndStream.ToString());
				this.viServer.Use2ndStream = this._Use2ndStream;
			}
			return;
		}

		/// <summary>Current monitor's Playback frame sampling interval of playback。0=Exec sampling processing 1=Not skip frames / 2=Half frames/ 3=1/3 frames / 4=1/4 frames (From sdkImageSamplingSkip)</summary>
		public int ImageSamplingSkip
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getImageSamplingSkip));
				}
				else
				{
					return getImageSamplingSkip();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setImageSamplingSkip(value);
					}));
				}
				else
				{
					setImageSamplingSkip(value);
				}

			}
		}

		private int getImageSamplingSkip()
		{
			return this._ImageSamplingSkip;
		}

		/// <summary>
		/// There is no range check: the value is cached and forwarded to a connected server as
		/// given, and Open applies the cached value when it connects.
		/// </summary>
		private void setImageSamplingSkip(int value)
		{
			this._ImageSamplingSkip = value;

			if (this.viServer != null)
			{
				this.viServer.ImageSamplingSkip = this._ImageSamplingSkip;
			}

			return;
		}

		/// <summary>Current monitor's Max counts of cache playback frame </summary>
		public int PlaybackFrameCacheMaxNum
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getPlaybackFrameCacheMaxNum));
				}
				else
				{
					return getPlaybackFrameCacheMaxNum();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setPlaybackFrameCacheMaxNum(value);
					}));
				}
				else
				{
					setPlaybackFrameCacheMaxNum(value);
				}

			}
		}

		private int getPlaybackFrameCacheMaxNum()
		{
			return this._PlaybackFrameCacheMaxNum;
		}

		/// <summary>
		/// Clamps the value from below to setPlaybackFrameCacheMaxNum_Min. With a minimum of 5, a
		/// request of 2 stores 5 while a request of 8 stores 8. The clamped value, not the request,
		/// is what the getter returns and what the server receives.
		/// </summary>
		private void setPlaybackFrameCacheMaxNum(int value)
		{
			if (setPlaybackFrameCacheMaxNum_Min <= value)
			{
				this._PlaybackFrameCacheMaxNum = value;
			}
			else
			{
				this._PlaybackFrameCacheMaxNum = setPlaybackFrameCacheMaxNum_Min;
			}

			// Forwards the value only when connected; Open copies the same field when it connects.
			if (this.viServer != null)
			{
				this.viServer.PlaybackFrameCacheMaxNum = this._PlaybackFrameCacheMaxNum;
			}

			return;
		}

		/// <summary>For Advanced Users：Play back the cached request interval.(milliseconds)</summary>
		public int PlayCacheInterval { get; set; }

		/// <summary>For Advanced Users：Play back the cached request interval.(milliseconds)</summary>
		public int HispeedPlayCacheInterval { get; set; }

		/// <summary>For Advanced Users：Play back the cached request interval.(milliseconds)</summary>
		public int FramePlayCacheInterval { get; set; }

		/// <summary>For Advanced Users：Play back the cached request interval.(milliseconds)</summary>
		public int RevPlayCacheInterval { get; set; }

		/// <summary>For Advanced Users：Play back the cached request interval.(milliseconds)</summary>
		public int HispeedRevPlayCacheInterval { get; set; }

		/// <summary>For Advanced Users：Play back the cached request interval.(frames)</summary>
		public int FrameRevPlayCacheInterval { get; set; }

		/// <summary>For Advanced Users：PlayStart timing threshold (frames)</summary>
		public int PlayStartFrameThresh { get; set; }

		/// <summary>For Advanced Users：High-Speed PlayStart timing threshold (frames)</summary>
		public int HispeedPlayStartFrameThresh { get; set; }

		/// <summary>For Advanced Users：Rest time(Normal = 10,Hi-Speed = 3)</summary>
		public int SleepMilliseconds { get; set; }

		/// <summary>For Advanced Users：Reduced frame Play timer timeout seconds (--seconds)：0: Disable</summary>
		public int AutoLowRateModeTime { get; set; }

		/// <summary>For Advanced Users：SetFrameFullrateTimer interval time for reverse playback (seconds)</summary>
		public int SetFrameFullrateTimerIntervalReversePlay { get; set; }

		/// <summary>Current monitor's Audio reception enable（0=Reception disable / 1=Reception enable）</summary>
		public int AudioRcvEnable
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getAudioRcvEnable));
				}
				else
				{
					return getAudioRcvEnable();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setAudioRcvEnable(value);
					}));
				}
				else
				{
					setAudioRcvEnable(value);
				}
			}
		}
		private int getAudioRcvEnable()
		{
			return this._AudioRcvEnable;
		}
		/// <summary>
		/// Normalises to 0 or 1: 0 stays 0, and any other value, such as -1 or 7, is stored as 1.
		/// </summary>
		private void setAudioRcvEnable(int value)
		{
			if (value == 0)
			{
				this._AudioRcvEnable = 0;
			}
			else
			{
				this._AudioRcvEnable = 1;
			}
			return;
		}

		/// <summary>Current monitor's Audio Mute（0=Unmute / 1=Mute）</summary>
		public int Mute
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getMute));
				}
				else
				{
					return getMute();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setMute(value);
					}));
				}
				else
				{
					setMute(value);
				}
			}
		}
		private int getMute()
		{
			return this._Mute;
		}
		/// <summary>
		/// Uses the same normalisation as AudioRcvEnable: only 0 means unmuted, and every other
		/// input stores 1.
		/// </summary>
		private void setMute(int value)
		{
			if (value == 0)
			{
				this._Mute = 0;
			}
			else
			{
				this._Mute = 1;
			}
			return;
		}

		/// <summary>Current monitor's Volume (0=min- 100= max)</summary>
		public int Volume
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (int)this.Invoke(new Func<int>(getVolume));
				}
				else
				{
					return getVolume();
				}
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						setVolume(value);
					}));
				}
				else
				{
					setVolume(value);
				}
			}
		}
		private int getVolume()
		{
			return this._Volume;
		}
		private void setVolume(int value)
		{
			// Stored as given; this setter does not limit the value to the 0-100 range named in
			// the summary.
			this._Volume = value;
			return;
		}

		// --------------------------------------------------
		// --------------------------------------------------
		// Public methods
		// --------------------------------------------------
		// --------------------------------------------------

		/// <summary>
		/// Titling operation（For AI Viewer）
		/// </summary>
		/// <param name="id">Title ID（1-6）</param>
		/// <param name="command">Command type（0=Non-Active / 1=Active）</param>
		/// <param name="text">Titling characters（Max 256）</param>
		/// <param name="xPosition">X coordinate on display screen（Pixel）</param>
		/// <param name="yPosition">Y coordinate on display screen（Pixel）</param>
		/// <param name="align">Align setting（0=Default_Left_Upper / 1=Left_Upper / 2=Right_Upper / 3=Left_Bottom / 4=Right_Bottom / 5=Center）</param>
		/// <param name="font">Font</param>
		/// <param name="fontSize">Font size（8-128）</param>
		/// <param name="foreColor">Foreground color information in RGB color values.（0～16777215）</param>
		/// <param name="borderColor">Border color information in RGB color values.（0～16777215）</param>
		/// <param name="style">Border type（0=Shadow / 1=Border / 2=Non border / 3=Backcolor is fill）</param>
		/// <returns>（0=normal / Not 0=Error code）</returns>
		public int TitleOperation(int id, int command, string text, int xPosition, int yPosition, int align, string font, int fontSize, int foreColor, int borderColor, int style)
		{
			// Re-enters itself on the UI thread with the same eleven arguments, so the validation
			// and table edits below run there.
			if (this.InvokeRequired)
			{
				return (int)this.Invoke(new Func<int, int, string, int, int, int, string, int, int, int, int, int>(TitleOperation), id, command, text, xPosition, yPosition, align, font, fontSize, foreColor, borderColor, style);
			}

			Trace.WriteLine("Lib_VIAPI.UserVIAPI.TitleOperation(" + id + "," + command + "," + text + "," + xPosition + "," + yPosition + "," + align + "," + font + "," + fontSize + "," + foreColor + "," + borderColor + "," + style + ")");
			// Checks run in this order, and the first failure returns the code from setEventError
			// without touching any table. For example, id 7 with fontSize 4 reports only the id
			// error.
			if ((id < 1) || (6 < id))
			{
				return setEventError(ErrorType.ParameterError, "Specified id parameter is out of range(1-6).");
			}
			if ((command < 0) || (1 < command))
			{
				return setEventError(ErrorType.ParameterError, "Specified command parameter is unexpected value(0or1).");
			}
			// A null text passes, as does a null font below. Only non-null strings longer than 256
			// characters fail, so a length of 256 is accepted and 257 is rejected.
			if ((text != null) && (text.Length > 256))
			{
				return setEventError(ErrorType.ParameterError, "Specified text parameter is over max length(256).");
			}
			if (xPosition < 0)
			{
				return setEventError(ErrorType.ParameterError, "Specified xPosition parameter is negative value.");
			}
			if (yPosition < 0)
			{
				return setEventError(ErrorType.ParameterError, "Specified yPosition parameter is negative value.");
			}
			if ((align < 0) || (5 < align))
			{
				return setEventError(ErrorType.ParameterError, "Specified align parameter is unexpected value(0/1/2/3/4/5).");
			}
			if ((font != null) && (font.Length > 256))
			{
				return setEventError(ErrorType.ParameterError, "Specified font parameter is over max length(256).");
			}
			// Both ends are inclusive: 8 and 128 pass, while 7 and 129 fail.
			if ((fontSize < 8) || (128 < fontSize))
			{
				return setEventError(ErrorType.ParameterError, "Specified fontSize parameter is out of range(8-128).");
			}
			// 0xFFFFFF is 16777215, the largest 24-bit RGB value, so 0xFFFFFF passes and 0x1000000
			// fails; the same bound applies to borderColor.
			if ((foreColor < 0) || (0xFFFFFF < foreColor))
			{
				return setEventError(ErrorType.ParameterError, "Specified foreColor parameter is out of range(0-16777215).");
			}
			if ((borderColor < 0) || (0xFFFFFF < borderColor))
			{
				return setEventError(ErrorType.ParameterError, "Specified borderColor parameter is out of range(0-16777215).");
			}
			if ((style < 0) || (3 < style))
			{
				return setEventError(ErrorType.ParameterError, "Specified style parameter is unexpected value(0/1/2/3).");
			}

			// Retrieve or create the title information for the specified id.
			UserVIAPI.TitleOperaionInfo info = null;
			// Selects where titles are kept: the control's own table when there are no monitor
			// entries, otherwise the table of the current entry.
			Dictionary<int, UserVIAPI.TitleOperaionInfo> titleTable = null;
			if (0 == MonitorInfoList.Count)
			{
				titleTable = this.TitleOperationInfoTable;
			}
			else
			{
				// The loop does not break, so if several entries are flagged Current the last one
				// wins. If none is current, titleTable stays null.
				for (int ii = 0; ii < MonitorInfoList.Count; ii++)
				{
					UserVIAPI.MonitorInfoInternal monitorInfo = MonitorInfoList[ii];
					if (monitorInfo.BaseInfo.Current == true)
					{
						titleTable = monitorInfo.TitleOperationInfoTable;
					}
				}
			}
			// Command 1 creates or updates the entry for id. Because TitleOperaionInfo is a
			// reference type, setting fields on info changes the object already stored in the
			// table.
			if (command == 1)
			{
				if (titleTable != null)
				{
					if (titleTable.ContainsKey(id) == true)
					{
						info = titleTable[id];
					}
					else
					{
						info = new UserVIAPI.TitleOperaionInfo();
						titleTable[id] = info;
					}
				}
				// info is null only when no table was chosen. In that case nothing is stored, yet
				// the method still returns 0.
				if (info != null)
				{
					info.command = command;
					info.text = text;
					info.xPosition = xPosition;
					info.yPosition = yPosition;
					info.align = align;
					info.font = font;
					info.fontSize = fontSize;
					info.foreColor = foreColor;
					info.borderColor = borderColor;
					info.style = style;
				}
			}
			else
			{
				// Command 0 deletes the title for id; removing an id that is absent changes
				// nothing.
				if (titleTable != null)
				{
					// If already exists, remove it.
					if (titleTable.ContainsKey(id) == true)
					{
						titleTable.Remove(id);
					}
				}
			}
			// A return of 0 means every parameter passed; it does not confirm that a table was
			// updated.
			return (0);
		}

		/// <summary>
		/// Connect to server
		/// </summary>
		/// <returns>Response（0=Normal / Not 0=Error code）</returns>
		public int Open()
		{
			// A call from another thread is marshalled to the UI thread and waits for its result.
			if (this.InvokeRequired)
			{
				return (int)this.Invoke(new Func<int>(Open));
			}

			int result = 0;
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Open()");

			// Release image data
			if (0 == MonitorInfoList.Count)
			{
				// The handle is deleted between Enter and Leave on CritDispImage, and the finally
				// makes sure Leave runs. Zeroing the handle after the delete keeps a second Open
				// from deleting it again.
				UA.EnterCriticalSection(ref this.CritDispImage);
				try
				{
					if (DispImage != System.IntPtr.Zero)
					{
						UA.DeleteObject(DispImage);
						DispImage = System.IntPtr.Zero;
					}
				}
				finally
				{
					UA.LeaveCriticalSection(ref this.CritDispImage);
				}
				// These go through the private property setters, which marshal to the UI thread if
				// needed, and reset the control-level resolution to the dummy image size.
				this.ResolutionWidth = this.DispImageDummy.Width;
				this.ResolutionHeight = this.DispImageDummy.Height;
			}
			else
			{
				// With monitor entries, only the current one is reset. Its image handle is
				// released under the same section, its resolution is set to the dummy size, and
				// the entry is written back before the loop stops.
				for (int ii = 0; ii < MonitorInfoList.Count; ii++)
				{
					UserVIAPI.MonitorInfoInternal monitorInfo = MonitorInfoList[ii];
					if (monitorInfo.BaseInfo.Current == true)
					{
						UA.EnterCriticalSection(ref this.CritDispImage);
						try
						{
							if (monitorInfo.DispImage != System.IntPtr.Zero)
							{
								UA.DeleteObject(monitorInfo.DispImage);
								monitorInfo.DispImage = System.IntPtr.Zero;
							}
						}
						finally
						{
							UA.LeaveCriticalSection(ref this.CritDispImage);
						}
						monitorInfo.BaseInfo.ResolutionWidth = this.DispImageDummy.Width;
						monitorInfo.BaseInfo.ResolutionHeight = this.DispImageDummy.Height;
						MonitorInfoList[ii] = monitorInfo;
						break;
					}
				}
			}

			// The image reset above runs even when a connection already exists; in that case only
			// the connect step is skipped, and an AlreadyOpened error is raised.
			if (viServer == null)
			{
				// Connect AI Viewer
				try
				{
					// HttpTimeout is given in seconds and passed in milliseconds, so 10 becomes
					// 10000. Port is cast to Int16, and in the default unchecked context a port
					// above 32767 wraps, so 40000 becomes -25536.
					viServer = new VISvr(this.IPAddr, (System.Int16)this.Port, this.UserName, this.Password, true, this.HttpTimeout * 1000);
					// A server object whose Metadata is null counts as a failed open. The error is
					// raised and viServer is cleared, so a later Open can try again.
					if ((viServer != null) && (viServer.Metadata != null))
					{
						viServer.WaitTimeout = this.HttpTimeout * 1000;
						// The callbacks are wired before any settings are applied; the handler
						// methods belong to this control.
						viServer.OnNewFrame = new VISvr.delegate_new_frame(OnNewFrame);
						viServer.OnServerDisconnect = new VISvr.delegate_server_disconnect(OnServerDisconnect);
						viServer.OnPlaybackReachedEnd = new VISvr.delegate_playback_reached_end(OnPlaybackReachedEnd);

						// Server information is fetched once here. A null result is tolerated, and
						// only its TimeZoneInfo is traced below.
						viServerInfo = viServer.GetServerInformation();

						// FastPlayMode 0 selects key-frame-only playback, and any other value
						// selects full frames. The live flag below uses the control-level
						// _FastLiveMode, not the current monitor's value.
						if (this.FastPlayMode == 0)
						{
							viServer.OnlyKeyFrame = true;
						}
						else
						{
							viServer.OnlyKeyFrame = false;
						}

						if (this._FastLiveMode == 0)
						{
							viServer.OnlyKeyFrameLive = true;
						}
						else
						{
							viServer.OnlyKeyFrameLive = false;
						}

						// Copies the cached fields so that values set before Open take effect on
						// connect. After Open, four of these five are kept in step by their own
						// setters, while HardwareDecoding is applied only here.
						viServer.ImageSamplingSkip = this._ImageSamplingSkip;
						viServer.UseHWCodec = this._HardwareDecoding;
						Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Open  QSV : " + _HardwareDecoding.ToString());
						viServer.EnableRecvFrmBuffering = this._EnableRecvFrmBuffering;
						viServer.Use2ndStream = this._Use2ndStream;
						viServer.PlaybackFrameCacheMaxNum = this._PlaybackFrameCacheMaxNum;

						// DumpCameraInfo
						Trace.WriteLine("Cameras");
						// Writes camera ids to the trace only; nothing is stored.
						foreach (Videoinsight.LIB.Camera cam in viServer.Metadata.Cameras)
						{
							Trace.WriteLine(cam.CameraID.ToString());
						}
						if (viServerInfo != null)
						{
							Trace.WriteLine("ServerInformation");
							Trace.WriteLine("TimeZoneInfo : " + viServerInfo.TimeZoneInfo);
						}
					}
					else
					{
						result = setEventError(ErrorType.OpenError, "[" + this.IPAddr.ToString() + ":" + this.Port.ToString() + "]");
						viServer = null;
					}
				}
				catch (Exception ex)
				{
					// Any exception during connect or setup is logged and reported as OpenError
					// with the address and port. viServer is also cleared, so a partly set-up
					// server object is not kept.
					Trace.WriteLine(ex.ToString());
					result = setEventError(ErrorType.OpenError, "[" + this.IPAddr.ToString() + ":" + this.Port.ToString() + "]");
					viServer = null;
				}
			}
			else
			{
				// An existing connection is left untouched and reported; Open connects only while
				// viServer is null.
				result = setEventError(ErrorType.AlreadyOpened, "");
			}

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Open  return : " + result.ToString());
			// Returns 0 on success, otherwise the code returned by setEventError.
			return (result);
		}
	}
}
