/*
 * Exposes the image view's playback, audio, mouse, decoding and layout settings as int-valued
 * properties and routes each one to whichever of three hosted controls is present: the UserPsapi
 * child of windowsFormsHost1, userEvAPI on windowsFormsHost2, or userViAPI on windowsFormsHost3.
 * Getters pick one source, usually by checking DeviceType against DeviceType_ASR500 and
 * DeviceType_VISVR before falling back to the UserPsapi child. When no source applies they return
 * a sentinel, most often -1. Setters generally push the same value to every host that has a child,
 * so a value set before a control is attached is not kept. A few setters skip some device types or
 * rewrite the value, and the visibility setters marshal onto the UI dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using CALRIVEX.Lib.EvApi;
using CALRIVEX.Lib.VIApi;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.monitor.WriteLog;

using System.Windows.Forms.Integration;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.monitor.InformationBar;

namespace CALRIVEX.monitor.ImageWindow
{
	/// <summary>
	/// UserView.xaml の相互作用ロジック
	/// </summary>
	public partial class UserView : UserControl
	{
		/// <summary>
		/// VX用APIモード(EvAPI,VIAPI)のみ:
		/// </summary>
		public int FastLiveMode
		{
			// The value comes from userEvAPI when it exists, otherwise from userViAPI, otherwise
			// it is -1; if both exist, userEvAPI's value wins. The next three properties follow
			// the same pattern.
			get
			{
				if (userEvAPI != null)
					return userEvAPI.FastLiveMode;
				if (userViAPI != null)
					return userViAPI.FastLiveMode;
				return -1;
			}
			// The value is written to every backend that exists, not only the first one found, so
			// both stay in step when both are present.
			set
			{
				if (userEvAPI != null)
					userEvAPI.FastLiveMode = value;
				if (userViAPI != null)
					userViAPI.FastLiveMode = value;
			}
		}

		/// <summary>
		/// VX用APIモード(EvAPI,VIAPI)のみ:
		/// </summary>
		public int SleepMilliseconds
		{
			get
			{
				if (userEvAPI != null)
					return userEvAPI.SleepMilliseconds;
				if (userViAPI != null)
					return userViAPI.SleepMilliseconds;
				return -1;
			}
			set
			{
				if (userEvAPI != null)
					userEvAPI.SleepMilliseconds = value;
				if (userViAPI != null)
					userViAPI.SleepMilliseconds = value;
			}
		}

		/// <summary>
		/// VX用APIモードのみ
		/// </summary>
		public int AutoLowRateModeTime
		{
			get
			{
				if (userEvAPI != null)
					return userEvAPI.AutoLowRateModeTime;
				if (userViAPI != null)
					return userViAPI.AutoLowRateModeTime;
				return -1;
			}
			set
			{
				if (userEvAPI != null)
					userEvAPI.AutoLowRateModeTime = value;
				if (userViAPI != null)
					userViAPI.AutoLowRateModeTime = value;
			}
		}

		/// <summary>
		/// VX用APIモードのみ: 逆再生再生速度設定
		/// </summary>
		public int SetFrameFullrateTimerIntervalReversePlay
		{
			get
			{
				if (userEvAPI != null)
					return userEvAPI.SetFrameFullrateTimerIntervalReversePlay;
				if (userViAPI != null)
					return userViAPI.SetFrameFullrateTimerIntervalReversePlay;
				return -1;
			}
			set
			{
				if (userEvAPI != null)
					userEvAPI.SetFrameFullrateTimerIntervalReversePlay = value;
				if (userViAPI != null)
					userViAPI.SetFrameFullrateTimerIntervalReversePlay = value;
			}
		}

		/// <summary>
		/// 高速再生モードのセット/取得
		/// </summary>
		public int FastPlayMode
		{
			// Only the UserPsapi child is read, so with only the EvAPI or VIAPI host in use the
			// getter returns -1 even after a value has been set.
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).FastPlayMode;
				return -1;
			}
			// A write reaches each host whose Child is set. The second and third lines write
			// through userEvAPI and userViAPI, so they rely on those fields being set whenever
			// their host has a child.
			set
			{
				if (windowsFormsHost1.Child != null) ((UserPsapi)windowsFormsHost1.Child).FastPlayMode = value;
				if (windowsFormsHost2.Child != null) userEvAPI.FastPlayMode = value;
				if (windowsFormsHost3.Child != null) userViAPI.FastPlayMode = value;
			}
		}

		/// <summary>
		/// 通信中断時再生間隔モードのセット/取得
		/// </summary>
		public int TransIntervalMode
		{
			// Returns 0 rather than -1 when the UserPsapi host is empty, unlike most getters here.
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).TransIntervalMode;
				return 0;
			}
			set
			{
				// Writes are dropped entirely for the ASR500 and VISVR device types, even if a
				// UserPsapi child is also hosted.
				if (DeviceType == DeviceType_ASR500)
					return;

				if (DeviceType == DeviceType_VISVR)
					return;

				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).TransIntervalMode = value;
			}
		}

		/// <summary>
		/// デコードバッファ数のセット/取得
		/// </summary>
		public int DecBufferNum
		{
			get
			{
				// For VISVR the buffer count is read from userViAPI.BufferNum. After the
				// multiplier in the setter is applied, that value can differ from the one that was
				// last set.
				if (DeviceType == DeviceType_VISVR)
				{
					if (windowsFormsHost3.Child != null)
						return userViAPI.BufferNum;
					return 0;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).DecBufferNum;
				return 0;
			}
			set
			{
				// ASR500 ignores writes. VISVR configures userViAPI and then still falls through
				// to the UserPsapi child at the end.
				if (DeviceType == DeviceType_ASR500)
					return;

				// First the raw value is written to BufferNum. Then two registry values decide
				// whether receive-frame buffering is on and by what factor the count is scaled.
				if (DeviceType == DeviceType_VISVR)
				{
					if (windowsFormsHost3.Child != null) userViAPI.BufferNum = value;

					//UT用API動作時にデコードフレームバッファの乗数を求める
					ClsRegAccess oClsRegAcce = new ClsRegAccess();
					// Only a result of exactly 1 turns buffering on; any other value leaves the
					// raw count in place.
					int EnableRecvFrmBuffering = oClsRegAcce.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor", "EnableRecvFrmBuffering", 0, 1, 999);
					lOutLog.OutputLog("$$$ m_EnableRecvFrmBuffering: " + EnableRecvFrmBuffering, LogLevel.Debug);

					// The multiplier is stored as a string with "2.0" as the default. double.Parse
					// throws FormatException if the stored text is not a number in the current
					// culture's format.
					double BufferNumRate = double.Parse(oClsRegAcce.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor", "BufferNumRate", "2.0"));
					if (windowsFormsHost3.Child != null)
					{
						// When buffering is on, the raw count is replaced by value times
						// BufferNumRate, truncated to int. For example, value 3 with rate 2.0
						// gives BufferNum 6, and value 3 with rate 1.5 gives 4 (4.5 truncated).
						userViAPI.EnableRecvFrmBuffering = (EnableRecvFrmBuffering == 1) ? true : false;
						if (EnableRecvFrmBuffering == 1)
							userViAPI.BufferNum = (Int32)(value * BufferNumRate);

						lOutLog.OutputLog("$$$ m_BufferNumRate: " + BufferNumRate + ", userViAPI.BufferNum: " + userViAPI.BufferNum, LogLevel.Debug);
					}
				}

				// This write is not guarded by device type, so a hosted UserPsapi child receives
				// the unscaled value for every device type except ASR500.
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).DecBufferNum = value;
			}
		}

		/// <summary>
		/// 1画面に表示可能な画面数
		/// </summary>
		public int StreamNumber
		{
			get
			{
				// ASR500 with the EvAPI host always reports one stream, whatever was last set.
				if (DeviceType == DeviceType_ASR500 && windowsFormsHost2.Child != null)
				{
					lOutLog.OutputLog("$$$ ASR500 StreamNum=1 only", LogLevel.Debug);
					return 1;   //ASR500固定の場合は1
				}

				// VISVR maps the Use2ndStream flag to a count: true gives 2, false gives 1.
				if (DeviceType == DeviceType_VISVR && windowsFormsHost3.Child != null)
				{
					// The count returned here can only be 1 or 2, even if the setter was given
					// another number.
					int Use2ndStreamVal = userViAPI.Use2ndStream ? 2 : 1;
					lOutLog.OutputLog("$$$ get Use2ndStream -> StreamNum: " + Use2ndStreamVal, LogLevel.Debug);
					return Use2ndStreamVal;
				}

				// This debug line is logged for every call that reaches the fallback, including
				// for device types the code treats as valid for the UserPsapi child.
				lOutLog.OutputLog("$$$ DeviceType illegal", LogLevel.Debug);
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).StreamNumber;

				return -1;
			}
			set
			{
				// Only a value of exactly 1 disables the second stream. Any other value, for
				// example 0, 2 or 4, sets Use2ndStream to true, which the getter then reports as
				// 2.
				if (windowsFormsHost3.Child != null)
				{
                    userViAPI.Use2ndStream = (value == 1) ? false : true;
					lOutLog.OutputLog("$$$ Use2ndStream: " + userViAPI.Use2ndStream, LogLevel.Info);
				}

				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).StreamNumber = value;
			}
		}

		/// <summary>
		/// 受信映像の転送フレームレートのセット/取得
		/// </summary>
		public int TransFrameRate
		{
			get
			{
				// ASR500 and VISVR with their hosts attached always report 0. Writes reach only
				// the UserPsapi child.
				if (DeviceType == DeviceType_ASR500 && windowsFormsHost2.Child != null)
					return 0;

				if (DeviceType == DeviceType_VISVR && windowsFormsHost3.Child != null)
					return 0;

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).TransFrameRate;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).TransFrameRate = value;
			}
		}

		/// <summary>
		/// デジタルズーム倍率のセット/取得
		/// </summary>
		public int DigitalZoom
		{
			get
			{
				// For ASR500 and VISVR with their hosts attached, the getter returns the class
				// constant MIN_TIMER_INTERVAL instead of asking a backend. Writes go only to the
				// UserPsapi child.
				if (DeviceType == DeviceType_ASR500 && windowsFormsHost2.Child != null)
					return MIN_TIMER_INTERVAL;

				if (DeviceType == DeviceType_VISVR && windowsFormsHost3.Child != null)
					return MIN_TIMER_INTERVAL;

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).DigitalZoom;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).DigitalZoom = value;
			}
		}

		/// <summary>
		/// スキップレコード間隔のセット/取得
		/// </summary>
		public int SkipRecordGap
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).SkipRecordGap;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).SkipRecordGap = value;

				// The EvAPI and VIAPI backends take a translated value instead of the raw one: 1
				// becomes -1 and any other value becomes 0.
				if (windowsFormsHost2.Child != null)
				{
					userEvAPI.SkipRecordGap = ((value == 1) ? -1 : 0);
					// GapClearImage is fixed at 0 for EvAPI, while the VIAPI branch below fixes it
					// at 1. Both are written on every set, regardless of the value passed.
					userEvAPI.GapClearImage = 0;
				}

				if (windowsFormsHost3.Child != null)
				{
					userViAPI.SkipRecordGap = ((value == 1) ? -1 : 0);
					userViAPI.GapClearImage = 1;
				}
			}
		}

		/// <summary>
		/// マルチ画面が指定された場合のチャンネルのセット/取得
		/// </summary>
		public string MultiScreenChannel
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).MultiScreenChannel;
				return null;
			}
			set
			{
				// For both device types the value is discarded only when the matching backend
				// field exists. Otherwise the write falls through to the UserPsapi child.
				if (DeviceType == DeviceType_ASR500 && userEvAPI != null)
				{
					return; //ASR500の場合は１画面固定なので何もしない
				}

				if (DeviceType == DeviceType_VISVR && userViAPI != null)
				{
					return; //VISVRの場合は１画面固定なので何もしない
				}

				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).MultiScreenChannel = value;
			}
		}

		/// <summary>
		/// 各再生状態アイコンを表示する/しないを決定するかのフラグのセット/取得
		/// </summary>
		public int OnPlayStatusEnable
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).OnPlayStatusEnable;
				return -1;
			}
			set
			{
				// PSAPIPlayStatusEnable is the name both backends use for this flag; the same
				// value goes to all hosts that have a child.
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).OnPlayStatusEnable = value;

				// ASR500独自処理を直接記載
				if (windowsFormsHost2.Child != null)
					userEvAPI.PSAPIPlayStatusEnable = value;

				// VISVR独自処理を直接記載
				if (windowsFormsHost3.Child != null)
					userViAPI.PSAPIPlayStatusEnable = value;
			}
		}

		/// <summary>
		/// 録画状態を表示する/しないを決定するフラグのセット/取得
		/// </summary>
		public int OnRecordStatusEnable
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).OnRecordStatusEnable;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).OnRecordStatusEnable = value;

				// ASR500独自処理を直接記載
				if (windowsFormsHost2.Child != null)
					userEvAPI.RecordStatusEnable = value;

				// VISVR独自処理を直接記載
				if (windowsFormsHost3.Child != null)
					userViAPI.RecordStatusEnable = value;
			}
		}

		/// <summary>
		/// 画像更新表示を有効にするかどうかのフラグのセット/取得
		/// </summary>
		public int OnImageRefreshEnable
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).OnImageRefreshEnable;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).OnImageRefreshEnable = value;
			}
		}

		/// <summary>
		/// 音声再生のセット/取得
		/// </summary>
		public int AudioRcvEnable
		{
			get
			{
				// The getter picks its source by DeviceType. If the matching backend field is null
				// it returns -1 and does not fall back to the UserPsapi child. AudioRcvVolume and
				// AudioRcvMute below work the same way.
				if (DeviceType == DeviceType_ASR500)
				{
					if (userEvAPI != null)
						return userEvAPI.AudioRcvEnable;
					return -1;
				}

				if (DeviceType == DeviceType_VISVR)
				{
					if (userViAPI != null)
						return userViAPI.AudioRcvEnable;
					return -1;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).AudioRcvEnable;
				return -1;
			}
			set
			{
				// Unlike the getter, the setter ignores DeviceType and writes to every backend
				// that exists.
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).AudioRcvEnable = value;

				if (userEvAPI != null)
					userEvAPI.AudioRcvEnable = value;

				if (userViAPI != null)
					userViAPI.AudioRcvEnable = value;
			}
		}

		/// <summary>
		/// 受信した音声の再生音量調整のセット/取得
		/// </summary>
		public int AudioRcvVolume
		{
			get
			{
				if (DeviceType == DeviceType_ASR500)
				{
					if (userEvAPI != null)
						return userEvAPI.Volume;
					return -1;
				}

				if (DeviceType == DeviceType_VISVR)
				{
					if (userViAPI != null)
						return userViAPI.Volume;
					return -1;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).AudioRcvVolume;
				return -1;
			}
			set
			{
				// The value is passed through unchanged, so the same volume number is used by all
				// three backend types.
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).AudioRcvVolume = value;

				if (userEvAPI != null)
					userEvAPI.Volume = value;

				if (userViAPI != null)
					userViAPI.Volume = value;
			}
		}

		/// <summary>
		/// 受信した音声のミュートのセット/取得
		/// </summary>
		public int AudioRcvMute
		{
			get
			{
				if (DeviceType == DeviceType_ASR500)
				{
					if (userEvAPI != null)
						return userEvAPI.Mute;
					return -1;
				}

				if (DeviceType == DeviceType_VISVR)
				{
					if (userViAPI != null)
						return userViAPI.Mute;
					return -1;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).AudioRcvMute;
				return -1;
			}
			set
			{
				// The mute value is written to every backend that exists first; only then is the
				// event raised.
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).AudioRcvMute = value;

				if (userEvAPI != null)
					userEvAPI.Mute = value;

				if (userViAPI != null)
					userViAPI.Mute = value;

				// evMute is raised after the writes, and only for ASR500 when viewNum is 0, so
				// listeners can read the updated Mute value. A null check avoids the call when
				// nothing is subscribed.
				if (DeviceType == DeviceType_ASR500 && viewNum == 0)
				{
					if (evMute != null)
						evMute(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// 送信した音声の再生音量調整のセット/取得
		/// </summary>
		public int AudioSendVolume
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).AudioSendVolume;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).AudioSendVolume = value;
			}
		}

		/// <summary>
		/// 送信した音声のミュートのセット/取得
		/// </summary>
		public int AudioSendMute
		{
			get
			{
                if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).AudioSendMute;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).AudioSendMute = value;
			}
		}

		/// <summary>
		/// マウスの左ボタンを離したときのカメラワーク動作機能を許可するかどうかのセット/取得
		/// </summary>
		public int MouseUpEnable
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).MouseUpEnable;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).MouseUpEnable = value;

				if (windowsFormsHost2.Child != null)
					userEvAPI.MouseUpEnable = value;

				if (windowsFormsHost3.Child != null)
					userViAPI.MouseUpEnable = value;
			}
		}

		/// <summary>
		/// マウスの左ボタンを押したときのカメラワーク動作機能を許可するかどうかのセット/取得
		/// </summary>
		public int MouseDownEnable
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).MouseDownEnable;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).MouseDownEnable = value;

				if (windowsFormsHost2.Child != null)
					userEvAPI.MouseDownEnable = value;

				if (windowsFormsHost3.Child != null)
					userViAPI.MouseDownEnable = value;
			}
		}

		/// <summary>
		/// マウスのホイールを操作したときのズーム動作機能を許可するかどうかのセット/取得
		/// </summary>
		public int MouseWheelEnable
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).MouseWheelEnable;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).MouseWheelEnable = value;

				if (windowsFormsHost2.Child != null)
					userEvAPI.MouseWheelEnable = value;

				if (windowsFormsHost3.Child != null)
					userViAPI.MouseWheelEnable = value;
			}
		}

		/// <summary>
		/// マウスの左ボタンをダブルクリックしたときの動作を許可するかどうかのセット/取得
		/// </summary>
		public int DblClickEnable
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).DblClickEnable;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).DblClickEnable = value;

				if (windowsFormsHost2.Child != null)
					userEvAPI.DblclickEnable = value;

				if (windowsFormsHost3.Child != null)
					userViAPI.DblclickEnable = value;
			}
		}

		/// <summary>
		/// マウスを移動したときのカメラワークを許可するかどうかのセット/取得
		/// </summary>
		public int MouseMoveEnable
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).MouseMoveEnable;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).MouseMoveEnable = value;

				if (windowsFormsHost2.Child != null)
					userEvAPI.MouseMoveEnable = value;

				if (windowsFormsHost3.Child != null)
					userViAPI.MouseMoveEnable = value;
			}
		}

		/// <summary>
		/// デコード解像度モードのセット/取得
		/// </summary>
		public int DecResolutionMode
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).DecResolutionMode;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).DecResolutionMode = value;
			}
		}

		/// <summary>
		/// 表示画像の左上X位置座標の取得
		/// </summary>
		public int PicturePosTopX
		{
			get
			{
				// For ASR500 the coordinate comes from one of two places. When the play icon state
				// is 0 and ASR500MonitorInfo's WindowHandle matches this control's handle, the
				// value recorded in ASR500MonitorInfo is used; in every other case the live
				// userEvAPI value is used.
				if (DeviceType == DeviceType_ASR500 && windowsFormsHost2.Child != null)
				{
					// getPlayIconState reads UsrViewTitle.PlayStatus, so the title bar's play
					// status decides whether the recorded position can be used.
					if (getPlayIconState == 0)
					{
						if (ASR500MonitorInfo.WindowHandle == userEvAPI.Handle)
							return ASR500MonitorInfo.PicturePosTopX;
						else
							return userEvAPI.PicturePosTopX;
					}

					return userEvAPI.PicturePosTopX;
				}

				// VISVR follows the same rule, using VISVRMonitorInfo and the userViAPI handle.
				if (DeviceType == DeviceType_VISVR && windowsFormsHost3.Child != null)
				{
					if (getPlayIconState == 0)
					{
						if (VISVRMonitorInfo.WindowHandle == userViAPI.Handle)
							return VISVRMonitorInfo.PicturePosTopX;
						else
							return userViAPI.PicturePosTopX;
					}

					return userViAPI.PicturePosTopX;
				}

				// With none of the device-specific hosts applicable, the UserPsapi child is asked.
				// If there is no child, the top-left corner defaults to 0.
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).PicturePosTopX;
				return 0;
			}
		}

		/// <summary>
		/// 表示画像の左上Y位置座標の取得
		/// </summary>
		public int PicturePosTopY
		{
			get
			{
				// Same source selection as PicturePosTopX: the recorded ASR500MonitorInfo or
				// VISVRMonitorInfo value only when the play icon state is 0 and the handle
				// matches, otherwise the live backend value.
				if (DeviceType == DeviceType_ASR500 && windowsFormsHost2.Child != null)
				{
					if (getPlayIconState == 0)
					{
						if (ASR500MonitorInfo.WindowHandle == userEvAPI.Handle)
							return ASR500MonitorInfo.PicturePosTopY;
						else
							return userEvAPI.PicturePosTopY;
					}

					return userEvAPI.PicturePosTopY;
				}

				if (DeviceType == DeviceType_VISVR && windowsFormsHost3.Child != null)
				{
					if (getPlayIconState == 0)
					{
						if (VISVRMonitorInfo.WindowHandle == userViAPI.Handle)
							return VISVRMonitorInfo.PicturePosTopY;
						else
							return userViAPI.PicturePosTopY;
					}

					return userViAPI.PicturePosTopY;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).PicturePosTopY;
				return 0;
			}
		}

		/// <summary>
		/// 表示画像の右下X位置座標の取得
		/// </summary>
		public int PicturePosBottomX
		{
			get
			{
				// The bottom-right coordinates use the same selection between the recorded monitor
				// info and the live backend as the top-left ones.
				if (DeviceType == DeviceType_ASR500 && windowsFormsHost2.Child != null)
				{
					if (getPlayIconState == 0)
					{
						if (ASR500MonitorInfo.WindowHandle == userEvAPI.Handle)
							return ASR500MonitorInfo.PicturePosBottomX;
						else
							return userEvAPI.PicturePosBottomX;
					}
					return userEvAPI.PicturePosBottomX;
				}

				if (DeviceType == DeviceType_VISVR && windowsFormsHost3.Child != null)
				{
					if (getPlayIconState == 0)
					{
						if (VISVRMonitorInfo.WindowHandle == userViAPI.Handle)
							return VISVRMonitorInfo.PicturePosBottomX;
						else
							return userViAPI.PicturePosBottomX;
					}
					return userViAPI.PicturePosBottomX;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).PicturePosBottomX;
				// With no UserPsapi child, the host's layout width is used as the right edge,
				// truncated to int; for example, 639.7 becomes 639. Together with a top-left of 0
				// this spans the whole host.
				return (int)windowsFormsHost1.ActualWidth;
			}
		}

		/// <summary>
		/// 表示画像の右下Y位置座標の取得
		/// </summary>
		public int PicturePosBottomY
		{
			get
			{
				if (DeviceType == DeviceType_ASR500 && windowsFormsHost2.Child != null)
				{
					if (getPlayIconState == 0)
					{
						if (ASR500MonitorInfo.WindowHandle == userEvAPI.Handle)
							return ASR500MonitorInfo.PicturePosBottomY;
						else
							return userEvAPI.PicturePosBottomY;
					}
					return userEvAPI.PicturePosBottomY;
				}

				if (DeviceType == DeviceType_VISVR && windowsFormsHost3.Child != null)
				{
					if (getPlayIconState == 0)
					{
						if (VISVRMonitorInfo.WindowHandle == userViAPI.Handle)
							return VISVRMonitorInfo.PicturePosBottomY;
						else
							return userViAPI.PicturePosBottomY;
					}
					return userViAPI.PicturePosBottomY;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).PicturePosBottomY;
				// Likewise, the host's actual height truncated to int serves as the bottom edge
				// when there is no UserPsapi child.
				return (int)windowsFormsHost1.ActualHeight;
			}
		}

		/// <summary>
		/// 画像を表示領域にフィットさせるかどうかのセット/取得
		/// </summary>
		public int PictureFitMode
		{
			get
			{
				// For ASR500 and VISVR, an empty backend host yields -1 without falling back to
				// the UserPsapi child.
				if (DeviceType == DeviceType_ASR500)
				{
					if (windowsFormsHost2.Child != null)
						return userEvAPI.PictureFitMode;
					return -1;
				}

				if (DeviceType == DeviceType_VISVR)
				{
					if (windowsFormsHost3.Child != null)
						return userViAPI.PictureFitMode;
					return -1;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).PictureFitMode;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).PictureFitMode = value;

				if (windowsFormsHost2.Child != null)
					userEvAPI.PictureFitMode = value;

				if (windowsFormsHost3.Child != null)
					userViAPI.PictureFitMode = value;
			}
		}

		/// <summary>
		/// インターネットモードのセット/取得
		/// </summary>
		public int InternetMode
		{
			get
			{
				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).InternetMode;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).InternetMode = value;
			}
		}

		/// <summary>
		/// ハードウェアデコード/ソフトウェアデコードの選択のセット/取得
		/// </summary>
		public int H264DecType
		{
			get
			{
				// ASR500 has no decode-type setting and always reports -1; the setter also leaves
				// userEvAPI untouched.
				if (DeviceType == DeviceType_ASR500)
				{
					return -1;
				}

				if (DeviceType == DeviceType_VISVR)
				{
					if (windowsFormsHost3.Child != null)
					{
						// The VIAPI control's HardwareDecoding flag is translated to the int form
						// used here: true is 1 and false is 0.
						if (((UserVIAPI)windowsFormsHost3.Child).HardwareDecoding)
							return 1;
						else
							return 0;
					}
					return -1;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).H264DecType;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).H264DecType = value;

				// Only a value of exactly 1 turns hardware decoding on; any other value, including
				// -1, turns it off.
				if (windowsFormsHost3.Child != null)
				{
					((UserVIAPI)windowsFormsHost3.Child).HardwareDecoding = (value == 1) ? true : false;
				}
			}
		}

		/// <summary>
		/// 画像の表示方法のセット/取得
		/// </summary>
		public int DispMode
		{
			get
			{
				// ASR500 always reports -1 and the setter never writes to userEvAPI. VISVR reads
				// and writes DispMode on userViAPI.
				if (DeviceType == DeviceType_ASR500)
					return -1;

				if (DeviceType == DeviceType_VISVR)
				{
					if (windowsFormsHost3.Child != null)
						return userViAPI.DispMode;
					return -1;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).DispMode;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).DispMode = value;

				if (windowsFormsHost3.Child != null)
					userViAPI.DispMode = value;
			}
		}

		/// <summary>
		/// H264の色範囲出力モードのセット/取得
		/// </summary>
		public int H264ColorRangeMode
		{
			get
			{
				// Both ASR500 and VISVR report -1 without looking at their hosts; the setter
				// writes only to the UserPsapi child. ResourceReductionMode below follows the same
				// rule.
				if (DeviceType == DeviceType_ASR500)
				{
					return -1;
				}

				if (DeviceType == DeviceType_VISVR)
				{
					return -1;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).H264ColorRangeMode;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).H264ColorRangeMode = value;
			}
		}

		/// <summary>
		/// リソース削減動作モードのセット/取得
		/// </summary>
		public int ResourceReductionMode
		{
			get
			{
				if (DeviceType == DeviceType_ASR500)
				{
					return -1;
				}

				if (DeviceType == DeviceType_VISVR)
				{
					return -1;
				}

				if (windowsFormsHost1.Child != null)
					return ((UserPsapi)windowsFormsHost1.Child).ResourceReductionMode;
				return -1;
			}
			set
			{
				if (windowsFormsHost1.Child != null)
					((UserPsapi)windowsFormsHost1.Child).ResourceReductionMode = value;
			}
		}

		/// <summary>
		/// 画像の横幅
		/// </summary>
		public double ImageWidth { get { return windowsFormsHost1.ActualWidth; } }

		/// <summary>
		/// 画像の高さ
		/// </summary>
		public double ImageHeight { get { return windowsFormsHost1.ActualHeight; } }

		/// <summary>
		/// 画面設定中フラグのセット/取得
		/// </summary>
		public bool SettingDisp
		{
			get { return _SettingDisp; }
			set { _SettingDisp = value; }
		}

		/// <summary>
		/// 黒画面設定中フラグのセット/取得
		/// </summary>
		public bool SettingBlackDisp
		{
			get { return _SettingBlackDisp; }
			set { _SettingBlackDisp = value; }
		}

		/// <summary>
		/// アラーム表示欄の表示/非表示
		/// </summary>
		public Visibility AlarmBorderVisible
		{
			get { return this.AlarmBorder.Visibility; }
			set { this.AlarmBorder.Visibility = value; }
		}

		/// <summary>
		/// 表示チャンネルのセット/取得
		/// </summary>
		public int DispCH
		{
			get { return _CH; }
			set { _CH = value; }
		}

		/// <summary>
		/// 接続中かどうかのフラグのセット/取得
		/// </summary>
		public bool ConnectFlg
		{
			get { return _Connect; }
			set { _Connect = value; }
		}

		/// <summary>
		/// 前回接続状態のフラグのセット/取得
		/// </summary>
		public bool BeforeConnectFlg { get; set; }

		/// <summary>
		/// 選択状態のセット/取得
		/// </summary>
		public int SelectState
		{
			get	{ return _SelectState;}
			set	{ _SelectState = value;}
		}

		/// <summary>
		/// 再生アイコンの状態
		/// </summary>
		public int getPlayIconState { get { return this.UsrViewTitle.PlayStatus; } }

		/// <summary>
		/// 再生ステップの状態
		/// </summary>
		public int getPlayStep { get { return this.UsrViewTitle.PlayStep; } }

		/// <summary>
		/// 表示中のディスプレイの高さ
		/// </summary>
		public int DisplayHeight
		{
			get
			{
				// Screen.GetBounds with a control returns the bounds of the display that holds the
				// largest part of that control, so the value follows the WinForms child of the
				// first host rather than the EvAPI or VIAPI hosts.
				return System.Windows.Forms.Screen.GetBounds(windowsFormsHost1.Child).Height;
			}
		}

		/// <summary>
		/// 表示中のディスプレイの幅
		/// </summary>
		public int DisplayWidth
		{
			get
			{
				return System.Windows.Forms.Screen.GetBounds(windowsFormsHost1.Child).Width;
			}
		}


		/// <summary>
		/// ErrorMarkのVisibilityプロパティを取得もしくは設定します。
		/// </summary>
		public Visibility ErrorMarkVisible
		{
			get
			{
				return this.UsrViewTitle.ErrorMark_Visible;
			}
			set
			{
				// On the UI thread the mark is updated directly. From any other thread the same
				// work is marshalled to the dispatcher, because WPF elements may only be changed
				// on their owning thread.
				if (this.Dispatcher.CheckAccess() == true)
				{
					this.UsrViewTitle.ErrorMark_Visible = value;

					// 表示指定時は連携するコネクティングマークを非表示にする
					if (value == System.Windows.Visibility.Visible)
						ConnectingMarkHide();
				}
				else
				{
					Action action = () =>
					{
						this.UsrViewTitle.ErrorMark_Visible = value;

						// 表示指定時は連携するコネクティングマークを非表示にする
						if (value == System.Windows.Visibility.Visible)
							ConnectingMarkHide();
					};
					// Dispatcher.Invoke is synchronous, so a background caller blocks until the
					// update has run at Render priority. A caller that holds something the UI
					// thread is waiting on would therefore stall here.
					this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, action);
				}
			}
		}

		/// <summary>
		/// AudioRcvMarkのVisibilityプロパティを取得もしくは設定します。
		/// </summary>
		public Visibility AudioRcvMarkVisible
		{
			get { return UsrViewTitle.AudioRcvMark_Visible; }
			set
			{
				// The access check and the marshalling use UsrViewTitle's own dispatcher, not this
				// control's dispatcher as in ErrorMarkVisible. The call is again synchronous at
				// Render priority.
				if (this.UsrViewTitle.Dispatcher.CheckAccess() == true)
				{
					this.UsrViewTitle.AudioRcvMark_Visible = value;
				}
				else
				{
					Action action = () => { this.UsrViewTitle.AudioRcvMark_Visible = value; };
					this.UsrViewTitle.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, action);
				}
			}
		}
	}
}
