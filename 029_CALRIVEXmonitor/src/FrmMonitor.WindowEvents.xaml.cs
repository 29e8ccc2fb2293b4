/*
 * Handles the closing of a window that shows a grid of video views, and turns mouse and key input
 * on those views into local actions or outgoing messages. On closing, one of two paths runs. When
 * _flgUseMonToCon is set, the close is cancelled and only an end notice is sent through mc.
 * Otherwise the window detaches its server and CGI handlers, unhooks, disconnects and disposes
 * each view, saves its position to the registry and closes its child windows; Window_Closed then
 * sends a last layout notice, deletes the mc client and releases its lists and timer. The mouse
 * handlers either pan, zoom or recentre a fisheye crop locally, or send a message through
 * mc.sendmessage tagged with MonitorWindowNumber, and monitor-select notices are throttled by
 * flgNoticeMonSelect together with NoticeMonitorTimer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.monitor.WriteLog;

using CALRIVEX.monitor.ImageWindow;

namespace CALRIVEX.monitor
{
	/// <summary>
	/// FrmMonitor.xaml の相互作用ロジック
	/// </summary>
	public partial class FrmMonitor : System.Windows.Window
	{
		#region デストラクタ(Window)
		/// <summary>
		/// ウィンドウ(Form)が閉じる時に発生します(Windowのデストラクタ)
		/// </summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント引数</param>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			OutputLog.OutputLog("[EVENT]Window_Closing", LogLevel.Error);

			// When _flgUseMonToCon is set the close is vetoed and the window stays open. Only an
			// end notice is sent, so none of the teardown in the else branch runs on this path.
			if (_flgUseMonToCon)
			{
				//録画用画面を使用する場合、終了指示が出てきても、ウインドウを閉じずに終了通知を送る。
				e.Cancel = true;

				// If mc is null the close is still cancelled, but no notice goes out.
				if (mc != null)
				{
					EventObj sendData = new EventObj();

                    sendData.FunctionNo = (int)ClsRemoteNotification.NotificationType.T_C_EndNotice;

					sendData.EndFromMonitor = EndReason.Other;

					sendData.MonitorWindowNumber = this.MonitorWindowNumber;

					mc.sendmessage(sendData);

					sendData = null;
				}
			}
			else
			{
				// All teardown steps share one try block. An exception in any step is logged and
				// every later step is skipped, including saving the window position and closing
				// the child windows.
				try
				{
                    # region サーバー関係の削除処理

                    // The receive handler is detached before the server object is deleted and the
                    // field is cleared.
                    ms.SendReceiveMessage -= new CallEventHandler(ms_MyProcRecved);

                    ms.Delete_server(); ms = null;

					// The window is hidden before the per-view disconnects below, because those
					// can loop for a while waiting on busy views.
					this.Hide();
					
					// Server処理を閉じる
					opeStopServer();
					
					// The tick handler is detached and the timer reference dropped.
					processTimer.Tick -= new EventHandler(processTimer_Tick); processTimer = null;
					
					#endregion

					#region ASR500処理を閉じる

					// This is the first pass over every view. It detaches each handler this form
					// attached, zeroes the enable flags, disconnects connected views and then
					// waits for each view's background work to finish.
					for (int i = 0; i < UserViewCtrls.Count; i++)
					{
						if (UserViewCtrls[i] != null)
						{
							//Form_MyUserViewClickedイベント削除
							UserViewCtrls[i].MyUserViewClicked -= new EventHandler<OnMouseArgs>(FrmMonitor_MyUserViewClicked);
							//Form_MyUserViewRButtonClickedイベント削除
							UserViewCtrls[i].MyUserViewRButtonClicked -= new EventHandler<OnMouseArgs>(FrmMonitor_MyUserViewRButtonClicked);
							//Form_MyUserDblClickedイベント削除
							UserViewCtrls[i].MyUserDblClicked -= new EventHandler<OnMouseArgs>(FrmMonitor_MyUserViewDblClicked);
							//FrmMonitor_OnInforBarClickイベント削除
							UserViewCtrls[i].OnInforBarClick -= new EventHandler<RoutedEventArgs>(FrmMonitor_OnInforBarClick);
							//FrmMonitor_MyOnErrorイベント削除
							UserViewCtrls[i].MyOnError -= new ImageWindow.MyRecvHandler(FrmMonitor_MyOnError);

							// イベント削除：View_MyUserViewPlayStatus
							UserViewCtrls[i].MyUserViewPlayStatus -= new EventHandler<OnStatusArgs>(View_MyUserViewPlayStatus);
							// イベント削除：View_MyUserRecordStates
							UserViewCtrls[i].MyUserRecordStates -= new System.EventHandler<OnRecordStatusArg>(View_MyUserRecordStates);
							// イベント削除：View_MyPlayStatusConfirm
							UserViewCtrls[i].MyPlayStatusConfirm -= new MyPlayStatusConfirmHandler(View_MyPlayStatusConfirm);

							// イベント削除：View_MyUserViewMouseWheel
							UserViewCtrls[i].MyUserViewMouseWheel -= new EventHandler<OnMouseWArgs>(FrmMonitor_MyUserViewMouseWheel);

							// イベント削除：ASR500_PlayLive
							UserViewCtrls[i].evPlayLive -= new EventHandler<EventArgs>(ASR500_PlayLive);
							// イベント削除：ASR500_PlayControl
							UserViewCtrls[i].evPlayControl -= new EventHandler<PlayControlArgs>(ASR500_PlayControl);

							// イベント削除：ASR500_MonitorInfoUpdate
							UserViewCtrls[i].evMonitorInfoUpdate -= new EventHandler<EventArgs>(ASR500_MonitorInfoUpdate);

							// イベント削除：ASR500_GetPicturePosition
							UserViewCtrls[i].evGetPicturePosition -= new EventHandler<EventArgs>(ASR500_GetPicturePosition);

							// イベント削除：ASR500_SaveImage
							UserViewCtrls[i].evSaveImage -= new EventHandler<EventArgsString>(ASR500_SaveImage);

							// イベント削除：ASR500_ClearImage
							UserViewCtrls[i].evClearImage -= new EventHandler<EventArgs>(ASR500_ClearImage);

							// イベント削除：ASR500_CheckMonitorInfoRegisterd
							UserViewCtrls[i].evCheckMonitorInfoRegisterd -= new EventHandler<EventArgs>(ASR500_CheckMonitorInfoRegisterd);

							// イベント削除：ASR500_Mute
							UserViewCtrls[i].evMute -= new EventHandler<EventArgs>(ASR500_Mute);

							// The three enable flags are cleared together with the handler
							// removals above, so the view is asked to stop raising those
							// notifications.
							UserViewCtrls[i].OnErrorEnable = 0;
							UserViewCtrls[i].OnPlayStatusEnable = 0;
							UserViewCtrls[i].MouseUpEnable = 0;

							//解像度変更イベント削除
							UserViewCtrls[i].MyOccuredChangeResolution -= new EventHandler<EventArgs>(FrmMonitor_MyOccuredChangeResolution);

							#region ASR500をUnRegisterして、Close
							// DisConnect takes the list index, so the views must still be in
							// UserViewCtrls at this point; they are removed only in the grid sweep
							// further down. After this, Application.DoEvents is pumped while
							// bgwIsBusy is true, so the close blocks until that view's worker is
							// idle.
							if (UserViewCtrls[i].ConnectFlg)
							{
								// 切断
								DisConnect(i);
							}
							// 処理中の間は待ち合わせる。
							while (UserViewCtrls[i].bgwIsBusy) { System.Windows.Forms.Application.DoEvents(); }
							#endregion
						}
					}

					#region イベント削除：OnStopLive
					// イベント削除：OnStopLive
					for (int i = 0; i < UserViewCtrls.Count; i++)
					{
						if (UserViewCtrls[i] != null)
						{
							// OnStopLive is removed in a separate pass after every view has been
							// disconnected, so it stays attached while DisConnect runs.
							UserViewCtrls[i].OnStopLive -= new EventHandler(FrmMonitor_OnStopLive);
						}
					}

					#endregion

					#region WindowsFormsHostをクリア
					for (int i = 0; i < MonitorGrid.Children.Count; i++)
					{
						// The type check uses exact runtime type equality, so a subclass of
						// WindowsFormsHost would not match. A throwaway host is created only to
						// obtain that type.
						if (MonitorGrid.Children[i] != null && MonitorGrid.Children[i].GetType() == new System.Windows.Forms.Integration.WindowsFormsHost().GetType())
						{
							System.Windows.Forms.Integration.WindowsFormsHost wfh = (System.Windows.Forms.Integration.WindowsFormsHost)MonitorGrid.Children[i];
							wfh.Child = null;
							MonitorGrid.Children.Remove(wfh);
							// Stepping i back after Remove compensates for the shift of the
							// remaining children, so the element that moved into slot i is not
							// skipped.
							i--;
						}
					}
					#endregion
					
					#region ASR500MultiLiveCtrlsをクリア
					// Each multi-live control has its handlers detached and its enable flags
					// zeroed before Close, and Close runs only if IsOpened reports true. The
					// dictionary is cleared only after the loop, so it is not modified while its
					// keys are being enumerated.
					if (ASR500MultiLiveCtrls != null)
					{
						foreach (string Key in ASR500MultiLiveCtrls.Keys)
						{
							ASR500MultiLiveCtrls[Key].evError -= new EventHandler<CALRIVEX.Lib.EvApi.ErrorArgs>(ASR500_OnError);
							ASR500MultiLiveCtrls[Key].evPSAPIPlayStatus -= new EventHandler<CALRIVEX.Lib.EvApi.PSAPIPlayStatusArgs>(ASR500_OnPSAPIPlayStatus);
							ASR500MultiLiveCtrls[Key].ErrorEnable = 0;
							ASR500MultiLiveCtrls[Key].PSAPIPlayStatusEnable = 0;
							if (ASR500MultiLiveCtrls[Key].IsOpened())
							{
								ASR500MultiLiveCtrls[Key].Close();
							}
						}

						ASR500MultiLiveCtrls.Clear();
						ASR500MultiLiveCtrls = null;
					}
					#endregion

					#region UserViewCtrlsをクリア
					// A second sweep removes every UserView child from both the grid and
					// UserViewCtrls and disposes it, with the same index step-back as the host
					// sweep.
					for (int i = 0; i < MonitorGrid.Children.Count; i++)
					{
						if (MonitorGrid.Children[i] != null)
						{
							UserView thisClass = MonitorGrid.Children[i] as UserView;
							if (thisClass != null)
							{
								UserViewCtrls.Remove(thisClass);
								MonitorGrid.Children.Remove(thisClass);
								thisClass.Dispose();
								thisClass = null;
								i--;
							}
						}
					}
					#endregion

					#endregion

					#region レジストリ登録
					// The position is truncated to int. It is reset to 0 only when it lies more
					// than one recommended screen size to the left or above. For example, with
					// Recommended_Res_Height 1080, a Top of -1200 becomes 0 while -500 is kept.
					// Positions beyond the right or bottom edge are not adjusted.
					int top = (int)this.Top;
					int left = (int)this.Left;
					// Top値が画面外の場合は0にする
					if (top < this.Recommended_Res_Height * -1) { top = 0; }
					// Left値が画面外の場合は0にする
					if (left < this.Recommended_Res_Width * -1) { left = 0; }

					// 位置データを退避
					//-----------------
					// Regに退避
					//-----------------
					ClsRegAccess RegAcc = new ClsRegAccess();
					// Only Maximized stores 1; Normal and Minimized both store 0.
					int maximizeInt = 0;
					if (this.WindowState == System.Windows.WindowState.Maximized) { maximizeInt = 1; }

					// monitor1か2か
					switch (this.MonitorWindowNumber)
					{
						// Windows 2, 3 and 4 write value names with a numeric suffix. Any other
						// MonitorWindowNumber, including 1, writes the unsuffixed Top, Left and
						// Maximize.
						case 2:
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Top_2", top);
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Left_2", left);
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Maximize_2", maximizeInt);
							break;
						case 3:
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Top_3", top);
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Left_3", left);
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Maximize_3", maximizeInt);
							break;
						case 4:
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Top_4", top);
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Left_4", left);
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Maximize_4", maximizeInt);
							break;
						default:
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Top", top);
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Left", left);
							RegAcc.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Maximize", maximizeInt);
							break;
					}
					#endregion

					// 画像拡大用のWindowを閉じる
					if ((fisheyeControl != null))
					{
						// The zoom, correction, print and error windows are closed only on this
						// teardown path and only after the position has been saved.
						fisheyeControl.Close();
					}
					// 映像補正用のWindowを閉じる
					if (VESelectWindow != null)
					{
						VESelectWindow.Close();
					}
					if (printImageWindow != null)
					{
						printImageWindow.Close();
					}
					if (VEErrMsgDialog != null)
					{
						VEErrMsgDialog.Close();
					}
					RegAcc = null;
				}
				catch (Exception ex)
				{
					// Only the exception message is logged. e.Cancel is not set on this path, so
					// the window still closes.
					OutputLog.OutputLog("[Error]Window_Closing Exception[" + ex.Message + "]", LogLevel.Error);
				}
			}
		}
		#endregion

		#region ウィンドウを閉じた時のイベント
		/// <summary>
		/// ウィンドウ(Form)を完全に閉じた時に発生します
		/// </summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント引数</param>
		private void Window_Closed(object sender, System.EventArgs e)
		{
			OutputLog.OutputLog("[EVENT]Window_Closed", LogLevel.Error);

			#region MCクラスにAppステータスイベントを発生させる
			// All of the cleanup in Window_Closed depends on mc. When mc is null, none of these
			// fields are released.
			if(mc != null)
			{
				// This last notice carries the current division id and display pattern. Its event
				// and function numbers are set as plain numbers.
				EventObj sendData = new EventObj();
				sendData.EventNo = 0;
				sendData.FunctionNo = 1;

				sendData.MonDivNotice = new clsMonitorDivNotification();
				sendData.MonDivNotice.MonitorDivID = (short)Now_Div_Id;
				sendData.MonDivNotice.MonitorDispPattern = Now_Disp_Pattern;

				sendData.MonitorWindowNumber = this.MonitorWindowNumber;

				mc.sendmessage(sendData);
				sendData = null;

				// The client is deleted only after the notice is sent, and mc is then nulled, so
				// any later handler's mc != null check skips sending.
				mc.Delete_Client(); mc = null;

				//Log
				OutputLog = null;
                UsrViewVisible = null;
                UsrViewConnecting = null;
                UsrViewSync = null;
                UsrViewPlayState = null;
                UserViewPlayStep = null;
                _mpeg4PortNumber = null;

                m_JpegResolution = null;
				m_Mpeg4Resolution = null;
				m_H264Resolution = null;
				_playRateArray = null;
				_cameraLiveRateArray = null;

				_HlsChkIPAPortList.Clear();
				_HlsChkIPAPortList = null;

				_HlsChkRecStatusList.Clear();
				_HlsChkRecStatusList = null;

				// The timer is stopped before its handler is detached.
				RecRddControlTimer.Stop();
				RecRddControlTimer.Tick -= RecRddControlTimer_Tick;
				RecRddControlTimer = null;

                _MainRecorderList.Clear(); _MainRecorderList = null;
				_RecRddHistoryTable.Clear(); _RecRddHistoryTable = null;
				_RecRddStatusTable.Clear(); _RecRddStatusTable = null;
				
				// Each entry is nulled first, and then the whole list is cleared and released.
				for (int i=0; i<_RecRddPlaybackList.Count; i++)
				{
					if (_RecRddPlaybackList[i] != null)
					{
						_RecRddPlaybackList[i] = null;
					}
				}
				_RecRddPlaybackList.Clear(); _RecRddPlaybackList = null;
			}
			#endregion
		}
		#endregion

		#region Method(private)
		#region opeStopServer 外部通信用サーバーを停止する関数
		/// <summary>
		/// 外部通信用サーバーを停止する関数
		/// </summary>
		private void opeStopServer()
		{
			OutputLog.OutputLog("[CALL]opeStopServer", LogLevel.Debug);

			#region CGIオブジェクトの削除処理

			// Every CGI handler is detached first, and then the server is stopped and the
			// reference dropped. Window_Closing calls this after Hide and before the views are
			// torn down.
			CgiDecoeder.CGIErrorEvent -= new MyErrorHandler(CGI_ErrorEvent);
			CgiDecoeder.MonDivEvent -= new MyMonitorSetHandler(CgiDecoeder_MonDivEvent);
			CgiDecoeder.MonInfoEvent -= new MyMonitorInfoHandler(CgiDecoeder_MonInfoEvent);
			CgiDecoeder.PSAPISettingEvent -= new MyPSAPISetHandler(CgiDecoeder_PSAPISettingEvent);
			CgiDecoeder.SyncPlayInfoEvent -= new MySyncPlayInfoHandler(CgiDecoeder_SyncPlayInfoEvent);
			CgiDecoeder.AVMDInfoEvent -= new MyAVMDInfoHandler(CgiDecoeder_AVMDInfoEvent);
			CgiDecoeder.MonitorOffEvent -= new MyMonitorOffHandler(CgiDecoeder_MonitorOffEvent);

			CgiDecoeder.AudioEvent -= new MyAudioHandler(CgiDecoeder_AudioEvent);
			CgiDecoeder.TourStatusEvent -= new MyTourStatusHandler(CgiDecoeder_TourStatusEvent);
			CgiDecoeder.MonSelDispEvent -= new MyMonSelDispHandler(CgiDecoeder_MonSelDispEvent);

			#endregion

			#region CGIオブジェクトの停止処理
			CgiDecoeder.CGIServerStop();
			CgiDecoeder = null;

			#endregion
		}
		#endregion

		#region 表示表非表示退避関数(SaveVisible)
		/// <summary>
		/// Records, for view indices 0 to MAX_COUNT_VIEW-1, whether each view is visible and
		/// whether it is connected, as 1 or 0. The flags go into UsrViewVisible and
		/// UsrViewConnecting, which must hold at least MAX_COUNT_VIEW entries. LoadVisible reads
		/// them back, and nothing is done when UserViewCtrls is null.
		/// </summary>
		private void SaveVisible()
		{
			OutputLog.OutputLog("[CALL]SaveVisible", LogLevel.Debug);

			if (UserViewCtrls != null)
			{
				for (int i = 0; i < MAX_COUNT_VIEW; i++)
				{
					if (UserViewCtrls[i].IsVisible)
					{
						UsrViewVisible[i] = 1;
					}
					else
					{
						UsrViewVisible[i] = 0;
					}

					if (UserViewCtrls[i].ConnectFlg)
					{
						UsrViewConnecting[i] = 1;
					}
					else
					{
						UsrViewConnecting[i] = 0;
					}
				}
			}
		}
		#endregion

		#region 表示表非表示回復関数(LoadVisible)
		/// <summary>退避した表示状態と接続状態を復元</summary>
		private void LoadVisible()
		{
			OutputLog.OutputLog("[CALL]LoadVisible", LogLevel.Debug);

			if (UserViewCtrls != null)
			{
				for (int i = 0; i < MAX_COUNT_VIEW; i++)
				{
					// A stored 1 restores Visible and any other value restores Hidden, which keeps
					// the view's layout space. The connected flag is restored into SettingDisp;
					// the view is not reconnected.
					if (UsrViewVisible[i] == 1)
					{
						UserViewCtrls[i].Visibility = Visibility.Visible;
					}
					else
					{
						UserViewCtrls[i].Visibility = Visibility.Hidden;
					}

					if (UsrViewConnecting[i] == 1)
					{
						UserViewCtrls[i].SettingDisp = true;
					}
					else
					{
						UserViewCtrls[i].SettingDisp = false;
					}
				}
			}
		}
		#endregion

		#region Window_MyKeyDown
		/// <summary>Window_MyKeyDown</summary>
		private void userViewCtrls_MyKeyDown(object sender, KeyEventArgs e)
		{
			OutputLog.OutputLog("[EVENT]userViewCtrls_MyKeyDown Key [" + e.Key.ToString() + "]", LogLevel.Debug);

			// F11 is the only key handled here.
			if (e.Key == Key.F11)
			{
				// 全画面表示とタテヨコサイズモードが切り替わる
				chgFormSize();
			}
		}
		#endregion

		#region NoticeMonitorTimer_Tick(画面選択通知の解除)
		/// <summary>画面選択通知後、再び画面選択通知を送れる状態に戻すためのタイマ</summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント引数</param>
		private void NoticeMonitorTimer_Tick(object sender, EventArgs e)
		{
			OutputLog.OutputLog("[EVENT]NoticeMonitorTimer_Tick", LogLevel.Debug);

			// The timer that fired is stopped, so each Start gives a single tick. Clearing the
			// flag allows the next monitor-select notice to be sent. If the sender is not a
			// DispatcherTimer, the flag stays set.
			System.Windows.Threading.DispatcherTimer thisTimer = sender as System.Windows.Threading.DispatcherTimer;
			if (thisTimer != null)
			{
				thisTimer.Stop();
				flgNoticeMonSelect = false;
			}
		}
		#endregion
		#endregion

		#region Event(ASR500から呼ばれる)
		#region 画面のマウスクリックをハンドルするメソッド
		/// <summary>画面のマウスクリックをハンドルするメソッド</summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント引数</param>
		private void FrmMonitor_MyUserViewClicked(object sender, OnMouseArgs data)
		{
			OutputLog.OutputLog("[EVENT]FrmMonitor_MyUserViewClicked", LogLevel.Debug);

			// If the sender is not a UserView, the click is ignored.
			UserView clickedView = sender as UserView;
			if (clickedView != null)
			{

				// On a view that is already selected (plain or fisheye), a click changes the quad
				// area, moves the digital zoom, recentres the fisheye crop or sends a position
				// notice. On any other view, the click sends a monitor-select notice instead.
				if (clickedView.SelectState == (short)clsMonSelectNotification.SelectStatus.Selected ||
					(clickedView.SelectState == (short)clsMonSelectNotification.SelectStatus.FisheyeSelected)
				   )
				{
					// クリック前の選択枠の表示状態を退避
					bool old_QuadPTZSelectAreaVisible = clickedView.QuadPTZSelectAreaVisible;

					// 選択枠の表示状態を確認する
					SelectAreaFrameDispCheck();

					int picturePosition = clickedView.GetPicturePosition;
					int nImageHeight = (int)clickedView.ImageHeight;
					int nImageWidth = (int)clickedView.ImageWidth;

					// Clicks outside the picture rectangle are ignored; its edges count as inside.
					if (data.x >= clickedView.PicturePosTopX
						&& data.x <= clickedView.PicturePosBottomX
						&& data.y >= clickedView.PicturePosTopY
						&& data.y <= clickedView.PicturePosBottomY)
					{
						// -1 means the click did not land in a quadrant.
						int QuadArea = -1;

						// Quadで選択枠が出ているワクをクリックした。
						if (clickedView.QuadPTZSelectAreaVisible && 0 <= clickedView.QuadPTZSelectArea)
						{
							// 画像の中心
							int imgWidth = clickedView.PicturePosBottomX - clickedView.PicturePosTopX;
							// The picture is split at its centre. For example, with TopX 100, TopY
							// 50, BottomX 740 and BottomY 530, the centre is (420, 290), so a
							// click at (500, 100) gives QuadArea 1, the top right. A click exactly
							// on the bottom or right edge passes the outer check but fails the
							// strict < tests, so QuadArea stays -1.
							int imgHeight = clickedView.PicturePosBottomY - clickedView.PicturePosTopY;
							int imgCenterX = clickedView.PicturePosTopX + imgWidth / 2;
							int imgCenterY = clickedView.PicturePosTopY + imgHeight / 2;
							// 左上
							int LeftTopTopX = clickedView.PicturePosTopX;
							int LeftTopTopY = clickedView.PicturePosTopY;
							// 右下
							int RightBottomTopX = clickedView.PicturePosTopX + imgWidth;
							int RightBottomTopY = clickedView.PicturePosTopY + imgHeight;

							if (LeftTopTopX <= data.x && data.x < imgCenterX && LeftTopTopY <= data.y && data.y < imgCenterY)
							{// 左上
								QuadArea = 0;
							}
							else if (imgCenterX <= data.x && data.x < RightBottomTopX && LeftTopTopY <= data.y && data.y < imgCenterY)
							{// 右上
								QuadArea = 1;
							}
							else if (LeftTopTopX <= data.x && data.x < imgCenterX && imgCenterY <= data.y && data.y < RightBottomTopY)
							{// 左下
								QuadArea = 2;
							}
							else if (imgCenterX <= data.x && data.x < RightBottomTopX && imgCenterY <= data.y && data.y < RightBottomTopY)
							{// 右下
								QuadArea = 3;
							}
						}

						// A change of quadrant takes priority. The else branch runs only if
						// SelectAreaFrameDispCheck left the frame visibility as it was before the
						// click, and a click on the already-selected quadrant also reaches it.
						if (0 <= QuadArea && clickedView.QuadPTZSelectArea != QuadArea)
						{// Quadで選択枠が出ているワクをクリックで、パン・チルトの枠が変わった。
							clickedView.QuadPTZSelectArea = QuadArea;
							clickedView.QuadPTZSelectAreaVisible = clickedView.QuadPTZSelectAreaVisible; // 再描画
							ScreenPositionNotice(clickedView.QuadPTZSelectAreaVisible, clickedView.QuadPTZSelectArea);
						}
						else if (old_QuadPTZSelectAreaVisible == clickedView.QuadPTZSelectAreaVisible)
						{
							// When DigitalZoom is not 10, the click pans the zoomed image by its
							// offset from the centre of ImageWidth and ImageHeight. For example,
							// with a width of 640, a height of 480 and a click at (400, 300), the
							// offset is dx 80, dy 60.
							if (clickedView.DigitalZoom != 10)
							{// デジタルズーム時は表示位置を移動する
								// クリック位置の割合から絶対変位を求める
								int dx = data.x - nImageWidth / 2;
								int dy = data.y - nImageHeight / 2;

								clickedView.DigitalZoomMove(dx, dy);
							}
							else
							{
								// 縦方向の基準解像度
								int Y_resolutionValue = 480;
								// Otherwise the click is rebased to the picture's top-left corner
								// and scaled to a grid 640 wide and Y_resolutionValue high. For
								// example, a 1280x960 picture with the point at (640, 480) gives
								// dragX 320 and dragY 240.
								System.Windows.Point point = new System.Windows.Point(data.x, data.y);
								point.X -= clickedView.PicturePosTopX;
								point.Y -= clickedView.PicturePosTopY;

								// 画像表示部のサイズを求める
								int picWidth;
								int picHeight = clickedView.PicturePosBottomY - clickedView.PicturePosTopY;
								picWidth = clickedView.PicturePosBottomX - clickedView.PicturePosTopX;

								// The picture size replaces the image size only when it is
								// positive. A zero-size picture therefore falls back to ImageWidth
								// and ImageHeight in the division below.
								if (0 < picWidth) {nImageWidth = picWidth;}
								if (0 < picHeight) {nImageHeight = picHeight;}

								int imageResolution = clickedView.GetImageResolution;
								int getYWideResolutionValue = clickedView.ImageResolutionWidth;
								int getYResolutionValue = clickedView.ImageResolutionHeight;
								// 16:9の場合
								if ((getYWideResolutionValue / 16) == (getYResolutionValue / 9))
								{
									// The 16:9 test uses integer division. For 1920x1080, 1920/16
									// = 120 and 1080/9 = 120, so the wide reference height is
									// used. For 640x480, 40 is not 53, so the default is kept.
									// Sizes close to 16:9 can also match because of the
									// truncation.
									Y_resolutionValue = UserView.StdResYWide;
								}

								// Clickされた位置から座標を求める
								short dragX = (short)(point.X * 640 / nImageWidth);
								short dragY = (short)(point.Y * Y_resolutionValue / nImageHeight);

								// Results are clamped to the last index so a click on the
								// inclusive right or bottom edge stays in range. For example, a
								// point.X of 1280 on a 1280-wide picture scales to 640 and becomes
								// 639.
								if (dragX >= 640) { dragX = 639; }
								if (dragY >= Y_resolutionValue) { dragY = (short)(Y_resolutionValue - 1); }

								// 魚眼モードになっている映像が選択された場合
								if (IsFisheyeCropImageDisplay(clickedView))
								{
									// For a fisheye crop, the crop is recentred locally and its
									// info updated, and no position notice is sent.
									clickedView.FCropClickCentering(dragX, dragY, 640/*横サイズ*/, Y_resolutionValue/*縦サイズ*/);
									// 魚眼映像をパン・チルトさせた場合の処理
									FisheyeCropInfoUpdateAfterPanTilt(clickedView);
								}
								else
								{// 魚眼モードでない場合
									// For a normal view, the scaled click position is sent as a
									// selected-position notice.
									EventObj sendData = new EventObj();
									sendData.FunctionNo = (int)ClsRemoteNotification.NotificationType.T_C_Selected_pos;

									sendData.SelectPosNotice = new clsSelectPosNotification();
									sendData.SelectPosNotice.PosX = dragX;
									sendData.SelectPosNotice.PosY = dragY;

									if (mc != null)
									{
										OutputLog.OutputLog("[post]mc.sendMes FuncNo.9", LogLevel.Debug);
										sendData.MonitorWindowNumber = this.MonitorWindowNumber;
										mc.sendmessage(sendData);
									}

									sendData.SelectPosNotice = null;
									sendData = null;
								}
							}
						}
					}
				}
				else if (flgNoticeMonSelect == false)
				{
					// 画面選択通知(FuncNo.7)
					flgNoticeMonSelect = true;

					// The flag is set before sending and the timer is started afterwards, so
					// further clicks before the timer ticks send nothing. The flag is set even
					// when mc is null.
					EventObj sendData = new EventObj();
					sendData.FunctionNo = (int)ClsRemoteNotification.NotificationType.T_C_MonitorSelect;

					sendData.MonSelectNotice = new clsMonSelectNotification();
					sendData.MonSelectNotice.MonitorCh = clickedView.viewNum;

					if (mc != null)
					{
						OutputLog.OutputLog("[post]mc.sendMes FuncNo.7", LogLevel.Debug);
						sendData.MonitorWindowNumber = this.MonitorWindowNumber;
						mc.sendmessage(sendData);
					}

					sendData.MonSelectNotice = null;
					sendData = null;
					NoticeMonitorTimer.Start();
				}
				data = null;
			}
		}
		#endregion

		#region 画面右クリックをハンドルするメソッド
		/// <summary>画面のマウス右クリックをハンドルするメソッド</summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント引数</param>
		private void FrmMonitor_MyUserViewRButtonClicked(object sender, OnMouseArgs data)
		{
			OutputLog.OutputLog("[EVENT]FrmMonitor_MyUserViewRButtonClicked", LogLevel.Debug);

			// Right clicks use the same hit test and quadrant split as left clicks. The only
			// action on a selected view is a quadrant change; there is no zoom move or position
			// notice.
			UserView clickedView = sender as UserView;
			if (clickedView != null)
			{

				if (clickedView.SelectState == (short)clsMonSelectNotification.SelectStatus.Selected ||
					(clickedView.SelectState == (short)clsMonSelectNotification.SelectStatus.FisheyeSelected)
				   )
				{
					// 選択枠の表示状態を確認する
					SelectAreaFrameDispCheck();

					int picturePosition = clickedView.GetPicturePosition;
					int nImageHeight = (int)clickedView.ImageHeight;
					int nImageWidth = (int)clickedView.ImageWidth;

					if (data.x >= clickedView.PicturePosTopX
						&& data.x <= clickedView.PicturePosBottomX
						&& data.y >= clickedView.PicturePosTopY
						&& data.y <= clickedView.PicturePosBottomY)
					{
						int QuadArea = -1;

						// Quadで選択枠が出ているワクをクリックした。
						if (clickedView.QuadPTZSelectAreaVisible && 0 <= clickedView.QuadPTZSelectArea)
						{
							// 画像の中心
							int imgWidth = clickedView.PicturePosBottomX - clickedView.PicturePosTopX;
							int imgHeight = clickedView.PicturePosBottomY - clickedView.PicturePosTopY;
							int imgCenterX = clickedView.PicturePosTopX + imgWidth / 2;
							int imgCenterY = clickedView.PicturePosTopY + imgHeight / 2;
							// 左上
							int LeftTopTopX = clickedView.PicturePosTopX;
							int LeftTopTopY = clickedView.PicturePosTopY;
							// 右下
							int RightBottomTopX = clickedView.PicturePosTopX + imgWidth;
							int RightBottomTopY = clickedView.PicturePosTopY + imgHeight;

							if (LeftTopTopX <= data.x && data.x < imgCenterX && LeftTopTopY <= data.y && data.y < imgCenterY)
							{// 左上
								QuadArea = 0;
							}
							else if (imgCenterX <= data.x && data.x < RightBottomTopX && LeftTopTopY <= data.y && data.y < imgCenterY)
							{// 右上
								QuadArea = 1;
							}
							else if (LeftTopTopX <= data.x && data.x < imgCenterX && imgCenterY <= data.y && data.y < RightBottomTopY)
							{// 左下
								QuadArea = 2;
							}
							else if (imgCenterX <= data.x && data.x < RightBottomTopX && imgCenterY <= data.y && data.y < RightBottomTopY)
							{// 右下
								QuadArea = 3;
							}
						}
						// 枠を切り替えて指示を出す
						if (0 <= QuadArea && clickedView.QuadPTZSelectArea != QuadArea)
						{// Quadで選択枠が出ているワクをクリックで、パン・チルトの枠が変わった。
							clickedView.QuadPTZSelectArea = QuadArea;
							clickedView.QuadPTZSelectAreaVisible = clickedView.QuadPTZSelectAreaVisible; // 再描画
							ScreenPositionNotice(clickedView.QuadPTZSelectAreaVisible, clickedView.QuadPTZSelectArea);
						}
					}

				}
				else if (flgNoticeMonSelect == false)
				{
					// 画面選択通知(FuncNo.7)
					flgNoticeMonSelect = true;

					EventObj sendData = new EventObj();
					sendData.FunctionNo = (int)ClsRemoteNotification.NotificationType.T_C_MonitorSelect;

					sendData.MonSelectNotice = new clsMonSelectNotification();
					sendData.MonSelectNotice.MonitorCh = clickedView.viewNum;

					if (mc != null)
					{
						OutputLog.OutputLog("[post]mc.sendMes FuncNo.7", LogLevel.Debug);
						sendData.MonitorWindowNumber = this.MonitorWindowNumber;
						mc.sendmessage(sendData);
					}

					sendData.MonSelectNotice = null;
					sendData = null;
					NoticeMonitorTimer.Start();
				}
				data = null;
			}

		}
		#endregion

		#region 画面のマウスダブルクリックをハンドルするメソッド
		/// <summary>画面のマウスダブルクリックをハンドルするメソッド</summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント引数</param>
		private void FrmMonitor_MyUserViewDblClicked(object sender, OnMouseArgs data)
		{
			OutputLog.OutputLog("[EVENT]FrmMonitor_MyUserViewDblClicked", LogLevel.Debug);

			UserView dblClickedView = sender as UserView;
			// The current division id is mapped to a display count, and any unlisted id counts as
			// a single view.
			short now_viewNum = 0;
			switch (this.Now_Div_Id)
			{
				case DIV.DIV_1:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_1;
					break;
				case DIV.DIV_2:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_2;
					break;
				case DIV.DIV_3:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_3;
					break;
				case DIV.DIV_4:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_4;
					break;
				case DIV.DIV_5:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_5;
					break;
				case DIV.DIV_6:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_6;
					break;
				case DIV.DIV_7:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_7;
					break;
				case DIV.DIV_9:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_9;
					break;
				case DIV.DIV_10:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_10;
					break;
				case DIV.DIV_13:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_13;
					break;
				case DIV.DIV_16:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_16;
					break;
				default:
					now_viewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_1;
					break;
			}

			// 複数選択して1選択、1選択して他選択のみ切り替えを送る。
			short  old_ViewNum = 0;
			// The previous division id is mapped the same way, except that an unlisted id gives 0,
			// which disables the restore branch below.
			switch (this.Old_Div_id)
			{
				case DIV.DIV_1:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_1;
					break;
				case DIV.DIV_2:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_2;
					break;
				case DIV.DIV_3:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_3;
					break;
				case DIV.DIV_4:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_4;
					break;
				case DIV.DIV_5:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_5;
					break;
				case DIV.DIV_6:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_6;
					break;
				case DIV.DIV_7:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_7;
					break;
				case DIV.DIV_9:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_9;
					break;
				case DIV.DIV_10:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_10;
					break;
				case DIV.DIV_13:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_13;
					break;
				case DIV.DIV_16:
					old_ViewNum = (short)ClsKumiawaseHandlerData.DispNum.DispNum_16;
					break;
				default:
					old_ViewNum = 0;
					break;
			}

			// 表示中の枠と組み合わせが変わる場合
			if (now_viewNum != (short)ClsKumiawaseHandlerData.DispNum.DispNum_1)
			{
				// 通信プロトコルの10で画像を1枚表示させる
				EventObj sendData = new EventObj();
				// When the current layout shows more than one view, a single-view layout is
				// requested that shows the double-clicked view's number. Nothing is sent if the
				// sender is not a UserView or mc is null.
				if (sendData != null && dblClickedView != null && mc != null)
				{
					sendData.FunctionNo = (int)ClsRemoteNotification.NotificationType.T_C_Disp_Set;

					sendData.MonDivNotice = new clsMonitorDivNotification();

					// 1枠(id=1)を指定
					sendData.MonDivNotice.MonitorDivID = (short)ClsKumiawaseHandlerData.DivID.DivID_1;

					// ダブルクリックした監視画面の監視番号を設定
					int id = dblClickedView.viewNum;
					sendData.MonDivNotice.MonitorDispPattern = (short)id;

					sendData.MonitorWindowNumber = this.MonitorWindowNumber;
					mc.sendmessage(sendData);
				}
				sendData = null;
			}
			else if(old_ViewNum != 0)
			{
				// 通信プロトコルの10で画像を元あった監視状態に戻す
				EventObj sendData = new EventObj();
				// When the current layout is already a single view and a previous layout is known,
				// that division and pattern are sent back to restore it.
				if (sendData != null && mc != null)
				{
					sendData.FunctionNo = (int)ClsRemoteNotification.NotificationType.T_C_Disp_Set;

					sendData.MonDivNotice = new clsMonitorDivNotification();
					sendData.MonDivNotice.MonitorDivID = old_ViewNum;
					sendData.MonDivNotice.MonitorDispPattern = Old_Disp_Pattern;

					sendData.MonitorWindowNumber = this.MonitorWindowNumber;
					mc.sendmessage(sendData);
				}
				sendData = null;
			}

			// The layout current at this double click is always saved as the old one. After the
			// view has switched to single view, the next double click therefore sends back the
			// layout from before the switch.
			Old_Disp_Pattern = Now_Disp_Pattern;
			Old_Div_id = Now_Div_Id;
		}
		#endregion

		#region ASR500_MouseWheel
		/// <summary>ASR500_MouseWheel</summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント引数</param>
		private void FrmMonitor_MyUserViewMouseWheel(object sender, OnMouseWArgs data)
		{
			OutputLog.OutputLog("[EVENT]FrmMonitor_MyUserViewMouseWheel", LogLevel.Debug);

			// This is a direct cast, so a sender that is not a UserView throws here.
			UserView mouseWheelView = (UserView)sender;

			// 魚眼映像モードだった場合は魚眼用のZoom
			if (IsFisheyeCropImageDisplay(mouseWheelView))
			{
				// マウスからの値はdata.wheel：120、-120が来る
				int Zoom = data.wheel;
				
				// -1～1の値に変更する
				if (Zoom > 0) { Zoom = 1; } else if (Zoom < 0) { Zoom = -1; }

				// The wheel delta is reduced to its sign: 120 gives 1, -240 gives -1, and 0 is
				// passed as 0.
				mouseWheelView.FCropZoom(Zoom);
			}
			else
			{// 魚眼モードでない場合
				EventObj sendData = new EventObj();
				if (sendData != null && mc != null)
				{
					// Without fisheye mode, the raw wheel delta is sent unchanged as Zoom.
					sendData.FunctionNo = (int)ClsRemoteNotification.NotificationType.T_C_Zoom_Select;

					// マウスからの値はdata.wheel：120、-120が来る
					sendData.Zoom = data.wheel;

					sendData.MonitorWindowNumber = this.MonitorWindowNumber;
					mc.sendmessage(sendData);
				}
				sendData = null;
			}
		}
		#endregion

		#region InfoBarClick(監視番号選択)I/Pイベント

		/// <summary>監視番号を選択した時</summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント引数</param>
		private void FrmMonitor_OnInforBarClick(object sender, RoutedEventArgs e)
		{
			OutputLog.OutputLog("[EVENT]FrmMonitor_OnInforBarClick", LogLevel.Debug);

			UserView displayChangedView = sender as UserView;
			if(displayChangedView != null)
			{
				// The info bar sends a monitor-select notice whatever the view's SelectState is,
				// limited by the same flag and timer as clicks.
				if(flgNoticeMonSelect == false)
				{
					// 画面選択通知(FuncNo.7)
					flgNoticeMonSelect = true;

					EventObj sendData = new EventObj();
					sendData.FunctionNo = (int)ClsRemoteNotification.NotificationType.T_C_MonitorSelect;

					sendData.MonSelectNotice = new clsMonSelectNotification();
					sendData.MonSelectNotice.MonitorCh = displayChangedView.viewNum;

					if (mc != null)
					{
						OutputLog.OutputLog("[post]mc.sendMes FuncNo.7", LogLevel.Debug);
						sendData.MonitorWindowNumber = this.MonitorWindowNumber;
						mc.sendmessage(sendData);
					}

					sendData = null;
					NoticeMonitorTimer.Start();
				}
				e = null;
			}
		}
		#endregion

		#region 1.PSAPI_DragZoom 
		/// <summary>Form_MyDragZoom</summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント引数</param>
		private void View_MyDragZoom(object sender, ClsDragZoom e)
		{
			OutputLog.OutputLog("[EVENT]View_MyDragZoom", LogLevel.Debug);

			// This is a direct cast, like the wheel handler.
			UserView dragView = (UserView)sender;
			// 魚眼映像モードだった場合
			if (IsFisheyeCropImageDisplay(dragView))
			{
				// In fisheye mode the drag zooms the crop locally and the crop info is updated,
				// the same way a click recentres it.
				dragView.FCropDragZoom(e);
				FisheyeCropInfoUpdateAfterPanTilt(dragView);
			}
			else
			{// 魚眼モードでない場合
				EventObj sendData = new EventObj();

				if (sendData != null)
				{
					sendData.FunctionNo = (int)ClsRemoteNotification.NotificationType.T_C_Zoom_RectSelect;

					// ドラッグ値を設定する
					sendData.DragZoomData = e;

					if (mc != null)
					{
						sendData.MonitorWindowNumber = this.MonitorWindowNumber;
						mc.sendmessage(sendData);
					}
				}
				sendData = null;
			}
		}

		#endregion
		#endregion
	}
}
