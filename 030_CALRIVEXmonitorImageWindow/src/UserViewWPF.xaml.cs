/*
 * Finds, selects and tracks faces in the picture shown by the hosted WinForms image control, and
 * routes device error and play-status events to this view's own events. GetFaceTrack clears old
 * frames, runs detection on the control's current bitmap and keeps the face whose on-screen box
 * contains the last click point. To hit-test that click, image coordinates are mapped to control
 * coordinates through RectCompensation. StartFaceTrack then starts the track timer and opens a
 * progress window whose closing disposes the tracked result, and FaceThumbnailListShow turns
 * tracked results into a thumbnail window. The three error sources are moved onto the UI
 * dispatcher and funnelled into psapi_OnError, which filters codes before raising MyOnError.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.Common;
using Lib_FaceTracking;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.EvApi;
using CALRIVEX.Lib.VIApi;


namespace CALRIVEX.monitor.ImageWindow
{
	public partial class UserView : System.Windows.Controls.UserControl, IDisposable
	{
		#region	face track & registration

		/// <summary>
		/// Converts an image-space box (x1,y1)-(x2,y2) into control coordinates so it can be
		/// compared with a click. Negative corners are first clamped to 0. If the cast or scaling
		/// throws, the error is logged and the array comes back as {0,0,0,0}.
		/// </summary>
		private int[] RectCompensation(int x1, int y1, int x2, int y2, int imgW, int imgH)
		{
			if ( x1 < 0 )
			{
				x1 = 0;
			}
			if ( x2 < 0 )
			{
				x2 = 0;
			}
			if ( y1 < 0 )
			{
				y1 = 0;
			}
			if ( y2 < 0 )
			{
				y2 = 0;
			}

			int[] rect = new int[4];
			double ucW = windowsFormsHost1.ActualWidth;
			double ucH = windowsFormsHost1.ActualHeight;
			lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} RectCompensation ucW[{1}] ucH[{2}] imgW[{3}] imgH[{4}]", viewNum.ToString(), ucW.ToString(), ucH.ToString(), imgW.ToString(), imgH.ToString()), LogLevel.INFO);

			try
			{
				UserPsapi psapi = (UserPsapi)windowsFormsHost1.Child;
				// Fit mode 0 keeps the aspect ratio and centres the picture, so one axis gets a
				// margin. Any other mode stretches each axis on its own.
				if ( psapi.PictureFitMode == 0 )
				{
					Position dispSize = new Position();
					int offset = 0;
					// fitH is the height the image would take if scaled to the full control width.
					// Example: a 1920x1080 image in a 640x480 control gives fitH = 1080*640/1920 =
					// 360.
					double fitH = imgH * ucW / imgW;
					int left, top, right, bottom;

					// This is an exact double comparison, so only a precise aspect match takes
					// this branch with no offset.
					if ( fitH == windowsFormsHost1.ActualHeight )
					{
						dispSize.PosX = (int)ucW;
						dispSize.PosY = (int)ucH;
						left = getMaskPosition(x1, imgW, dispSize.PosX);
						top = getMaskPosition(y1, imgH, dispSize.PosY);
						right = getMaskPosition(x2, imgW, dispSize.PosX);
						bottom = getMaskPosition(y2, imgH, dispSize.PosY);
					}
					else if ( fitH < windowsFormsHost1.ActualHeight )
					{
						dispSize.PosX = (int)ucW;
						dispSize.PosY = (int)fitH;
						offset = ((int)ucH - dispSize.PosY) / 2;
						left = getMaskPosition(x1, imgW, dispSize.PosX);
						top = getMaskPosition(y1, imgH, dispSize.PosY) + offset;
						if ( top < 0 )
						{
							top = 0;
						}
						right = getMaskPosition(x2, imgW, dispSize.PosX);
						bottom = getMaskPosition(y2, imgH, dispSize.PosY) + offset;
						if ( bottom < 0 )
						{
							bottom = 0;
						}
					}
					else
					{
						dispSize.PosY = (int)ucH;
						dispSize.PosX = (int)(imgW * (ucH / imgH));
						offset = ((int)ucW - dispSize.PosX) / 2;
						left = getMaskPosition(x1, imgW, dispSize.PosX) + offset;
						if ( left < 0 )
						{
							left = 0;
						}
						top = getMaskPosition(y1, imgH, dispSize.PosY);
						right = getMaskPosition(x2, imgW, dispSize.PosX) + offset;
						if ( right < 0 )
						{
							right = 0;
						}
						bottom = getMaskPosition(y2, imgH, dispSize.PosY);
					}
					rect[0] = left;
					rect[1] = top;
					rect[2] = right;
					rect[3] = bottom;
				}
				else
				{
					// Stretch mode scales each axis independently. Example: x1 = 960 with imgW
					// 1920 and ucW 640 gives 960*(640/1920) = 320.
					rect[0] = (int)(x1 * (ucW / imgW));
					rect[1] = (int)(y1 * (ucH / imgH));
					rect[2] = (int)(x2 * (ucW / imgW));
					rect[3] = (int)(y2 * (ucH / imgH));
				}
			}
			catch (Exception ex)
			{
				lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} Error={1}", viewNum.ToString(), ex.ToString()), LogLevel.INFO);
			}

			lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} RectCompensation x1[{1}] y1[{2}] x2[{3}] y2[{4}]", viewNum.ToString(), rect[0].ToString(), rect[1].ToString(), rect[2].ToString(), rect[3].ToString()), LogLevel.INFO);
			return rect;
		}

		/// <summary>
		/// Runs the same hit test but throws away the matched face, so only the found or not-found
		/// answer is used.
		/// </summary>
		public bool GetSelectedFaceInfo()
		{
			DetectResultAsm result = new DetectResultAsm();
			return GetSelectedFaceInfo(ref result);
		}

		/// <summary>
		/// Hit-tests the stored click point m_posFaceSelect against each detected face in list
		/// order, and the first box that contains it wins, edges included. The test only runs when
		/// the control reports GetImageResolution as 0. If no face matches, detectResult is left as
		/// passed in.
		/// </summary>
		public bool GetSelectedFaceInfo(ref DetectResultAsm detectResult)
		{
			bool found = false;
			UserPsapi psapi = (UserPsapi)windowsFormsHost1.Child;
			if ( psapi.GetImageResolution == 0 )
			{
				int imgW = psapi.ImageResolutionWidth;
				int imgH = psapi.ImageResolutionHeight;
				int clickX = m_posFaceSelect.X;
				int clickY = m_posFaceSelect.Y;

				for ( int ii = 0; ii < _colDetectResult.Count; ii++ )
				{
					DetectResultAsm face = _colDetectResult[ii];
					lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} GetSelectedFaceInfo rect1[{1}] rect2[{2}] rect3[{3}] rect4[{4}]", viewNum.ToString(), face.dispRect[0].ToString(), face.dispRect[1].ToString(), face.dispRect[2].ToString(), face.dispRect[3].ToString()), LogLevel.INFO);

					// dispRect is read as x, y, width, height, so the far corner is built as
					// x+width and y+height before compensation.
					int[] rect = RectCompensation(face.dispRect[0], face.dispRect[1], face.dispRect[0] + face.dispRect[2], face.dispRect[1] + face.dispRect[3], imgW, imgH);
					lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} RectCompensation click_x[{1}] click_y[{2}]", viewNum.ToString(), clickX.ToString(), clickY.ToString()), LogLevel.INFO);

					if ( rect[0] <= clickX && rect[2] >= clickX && rect[1] <= clickY && rect[3] >= clickY )
					{
						detectResult = face;
						found = true;
						break;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Also serves as the FaceTrackCancel callback of the detect window. A failure in
		/// BoxOperation is swallowed so that every result is still disposed before both lists are
		/// cleared.
		/// </summary>
		private void ClearFaceFrame()
		{
			if ( _timerFaceTrack.Enabled )
			{
				_timerFaceTrack.Stop();
			}
			
			_stopWatch.Reset();

			for ( int ii = 0; ii < _colDetectResult.Count; ii++ )
			{
				try
				{
					// Boxes are addressed from 1, so result index ii maps to box ii+1, and zeros
					// hide it.
					BoxOperation(ii+1, 0, 0, 0, 0, 0, 0, 0);
				}
				catch
				{
				}
				_colDetectResult[ii].Dispose();
			}
			_colShapeNumber.Clear();
			_colDetectResult.Clear();
		}
		
		
		/// <summary>
		/// Does nothing for the two device types. While m_blnStartFace is set, the call only clears
		/// the flag, so the first clear after StartFaceTrack leaves the frames and window in place
		/// and a later call removes them.
		/// </summary>
		public void ClearAllFaceFrame()
		{
			if(DeviceType == DeviceType_ASR500)
			{
				return;
			}
			if(DeviceType == DeviceType_VISVR)
			{
				return;
			}
			if ( !m_blnStartFace )
			{
				if ( _timerFaceTrack.Enabled )
				{
					_timerFaceTrack.Stop();
				}
				_stopWatch.Reset();

				if( _faceDetectWindow != null )
				{
					// The window must be closed on its own dispatcher thread. Closing it raises
					// _faceDetectWindow_Closed, which also disposes the tracked results.
					if (_faceDetectWindow.Dispatcher.CheckAccess())
					{
						_faceDetectWindow.Close();
						_faceDetectWindow = null;
					}
					else
					{
						Action fdWinClose = delegate {
							_faceDetectWindow.Close();
							_faceDetectWindow = null;
							};
						_faceDetectWindow.Dispatcher.Invoke(DispatcherPriority.Render, fdWinClose);
					}
				}

				for ( int ii = 0; ii < _colDetectResult.Count; ii++ )
				{
					BoxOperation(ii+1, 0, 0, 0, 0, 0, 0, 0);
					_colDetectResult[ii].Dispose();
				}
				_colShapeNumber.Clear();
				_colDetectResult.Clear();
			}
			else
			{
				m_blnStartFace = false;
			}
		}
		
		/// <returns>成功したらtrue</returns>
		public bool GetFaceTrack()
		{
			try
			{
				// Clearing first stops any running track timer and disposes previous detection
				// results before new ones are allocated.
				ClearFaceFrame();
			}
			catch
			{
				
			}
			
			
			// Every slot is pre-filled because ExecDetectWrap fills them by ref. Each slot is then
			// disposed exactly once: on failure all are disposed, otherwise slots from min(num,
			// _faceSelectFrameNumber) upward are disposed directly and the rest through
			// _colDetectResult.
			DetectResultAsm[] detectResult = new DetectResultAsm[MCT_MAX_DETECT_NUM];
			
			for ( int ii = 0; ii < MCT_MAX_DETECT_NUM; ii++ )
			{
				detectResult[ii] = new DetectResultAsm();
			}
			
			CMCTImageContainerAsm container = new CMCTImageContainerAsm();
			int num = 0;
			
			if ( !_multiCameraTracking.ExecDetectWrap(((UserPsapi)windowsFormsHost1.Child).getBitmapImage(), 1, ref container, ref detectResult, ref num) )
			{
				for ( int ii = 0; ii < MCT_MAX_DETECT_NUM; ii++ )
				{
					detectResult[ii].Dispose();
				}
				container.Dispose();
				return false;
			}

			// Only the first results up to _faceSelectFrameNumber are offered for selection.
			// Example: num = 5 and a limit of 3 keep slots 0-2 and dispose slot 3 onward below.
			for ( int ii = 0; ii < num && ii < _faceSelectFrameNumber; ii++ )
			{
				_colDetectResult.Add(detectResult[ii]);
			}
			
			DetectResultAsm result = new DetectResultAsm();
			
			if ( GetSelectedFaceInfo(ref result) )
			{
				for ( int ii = Math.Min(num, _faceSelectFrameNumber); ii < MCT_MAX_DETECT_NUM; ii++ )
				{
					detectResult[ii].Dispose();
				}
				// The selected face is the only kept result not disposed, and it becomes the
				// single entry of _colTrackResult.
				foreach ( DetectResultAsm detectResult2 in _colDetectResult )
				{
					if ( result != detectResult2 )
					{
						detectResult2.Dispose();
					}
				}
				_colDetectResult.Clear();
				
				container.Dispose();
				_colTrackResult.Clear();
				_colTrackResult.Add(result);
				
			}
			else
			{
				// When no face contains the click, the kept results stay in _colDetectResult until
				// the next ClearFaceFrame disposes them.
				for ( int ii = Math.Min(num, _faceSelectFrameNumber); ii < MCT_MAX_DETECT_NUM; ii++ )
				{
					detectResult[ii].Dispose();
				}
				
				container.Dispose();
				
				return false;
			}
			return true;
		}
		
		//	Face Track CSA用
		public bool GetFaceTrack(ref byte[] image, ref int x, ref int y, ref int w, ref int h)
		{
			bool bRet = false;
			if ( GetFaceTrack() )
			{
				ImageConverter ic = new ImageConverter();

				image = (byte[])ic.ConvertTo(_colTrackResult[0].dispThumb.GetData(), typeof(byte[]));
				x = _colTrackResult[0].GetFacePosX();
				y = _colTrackResult[0].GetFacePosY();
				w = _colTrackResult[0].GetFacePosW();
				h = _colTrackResult[0].GetFacePosH();
				
				bRet = true;
			}
			return bRet;
		}
		
		
		/// <summary>
		/// 追跡
		/// </summary>
		/// <returns>成功したらtrue</returns>
		public bool StartFaceTrack(int mode)
		{
			if( m_frmTlw != null )
			{
				m_frmTlw.Close();
				m_frmTlw = null;
			}
			
			// An existing tracked result is reused. Detection and click selection run only when
			// there is none.
			if ( _colTrackResult.Count <= 0 )
			{
				if ( !GetFaceTrack() )
				{
					return false;
				}
			}
			
			_faceSearchMode  = mode;
			
			_timerFaceTrack.Interval = _faceTrackInterval;
			_timerFaceTrack.Start();
			_stopWatch.Reset();
			_stopWatch.Start();
			
			// Closed is unsubscribed before the old window is closed, because its handler would
			// otherwise dispose the tracked result this new tracking session depends on.
			if ( _faceDetectWindow != null )
			{
				if (_faceDetectWindow.Dispatcher.CheckAccess())
				{
					_faceDetectWindow.Closed -= _faceDetectWindow_Closed;
					_faceDetectWindow.Close();
					_faceDetectWindow = null;
				}
				else
				{
					Action fdWinClose = delegate {
						_faceDetectWindow.Closed -= _faceDetectWindow_Closed;
						_faceDetectWindow.Close();
						_faceDetectWindow = null;
						};
					_faceDetectWindow.Dispatcher.Invoke(DispatcherPriority.Render, fdWinClose);
				}
				_faceDetectWindow = null;
			}
			
			
			
			_faceDetectWindow = new FaceDetectWindow() ;
			// Cancelling from the window runs ClearFaceFrame, which stops the timer and disposes
			// the shown frames.
			_faceDetectWindow.FaceTrackCancel = new FaceTrackCancelDelegate(ClearFaceFrame);
			_faceDetectWindow.Closed += _faceDetectWindow_Closed;
			_faceDetectWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
			_faceDetectWindow.Owner = Window.GetWindow(this);
			_faceDetectWindow.Show();
			
			// Setting Topmost on and then off brings the new window to the front without keeping
			// it above other windows.
			_faceDetectWindow.Topmost = true;
			_faceDetectWindow.Topmost = false;
			// This flag makes the next ClearAllFaceFrame call skip clearing once.
			m_blnStartFace = true;
			
			return true;
		}
		
		/// <summary>
		/// Releases the tracked results whenever the detect window closes, whether the user closes
		/// it or code does.
		/// </summary>
		void _faceDetectWindow_Closed(object sender, EventArgs e)
		{
			_faceDetectWindow = null;
			
			foreach ( DetectResultAsm result in _colTrackResult )
			{
				result.Dispose();
			}
			_colTrackResult.Clear();
		}
		
		/// <summary>
		/// Every tracked result is disposed and the list is emptied whether or not it passes the
		/// threshold. Results scoring below _faceImageThreshold are dropped. The six collections
		/// are parallel, so entry i of each describes the same face.
		/// </summary>
		public void FaceThumbnailListShow()
		{
			if ( _colTrackResult != null )
			{
				Collection<byte[]> thumbList = new Collection<byte[]>();
				Collection<float> detectScoreList = new Collection<float>();
				Collection<int> x = new Collection<int>();
				Collection<int> y = new Collection<int>();
				Collection<int> w = new Collection<int>();
				Collection<int> h = new Collection<int>();
				float detectScore = 0;
				
				ImageConverter ic = new ImageConverter();
				
				foreach ( DetectResultAsm result in _colTrackResult )
				{
					//	Threshold check
					detectScore = DetectResultAsm.GetDetectScore(result);
					if(detectScore < _faceImageThreshold)
					{
						result.Dispose();
						continue;
					}

					
					byte[] thumb = (byte[])ic.ConvertTo(result.dispThumb.GetData(), typeof(byte[]));
					thumbList.Add(thumb);
					detectScoreList.Add(detectScore);
					x.Add(result.GetFacePosX());
					y.Add(result.GetFacePosY());
					w.Add(result.GetFacePosW());
					h.Add(result.GetFacePosH());

					result.Dispose();
				}
				_colTrackResult.Clear();
				
				if( m_frmTlw != null )
				{
					m_frmTlw.Close();
					m_frmTlw = null;
				}
				
				// A thumbnail window opens only if at least one face passed the threshold, and any
				// previous one has already been closed.
				if ( thumbList.Count > 0 )
				{
					m_frmTlw = new ThumbnailListWindow(thumbList, detectScoreList,x,y, w, h,_isFaceReg, _faceSearchMode);

					m_frmTlw.UCSetFaceImageCall += m_frmTlw_UCSetFaceImageCall;
					m_frmTlw.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
					m_frmTlw.Owner = Window.GetWindow(this);
					
					
					m_frmTlw.Show();
					m_frmTlw.Topmost = true;
					m_frmTlw.Topmost = false;
				}
			}
		}

		/// <summary>
		/// Passes the thumbnail action on to FaceThumbOperateEventHandler and reports success even
		/// when nothing is subscribed.
		/// </summary>
		private bool m_frmTlw_UCSetFaceImageCall(byte[] imageSource, int opeNo, int x, int y, int w, int h)
		{
			if(this.FaceThumbOperateEventHandler != null)
			{
				this.FaceThumbOperateEventHandler(imageSource, opeNo,x,y,w,h);
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Wraps the code and text in an error-event object marked as occurred and raises MyOnError
		/// on the calling thread.
		/// </summary>
		private void sendMyOnError(int errorCode, string errorDescription, int errorCodeFull)
		{
			CALRIVEX.Lib.RemoteTransObject.EventObj data = new CALRIVEX.Lib.RemoteTransObject.EventObj();
			data.EventNo = (int)Common.EventObj.Error;
			data.ErrorNotice = new clsErrorNotification();
			data.ErrorNotice.OccurredError = (byte)Common.ErrorOccurred.Occurred;
			data.ErrorNotice.ErrorCode = errorCode;
			data.ErrorNotice.ErrorMes = errorDescription;
			data.ErrorNotice.ErrorCodeFull = errorCodeFull;
			if ( this.MyOnError != null )
			{
				this.MyOnError(this, data);
			}
			data = null;
		}
		
		private void psapi_OnError(object sender, OnErrorArgs data)
		{

		
			lOutLog.OutputLog(string.Format("[EVENT][usrViewWpf]viewNum:{0} psapi_OnError DeviceType:[{1}]",viewNum.ToString(),DeviceType.ToString()),LogLevel.INFO);
			
			if( data != null )
			{
				lOutLog.OutputLog(string.Format("[Error][UserView]viewNum:{0} psapi_OnError ErrorCode:[{1}] ErrorDescription:{2}",
				                                viewNum.ToString(),
				                                data.errorCode.ToString(),
				                                data.description), LogLevel.ERROR);
				
				// For the two device types a code whose decimal text is 9 characters long is
				// ignored. The minus sign counts toward that length, so a negative code needs only
				// 8 digits. Codes -17, -5 and -4 are also dropped, and anything else is reported
				// unchanged.
				if ( DeviceType == DeviceType_ASR500 )
				{
					if(data.errorCode.ToString().Length == 9)
					{
						lOutLog.OutputLog(string.Format("[IGNORE] ASR500: psapi error"), LogLevel.ERROR);
						return;
					}
					
					if (data.errorCode == -17    //-0x11
					    || data.errorCode == -5 //-0x05
					    || data.errorCode == -4)//-0x04
					{
						return;
					}
					lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} GetType ASR500 -> sendMyOnError call",viewNum.ToString()),LogLevel.ERROR);
					sendMyOnError(data.errorCode, data.description, data.errorCode);

					return;
				}
				else if ( DeviceType == DeviceType_VISVR )
				{
					if(data.errorCode.ToString().Length == 9)
					{
						lOutLog.OutputLog(string.Format("[IGNORE] VI: psapi error"), LogLevel.ERROR);
						return;
					}
					if (data.errorCode == -17    //-0x11
					    || data.errorCode == -5 //-0x05
					    || data.errorCode == -4)//-0x04
					{
						return;
					}
					lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} GetType VISVR -> sendMyOnError call",viewNum.ToString()),LogLevel.ERROR);
					sendMyOnError(data.errorCode, data.description, data.errorCode);

					return;
				}
				if ( data.errorCode == -32246706 || data.errorCode == -32246710)
				{
					data = null;
					return;
				}
				
				// The raw code is folded into a short form. Example: -23000306 / 10000000 = -2,
				// since integer division truncates toward zero, and -23000306 % 1000 = -306, so
				// errorCodeASR = -2*1000 - 306 = -2306.
				int channel = data.errorCode / 10000000;
				int errorCode = data.errorCode % 1000;
				int errorCodeASR = channel * 1000 + errorCode;
				
				// Codes outside ErrorList either flip an audio mark from normal to error or are
				// reported through MyOnError. Codes inside ErrorList are handled here and are not
				// reported.
				if ( !ErrorList.Contains( errorCodeASR ) )
				{
					//AudioStateErrorList
					if (AudioStateErrorList.Contains( errorCodeASR ))
					{
						if( errorCodeASR == 	-2316)	//IP_AUD_SND_TIMEOUT
						{
							if( AudioSndMarkVisible == System.Windows.Visibility.Visible )
							{
								AudioSndMarkVisible = System.Windows.Visibility.Hidden;
								AudioSndErrorMarkVisible = System.Windows.Visibility.Visible;
							}
						}
						else if( errorCodeASR ==	-2315) // IP_AUD_RCV_TIMEOUT
						{
							if( AudioRcvMarkVisible == System.Windows.Visibility.Visible )
							{
								AudioRcvMarkVisible = System.Windows.Visibility.Hidden;
								AudioRcvErrorMarkVisible = System.Windows.Visibility.Visible;
							}
						}
					}
					else
					{
						sendMyOnError(errorCodeASR,  data.description, data.errorCode);
					}
				}
				else
				{
					
					if ( errorCodeASR == -2306 || errorCodeASR == -2307 )
					{
						ConnectFlg = false;
						ClearImage();
					}
					
					// The first -2239 only arms _OccuredChangeResolution. Each later one raises
					// MyOccuredChangeResolution, since the flag is never reset in this code.
					if ( errorCodeASR == -2239 )
					{
						if ( _OccuredChangeResolution )
						{
							if ( this.MyOccuredChangeResolution != null )
							{
								this.MyOccuredChangeResolution( this, new EventArgs());
							}
						}
						else
						{
							_OccuredChangeResolution = true;
						}
					}
				}
			}
			data = null;
		}
		//ASR500 OnError
		private void ASR500_OnError(object sender, CALRIVEX.Lib.EvApi.ErrorArgs data)
		{
			if (data != null)
			{
				lOutLog.OutputLog("###ASR500_OnError viewNum:" + viewNum.ToString() + " ErrorCode:" + data.ErrorCode.ToString() + Convert.ToChar(',') + "ErrorDescription:" + data.Description, LogLevel.ERROR);

				if (getSyncMarkVisible == System.Windows.Visibility.Visible)
				{
					lOutLog.OutputLog("### ASR500_OnError: ViewNum:" + viewNum.ToString() + ", getSyncMarkVisible == Visibility.Visible", LogLevel.ERROR);
					Dispatcher.BeginInvoke(new Action <object, OnErrorArgs>(psapi_OnError), sender, new OnErrorArgs(data.ErrorCode, data.Description));
				}
				else
				{
					if (this.Dispatcher.CheckAccess())
					{
						lOutLog.OutputLog("### ASR500_OnError: ViewNum:" + viewNum.ToString() + ", getSyncMarkVisible != Visibility.Visible", LogLevel.ERROR);
						
						psapi_OnError(sender, new OnErrorArgs(data.ErrorCode, data.Description));
					}
					else
					{
						lOutLog.OutputLog("### ASR500_OnError: from another thread" + viewNum.ToString(), LogLevel.ERROR);
						this.Dispatcher.BeginInvoke((Action<object, CALRIVEX.Lib.EvApi.ErrorArgs>)ASR500_OnError, sender, data);
					}
				}
			}
			data = null;
		}
		//VISVR OnError
		private void VISVR_OnError(object sender, CALRIVEX.Lib.VIApi.ErrorArgs data)
		{
			if (data != null)
			{
				lOutLog.OutputLog("###VISVR_OnError viewNum:" + viewNum.ToString() + " ErrorCode:" + data.ErrorCode.ToString() + Convert.ToChar(',') + "ErrorDescription:" + data.Description, LogLevel.ERROR);
				
				if (getSyncMarkVisible == System.Windows.Visibility.Visible)
				{
					lOutLog.OutputLog("### VISVR_OnError: ViewNum:" + viewNum.ToString() + ", getSyncMarkVisible == Visibility.Visible", LogLevel.ERROR);
					Dispatcher.BeginInvoke(new Action <object, OnErrorArgs>(psapi_OnError), sender, new OnErrorArgs(data.ErrorCode, data.Description));
				}
				else
				{
					if (this.Dispatcher.CheckAccess())
					{
						lOutLog.OutputLog("### VISVR_OnError: ViewNum:" + viewNum.ToString() + ", getSyncMarkVisible != Visibility.Visible", LogLevel.ERROR);
						
						psapi_OnError(sender, new OnErrorArgs(data.ErrorCode, data.Description));
					}
					else
					{
						lOutLog.OutputLog("### VISVR_OnError: from another thread" + viewNum.ToString(), LogLevel.ERROR);
						this.Dispatcher.BeginInvoke((Action<object, Lib.VIApi.ErrorArgs>)VISVR_OnError, sender, data);
					}
				}
			}
			data = null;
		}


		/// <summary>
		/// Forwards a play status, already on the UI thread, to MyUserViewPlayStatus subscribers.
		/// </summary>
		private void UserView_OnPlayStatus(object sender, OnStatusArgs data)
		{
			
			lOutLog.OutputLog(string.Format("[EVENT][UserView]ViewNum:{0} psapi_OnPlayStatus Status:[{1}]", viewNum.ToString(), data.status.ToString()), LogLevel.INFO);
			
			if(MyUserViewPlayStatus != null)
			{
				MyUserViewPlayStatus(this, data);
			}
			data = null;
		}
		
		
		//ASR500 OnPlayStatus
		private void ASR500_OnPlayStatus(object sender, CALRIVEX.Lib.EvApi.PSAPIPlayStatusArgs data)
		{
			lOutLog.OutputLog("[EVENT]### ASR500_OnPlayStatus ViewNum:" + viewNum.ToString() +",PSAPIPlayStatus:" + data.Status.ToString(), LogLevel.INFO);
			if (this.Dispatcher.CheckAccess())
			{
				lOutLog.OutputLog("###ASR500_OnPlayStatus:", LogLevel.INFO);
				OnStatusArgs onstatus = new OnStatusArgs();
				// The device index is zero-based while the channel is one-based, so CameraIndex 0
				// becomes channel 1.
				onstatus.channel = (int)data.CameraIndex + 1;
				onstatus.status = data.Status;
				UserView_OnPlayStatus(this, onstatus);
			}
			else
			{
				lOutLog.OutputLog("###ASR500_OnPlayStatus: from another Thread", LogLevel.INFO);
				// Unlike the error handlers, this marshals with a blocking Invoke, so the device
				// thread waits until the status has been handled.
				this.Dispatcher.Invoke((Action<object, CALRIVEX.Lib.EvApi.PSAPIPlayStatusArgs>)ASR500_OnPlayStatus, sender, data);
			}
		}
		
		//VISVR OnPlayStatus
		private void VISVR_OnPlayStatus(object sender, CALRIVEX.Lib.VIApi.PSAPIPlayStatusArgs data)
		{
			lOutLog.OutputLog("[EVENT]### VISVR_OnPlayStatus ViewNum:" + viewNum.ToString() +",PSAPIPlayStatus:" + data.Status.ToString(), LogLevel.INFO);
			if (this.Dispatcher.CheckAccess())
			{
				lOutLog.OutputLog("###VISVR_OnPlayStatus:", LogLevel.INFO);
				OnStatusArgs onstatus = new OnStatusArgs();
				// Uses the same zero-based to one-based channel conversion as the other device.
				onstatus.channel = (int)data.CameraIndex + 1;
				onstatus.status = data.Status;
				UserView_OnPlayStatus(this, onstatus);
			}
			else
			{
				lOutLog.OutputLog("###VISVR_OnPlayStatus: from another Thread", LogLevel.INFO);
				// This also uses a blocking Invoke, so the calling thread waits for the UI thread.
				this.Dispatcher.Invoke((Action<object, Lib.VIApi.PSAPIPlayStatusArgs>)VISVR_OnPlayStatus, sender, data);
			}
		}

	}
	

}
