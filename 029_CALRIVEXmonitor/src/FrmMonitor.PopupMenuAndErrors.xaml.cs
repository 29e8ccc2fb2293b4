/*
 * Reacts to three kinds of input for the monitor window: popup menu choices from a view, actions
 * reported by a floating playback controller, and error notices raised by a view. A menu choice
 * becomes either an EventObj with a function number passed to mc.sendmessage or a direct call to a
 * local handler, and is then written to the operation log. An error notice is sorted by its code
 * into audio, VE, cropping or audio-range handling. Any other code is treated as a lost
 * connection: the view is stopped, connections shared per IP address through counting dictionaries
 * are released, and the notice is forwarded to mc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.monitor.RemoteTransObject;
using CALRIVEX.Lib.RemoteTransObject;
using System.Windows.Threading;
using CALRIVEX.monitor.WriteLog;

using System.Windows.Interop;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.WriteLog;
using System.Windows.Shell;
using CALRIVEX.Lib.XML;
using CALRIVEX.Lib.OperationLog;
namespace CALRIVEX.monitor
{
	/// <summary>
	/// FrmMonitor.xaml の相互作用ロジック
	/// </summary>
	public partial class FrmMonitor : Window
	{
		/// <summary>
		/// Turns a popup menu action number into work in two passes. The first switch either fills
		/// eo for sending or runs a local handler, and the second writes the matching operation-log
		/// entry. A FunctionNo of -1 marks an action handled locally, and the send block below
		/// checks for it, so every local case has to set it to keep a request from going out.
		/// </summary>
		private void View_MyPopupMenuEvent(object sender, int actionType)
		{
			EventObj eo = new EventObj();

			switch (actionType)
			{
				#region 両面・録画画面　片面・録画画面
				// Each ON/OFF pair shares one function number and differs only in OnOff. For
				// example, action 7 sends function 12 with OnOff true, and action 8 sends the same
				// function with OnOff false.
				case 5:
					eo.FunctionNo = 11;			// メモリREC ON
					eo.OnOff = true;
					break;
				case 6:
					eo.FunctionNo = 11;			// メモリREC OFF
					eo.OnOff = false;
					break;
				case 7:
					eo.FunctionNo = 12;			// ALARM ON
					eo.OnOff = true;
					break;
				case 8:
					eo.FunctionNo = 12;			// ALARM OFF
					eo.OnOff= false;
					break;
				case 9:
					eo.FunctionNo = 13;			// AUX  ON
					eo.OnOff= true;
					break;
				case 10:
					eo.FunctionNo = 13;			// AUX  OFF
					eo.OnOff= false;
					break;
				case 13:
					eo.FunctionNo = 19;			// メモリAUTOREC ON
					eo.OnOff= true;
					break;
				case 14:
					eo.FunctionNo = 19;			// メモリAUTOREC OFF
					eo.OnOff= false;
					break;
				#endregion				
				case 15://右メニュー　SnapShot
					eo.FunctionNo=-1;
					BtnSnapShot_Click(sender, null);
					break;
				case 11://右メニュー 音声送信ON
					eo.FunctionNo = -1;
					Btn_AudioSend_On_Click(sender, null);
					break;
				case 12://右メニュー 音声送信OFF
					eo.FunctionNo=-1;
					Btn_AudioSend_Off_Click(sender, null);
					break;
				// Actions 1 to 4 map to zoom factors 1, 2, 4 and 8, applied through zoom(int) to
				// the view in NowSelectViewNum; nothing happens there when no view is selected.
				case 1://右メニュー ズーム　1倍
					eo.FunctionNo=-1;
					zoom(1);
					break;
				case 2://右メニュー ズーム 2倍
					eo.FunctionNo=-1;
					zoom(2);
					break;
				case 3://右メニュー ズーム 4倍
					eo.FunctionNo=-1;
					zoom(4);
					break;
				case 4://右メニュー ズーム 8倍
					eo.FunctionNo=-1;
					zoom(8);
					break;
				case 16://右メニュー 2×2表示
					eo.FunctionNo=-1;
					SplitScreen_Click(sender, null);
					break;
				case 17://右メニュー フルスクリーン表示　親
					eo.FunctionNo = -1;
					MaxScreen_Click_Pre(sender, null, 0);
					break;
				case 18://右メニュー フルスクリーン表示　子
					eo.FunctionNo=-1;
					MaxScreen_Click_Pre(sender, null, 1);			
					break;
				// The page actions send the number of the view that raised the menu, so sender
				// must be a UserView here; any other non-null sender makes the cast throw.
				case 29://U.ページアップ
					eo.FunctionNo=29;
					UserView tempUserview3;
					tempUserview3 = (UserView)sender;
					eo.MonViewNum = tempUserview3.viewNum;
					break;
				case 28://D.ページアップ
					eo.FunctionNo=28;
					UserView tempUserview4;
					tempUserview4=(UserView)sender;
					eo.MonViewNum = tempUserview4.viewNum;
					break;
				// Function 30 is sent by default. When the selected view shows a fisheye crop
				// image, the reset is done locally with FCropZoom(10) and the send is cancelled by
				// switching to -1. With no view selected (NowSelectViewNum -1), function 30 is
				// still sent.
				case 30://右メニューリセットダイレクトズーム
					eo.FunctionNo = 30;
					if (0 <= NowSelectViewNum)
					{
						UserView tempUserview5;
						tempUserview5 = UserViewCtrls[NowSelectViewNum];
						if (IsFisheyeCropImageDisplay(tempUserview5))
						{
							tempUserview5.FCropZoom(10);
							eo.FunctionNo = -1;
						}
					}
					break;
				case 31://右メニューログアウト
					eo.FunctionNo=-1;
					BtnLogout_Click(sender, null);
					break;
				case 32://右メニュープレイバック
					eo.FunctionNo = -1;
					// A new playback controller is opened only while playbackControllerStart is
					// false. The flag is set true below even when a controller is already open,
					// and it is cleared only by playback_OnAction when the controller reports
					// action 99.
					if (playbackControllerStart == false)
					{
						PlaybackController pc = new PlaybackController();
						if (pc != null)
						{
							try
							{
								// The controller is placed at the mouse position read through
								// WinForms in screen pixels and converted through a string to
								// double. If reading or parsing fails, it opens at 0,0.
								string s1 = Convert.ToString(System.Windows.Forms.Cursor.Position.X);
								string s2 = Convert.ToString(System.Windows.Forms.Cursor.Position.Y);
								
								pc.Left = Double.Parse(s1);
								pc.Top = Double.Parse(s2);
								
							}
							catch
							{
								pc.Left = 0;
								pc.Top = 0;
								
							}
							// Controller actions come back through playback_OnAction, which also
							// removes this handler again.
							pc.playbackActionHandler += new EventHandler(playback_OnAction);
							pc.Topmost = true;
							pc.Show();
							
						}
					}
					playbackControllerStart = true;
					break;
				#region FaceParam_Start
				// Face tracking start (function 32) is sent only when _isFace is set; otherwise
				// the choice is dropped without a request.
				case 39:
					if (_isFace)
					{
						eo.FunctionNo = 32;
						StartFaceTrack(1);
						
					}
					else
					{
						eo.FunctionNo = -1;
						
					}
					break;
				#endregion
				case 40:	//右クリックメニュー[魚眼補正]
					eo.FunctionNo = -1;
					this.ShowFisheyeControl();
					break;
				case 41:	//右クリックメニュー[補正画像表示倍率(x1.0):全体表示]
					eo.FunctionNo = -1;
					this.SelectFCropStyle(0);
					break;
				case 42:	//右クリックメニュー[補正画像表示倍率(x1.5):全体表示]
					eo.FunctionNo = -1;
					this.SelectFCropStyle(1);
					break;
				case 43:	//右クリックメニュー[補正画像表示倍率(x2.0):2分割]
					eo.FunctionNo = -1;
					this.SelectFCropStyle(2);
					break;
				// Actions 44 to 48 all read the current face track from view 0, not from the view
				// that raised the menu. They differ only in the mode passed to StartFaceTrack and
				// View_FaceThumbOperateEventHandler (2, 3, 5, 6 and 7). Function 32 is set only
				// when GetFaceTrack returns true; the track data, position and size come from its
				// ref arguments.
				case 44://U.顔検出枠にカメラのプライバシーマスクを設置
					if (_isFace)
					{
						byte[] TrackData = null;
						int PosX = 0;
						int PosY = 0;
						int Width = 0;
						int Height = 0;
						if (UserViewCtrls[0].GetFaceTrack(ref TrackData, ref PosX, ref PosY, ref Width, ref Height))
						{
							StartFaceTrack(2);
							View_FaceThumbOperateEventHandler(TrackData, 2, PosX, PosY, Width, Height);
							eo.FunctionNo = 32;
						}

					}
					else
					{
						eo.FunctionNo = -1;
						
					}
					break;
				case 45://U.顔検出枠にカメラのEメール送信設定
					if (_isFace)
					{
						byte[] TrackData = null;
						int PosX = 0;
						int PosY = 0;
						int Width = 0;
						int Height = 0;
						if (UserViewCtrls[0].GetFaceTrack(ref TrackData, ref PosX, ref PosY, ref Width, ref Height))
						{
							StartFaceTrack(3);
							View_FaceThumbOperateEventHandler(TrackData, 3, PosX, PosY, Width, Height);
							eo.FunctionNo = 32;
						}

					}
					else
					{
						eo.FunctionNo = -1;
						
					}
					break;
				case 46://U.顔検出枠でカメラをコントロール
					if (_isFace)
					{
						byte[] TrackData = null;
						int PosX = 0;
						int PosY = 0;
						int Width = 0;
						int Height = 0;
						if (UserViewCtrls[0].GetFaceTrack(ref TrackData, ref PosX, ref PosY, ref Width, ref Height))
						{
							StartFaceTrack(5);
							View_FaceThumbOperateEventHandler(TrackData, 5, PosX, PosY, Width, Height);
							eo.FunctionNo = 32;
						}

					}
					else
					{
						eo.FunctionNo = -1;
						
					}
					break;
				case 47://U.顔検出枠でのkeywordをカメラのAUXスイッチに設定
					if (_isFace)
					{
						byte[] TrackData = null;
						int PosX = 0;
						int PosY = 0;
						int Width = 0;
						int Height = 0;
						if (UserViewCtrls[0].GetFaceTrack(ref TrackData, ref PosX, ref PosY, ref Width, ref Height))
						{
							StartFaceTrack(6);
							View_FaceThumbOperateEventHandler(TrackData, 6, PosX, PosY, Width, Height);
							eo.FunctionNo = 32;
						}

					}
					else
					{
						eo.FunctionNo = -1;
						
					}
					break;
				case 48://U.顔検出枠でのkeywordをカメラのアラーム検知スイッチに設定
					if (_isFace)
					{
						byte[] TrackData = null;
						int PosX = 0;
						int PosY = 0;
						int Width = 0;
						int Height = 0;
						if (UserViewCtrls[0].GetFaceTrack(ref TrackData, ref PosX, ref PosY, ref Width, ref Height))
						{
							StartFaceTrack(7);
							View_FaceThumbOperateEventHandler(TrackData, 7, PosX, PosY, Width, Height);
							eo.FunctionNo = 32;
						}

					}
					else
					{
						eo.FunctionNo = -1;
						
					}
					break;
				#region FaceParam_取込1 取込2 正面画像
				//取込1の代わり視認性向上
				case 49://右メニュー 視認性向上
					// Actions 49 and 50 only open local windows and send nothing.
					this.ShowVESelectWindow();
					
					eo.FunctionNo = -1;
					break;

				//取込2の代わり印刷
				case 50://右メニュー 印刷
					this.ShowPrintWindow();

					eo.FunctionNo = -1;
					break;
				#endregion
			}
			
		
			// Only requests that carry a real function number are sent, each stamped with this
			// window's MonitorWindowNumber first.
			if (eo.FunctionNo != -1)
			{
				eo.MonitorWindowNumber = MonitorWindowNumber;
				mc.sendmessage(eo);
				eo = null;
			}
            sender = null;
            // The log switch runs after the request has been sent and inside an empty catch, so a
            // logging failure cannot undo or block the menu action. Actions without a case here
            // (9, 10, 15, 16, 28, 29 and 39 to 50) write no menu log; snapshot logging happens
            // inside BtnSnapShot_Click instead.
            try
            {
                switch (actionType)
                {
                    #region 両面・録画画面　片面・録画画面
                    // The log type for each action is chosen here independently of the function
                    // number sent above, so changing one mapping does not change the other.
                    case 5:
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.輝度補正
                                                  , false);		// メモリREC ON
                        break;
                    case 6:
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.輝度補正解除
                                                  , false);		// メモリREC OFF
                        break;
                    case 7:
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.残忙光補正
                                                  , false);		// ALARM ON
                        break;
                    case 8:
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.残忙光補正解除
                                                  , false);		// ALARM OFF
                        break;
                    case 13:
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.DNR
                                                  , false);		// メモリAUTOREC ON
                        break;
                    case 14:
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.DNR解除
                                                  , false);		// メモリAUTOREC OFF
                        break;
                    #endregion
		      case 11://右メニュー 音声送信ON
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.音声入力ON
						      , false);
                        break;
                    case 12://右メニュー 音声送信OFF
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.音声入力OFF
						      , false);
                        break;
                    // The zoom factor is logged as text and matches the factor passed to zoom in
                    // the first switch.
                    case 1://右メニュー ズーム　1倍
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.ズーム
						      , false, "1");
                        break;
                    case 2://右メニュー ズーム 2倍
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.ズーム
						      , false, "2");
                        break;
                    case 3://右メニュー ズーム 4倍
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.ズーム
						      , false, "4");
                        break;
                    case 4://右メニュー ズーム 8倍
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.ズーム
						      , false, "8");
                        break;
                    case 17://右メニュー フルスクリーン表示　親
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.V4画面
						      , false);
                        break;
                    case 18://右メニュー フルスクリーン表示　子
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.PinP
						      , false);
                        break;
                    case 30://右メニューリセットダイレクトズーム
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.ﾀﾞｲﾚｸﾄｽﾞｰﾑ解除
						      , false);
                        break;
                    case 31://右メニューログアウト
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.SignOut
						      , false);
                        break;
                    case 32://右メニュープレイバック
                        clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.ﾌﾟﾚｲﾊﾞｯｸ
						      , false);
                        break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Handles actions reported by the playback controller opened from menu action 32. Action
		/// 99 clears playbackControllerStart so the menu can open a new controller, and
		/// unsubscribes this handler; removal with a new delegate works because delegate equality
		/// compares target and method. Every other action number is forwarded unchanged as the
		/// FunctionNo of a new request.
		/// </summary>
		private void playback_OnAction(object sender, EventArgs e)
		{
			EventObj eo = new EventObj();
			try
			{

				// A sender that is not a PlaybackController makes the cast throw, and the empty
				// catch below swallows it, so nothing is sent.
				PlaybackController timetableUsr = (PlaybackController)sender;
				if (timetableUsr != null)
				{
					int actionType = timetableUsr.getActionType();
					if (actionType == 99)
					{
						playbackControllerStart = false;
						timetableUsr.playbackActionHandler -= new EventHandler(playback_OnAction);
						timetableUsr = null;
					}
					else
					{
						eo.FunctionNo = timetableUsr.getActionType();
						eo.MonitorWindowNumber = MonitorWindowNumber;
						mc.sendmessage(eo);
						eo = null;
					}
				}
			}
			
			catch
			{
			}
		}

		/// <summary>
		/// Processes an error notice from a view. Nothing happens unless sender is a UserView and
		/// the notice carries ErrorNotice; the notice is then stamped with the view number and IP
		/// address before logging, and all further work also needs mc. The code is tested in a
		/// fixed order: audio state set, VE set, cropping set, then the -2599 to -2500 range. Only
		/// a code matching none of these is handled as a lost connection and forwarded to mc.
		/// </summary>
		private void FrmMonitor_MyOnError(object sender, EventObj e)
		{
			OutputLog.OutputLog("[EVENT]FrmMonitor_MyOnError", LogLevel.INFO);

            //エラー表示
            UserView user = sender as UserView;
			if (user != null && e.ErrorNotice!=null)
			{
				string name = user.Name;
				int lView = user.viewNum;
				e.ErrorNotice.MonitorNo = lView;
				e.ErrorNotice.IPAddress = user.IPAddr;

				OutputLog.OutputLog("[ERROR]PS-API No." + e.ErrorNotice.MonitorNo + ",lView:" + lView + ",ErrorCode [" + e.ErrorNotice.ErrorCode + "] " + e.ErrorNotice.ErrorMes, LogLevel.ERROR);
				if (mc != null)
				{
                    int psapiErrorCode = e.ErrorNotice.ErrorCode;
					// For ASR500 and VISVR views, OnErrorEnable is 0 while the notice is handled.
					// It is set back to 1 at the end, or just before the early return for codes
					// -2394 to -2396.
					if (user.DeviceType == DeviceType_ASR500 || user.DeviceType == DeviceType_VISVR)
					{
						user.OnErrorEnable = 0;
					}
                    // Within the audio state set, only -2320 (send side) and -2319 (receive side)
                    // change anything; other codes in the set are ignored.
                    if (AudioStateError.Contains(psapiErrorCode))
                    {
                        if (psapiErrorCode == -2320)
                        {
                            opeAudioSndErrorMark(user, true);
                        }
                        else if (psapiErrorCode == -2319)
                        {
                            opeAudioRcvError(user, true);
                        }
                    }
                    else if (VEErrorCode.Contains(psapiErrorCode))
                    {
                        // These three VE codes only restore OnErrorEnable and return. They
                        // therefore skip the VE stop, the dialog and the fisheye close at the end
                        // of the method.
                        if (psapiErrorCode == -2394 || psapiErrorCode == -2395 || psapiErrorCode == -2396)
                        {
                            if (user.DeviceType == DeviceType_ASR500 || user.DeviceType == DeviceType_VISVR)
                            {
                                user.OnErrorEnable = 1;
                            }
                            return;
                        }

                        // Any other VE code stops VE on the view, closes the VE selection window
                        // if it is open, and reads a detail number from the error text for the
                        // checks below.
                        this.VEStop(user.viewNum);
                        if (this.VESelectWindow != null)
                        {
                            this.closeVESelectWindow();
                        }

                        int psapiErrorDetail = GetVEErrorDetailFromErrorDescriptionDialog(e.ErrorNotice.ErrorMes);

                        // Only the first fatal VE error is kept: once VEFatalErrorOccurred is
                        // non-zero, it is not overwritten. Code -2392 counts as fatal only when
                        // its detail is in VEFatalErrorCodeDetail, while other codes in
                        // VEFatalErrorCode count regardless. The dialog is shown for every VE code
                        // that reaches this point.
                        if (VEFatalErrorOccurred == 0)
                        {
                            if (VEFatalErrorCode.Contains(psapiErrorCode))
                            {
                                if (psapiErrorCode == -2392)
                                {
                                    if (VEFatalErrorCodeDetail.Contains(psapiErrorDetail))
                                    {
                                        this.VEFatalErrorOccurred = psapiErrorCode;
                                        this.VEFatalErrorOccurredDetail = psapiErrorDetail;
                                    }
                                }
                                else
                                {
                                    this.VEFatalErrorOccurred = psapiErrorCode;
                                    this.VEFatalErrorOccurredDetail = psapiErrorDetail;
                                }
                            }
                        }
                        this.ShowVEErrorDialog(psapiErrorCode, psapiErrorDetail);
                    }
                    else if (CroppingErrorCode.Contains(psapiErrorCode))
                    {
                        this.CroppingStopAndNotify(user.viewNum);
                    }
                    else if (-2599 <= psapiErrorCode && psapiErrorCode <= -2500)
                    {
                        // In this range the flag passed to opeAudioRcvError and
                        // opeAudioSndErrorMark is true for codes that leave the button marks
                        // alone. It is false for codes that also hide Btn_AudioRcvMarkVisible or
                        // Btn_AudioSndMarkVisible. For example, -2513 passes true to both sides,
                        // and -2518 passes false to the receive side and hides only its mark.
                        int psapiErrorMethod = 0;
                        switch (psapiErrorCode)
                        {
                            case -2501:
                            case -2510:
                            case -2511:
                            case -2512:
                                // The method number picks the side: method 43 goes to the send
                                // side, and any other method to the receive side.
                                psapiErrorMethod = this.getPSAPIErrorMethodCode(e.ErrorNotice.ErrorCodeFull);
                                if (psapiErrorMethod == 43)
                                {
                                    opeAudioSndErrorMark(user, true);
                                }
                                else
                                {
                                    opeAudioRcvError(user, true);
                                }
                                break;
                            case -2513:
                            case -2514:
                                opeAudioRcvError(user, true);
                                opeAudioSndErrorMark(user, true);
                                break;
                            case -2515:
                                opeAudioSndErrorMark(user, true);
                                break;
                            case -2516:
                                opeAudioRcvError(user, false);
                                this.Btn_AudioRcvMarkVisible = Visibility.Hidden;
                                this.Btn_AudioSndMarkVisible = Visibility.Hidden;
                                break;
                            case -2518:
                                opeAudioRcvError(user, false);
                                this.Btn_AudioRcvMarkVisible = Visibility.Hidden;
                                break;
                            case -2517:
                            case -2519:
                                this.opeAudioSndErrorMark(user, false);
                                this.Btn_AudioSndMarkVisible = Visibility.Hidden;
                                break;
                            default:
                                // Codes not listed above fall here. -2502 handles both sides with
                                // false and hides both marks, -2590 to -2583 pick one side by
                                // method number as above, and any other code in the range passes
                                // true to both sides.
                                if (psapiErrorCode == -2502)
                                {
                                    opeAudioRcvError(user, false);
                                    this.Btn_AudioRcvMarkVisible = Visibility.Hidden;
                                    opeAudioSndErrorMark(user, false);
                                    this.Btn_AudioSndMarkVisible = Visibility.Hidden;
                                }
                                else if (-2590 <= psapiErrorCode && psapiErrorCode <= -2583)
                                {
                                    psapiErrorMethod = this.getPSAPIErrorMethodCode(e.ErrorNotice.ErrorCodeFull);
                                    if (psapiErrorMethod == 43)
                                    {
                                        opeAudioSndErrorMark(user, false);
                                        this.Btn_AudioSndMarkVisible = Visibility.Hidden;
                                    }
                                    else
                                    {
                                        opeAudioRcvError(user, false);
                                        this.Btn_AudioRcvMarkVisible = Visibility.Hidden;
                                    }
                                }
                                else
                                {
                                    opeAudioRcvError(user, true);
                                    opeAudioSndErrorMark(user, true);
                                }
                                break;

                        }
                    }
                    else
                    {
						// If img wnd closed by mouse over, these icons will remain visible
						if (user.AudioRcvMarkVisible == Visibility.Visible)
						{
							// Lost connection: audio icons still shown are switched to their error
							// icons and receive audio is muted. The privacy mask and drag zoom are
							// cleared before the view itself is stopped.
							user.AudioRcvMute = 1;
							user.AudioRcvMarkVisible = Visibility.Hidden;
							user.AudioRcvErrorMarkVisible = Visibility.Visible;
						}
						if (user.AudioSndMarkVisible == Visibility.Visible)
						{
							user.AudioSndMarkVisible = Visibility.Hidden;
							user.AudioSndErrorMarkVisible = Visibility.Visible;
						}

						if (user.MaskShow)
						{
							user.OpeClearPrivacyMask(false);
						}

						user.opeClearDragzoom();

						//Err表示
						int playIconState = user.getPlayIconState;
						// Play icon state 0 takes the live branch; any other state takes the
						// playback branch below, whose log line records that the view is not live.
						if (playIconState == 0)
						{
							user.ErrorMarkVisible = Visibility.Visible;

							OutputLog.OutputLog("lView.ConnectFlg[" + user.ConnectFlg + "]");
							// A connected live view is stopped, marked disconnected and cleared.
							// If it is the selected view, the snapshot button is disabled as well.
							if (user.ConnectFlg)
							{
								user.PlayControl(1, 1, 0);
								user.ConnectFlg = false;
								user.ClearImage();
								if (user.viewNum == NowSelectViewNum)
								{
									Btn_SnapshotIsEnable = false;
								}
							}

							//２つ以上、ユーザー管理に表示されている場合
							//ASR500サブストリームにおいても、ASR500のliveモードと統合
							if (user.DeviceType == 4 || user.DeviceType == 1 || user.DeviceType == 0 || user.DeviceType == 6
								|| user.DeviceType == DeviceType_ASR500 || user.DeviceType == DeviceType_VISVR)
							{
								// For these device types, one live connection per IP address can
								// serve several views. LiveHDRManageUID marks the address as
								// managed, and LiveHDRManageIPA holds how many further views share
								// it. A count of 0 means this view is the last user, so the
								// connection is closed and the entry removed. A negative count is
								// also closed and removed, but logged as an error.
								if (LiveHDRManageUID.ContainsKey(user.IPAddr))
								{
									OutputLog.OutputLog("LiveHDRManageUID key IPA[" + user.IPAddr + "]");
									LiveHDRManageUID.Remove(user.IPAddr);
									OutputLog.OutputLog("LiveHDRManageUID Remove IPA[" + user.IPAddr + "]");
									if (LiveHDRManageIPA.ContainsKey(user.IPAddr))
									{
										int nConnect = LiveHDRManageIPA[user.IPAddr];
										OutputLog.OutputLog("###MyOnError LiveHDRManageIPA[" + user.IPAddr + "] nConnect数[" + nConnect + "]");
										if (nConnect == 0)
										{//最後だったので、Closeを行う
											user.Close();
											LiveHDRManageIPA.Remove(user.IPAddr);
											OutputLog.OutputLog("LiveHDRManageIPA.Remove IPA[" + user.IPAddr + "]");
										}
										else if (nConnect > 0)
										{//正規数以上なら 
											// With a positive count, this view disconnects and the
											// count drops by one. Each other visible live view on
											// the same address then does the same, and the view
											// that finds the count at 0 closes the connection,
											// removes the entry and ends the loop; the break is
											// needed because the entry no longer exists for the
											// indexer. Example: count 2, shared by this view and
											// views A and B. This view leaves 1, A disconnects and
											// leaves 0, and B closes and removes the entry.
											user.DisConnect();
											LiveHDRManageIPA[user.IPAddr]--;
											foreach (UserView usr in UserViewCtrls)
											{
												if (user.Equals(usr) == false)
												{
													int tPlayIconState = usr.getPlayIconState;
													if ((usr.IPAddr.Equals(user.IPAddr))
														&& (usr.IsVisible == true) && tPlayIconState == 0)
													{//IPAddrが等しく、可視 LIVE LOCAL画面のみ処理するから
														if (LiveHDRManageIPA[user.IPAddr] == 0)
														{//最後に対して Close実施（上の同じ処理）
															if (usr.ConnectFlg)
															{
																usr.PlayControl(1, 1, 0);
																usr.ConnectFlg = false;
																if (usr.MaskShow)
																{
																	usr.OpeClearPrivacyMask(false);
																}
																usr.ClearImage();
															}
															OutputLog.OutputLog("###MyOnError LiveHDRManageIPA[" + user.IPAddr + "] nConnect数[" + LiveHDRManageIPA[user.IPAddr] + "]");
															usr.Close();
															LiveHDRManageIPA.Remove(user.IPAddr);
															OutputLog.OutputLog("LiveHDRManageIPA.Remove IPA[" + user.IPAddr + "]");
															if (usr.ErrorMarkVisible != Visibility.Visible)
															{
																usr.ErrorMarkVisible = Visibility.Visible;
															}
															break;
														}
														else
														{//HTTPTimeOut前に実施　ユーザー管理でHTTPTimeOutを実施
															if (usr.ConnectFlg)
															{
																usr.PlayControl(1, 1, 0);
																usr.ConnectFlg = false;
																if (usr.MaskShow)
																{
																	usr.OpeClearPrivacyMask(false);
																}
																usr.ClearImage();
															}
															OutputLog.OutputLog("###MyOnError LiveHDRManageIPA[" + user.IPAddr + "] nConnect数[" + LiveHDRManageIPA[user.IPAddr] + "]");
															usr.DisConnect();
															LiveHDRManageIPA[user.IPAddr]--;
															OutputLog.OutputLog("###LiveHDRManage Delete IPA[" + user.IPAddr + "] Count[" + LiveHDRManageIPA[user.IPAddr] + "]");
															if (usr.ErrorMarkVisible != Visibility.Visible)
															{
																usr.ErrorMarkVisible = Visibility.Visible;
															}
														}
													}
												}
											}
										}
										else
										{
											user.Close();
											LiveHDRManageIPA.Remove(user.IPAddr);
											OutputLog.OutputLog("###[Error]LiveHDRManageIPA.Remove IPA[" + user.IPAddr + "]");
										}
									}
									else
									{
										// The address is managed but has no share count, so the
										// view's own connection is simply closed.
										user.Close();
									}
								}
								else
								{
									OutputLog.OutputLog("LiveHDRManageUID no key IPA[" + user.IPAddr + "]");
								}
                            }
						}
						else
						{
							OutputLog.OutputLog("###FrmMonitor_MyOnError: PlayState.Liveでない");
							//Syncモードのエラー受け付け１個以上
							if (user.getSyncMarkVisible != Visibility.Visible)
							{
								// Outside sync mode, the view is stopped and closed, then rebuilt
								// from its stored ViewPSAPISet and restarted as live through
								// opeLiveLocal. Audio is checked only for view 0. With no stored
								// IP address, the view is just cleared.
								user.playTimerEnabled(false);
								user.PlayControl(0, 1, 0);
								user.Close();
								user.ConnectFlg = false;
								// If img wnd closed by mouse over, these icons will remain visible
								if (user.AudioRcvMarkVisible == Visibility.Visible)
								{
									user.AudioRcvMute = 1;
									user.AudioRcvMarkVisible = Visibility.Hidden;
									user.AudioRcvErrorMarkVisible = Visibility.Visible;
								}

								user.setPlayIconState(0, 0);
								CgiDecoeder.setPlayState(user.viewNum, CgiDecoeder.CGIPLAYStatus[0]);
								if (user.ViewPSAPISet.IPAddress != null)
								{
									setResolutionALL(user.viewNum);
									setStreamNum(Now_Div_Id, user.viewNum, user.ViewPSAPISet.StreamFormat, user.ViewPSAPISet.IPAddress, user.ViewPSAPISet.CHNo);
									setDispMode(user.viewNum);
									setH264ColorRangeMode(user.viewNum);
									user.setPSAPI(user.ViewPSAPISet);	//Decodeのみ
									setDecResolutionMode(user.viewNum);
									setLiveRate(user.viewNum);
									setMpeg4H264Port(user.viewNum);
									if (user.viewNum == 0)
									{
										opeAudioCheck(user.viewNum);
									}
									usrViewWrap_opeSetPrivacyMask(user, user.IPAddr, user.DispCH);
									opeLiveLocal(user.viewNum);
								}
								else
								{
									user.ClearImage();
								}
							}
							else
							{
								// If img wnd closed by mouse over, these icons will remain visible
								if (user.AudioRcvMarkVisible == Visibility.Visible)
								{
									user.AudioRcvMute = 1;
									user.AudioRcvMarkVisible = Visibility.Hidden;
									user.AudioRcvErrorMarkVisible = Visibility.Visible;
								}

								// In sync mode, the view leaves sync play and its shared
								// connection is released through SyncPlayManageIPAddr, which
								// counts further sync views per address the same way the live
								// counts work above. Each view released here gets HttpTimeout 5
								// and SkipRecordGap 1, and function 18 with OnOff false is sent
								// afterwards.
								user.setSyncMarkVisible(Visibility.Hidden);
								user.playTimerEnabled(false);
								user.PlayControl(0, 1, 0);
								user.ClearImage();
								user.ConnectFlg = false;
								user.setPlayIconState(0, 0);
								CgiDecoeder.setPlayState(user.viewNum, CgiDecoeder.CGIPLAYStatus[0]);
								string addr = user.IPAddr;
								//実機でHTTPTimeOutを実施
								if (SyncPlayManageIPAddr.ContainsKey(addr))
								{
									if (SyncPlayManageIPAddr[addr] > 0)
									{
										user.DisConnect();
										SyncPlayManageIPAddr[addr]--;
										foreach (UserView usr in UserViewCtrls)
										{
											if ((user.Equals(usr) == false)
												&& (usr.IPAddr.Equals(addr))
												&& (usr.IsVisible == true)
												&& (usr.getSyncMarkVisible == Visibility.Visible))
											{//IPAddrが等しく、可視 SYNC画面のみ処理するから
												if (SyncPlayManageIPAddr[addr] == 0)
												{//最後に対して Close実施（上の同じ処理）
													if (usr.ConnectFlg)
													{
														usr.PlayControl(0, 1, 0);
														usr.ConnectFlg = false;
														if (usr.MaskShow)
														{
															usr.OpeClearPrivacyMask(false);
														}
														usr.ClearImage();
													}
													OutputLog.OutputLog("MyOnError SyncPlayManageIPAddr[" + addr + "] nConnect数[" + SyncPlayManageIPAddr[user.IPAddr].ToString() + "]");
													usr.Close();
													SyncPlayManageIPAddr.Remove(addr);
													usr.HttpTimeout = 5;
													usr.SkipRecordGap = 1;
													OutputLog.OutputLog("SyncPlayManageIPAddr.Remove IPA[" + addr + "]");
													if (usr.ErrorMarkVisible != Visibility.Visible)
													{
														usr.ErrorMarkVisible = Visibility.Visible;
													}
													break;
												}
												else
												{
													if (usr.ConnectFlg)
													{
														usr.PlayControl(0, 1, 0);
														usr.ConnectFlg = false;
														if (usr.MaskShow)
														{
															usr.OpeClearPrivacyMask(false);
														}
														usr.ClearImage();
													}
													OutputLog.OutputLog("MyOnError SyncPlayManageIPAddr[" + addr + "] nConnect数[" + SyncPlayManageIPAddr[addr].ToString() + "]");
													usr.DisConnect();
													usr.HttpTimeout = 5;
													usr.SkipRecordGap = 1;
													SyncPlayManageIPAddr[addr]--;
													OutputLog.OutputLog("SyncPlayManageIPAddr Delete IPA[" + addr + "] Count[" + SyncPlayManageIPAddr[addr] + "]");
													if (usr.ErrorMarkVisible != Visibility.Visible)
													{
														usr.ErrorMarkVisible = Visibility.Visible;
													}
												}
											}
										}
									}
									else
									{
										user.Close();
										SyncPlayManageIPAddr.Remove(addr);
									}

								}
								else
								{
									user.Close();
								}
								user.HttpTimeout = 5;
								user.SkipRecordGap = 1;
								EventObj eo = new EventObj();
								eo.FunctionNo = 18;
								eo.OnOff = false;
								eo.MonitorWindowNumber = MonitorWindowNumber;
								mc.sendmessage(eo);
								eo = null;
							}
						}
						// Only lost-connection notices reach this point; the original notice is
						// forwarded to mc with this window's number.
						e.MonitorWindowNumber = MonitorWindowNumber;
						mc.sendmessage(e);
					}
					// Restores error reporting for ASR500 and VISVR views, which was switched off
					// at the start of handling.
					if (user.DeviceType == DeviceType_ASR500 || user.DeviceType == DeviceType_VISVR)
					{
						user.OnErrorEnable = 1;
					}

					//発生したエラーがフィッシュアイカメラのものだった場合
					if (this.NowSelectViewNum == user.viewNum
						&& this.fisheyeControl != null && this.fisheyeControl.Visible)
					{
						//補正用画面を閉じる
						this.fisheyeControl.Close();
					}


				}
			}
			// Clears only the local parameter; the caller's reference to the notice is unaffected.
			e = null;
		}

        /// <summary>
        /// Extracts a method number by keeping the last five digits, dropping the last three, and
        /// returning the two left over as a positive number. Example: -1243123 % 100000 is -43123,
        /// and its % 1000 is -123. Then (-43123 + 123) / 1000 is -43, which is returned as 43. C#
        /// remainders keep the sign of the dividend, which is why the result is made positive at
        /// the end.
        /// </summary>
        private int getPSAPIErrorMethodCode(int errorCode)
        {
            int modErrorCode = errorCode % 100000;
            int modMethodResult = modErrorCode % 1000;
            int divMethodErrorCode = (modErrorCode - modMethodResult) / 1000;
            if (divMethodErrorCode < 0)
            {
                divMethodErrorCode *= -1;
            }
            return divMethodErrorCode;
        }

    }
}
