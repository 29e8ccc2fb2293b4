/*
 * Handles record-status notifications and mouse input for one image view. The record-status
 * handlers for the EvApi and VIApi devices move onto the UI thread, convert their payload to
 * OnRecordStatusArg and pass it to UserView_OnRecordStatus. That method shifts the times by
 * TimeZonePSAPI and DST, decides whether a next-record time is reported, and raises
 * MyUserRecordStates. The mouse-down handlers lead to UserView_MouseDown: a right click opens a
 * PopupWindow, whose handlers popw_OnAction and popw_OnClose detach, and any other button records
 * the drag start in MouseDownPoint. On mouse-up, eTemp is stored and doubleClickTimer is started,
 * and opeGetPositoion later turns the stored down point plus an up point into a ClsDragZoom scaled
 * by opeGetPositoionX and opeGetPositoionY.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Forms.Integration;

using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.XML;
using CALRIVEX.monitor.InformationBar;

using System.Windows.Forms;

namespace CALRIVEX.monitor.ImageWindow
{
	/// <summary>
	/// Interaction logic for UserView.xaml
	/// </summary>
	public partial class UserView
	{
		/// <summary>
		/// Detaches both handlers before closing, so the popup raises no more callbacks into this
		/// view, then reads the chosen action; -1 means no item was chosen and MyPopupMenu is
		/// skipped.
		/// </summary>
		public void popw_OnAction(object sender, EventArgs e)
		{
			Trace.WriteLine("[EVENT]### popw_OnAction:");

			PopupWindow popw = (PopupWindow)sender;
			// Removing a freshly built delegate works because delegates compare equal by target
			// and method, so this removes the handler that UserView_MouseDown attached.
			popw.popupActionHandler -= new EventHandler(popw_OnAction);
			popw.popupCloseHandler -= new EventHandler(popw_OnClose);
			popw.Close();

			int nAction = popw.getActionType();
			if (nAction != -1)
			{
				Trace.WriteLine("### popw_OnAction: call MyPopupMenu");
				MyPopupMenu(this, nAction);
			}

			sender = null;
			e = null;
		}

		/// <summary>
		/// Removes only the action handler, so a late action cannot reach MyPopupMenu, then closes
		/// the popup.
		/// </summary>
		private void popw_OnClose(object sender, EventArgs e)
		{
			Trace.WriteLine("[EVENT]### popw_OnClose:");

			PopupWindow popw = (PopupWindow)sender;
			popw.popupActionHandler -= new EventHandler(popw_OnAction);
			popw.Close();
		}

		#region Initialize

		/// <summary>
		/// OnRecordStatus
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		private void UserView_OnRecordStatus(object sender, OnRecordStatusArg data)
		{
            // Starts true and becomes false only when the next start lies within 13 seconds of the
            // current time in play or record mode, which suppresses the final raise; the
            // early-return paths raise without checking it.
            bool blnEvent = true;

			lOutLog.OutputLog("[EVENT][UserView]viewNum:" + viewNum.ToString() + " UserView_OnRecordStatus data.recType[" + data.recType + "]data.timeDate[" + data.timeDate + "]data.nextRecTime[" + data.nextRecTime + "]TimeZone:" + TimeZonePSAPI.ToString(), LogLevel.Info);

			// With no current time there is nothing to convert, so subscribers get the arguments
			// unchanged.
			if (string.IsNullOrEmpty(data.timeDate))
			{
                if (MyUserRecordStates != null)
                {
				    MyUserRecordStates(this, data);
                }
				return;
			}

			DateTime lnow;
			// TryParse uses the current culture; an unparseable current time is logged and
			// dropped, and no event is raised.
			if (!DateTime.TryParse(data.timeDate, out lnow))
			{
				lOutLog.OutputLog("[Error][UserView]viewNum:" + viewNum.ToString() + " UserView_OnRecordStatus data.timeDate:notTime(TimeConvertError)", LogLevel.Info);
				return;
			}

			// TimeZonePSAPI is taken as minutes and subtracted, and DST takes away one more hour;
			// for example, 12:00 with 540 becomes 03:00, and with isDst 1 it becomes 02:00.
			lnow = lnow.AddMinutes(-(double)TimeZonePSAPI);
			if (data.isDst == 1)
			{
				lnow = lnow.AddHours(-1);
			}

			//Null char. Next rec none.
			if (string.IsNullOrEmpty(data.nextRecTime))
			{
				// Empty is normalised to null so subscribers see one "no next record" value;
				// data.timeDate still holds the unshifted string on this path.
				data.nextRecTime = null;
                if (blnEvent && (MyUserRecordStates != null))
                {
				    MyUserRecordStates(this, data);
                }
				return;
			}

			DateTime lnext;
			// A bad next time is forwarded with both raw strings, because only the local lnow has
			// been shifted so far.
			if (!DateTime.TryParse(data.nextRecTime, out lnext))
			{
				lOutLog.OutputLog("[ERROR]DateTime.TryParse(data.nextRecTime, out ldateNext))", LogLevel.Info);
				if (MyUserRecordStates != null)
				{
					MyUserRecordStates(this, data);
				}
				return;
			}
			else
			{
				// Applies the same zone and DST shift as the current time, but uses isDstNext, so
				// the two times can differ by an hour across a DST change.
				lnext = lnext.AddMinutes(-(double)TimeZonePSAPI);
				if (data.isDstNext == 1)
				{
					lnext = lnext.AddHours(-1);
				}
			}

			//Play Mode(1) or (4)
			int nRecState = getPlayIconState;
			// The mode comes from the play icon state; in play mode the next start is expected to
			// lie after the current time.
			if (nRecState == (int)Status.PlayMode || nRecState == (int)Status.PlayModeDoubleSpeed)
			{
				//都合があるので等号はいらない. 現在時刻と次回再生開始時間が逆転していれば Next はいらない
				if (lnow > lnext)
				{
					// Only a strictly later current time drops the next time; equal times fall
					// through to a distance of 0 and are suppressed below.
					data.nextRecTime = null;
				}
                else
                {
				    //PLAYMODEの場合、現在の時間が表示上のRECORDINGの時間になる。それから15秒以内に再生が開始される場合は通知しない。
				    TimeSpan distanceS = lnext - lnow;
				    // Example: now 10:00:00 and next 10:00:13 gives 13 seconds, so no event is
				    // raised; with next at 10:00:14 the event is raised with both times rewritten.
				    if (distanceS.TotalSeconds <= 13) //15-2sec 
				    {
					    blnEvent = false;
				    }
                    else
                    {
				        // In a custom format, "/" and ":" are replaced by the current culture's
				        // separators, so the output may contain, for instance, dots; splitting on
				        // the space gives [date, time], and the Replace calls below restore the
				        // invariant "/" and ":".
				        string curTime = lnow.ToString("yyyy/MM/dd HH:mm:ss");
				        string nextTime = lnext.ToString("yyyy/MM/dd HH:mm:ss");
				        string[] curArr = curTime.Split(' ');
				        string[] nextArr = nextTime.Split(' ');

				        System.Globalization.DateTimeFormatInfo sysDateFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo;

				        // same Date string rep
				        if (sysDateFormat.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
				        {
					        curArr[0] = curArr[0].Replace(sysDateFormat.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
					        nextArr[0] = nextArr[0].Replace(sysDateFormat.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
				        }

				        // same Time string rep
				        if (sysDateFormat.TimeSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator)
				        {
					        curArr[1] = curArr[1].Replace(sysDateFormat.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
					        nextArr[1] = nextArr[1].Replace(sysDateFormat.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
				        }

				        // Only on this path and its record-mode twin do subscribers receive the
				        // zone-shifted times in the invariant layout.
				        data.timeDate = string.Join(" ", curArr);
				        data.nextRecTime = string.Join(" ", nextArr);
                    }
				}
			}
			//Record Mode(2) or (5)
			else if (nRecState == (int)Status.RecordMode || nRecState == (int)Status.RecordModeDoubleSpeed)
			{
				//都合があるので等号はいらない
				if (lnext > lnow)
				{
					// Record mode is the reverse of play mode: the next time is expected to be
					// earlier than now, so a next time in the future is dropped.
					data.nextRecTime = null;
				}
				else
				{
					//RECORD MODE Time確認 15秒以内に録画開始なら出さない
					TimeSpan distanceS = lnow - lnext;
					// The distance is now minus next; example: 13 seconds or less is suppressed,
					// and 14 seconds raises the event with rewritten times.
					if (distanceS.TotalSeconds <= 13) //15-2sec		
					{
						blnEvent = false;
					}
					else
					{
						// This duplicates the play-mode formatting, so any change to the layout
						// must be made in both branches.
						string curTime = lnow.ToString("yyyy/MM/dd HH:mm:ss");
						string nextTime = lnext.ToString("yyyy/MM/dd HH:mm:ss");
						string[] curArr = curTime.Split(' ');
						string[] nextArr = nextTime.Split(' ');

						System.Globalization.DateTimeFormatInfo sysDateFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo;

						// same Date string rep
						if (sysDateFormat.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
						{
							curArr[0] = curArr[0].Replace(sysDateFormat.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
							nextArr[0] = nextArr[0].Replace(sysDateFormat.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
						}

						// same Time string rep
						if (sysDateFormat.TimeSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator)
						{
							curArr[1] = curArr[1].Replace(sysDateFormat.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
							nextArr[1] = nextArr[1].Replace(sysDateFormat.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
						}

						data.timeDate = string.Join(" ", curArr);
						data.nextRecTime = string.Join(" ", nextArr);
					}
				}
			}

            // In any other mode, data reaches subscribers with its original strings, including a
            // non-empty next time.
            if (blnEvent && (MyUserRecordStates != null))
            {
			    MyUserRecordStates(this, data);
            }
		}

		/// <summary>
		/// ASR500_OnRecordStatus
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data0"></param>
		private void ASR500_OnRecordStatus(object sender, Lib.EvApi.RecordStatus data0)
		{
			// Dispatcher.Invoke runs this same method again, synchronously, on the UI thread, so
			// the device thread waits; on that second pass CheckAccess is true and the conversion
			// runs once.
			if (!Dispatcher.CheckAccess())
			{
				lOutLog.OutputLog("### ASR500_OnRecordStatus: from another thread", LogLevel.Detail);
				Dispatcher.Invoke((Action<object, Lib.EvApi.RecordStatus>)ASR500_OnRecordStatus, sender, data0);
				return;
			}

			lOutLog.OutputLog("[EVENT]### ASR500_OnRecordStatus: RecType:" + data0.RecType + ",RecTime:" + data0.RecTime + ",IsDst:" + data0.IsDst + ",NextRecTime:" + data0.NextRecTime + ",IsDstNext:" + data0.IsDstNext, LogLevel.Detail);

			// Device enum fields are cast to int so that both device families share one
			// OnRecordStatusArg path.
			OnRecordStatusArg arg = new OnRecordStatusArg((int)data0.RecType, data0.RecTime, (int)data0.IsDst, data0.NextRecTime, (int)data0.IsDstNext);
			UserView_OnRecordStatus(this, arg);
		}

		/// <summary>
		/// VISVR_OnRecordStatus
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data0"></param>
		private void VISVR_OnRecordStatus(object sender, Lib.VIApi.RecordStatus data0)
		{
			// Uses the same thread marshalling as ASR500_OnRecordStatus, applied to VIApi record
			// status.
			if (!Dispatcher.CheckAccess())
			{
				lOutLog.OutputLog("### VISVR_OnRecordStatus: from another thread", LogLevel.Detail);
				Dispatcher.Invoke((Action<object, Lib.VIApi.RecordStatus>)VISVR_OnRecordStatus, sender, data0);
				return;
			}

			lOutLog.OutputLog("[EVENT]### VISVR_OnRecordStatus: RecType:" + data0.RecType + ",RecTime:" + data0.RecTime + ",IsDst:" + data0.IsDst + ",NextRecTime:" + data0.NextRecTime + ",IsDstNext:" + data0.IsDstNext, LogLevel.Detail);

			OnRecordStatusArg arg = new OnRecordStatusArg((int)data0.RecType, data0.RecTime, (int)data0.IsDst, data0.NextRecTime, (int)data0.IsDstNext);
			UserView_OnRecordStatus(this, arg);
		}

		/// <summary>
		/// モビリティベースPSAPI：準備完了通知
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		private void UserView_OnImageRefresh(object sender, NONEArgs data)
		{
			// Clears the refresh-request flag and lifts _InhibitGetBitmapImage before notifying
			// subscribers.
			lOutLog.OutputLog("[EVENT][UserView]viewNum:" + viewNum.ToString() + " psapi_OnImageRefresh", LogLevel.Detail);

			// clear request flag
			OnImageRefreshEnable = 0;

            _InhibitGetBitmapImage = false;

			if (MyUserViewImageRefresh != null)
			{
				Trace.WriteLine("[EVENT][UserView]viewNum:" + viewNum.ToString() + " psapi_OnImageRefresh : BeginInvoke call(MyUserViewImageRefresh).");
                // BeginInvoke queues the event without waiting, and passes a new NONEArgs rather
                // than the received one.
                Dispatcher.BeginInvoke(MyUserViewImageRefresh, this, new NONEArgs());
			}
		}

		/// <summary>
		/// MoveViewWindow:マウスダウン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserView_MouseDown(Object sender, OnMouseArgs e)
		{
			// A null e is ignored; button 2 opens the popup and returns without setting drag
			// state, and any other button records the drag start.
			lOutLog.OutputLog("[EVENT][★★MouseDown!!]"+doubleClickTime, LogLevel.Info);
			if (e != null)
			{
				if (e.button == 2)
				{
					try
					{
						if (MyUserViewRButtonClicked != null)
						{
							// Subscribers get a copy of the arguments, so changes they make do not
							// reach e.
							OnMouseArgs oma = new OnMouseArgs(e.button, e.shift, e.x, e.y);
							MyUserViewRButtonClicked(this, oma);
							oma = null;
						}

						PopupWindow popw = new PopupWindow();

						// The cursor position is in screen pixels; it is kept as strings and
						// parsed again at each comparison.
						string strX = System.Windows.Forms.Cursor.Position.X.ToString();
						string strY = System.Windows.Forms.Cursor.Position.Y.ToString();

						// Defaults to the primary screen, then picks the screen containing the
						// cursor; the edges are inclusive, so on a shared border the later screen
						// in AllScreens wins.
						System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
						foreach (Screen s in Screen.AllScreens)
						{
							if (int.Parse(strX) >= s.Bounds.Left && int.Parse(strX) <= (s.Bounds.Left + s.Bounds.Width) && int.Parse(strY) >= s.Bounds.Top && int.Parse(strY) <= (s.Bounds.Top + s.Bounds.Height))
							{
								rect = s.Bounds;
							}
						}

						// Popup window position
						if (int.Parse(strX) + popw.Width >= rect.Left + rect.Width)
						{
							popw.Left = rect.Left + rect.Width - popw.Width;
						}
						else
						{
							popw.Left = int.Parse(strX);
						}
						if (int.Parse(strY) + popw.Height >= rect.Top + rect.Height)
						{
							popw.Top = rect.Top + rect.Height - popw.Height;
						}
						else
						{
							popw.Top = int.Parse(strY);
						}
						lOutLog.OutputLog("### PopupWindow:Left:" + strX.ToString() + "Top:" + strY.ToString(), LogLevel.Info);

						// Face only
						if (_isFace && viewNum == 0  && DeviceType != DeviceType_ASR500 && DeviceType != DeviceType_VISVR)
						{
							// get mouse position on WindowsFormsHost with mouse right click
							m_posFaceSelect = windowsFormsHost1.Child.PointToClient(System.Windows.Forms.Cursor.Position);

							// show popup menu
							popw.setFaceVisibility(GetSelectedFaceInfo());
							popw.setIntelliViewVisibility(true);
							popw.setFaceFilterVisibility(GetSelectedFaceInfo());
							popw.setKnowWhoFilterVisibility(IsFaceKnowWho == true ? GetSelectedFaceInfo() : false);
						}
						else
						{
							popw.setFaceVisibility(false);
							popw.setIntelliViewVisibility(false);
							popw.setFaceFilterVisibility(false);
							popw.setKnowWhoFilterVisibility(false);
						}

						// Fisheye
						if (_isFisheye && monitorWindowNumber == 1)
						{
							popw.setFisheyeVisibility(true);
						}
						else
						{
							popw.setFisheyeVisibility(false);
						}

						// VisibilityEnhancement
						if (_isVisibilityEnhancementLicense && monitorWindowNumber == 1)
						{
							popw.setVisibilityEnhancementVisibility(true);
						}
						else
						{
							popw.setVisibilityEnhancementVisibility(false);
						}

						// After Show, layout has run and ActualWidth and ActualHeight hold the
						// real size, so the position is computed again below with them.
						popw.Show();
						popw.popupActionHandler += new EventHandler(popw_OnAction);
						popw.popupCloseHandler += new EventHandler(popw_OnClose);

						// Popup window position (adjust multiscreen and actual window size)
						if (int.Parse(strX) + popw.ActualWidth >= rect.Left + rect.Width)
						{
							popw.Left = rect.Left + rect.Width - popw.ActualWidth;
						}
						else
						{
							popw.Left = int.Parse(strX);
						}
						if (int.Parse(strY) + popw.ActualHeight >= rect.Top + rect.Height)
						{
							popw.Top = rect.Top + rect.Height - popw.ActualHeight;
						}
						else
						{
							popw.Top = int.Parse(strY);
						}

						//Ctrl Enable
						if (monitorWindowNumber != (int)DisplayMode.OneScreen)
						{
							popw.playStop.IsEnabled = false;
							popw.AudioRecOn.IsEnabled = false;
							popw.AudioRecOff.IsEnabled = false;
							popw.AudioSendOn.IsEnabled = false;
							popw.AudioSendOff.IsEnabled = false;
							popw.IntelliOn.IsEnabled = false;
							popw.IntelliOff.IsEnabled = false;
							popw.lblPlaybackController.Foreground = System.Windows.Media.Brushes.Gray;
							popw.lblAudioTrans.Foreground = System.Windows.Media.Brushes.Gray;
							popw.lblAudioRecep.Foreground = System.Windows.Media.Brushes.Gray;
							popw.lblIntelliView.Foreground = System.Windows.Media.Brushes.Gray;
						}
						else
						{
							popw.playStop.IsEnabled = true;
							popw.AudioRecOn.IsEnabled = true;
							popw.AudioRecOff.IsEnabled = true;
							popw.AudioSendOn.IsEnabled = true;
							popw.AudioSendOff.IsEnabled = true;
							popw.IntelliOn.IsEnabled = true;
							popw.IntelliOff.IsEnabled = true;
							popw.lblPlaybackController.Foreground = System.Windows.Media.Brushes.White;
							popw.lblAudioTrans.Foreground = System.Windows.Media.Brushes.White;
							popw.lblAudioRecep.Foreground = System.Windows.Media.Brushes.White;
							popw.lblIntelliView.Foreground = System.Windows.Media.Brushes.White;
						}
					}
					catch (Exception ex)
					{
						// Any failure while building or placing the popup is logged and swallowed;
						// the return still follows, so no drag state is set.
						lOutLog.OutputLog("[ERROR]UserView_MouseDown[" + ex.Message + "] stackTrace[" + ex.StackTrace + "]", LogLevel.Info);
					}
					return;
				}

				lOutLog.OutputLog("[CALL][UserView]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " UserView_MouseDown Button[" + e.button.ToString(CultureInfo.InvariantCulture) + "] Shift[" + e.shift.ToString(CultureInfo.InvariantCulture) + "] x[" + e.x.ToString(CultureInfo.InvariantCulture) + "] y[" + e.y.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.Info);
				// These values are read on release by opeGetPositoion, which also rewrites
				// MouseDownPoint.
				PushedMouseButton = e.button;
				MouseDownPoint.PosX = e.x;
				MouseDownPoint.PosY = e.y;

				int imageArea = GetPicturePosition;

				blnMouseBottunDown = true;
			}
		}

		/// <summary>
		/// ASR500_MouseDown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e0"></param>
		private void ASR500_MouseDown(object sender, Lib.EvApi.MouseArgs e0)
		{
			// Marshals to the UI thread as the record-status handlers do, and narrows Button and
			// Shift to short for OnMouseArgs.
			if (!Dispatcher.CheckAccess())
			{
				lOutLog.OutputLog("[EVENT]###Invoke ASR500_MouseDown", LogLevel.Detail);
				Dispatcher.Invoke((Action<object, Lib.EvApi.MouseArgs>)ASR500_MouseDown, sender, e0);
				return;
			}
			lOutLog.OutputLog("[EVENT]###viewNum:" + viewNum.ToString() + ":ASR500_MouseDown call UserView_MouseDown", LogLevel.Info);
			OnMouseArgs e = new OnMouseArgs((short)e0.Button, (short)e0.Shift, e0.X, e0.Y);
			UserView_MouseDown(sender, e);
		}

		/// <summary>
		/// VISVR_MouseDown
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e0"></param>
		private void VISVR_MouseDown(object sender, Lib.VIApi.MouseArgs e0)
		{
			// Uses the same marshalling and conversion as ASR500_MouseDown, for VIApi mouse
			// events.
			if (!Dispatcher.CheckAccess())
			{
				lOutLog.OutputLog("[EVENT]###Invoke VISVR_MouseDown", LogLevel.Detail);
				Dispatcher.Invoke((Action<object, Lib.VIApi.MouseArgs>)VISVR_MouseDown, sender, e0);
				return;
			}
			lOutLog.OutputLog("[EVENT]###viewNum:" + viewNum.ToString() + ":VISVR_MouseDown call UserView_MouseDown", LogLevel.Info);
			OnMouseArgs e = new OnMouseArgs((short)e0.Button, (short)e0.Shift, e0.X, e0.Y);
			UserView_MouseDown(sender, e);
		}

		/// <summary>
		/// psapi_MouseUp:マウスアップ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void psapi_MouseUp(Object sender, OnMouseArgs e)
		{
			lOutLog.OutputLog("[EVENT][UserView]viewNum:" + viewNum.ToString() + " psapi_MouseUp", LogLevel.Info);

			// Keeps a new copy of the release in eTemp; nothing further happens here beyond
			// starting doubleClickTimer, so the release is processed whenever that timer is
			// handled.
			eTemp = new OnMouseArgs(e.button, e.shift, e.x, e.y);

			doubleClickTimer.Start();
		}

		/// <summary>
		/// ASR500_MouseUp
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ASR500_MouseUp(object sender, Lib.EvApi.MouseArgs e)
		{
			// Marshals to the UI thread, then converts to OnMouseArgs for psapi_MouseUp.
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke((Action<object, Lib.EvApi.MouseArgs>)ASR500_MouseUp, sender, e);
				return;
			}
			lOutLog.OutputLog("[EVENT]###viewNum:" + viewNum.ToString() + ":ASR500_MouseUp call psapi_MouseUp", LogLevel.Info);
			OnMouseArgs onMouseArgs = new OnMouseArgs((short)(e.Button), (short)(e.Shift), e.X, e.Y);
			psapi_MouseUp(sender, onMouseArgs);
		}

		/// <summary>
		/// VISVR_MouseUp
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void VISVR_MouseUp(object sender, Lib.VIApi.MouseArgs e)
		{
			// Uses the same path as ASR500_MouseUp, for VIApi mouse-up events.
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke((Action<object, Lib.VIApi.MouseArgs>)VISVR_MouseUp, sender, e);
				return;
			}
			lOutLog.OutputLog("[EVENT]###viewNum:" + viewNum.ToString() + ":VISVR_MouseUp call psapi_MouseUp", LogLevel.Info);
			OnMouseArgs onMouseArgs = new OnMouseArgs((short)(e.Button), (short)(e.Shift), e.X, e.Y);
			psapi_MouseUp(sender, onMouseArgs);
		}

		/// <summary>
		/// カーソル位置の取得：ドラッグ後
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		private ClsDragZoom opeGetPositoion(OnMouseArgs e)
		{
			// A null e returns a ClsDragZoom with default positions; otherwise both MouseDownPoint
			// and e are changed in place, so a second call with the same objects sees already
			// adjusted values.
			ClsDragZoom mClsDragZoom = new ClsDragZoom();
			if (e != null)
			{
				lOutLog.OutputLog("[CALL][UserView]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " opeGetPositoion", LogLevel.Detail);

				// Keeps both points inside the selected quarter of the picture, clamping only the
				// edges shared with other quarters; example: picture 0..800 by 0..600 with TopLeft
				// gives limits 400 and 300, so an up point of (500,350) becomes (400,300).
				if (QuadPTZSelectAreaVisible && (QuadPTZSelectArea >= (int)OperationAreaQuad.TopLeft))
				{
					int xWidth = PicturePosBottomX - PicturePosTopX;
					int yHeight = PicturePosBottomY - PicturePosTopY;

					int xTopLeft = PicturePosTopX;
					int xBottomRight = PicturePosBottomX;
					int yTopLeft = PicturePosTopY;
					int yBottomRight = PicturePosBottomY;

					if (QuadPTZSelectArea == (int)OperationAreaQuad.TopLeft){
						xBottomRight = xTopLeft + (xWidth / 2);
						yBottomRight = yTopLeft + (yHeight / 2);

						if(xBottomRight < MouseDownPoint.PosX){
							MouseDownPoint.PosX = xBottomRight;
						}
						if(xBottomRight < e.x){
							e.x = xBottomRight;
						}

						if (yBottomRight < MouseDownPoint.PosY)
						{
							MouseDownPoint.PosY = yBottomRight;
						}
						if (yBottomRight < e.y)
						{
							e.y = yBottomRight;
						}
					}
					else if (QuadPTZSelectArea == (int)OperationAreaQuad.TopRight)
					{
						xTopLeft = xTopLeft + (xWidth / 2);
						yBottomRight = yTopLeft + (yHeight / 2);

						if (MouseDownPoint.PosX < xTopLeft)
						{
							MouseDownPoint.PosX = xTopLeft;
						}
						if (e.x < xTopLeft)
						{
							e.x = xTopLeft;
						}

						if (yBottomRight < MouseDownPoint.PosY)
						{
							MouseDownPoint.PosY = yBottomRight;
						}
						if (yBottomRight < e.y)
						{
							e.y = yBottomRight;
						}
					}
					else if (QuadPTZSelectArea == (int)OperationAreaQuad.BottomLeft)
					{
						xBottomRight = xTopLeft + (xWidth / 2);
						yTopLeft = yTopLeft + (yHeight / 2);

						if (xBottomRight < MouseDownPoint.PosX)
						{
							MouseDownPoint.PosX = xBottomRight;
						}
						if (xBottomRight < e.x)
						{
							e.x = xBottomRight;
						}

						if (MouseDownPoint.PosY < yTopLeft)
						{
							MouseDownPoint.PosY = yTopLeft;
						}
						if (e.y < yTopLeft)
						{
							e.y = yTopLeft;
						}
					}
					else if (QuadPTZSelectArea == (int)OperationAreaQuad.BottomRight)
					{
						xTopLeft = xTopLeft + (xWidth / 2);
						yTopLeft = yTopLeft + (yHeight / 2);

						if (MouseDownPoint.PosX < xTopLeft)
						{
							MouseDownPoint.PosX = xTopLeft;
						}
						if (e.x < xTopLeft)
						{
							e.x = xTopLeft;
						}

						if (MouseDownPoint.PosY < yTopLeft)
						{
							MouseDownPoint.PosY = yTopLeft;
						}
						if (e.y < yTopLeft)
						{
							e.y = yTopLeft;
						}
					}
					Trace.WriteLine("### opeGetPositoion : correct position inside SelectArea Frame.  " +
								    "DownPoint[" + MouseDownPoint.PosX.ToString() + ", " + MouseDownPoint.PosY.ToString() + "]  " +
								    "UpPoint[" + e.x.ToString() + ", " + e.y.ToString() + "]");
				}

				Position startpos = new Position();
				Position endpos = new Position();

				// adjustment full area
				if (PictureFitMode == 1)
				{
					// 全領域
					if (MouseDownPoint.PosX < e.x)
					{
						// Fit mode 1 scales against the whole host size; choosing the smaller
						// coordinate as start keeps start <= end on each axis, whatever the drag
						// direction.
						startpos.PosX = opeGetPositoionX(MouseDownPoint.PosX, (int)windowsFormsHost1.ActualWidth);
						endpos.PosX = opeGetPositoionX(e.x, (int)windowsFormsHost1.ActualWidth);
					}
					else
					{
						startpos.PosX = opeGetPositoionX(e.x, (int)windowsFormsHost1.ActualWidth);
						endpos.PosX = opeGetPositoionX(MouseDownPoint.PosX, (int)windowsFormsHost1.ActualWidth);
					}
					if (MouseDownPoint.PosY < e.y)
					{
						startpos.PosY = opeGetPositoionY(MouseDownPoint.PosY, (int)windowsFormsHost1.ActualHeight);
						endpos.PosY = opeGetPositoionY(e.y, (int)windowsFormsHost1.ActualHeight);
					}
					else
					{
						startpos.PosY = opeGetPositoionY(e.y, (int)windowsFormsHost1.ActualHeight);
						endpos.PosY = opeGetPositoionY(MouseDownPoint.PosY, (int)windowsFormsHost1.ActualHeight);
					}
				}
				else
				{
					// Otherwise both points are made relative to the picture and clamped to
					// 0..wideWidth and 0..wideHeight; example: picture X 100..740 with down 50 and
					// up 800 gives 0 and 640, which scale to 0 and StdResX-1.
					int wideWidth = PicturePosBottomX - PicturePosTopX;
					int wideHeight = PicturePosBottomY - PicturePosTopY;

					if (MouseDownPoint.PosX < e.x)
					{
						if (MouseDownPoint.PosX < PicturePosTopX)
						{
							MouseDownPoint.PosX = 0;
						}
						else
						{
							MouseDownPoint.PosX = MouseDownPoint.PosX - PicturePosTopX;
						}
						if (e.x > PicturePosBottomX)
						{
							e.x = wideWidth;
						}
						else
						{
							e.x = e.x - PicturePosTopX;
						}

						startpos.PosX = opeGetPositoionX(MouseDownPoint.PosX, wideWidth);
						endpos.PosX = opeGetPositoionX(e.x, wideWidth);
					}
					else
					{
						if (e.x <= PicturePosTopX)
						{
							e.x = 0;
						}
						else
						{
							e.x = e.x - PicturePosTopX;
						}
						if (MouseDownPoint.PosX >= PicturePosBottomX)
						{
							MouseDownPoint.PosX = wideWidth;
						}
						else
						{
							MouseDownPoint.PosX = MouseDownPoint.PosX - PicturePosTopX;
						}

						startpos.PosX = opeGetPositoionX(e.x, wideWidth);
						endpos.PosX = opeGetPositoionX(MouseDownPoint.PosX, wideWidth);
					}
					if (MouseDownPoint.PosY < e.y)
					{
						if (MouseDownPoint.PosY <= PicturePosTopY)
						{
							MouseDownPoint.PosY = 0;
						}
						else
						{
							MouseDownPoint.PosY = MouseDownPoint.PosY - PicturePosTopY;
						}
						if (e.y >= PicturePosBottomY)
						{
							e.y = wideHeight;
						}
						else
						{
							e.y = e.y - PicturePosTopY;
						}

						startpos.PosY = opeGetPositoionY(MouseDownPoint.PosY, wideHeight);
						endpos.PosY = opeGetPositoionY(e.y, wideHeight);
					}
					else
					{
						if (e.y <= PicturePosTopY)
						{
							e.y = 0;
						}
						else
						{
							e.y = e.y - PicturePosTopY;
						}
						if (MouseDownPoint.PosY >= PicturePosBottomY)
						{
							MouseDownPoint.PosY = wideHeight;
						}
						else
						{
							MouseDownPoint.PosY = MouseDownPoint.PosY - PicturePosTopY;
						}

						startpos.PosY = opeGetPositoionY(e.y, wideHeight);
						endpos.PosY = opeGetPositoionY(MouseDownPoint.PosY, wideHeight);
					}
				}

				// The positions are in the StdResX by stdResY coordinate space from the helpers
				// below, not in window pixels.
				mClsDragZoom.StartPosition = startpos;
				mClsDragZoom.EndPosition = endpos;
			}

			return mClsDragZoom;
		}

		/// <summary>
		/// Scales linearly with integer truncation and clamps to 0..StdResX-1; example: PointX 320
		/// with Width 640 gives half of StdResX. A Width of 0 returns the point unscaled to avoid
		/// division by zero.
		/// </summary>
		private int opeGetPositoionX(int PointX, int Width)
		{
			lOutLog.OutputLog("[CALL][UserView]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " opeGetPositoionX PointX[" + PointX.ToString(CultureInfo.InvariantCulture) + "] Width[" + Width.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.Detail);

			if (Width == 0)
			{
				return PointX;
			}

			int retPointX = PointX * StdResX / Width;
			// 下端端数切り捨て処理
			if (retPointX < 0)
			{
				retPointX = 0;
			}
			if (retPointX >= StdResX)
			{
				retPointX = StdResX - 1;
			}

			lOutLog.OutputLog("[CALL][UserView]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " opeGetPositoionX PointX[" + PointX.ToString(CultureInfo.InvariantCulture) + "] Width[" + Width.ToString(CultureInfo.InvariantCulture) + "] AfterPointX[" + retPointX.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.Detail);

			return retPointX;
		}

		private int opeGetPositoionY(int PointY, int Height)
		{
			lOutLog.OutputLog("[CALL][UserView]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " opeGetPositoionY PointY[" + PointY.ToString(CultureInfo.InvariantCulture) + "] Height[" + Height.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.Detail);

			if (Height == 0)
			{
				return PointY;
			}

			// The vertical range depends on the aspect ratio: StdResYWide for 16:9, otherwise
			// StdResYNormal.
			int stdResY = StdResYNormal;

			// The resolution falls back to the picture rectangle size, and then to ImageWidth and
			// ImageHeight, when the earlier values are 0 or less.
			int nImgWidth = PicturePosBottomX - PicturePosTopX;
			if (nImgWidth == 0)
			{
				nImgWidth = (int)ImageWidth;
			}
			int nImgHeight = PicturePosBottomY - PicturePosTopY;
			if (nImgHeight == 0)
			{
				nImgHeight = (int)ImageHeight;
			}
			
			int nImageResolution = GetImageResolution;
			int nResWidth = ImageResolutionWidth;
			int nResHeight = ImageResolutionHeight;

			if (nResWidth <= 0)
			{
				nResWidth = nImgWidth;
			}
			if (nResHeight <= 0)
			{
				nResHeight = nImgHeight;
			}

			// This is an integer-division test, so it is loose: 1920x1080 gives 120 == 120 and
			// counts as wide, 640x480 gives 40 vs 53 and does not, and 1280x725 also counts as
			// wide.
			if (nResWidth / 16 == nResHeight / 9)
			{
				stdResY = StdResYWide; //wide mode
			}

			// Uses the same scaling, truncation and clamping as opeGetPositoionX, but against the
			// chosen stdResY.
			int retPointY = PointY * stdResY / Height;
			// 下端端数切り捨て処理
			if (retPointY < 0)
			{
				retPointY = 0;
			}
			if (retPointY >= stdResY)
			{
				retPointY = stdResY - 1;
			}
			lOutLog.OutputLog("[CALL][UserView]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " opeGetPositoionY PointY[" + PointY.ToString(CultureInfo.InvariantCulture) + "] Height[" + Height.ToString(CultureInfo.InvariantCulture) + "] AfterPointY[" + retPointY.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.Detail);

			return retPointY;
		}
		#endregion
	}
}
