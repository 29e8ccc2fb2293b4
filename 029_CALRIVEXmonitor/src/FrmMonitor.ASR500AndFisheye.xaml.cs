/*
 * Connects the monitor window's tiles (UserView) to the live controls in ASR500MultiLiveCtrls, and
 * sets how fisheye images are corrected and cropped. There is one UserEvAPI per address, shared by
 * every UserView with that IPAddr. Each view is registered in it as a MonitorInfo and is found by
 * comparing WindowHandle with the view's GetUserControlHandle. The ASR500_ handlers do that
 * lookup, then either call the shared control or write the result back into properties of the
 * sending view; the control's error and play-status events are routed back to views the same way.
 * Fisheye crop settings are kept in FisheyeCropInfo under the key "IPAddr DispCH", so every tile
 * showing one channel shares them. FisheyeModeCheck decides whether a tile shows corrected crops,
 * SelectFCropStyle and setFisheyeCropStyle apply a crop style, and SelectAreaFrameDispCheck and
 * ShowFisheyeControl update the PTZ area frame and the crop dialog.
 */
namespace CALRIVEX.monitor
{
	using System;
	using System.Timers;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;
	using System.Diagnostics;
	using System.Threading;
	using CALRIVEX.monitor.ImageWindow;
	using CALRIVEX.monitor.WriteLog;
	using CALRIVEX.Lib.EvApi;
	using CALRIVEX.Lib.WriteLog;
		
	/// <summary>
	/// FrmMonitor.xaml に対するインタラクション ロジック
	/// </summary>
	public partial class FrmMonitor : Window
	{
		#region ■ASR500ライブ受信

		/// <summary>
		/// PTZ受信操作時の処理
		/// ライブから見て反転した数値を受け取っている。
		/// </summary>
		/// <param name="sender">参照元</param>
		/// <param name="data">参照data</param>
		private void ASR500_PlayControl(object sender, PlayControlArgs data)
		{
			// 参照元情報を変数へ
			UserView target = (UserView)sender;

			// 変数
			string ipaddr;
			IntPtr userCtrlHandle;

			ipaddr = target.IPAddr;
			userCtrlHandle = target.GetUserControlHandle();

			//ユーザーコントロールの参照取得
			if (ASR500MultiLiveCtrls.ContainsKey(ipaddr))
			{
				// Only CommandB 1 unregisters this view; for any other command the handler only
				// checks below whether the shared control still has monitors.
				int commandb = data.CommandB;
				if (commandb == 1)
				{
					// The view's handle may already be gone from the shared control, so
					// DelMonitorInfo runs only after the handle is found among its MonitorInfo
					// entries.
					bool fgFind = false;
					// 受信コントロールのハンドルが存在するか調べる
					for (int i = 0; i < ASR500MultiLiveCtrls[ipaddr].GetMonitorInfoNum(); i++)
					{
						if (ASR500MultiLiveCtrls[ipaddr].GetMonitorInfo(i).WindowHandle == userCtrlHandle)
						{
							fgFind = true;
							break;
						}
					}

					// MonitorInfo存在した場合にCloseを呼ぶ
					if (fgFind)
					{
						//停止チェック（mute時の音声解除）
						if (target.viewNum == 0)
						{
							ASR500MultiLiveCtrls[ipaddr].Mute = 1;
						}

						//停止チェック（線を残さないための）
						if (ASR500MultiLiveCtrls[ipaddr].GetMonitorInfoNum() <= 1)
						{
							// The command is passed to the shared control only when this view is
							// its last registered monitor, so other views on the same address keep
							// receiving.
							ASR500MultiLiveCtrls[ipaddr].PlayControl(data.CommandB, data.Speed); //受信モード
						}

						//受信終了                                                          
						ASR500MultiLiveCtrls[ipaddr].DelMonitorInfo(userCtrlHandle); // 受信ｸﾗｽ削除(終了)
					}
				}

				// 受信抜け防止
				// MonitorInfo数が0かどうか調べる
				if (ASR500MultiLiveCtrls[ipaddr].GetMonitorInfoNum() < 1)
				{
					// ライブクラスクローズ
					// サーバーへStreamEnd送信
					// サーバーへ受信継続したい情報送信
					ASR500MultiLiveCtrls[ipaddr].Close();
				}
			}
		}

		/// <summary>
		/// モニター情報更新イベント
		/// </summary>
		/// <param name="sender">参照元</param>
		/// <param name="args">参照パラメーター</param>
		private void ASR500_MonitorInfoUpdate(object sender, EventArgs args)
		{
			// 参照元情報を参照
			UserView target = (UserView)sender;

			// 変数
			string ipaddr;
			IntPtr userCtrlHandle;
			UserEvAPI userCtrl = null;
			// Both results keep their "not found" values (-1 and an empty MonitorInfo) when the
			// address is unknown or the handle is not registered; they are still written back so
			// the view never keeps stale data.
			int playStatus = -1;
			UserEvAPI.MonitorInfo info = new UserEvAPI.MonitorInfo();

			ipaddr = target.IPAddr;
			userCtrlHandle = target.GetUserControlHandle();
			//ユーザーコントロールの参照取得
			if (ASR500MultiLiveCtrls.ContainsKey(ipaddr))
			{
				userCtrl = ASR500MultiLiveCtrls[ipaddr];

				// 受信コントロールのハンドルが存在するか調べる
				for (int i = 0; i < userCtrl.GetMonitorInfoNum(); i++)
				{
					UserEvAPI.MonitorInfo mi = userCtrl.GetMonitorInfo(i);
					if (mi.WindowHandle == userCtrlHandle)
					{
						info = mi;
						// PSAPIPlayStatus belongs to the shared control, not to this MonitorInfo,
						// so every view on one address reads the same play status.
						playStatus = userCtrl.PSAPIPlayStatus;
						break;
					}
				}
			}

			// The handler returns its result by setting properties on the sender, so the view must
			// read them after raising the event.
			target.ASR500MonitorInfo = info; // DisplayWindowNoが埋まった受け渡し
			target.ASR500PlayStatus = playStatus;
		}

		/// <summary>
		/// PictureBoxの描画範囲取得イベント
		/// </summary>
		/// <param name="sender">参照元</param>
		/// <param name="args">参照パラメーター</param>
		private void ASR500_GetPicturePosition(object sender, EventArgs args)
		{
			// 参照元情報を参照
			UserView target = (UserView)sender;

			// 変数
			string ipaddr;
			IntPtr userCtrlHandle;

			ipaddr = target.IPAddr;
			userCtrlHandle = target.GetUserControlHandle();
			//ユーザーコントロールの参照取得
			if (ASR500MultiLiveCtrls.ContainsKey(ipaddr))
			{
				UserEvAPI userCtrl = ASR500MultiLiveCtrls[ipaddr];

				// SetCurrentMonitor must come first: GetPicturePosition updates whichever monitor
				// is current, and the entry read back below is this view's only when that monitor
				// is the view's own handle.
				ASR500MultiLiveCtrls[ipaddr].SetCurrentMonitor(userCtrlHandle);//アクティブ画面を指定
				ASR500MultiLiveCtrls[ipaddr].GetPicturePosition();// アクティブなモニターの更新

				UserEvAPI.MonitorInfo info = new UserEvAPI.MonitorInfo();

				// 受信コントロールのハンドルが存在するか調べる
				for (int i = 0; i < ASR500MultiLiveCtrls[ipaddr].GetMonitorInfoNum(); i++)
				{
					UserEvAPI.MonitorInfo mi = ASR500MultiLiveCtrls[ipaddr].GetMonitorInfo(i);
					if (mi.WindowHandle == userCtrlHandle)
					{
						info = mi;
						break;
					}
				}

				// Unlike ASR500_MonitorInfoUpdate, the view's ASR500MonitorInfo is left untouched
				// when the address has no live control.
				target.ASR500MonitorInfo = info;
			}
		}

		/// <summary>
		/// 画像保存イベント
		/// </summary>
		/// <param name="sender">参照元</param>
		/// <param name="args">参照パラメーター</param>
		private void ASR500_SaveImage(object sender, EventArgsString args)
		{
			// 参照元情報を参照
			UserView target = (UserView)sender;

			// 変数
			string ipaddr;
			IntPtr userCtrlHandle;

			ipaddr = target.IPAddr;
			userCtrlHandle = target.GetUserControlHandle();

			//ユーザーコントロールの参照取得
			if (ASR500MultiLiveCtrls.ContainsKey(ipaddr))
			{
				UserEvAPI userCtrl = ASR500MultiLiveCtrls[ipaddr];

				// Selecting this view's handle first makes the save apply to this tile rather than
				// to another tile sharing the control; args.StringParam is passed through
				// unchanged.
				ASR500MultiLiveCtrls[ipaddr].SetCurrentMonitor(userCtrlHandle);//アクティブ画面を指定
				ASR500MultiLiveCtrls[ipaddr].SaveImage(args.StringParam);// 保存
			}
		}

		/// <summary>
		/// 画像消去のイベント
		/// </summary>
		/// <param name="sender">参照元</param>
		/// <param name="args">参照パラメーター</param>
		private void ASR500_ClearImage(object sender, EventArgs args)
		{
			// 参照元情報を参照
			UserView target = (UserView)sender;

			// 変数
			string ipaddr;
			IntPtr userCtrlHandle;

			ipaddr = target.IPAddr;
			userCtrlHandle = target.GetUserControlHandle();

			//ユーザーコントロールの参照取得
			if (ASR500MultiLiveCtrls.ContainsKey(ipaddr))
			{
				UserEvAPI userCtrl = ASR500MultiLiveCtrls[ipaddr];

				// As with saving, the current monitor is switched to this view before clearing, so
				// only this tile's image is cleared.
				ASR500MultiLiveCtrls[ipaddr].SetCurrentMonitor(userCtrlHandle);//アクティブ画面を指定
				ASR500MultiLiveCtrls[ipaddr].ClearImage();
			}
		}

		/// <summary>
		/// モニターハンドル存在チェック
		/// </summary>
		/// <param name="sender">参照元</param>
		/// <param name="args">参照パラメーター</param>
		private void ASR500_CheckMonitorInfoRegisterd(object sender, EventArgs args)
		{
			// 参照元情報を参照
			UserView target = (UserView)sender;

			// 変数
			string ipaddr;
			IntPtr userCtrlHandle;
			bool regFlag = false;

			ipaddr = target.IPAddr;
			userCtrlHandle = target.GetUserControlHandle();

			//ユーザーコントロールの参照取得
			if (ASR500MultiLiveCtrls.ContainsKey(ipaddr))
			{
				UserEvAPI userCtrl = ASR500MultiLiveCtrls[ipaddr];

				// 受信コントロールのハンドルが存在するか調べる
				for (int i = 0; i < userCtrl.GetMonitorInfoNum(); i++)
				{
					if (userCtrl.GetMonitorInfo(i).WindowHandle == userCtrlHandle)
					{
						regFlag = true;
						break;
					}
				}
			}

			// Also written back when the address is unknown, in which case it is false.
			target.ASR500MulitLiveMonitorInfoRegisterd = regFlag;
		}

		/// <summary>
		/// ASR500ライブへのエラー通知
		/// </summary>
		/// <param name="sender">参照元</param>
		/// <param name="data">参照パラメーター</param>
		private void ASR500_OnError(object sender, ErrorArgs data)
		{
			// Unlike the other handlers, the sender here is the shared live control, and the
			// handler works out which views the error concerns.
			UserEvAPI userCtrl = (UserEvAPI)sender;

			// ライブクラスOnErrorが発生
			OutputLog.OutputLog("###ASR500_OnError(forMultiLive) IPA:" + userCtrl.IPAddr.ToString() + " ErrorCode:" + data.ErrorCode.ToString() + ",ErrorDescription:" + data.Description, LogLevel.ERROR);

			// だれに通知するか取得
			uint[] cameraID = data.Detail.CameraID;
			// A view can be added more than once when several listed CameraIDs match its entries;
			// each addition leads to one ASR500_OnErrorDirectCall.
			List<UserView> targetUserCtrls = new List<UserView>();

			//多画面で全てが対象になるケースは配列で0が渡されるので
			//それぞれにOnError用の処理を呼ぶようにする。
			if (cameraID.Length == 0 || (cameraID.Length == 1 && cameraID[0] == 0))
			{
				// この装置で受信中の画面を全て取得
				for (int i = 0; i < userCtrl.GetMonitorInfoNum(); i++)
				{
					UserEvAPI.MonitorInfo monitorInfo = userCtrl.GetMonitorInfo(i);

					// 対象のUserView取得
					foreach (UserView ctrl in this.UserViewCtrls)
					{
						if (ctrl.GetUserControlHandle() == monitorInfo.WindowHandle)
						{
							targetUserCtrls.Add(ctrl);
							break;
						}
					}
				}
			}
			else
			{
				// 指定CameraIDで受信中の画面を全て取得
				for (int i = 0; i < cameraID.Length; i++)
				{
					// この装置で受信中の画面を全て取得
					for (int k = 0; k < userCtrl.GetMonitorInfoNum(); k++)
					{
						UserEvAPI.MonitorInfo monitorInfo = userCtrl.GetMonitorInfo(k);

						// 指定CameraIDで検索
						if (monitorInfo.CameraID == cameraID[i])
						{
							// 対象のUserViewから検索
							foreach (UserView ctrl in this.UserViewCtrls)
							{
								if (ctrl.GetUserControlHandle() == monitorInfo.WindowHandle)
								{
									targetUserCtrls.Add(ctrl);
									break;
								}
							}
						}
					}
				}
			}

			// 全ての通知する対象のUserViewに対してエラー通知処理を実行していく。
			for (int i = 0; i < targetUserCtrls.Count; i++)
			{
				targetUserCtrls[i].ASR500_OnErrorDirectCall(sender, data);
			}
		}

		/// <summary>
		/// ASR500ライブへの受信状態通知
		/// </summary>
		/// <param name="sender">参照元</param>
		/// <param name="data">参照パラメーター</param>
		private void ASR500_OnPSAPIPlayStatus(object sender, PSAPIPlayStatusArgs data)
		{
			// 変数
			UserEvAPI ev = (UserEvAPI)sender;
			uint cameraIndex = data.CameraIndex;

			// PSAPIPlayStatusを受け取るvtusを検索
			for (int i = 0; i < ev.GetMonitorInfoNum(); i++)
			{
				UserEvAPI.MonitorInfo mnFInfo = ev.GetMonitorInfo(i);
				// Monitors are matched by CameraIndex, not by CameraID as in ASR500_OnError.
				if (mnFInfo.CameraIndex == cameraIndex)
				{
					// UserViewを探す
					foreach (UserView ctrl in this.UserViewCtrls)
					{
						if (ctrl.GetUserControlHandle() == mnFInfo.WindowHandle)
						{
							// There is no break after a match, so every UserView whose handle
							// equals the monitor's WindowHandle receives the status.
							ctrl.ASR500_OnPlayStatusDirectCall(ctrl, data);
						}
					}
				}
			}
		}

		/// <summary>
		/// 音声出力ON/OFF状態反映イベント
		/// </summary>
		/// <param name="sender">参照元</param>
		/// <param name="args">参照パラメーター</param>
		private void ASR500_Mute(object sender, EventArgs args)
		{
			// 参照元情報を参照
			UserView target = (UserView)sender;

			// ライブクラスの音声出力ON/OFFを反映
			string ipaddr = target.IPAddr;
			if (ASR500MultiLiveCtrls.ContainsKey(ipaddr))
			{
				// Mute is a property of the shared control, so setting it from one view changes
				// the audio for every view on the same address.
				ASR500MultiLiveCtrls[ipaddr].Mute = target.AudioRcvMute;
			}

		}
		#endregion

		#region ■魚眼表示

		/// <summary>
		/// 指定 viewNumが魚眼カメラの場合の、画像補正設定情報
		/// </summary>
		/// <param name="viewNum">指定viewNum</param>
		/// <returns>-1:魚眼カメラの表示ではない，0:360°実画面の場合，1:部分補正表示の場合</returns>
		public int FisheyeModeCheck(int viewNum)
		{
			int retFisheyeMode = -1;

			// A negative viewNum skips every check and returns -1.
			if (0 <= viewNum)
			{
				// 指定viewNumの情報取得
				UserView vtus = this.UserViewCtrls[viewNum];

				if (!vtus.IsFisheyeCamera())
				{
					// 魚眼カメラじゃない
					return -1;
				}

				int fisheyeImageMode = vtus.FisheyeImageMode;
				// Worked cases: mode 0 gives -1; 0x0B, 0x0C, 0x14 or 0x15 give 1; the longer list
				// depends on the stream; any other value gives 0.
				if (fisheyeImageMode == 0)
				{
					retFisheyeMode = -1;
				}
				else if ((fisheyeImageMode == 0x0B) || (fisheyeImageMode == 0x0C) || (fisheyeImageMode == 0x14) || (fisheyeImageMode == 0x15))
				{
					retFisheyeMode = 1;
				}
				else if ((fisheyeImageMode == 0x0E) || (fisheyeImageMode == 0x0F) || (fisheyeImageMode == 0x11) || (fisheyeImageMode == 0x12) || (fisheyeImageMode == 0x10) || (fisheyeImageMode == 0x19) || (fisheyeImageMode == 0x1A) || (fisheyeImageMode == 0x1B) || (fisheyeImageMode == 0x1C) || (fisheyeImageMode == 0x1D) || (fisheyeImageMode == 0x1E))
				{
					// JpegとH264の場合の対応
					int nowStreamFormat = vtus.StreamFormat;
					// With StreamFormat 0 the result rests on JpegImageType alone: 3 gives 1,
					// anything else gives 0, whatever the device type.
					if (nowStreamFormat == 0)// Jpeg
					{
						int nowJpegImageType = vtus.JpegImageType;
						if (nowJpegImageType == 3)// 魚眼補正Jpeg
						{
							retFisheyeMode = 1;
						}
						else
						{
							retFisheyeMode = 0;
						}
					}
					else if (vtus.DeviceType == 2)
					{
						// カメラの場合復路用ストリーム設定が存在する様に
						// FisheyeModeが1streammodeだった場合2stream以上を選択してたら
						// 強制的に2錐のモードに切り替える,後は補正するときに画角を選択する。。
						int nowStreamNumber = vtus.StreamNumber;

						switch (fisheyeImageMode)
						{
							case 0x10:
							case 0x19:
							case 0x1A:
							case 0x1B:
							case 0x1C:
							case 0x1D:
							case 0x1E:
								// For 0x10 and 0x19 to 0x1E, stream 1 gives 1; for the remaining
								// listed modes (0x0E, 0x0F, 0x11, 0x12), stream 2 gives 1.
								// Example: mode 0x0E, StreamFormat 2, DeviceType 2, StreamNumber 2
								// gives 1.
								if (nowStreamNumber == 1)
								{
									retFisheyeMode = 1;
								}
								else
								{
									retFisheyeMode = 0;
								}
								break;
							default:
								if (nowStreamNumber == 2)
								{
									retFisheyeMode = 1;
								}
								else
								{
									retFisheyeMode = 0;
								}
								break;
						}
					}
					else
					{
						retFisheyeMode = 0;
					}
				}
				else
				{
					retFisheyeMode = 0;
				}
			}
			return retFisheyeMode;
		}

		/// <summary>
		/// 選択中の画像フレームが魚眼補正表示領域を選択可能かのチェック
		/// </summary>
		/// <returns></returns>
		private int ShowFisheyeControl()
		{
			// Always returns 0; the effect is showing or updating the dialog.
			if (NowSelectViewNum < 0) return 0;
			if (!UserViewCtrls[NowSelectViewNum].IsVisible) return 0;

			// 左右クワッド　4分割　4分割から切り替えた時
			int fisheyeMode = this.FisheyeModeCheck(NowSelectViewNum);

			if (fisheyeMode == 1)
			{
				//魚眼コントロール表示
				string fisheyeInfoKey = UserViewCtrls[NowSelectViewNum].IPAddr + " " + UserViewCtrls[NowSelectViewNum].DispCH.ToString();
				ImageCorrectCropInfo imgCorrectCropInfo;

				if (FisheyeCropInfo.ContainsKey(fisheyeInfoKey))
				{
					imgCorrectCropInfo = FisheyeCropInfo[fisheyeInfoKey];
				}
				else
				{
					imgCorrectCropInfo = FisheyeCropInfoDefaultValue();
					FisheyeCropInfo[fisheyeInfoKey] = imgCorrectCropInfo;
				}

				// The dialog is shown only when the tile already has a non-zero crop style.
				if (UserViewCtrls[NowSelectViewNum].GetFCropStyle() != 0)
				{
					// The dialog is built and subscribed only once. Later calls reuse it and
					// refresh only the crop points and mode, so its PSAPI settings stay those of
					// the tile first shown.
					if (fisheyeControl == null)
					{
						fisheyeControl = new FisheyeControlWF();
						fisheyeControl.CropPosChange += new EventHandler(FisheyeControlCropPosChange);
						fisheyeControl.ClosingFisheControl += new EventHandler(ClosingFisheControl);
						fisheyeControl.ErrorOccurred += new EventHandler(FisheyeControlErrorOccurred);

						if (0 <= this.NowSelectViewNum)
						{
							FisheyeControlWF.PSAPISettings pSAPISettings = new FisheyeControlWF.PSAPISettings();
							pSAPISettings.IPAddr = this.UserViewCtrls[NowSelectViewNum].IPAddr;
							pSAPISettings.HttpPort = this.UserViewCtrls[NowSelectViewNum].HttpPort;
							pSAPISettings.DispCH = this.UserViewCtrls[NowSelectViewNum].DispCH;
							pSAPISettings.DeviceType = this.UserViewCtrls[NowSelectViewNum].DeviceType;
							pSAPISettings.UserName = this.UserViewCtrls[NowSelectViewNum].UserName;
							pSAPISettings.Password = this.UserViewCtrls[NowSelectViewNum].Password;
							pSAPISettings.StreamFormat = this.UserViewCtrls[NowSelectViewNum].StreamFormat;
							pSAPISettings.StreamNumber = this.UserViewCtrls[NowSelectViewNum].StreamNumber;
							pSAPISettings.InternetMode = this.UserViewCtrls[NowSelectViewNum].InternetMode;
							pSAPISettings.JPEGResolution = this.UserViewCtrls[NowSelectViewNum].JPEGResolution;
							pSAPISettings.MPEG4Resolution = this.UserViewCtrls[NowSelectViewNum].MPEG4Resolution;
							pSAPISettings.H264Resolution = this.UserViewCtrls[NowSelectViewNum].H264Resolution;
							pSAPISettings.MulticastAutoConf = this.UserViewCtrls[NowSelectViewNum].MulticastAutoConf;
							fisheyeControl.setPSAPI(pSAPISettings);
						}

						//位置調整
						int cntrlWidth = fisheyeControl.Width;
						int cntrlHeight = fisheyeControl.Height;
						// Centres the dialog on this window. Example: Left 100, Width 1000 and a
						// dialog 300 wide give x = 100 + 500 - 150 = 450.
						fisheyeControl.Location = new System.Drawing.Point(Convert.ToInt32(this.Left + this.Width / 2.0 - cntrlWidth / 2), Convert.ToInt32(this.Top + this.Height / 2.0 - cntrlHeight / 2));
					}
					//位置調整
					fisheyeControl.SetCropPos(1, imgCorrectCropInfo.Area1.xPos, imgCorrectCropInfo.Area1.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
					fisheyeControl.SetCropPos(2, imgCorrectCropInfo.Area2.xPos, imgCorrectCropInfo.Area2.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
					fisheyeControl.SetCropPos(3, imgCorrectCropInfo.Area3.xPos, imgCorrectCropInfo.Area3.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
					fisheyeControl.SetCropPos(4, imgCorrectCropInfo.Area4.xPos, imgCorrectCropInfo.Area4.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);

					fisheyeControl.FisheyeControlMode = imgCorrectCropInfo.CropStyle;
					fisheyeControl.TopMost = true;
					fisheyeControl.Show();
				}
			}
			return 0;
		}

		/// <summary>
		/// 魚眼補正切出形状選択
		/// </summary>
		/// <param name="FCropStyle"></param>
		/// <returns></returns>
		private int SelectFCropStyle(int FCropStyle)
		{
			if (NowSelectViewNum < 0) return 0;
			try
			{
				// Style 0 closes a visible dialog, but the style is still stored and applied
				// below.
				if (FCropStyle == 0)
				{
					//通常画像選択時は魚眼使用するダイアログを閉じる
					if (fisheyeControl != null)
					{
						if (fisheyeControl.Visible == true)
						{
							fisheyeControl.Close();
						}
					}
				}

				//魚眼カメラの補正情報取得
				string fisheyeInfoKey = this.UserViewCtrls[NowSelectViewNum].IPAddr + " " + this.UserViewCtrls[NowSelectViewNum].DispCH.ToString();
				ImageCorrectCropInfo imgCorrectCropInfo;

				if (this.FisheyeCropInfo.ContainsKey(fisheyeInfoKey))
				{
					imgCorrectCropInfo = this.FisheyeCropInfo[fisheyeInfoKey];
				}
				else
				{
					imgCorrectCropInfo = this.FisheyeCropInfoDefaultValue();
					this.FisheyeCropInfo[fisheyeInfoKey] = imgCorrectCropInfo;
				}

				imgCorrectCropInfo.CropStyle = FCropStyle;

				// GetImageResolution is read as a status; only 0 lets the current resolution
				// rescale the stored points.
				int retFUNRET = this.UserViewCtrls[NowSelectViewNum].GetImageResolution;

				if (retFUNRET == 0)//標準画質
				{
					int nowWidth = this.UserViewCtrls[NowSelectViewNum].ImageResolutionWidth;
					int nowHeight = this.UserViewCtrls[NowSelectViewNum].ImageResolutionHeight;

					if (0 < nowWidth)
					{
						// Rescales stored points to the current resolution. Example: stored
						// 1280x960 with Area1 (640,192), current 2048x1536 gives a ratio of 1.6
						// and Area1 (1024,307), since 307.2 is truncated. A stored size of 0 keeps
						// a ratio of 1.0, and a current size of 0 leaves that axis unchanged.
						double ratioX = 1.0;
						if (0 < imgCorrectCropInfo.ImageWidth)
						{
							ratioX = nowWidth / (double)imgCorrectCropInfo.ImageWidth;
						}
						imgCorrectCropInfo.Area1.xPos = (int)(imgCorrectCropInfo.Area1.xPos * ratioX);
						imgCorrectCropInfo.Area2.xPos = (int)(imgCorrectCropInfo.Area2.xPos * ratioX);
						imgCorrectCropInfo.Area3.xPos = (int)(imgCorrectCropInfo.Area3.xPos * ratioX);
						imgCorrectCropInfo.Area4.xPos = (int)(imgCorrectCropInfo.Area4.xPos * ratioX);
						imgCorrectCropInfo.ImageWidth = nowWidth;
					}

					if (0 < nowHeight)
					{
						double ratioY = 1.0;
						if (0 < imgCorrectCropInfo.ImageHeight)
						{
							ratioY = nowHeight / (double)imgCorrectCropInfo.ImageHeight;
						}
						imgCorrectCropInfo.Area1.yPos = (int)(imgCorrectCropInfo.Area1.yPos * ratioY);
						imgCorrectCropInfo.Area2.yPos = (int)(imgCorrectCropInfo.Area2.yPos * ratioY);
						imgCorrectCropInfo.Area3.yPos = (int)(imgCorrectCropInfo.Area3.yPos * ratioY);
						imgCorrectCropInfo.Area4.yPos = (int)(imgCorrectCropInfo.Area4.yPos * ratioY);
						imgCorrectCropInfo.ImageHeight = nowHeight;
					}
				}

				int nowFCropWidth = 0;
				int nowFCropHeight = 0;

				//魚眼補正の実行
				if (1280 <= imgCorrectCropInfo.ImageWidth)
				{
					//切り出しサイズ確認
					retFUNRET = GetFisheyeCropSize(imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight, imgCorrectCropInfo.CropStyle, out nowFCropWidth, out nowFCropHeight);

					if (retFUNRET == 0)
					{
						// The crop size is passed only when GetFisheyeCropSize returns 0, which it
						// does on every path shown.
						this.UserViewCtrls[NowSelectViewNum].SetFCropSize(nowFCropWidth, nowFCropHeight, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
					}

					this.UserViewCtrls[NowSelectViewNum].SetFCropPos(1, imgCorrectCropInfo.Area1.xPos, imgCorrectCropInfo.Area1.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
					this.UserViewCtrls[NowSelectViewNum].SetFCropPos(2, imgCorrectCropInfo.Area2.xPos, imgCorrectCropInfo.Area2.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
					this.UserViewCtrls[NowSelectViewNum].SetFCropPos(3, imgCorrectCropInfo.Area3.xPos, imgCorrectCropInfo.Area3.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
					this.UserViewCtrls[NowSelectViewNum].SetFCropPos(4, imgCorrectCropInfo.Area4.xPos, imgCorrectCropInfo.Area4.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
					// Splits DIV_1 to DIV_4 keep the chosen style; any other split forces style 0.
					if ((this.Now_Div_Id == DIV.DIV_1) || (this.Now_Div_Id == DIV.DIV_2) || (this.Now_Div_Id == DIV.DIV_3) || (this.Now_Div_Id == DIV.DIV_4))
					{
						//分割数1,2,3,4対応のみ
						this.UserViewCtrls[NowSelectViewNum].SetFCropStyle(imgCorrectCropInfo.CropStyle);
					}
					else
					{
						this.UserViewCtrls[NowSelectViewNum].SetFCropStyle(0);
					}
				}
				else
				{
					this.UserViewCtrls[NowSelectViewNum].SetFCropStyle(0);
				}


				if (this.UserViewCtrls[NowSelectViewNum].GetFCropStyle() == 2)
				{
					//初期位置にFisheyeImageマウスカーソル。
					this.zoom(1);
				}

				// Writing the info back keeps the dictionary entry holding the rescaled points and
				// the new style whether ImageCorrectCropInfo is a class or a struct.
				this.FisheyeCropInfo[fisheyeInfoKey] = imgCorrectCropInfo;

				//分割が2つ以上の場合、補正情報が同じ画面も補正の
				foreach (UserView ctrl in this.UserViewCtrls)
				{
					//選択中の画面か？
					if (ctrl.viewNum != NowSelectViewNum)
					{
						string childFisheyeInfoKey = ctrl.IPAddr + " " + ctrl.DispCH.ToString();

						if (childFisheyeInfoKey.Equals(fisheyeInfoKey))/* 一致するか？ */
						{
							//画面が表示状態か？
							if (ctrl.IsVisible == true)
							{
								if (1280 <= imgCorrectCropInfo.ImageWidth)
								{
									ctrl.SetFCropSize(nowFCropWidth, nowFCropHeight, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
									ctrl.SetFCropPos(1, imgCorrectCropInfo.Area1.xPos, imgCorrectCropInfo.Area1.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
									ctrl.SetFCropPos(2, imgCorrectCropInfo.Area2.xPos, imgCorrectCropInfo.Area2.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
									ctrl.SetFCropPos(3, imgCorrectCropInfo.Area3.xPos, imgCorrectCropInfo.Area3.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);
									ctrl.SetFCropPos(4, imgCorrectCropInfo.Area4.xPos, imgCorrectCropInfo.Area4.yPos, imgCorrectCropInfo.ImageWidth, imgCorrectCropInfo.ImageHeight);

									if ((Now_Div_Id == DIV.DIV_1) || (Now_Div_Id == DIV.DIV_2) || (Now_Div_Id == DIV.DIV_3) || (Now_Div_Id == DIV.DIV_4))
									{
										ctrl.SetFCropStyle(imgCorrectCropInfo.CropStyle);
									}
									else
									{
										ctrl.SetFCropStyle(0);
									}
								}
								else
								{
									ctrl.SetFCropStyle(0);
								}

								// Checks the selected tile's style, not ctrl's; it is the same
								// whenever ctrl got the stored style.
								if (this.UserViewCtrls[NowSelectViewNum].GetFCropStyle() == 2)
								{
									//初期位置にFisheyeImageマウスカーソル。
									this.zoom(1, ctrl.viewNum);
								}
							}
						}
					}
				}
 
				// 魚眼補正表示領域の矩形描画のオン／オフ
				this.SelectAreaFrameDispCheck();

				//振り向き補正ダイアログの表示状態なので、振り向き補正ダイアログの表示状態に同期
				if (fisheyeControl != null)
				{
					if ( 0 < fisheyeControl.Visible.GetHashCode() )
					{
						fisheyeControl.FisheyeControlMode = FCropStyle;
					}
				}

				// Runs after all tiles are updated, so the notice reflects the final styles.
				NotifyFisheyeCropState();
			}
			catch (Exception ex1)
			{
				// Any exception is only traced, and the method still returns 0.
				Trace.WriteLine(ex1.Message);
			}
			return 0;
		}

		/// <summary>
		/// 魚眼カメラの選択中のimageframeをPTZで制御可能表示している場合は
		/// 画像フレームの矩形描画を表示してPTZ範囲を通知するかどうかのチェック
		/// </summary>
		/// <returns>-1:PTZ表示が不可の場合,0:通常終了</returns>
		public int SelectAreaFrameDispCheck()
		{
			// Returns -1 only when no tile is selected; otherwise 0.
			int retFUNRET = -1;

			OutputLog.OutputLog("[CALL]SelectAreaFrameDispCheck ", LogLevel.INFO);

			if (0 <= this.NowSelectViewNum)
			{
				UserView nowViewCroll = this.UserViewCtrls[NowSelectViewNum];

				int _imageMode = -1;
				int _fisheyeMode = -1;

				// SingleMode 通常カメラ、フィッシュアイカメラで通常表示 では表示処理終了
				_imageMode = this.ImageMode4PTZCheck(nowViewCroll.viewNum);
				_fisheyeMode = this.FisheyeModeCheck(nowViewCroll.viewNum);



				int fCropStyle = nowViewCroll.GetFCropStyle();

				bool ptzDispChk = false;

				// DeviceType 2 also shows the frame when ImageMode4PTZCheck returns 1; every
				// device type shows it for a corrected fisheye tile in crop style 2.
				if (nowViewCroll.DeviceType == 2)/* カメラ */
				{
					if ((_imageMode == 1) || (_fisheyeMode == 1 && fCropStyle == 2))
					{
						ptzDispChk = true;
					}
				}
				else
				{
					if ( _fisheyeMode == 1 && fCropStyle == 2)
					{
						ptzDispChk = true;
					}
				}

				if (ptzDispChk == true)
				{
					// A negative area is raised to 0 when the frame is shown, and the area is
					// reset to -1 when it is hidden, so the notice below always gets a consistent
					// pair.
					if (nowViewCroll.QuadPTZSelectArea < 0)
					{
						nowViewCroll.QuadPTZSelectArea = 0;
					}
					nowViewCroll.QuadPTZSelectAreaVisible = true;

				}
				else
				{
					nowViewCroll.QuadPTZSelectArea = -1;
					nowViewCroll.QuadPTZSelectAreaVisible = false;
				}

				//--備考
				//画像フレーム全域で操作可能とする場合はViewStateのQuadPTZSelectAreaに-1を渡せばよい。

				// PTZ表示位置を送信する為のメソッド呼び出し
				this.ScreenPositionNotice(nowViewCroll.QuadPTZSelectAreaVisible, nowViewCroll.QuadPTZSelectArea);
				
				retFUNRET = 0;
			}
			return retFUNRET;
		}

		/// <summary>
		/// 魚眼カメラ内部のCropInfoの取得　デフォルト値入力
		/// </summary>
		/// <returns></returns>
		private ImageCorrectCropInfo FisheyeCropInfoDefaultValue()
		{
			ImageCorrectCropInfo retimageCorrectCropInfo;
			retimageCorrectCropInfo = new ImageCorrectCropInfo();

			CALRIVEX.Lib.RegistryAccess.ClsRegAccess RegAccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
			// The initial crop style comes from the registry value FisheyeDisplay, read with a
			// default of 0.
			int regCorrectMode = RegAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor", "FisheyeDisplay", 0);
			
			retimageCorrectCropInfo.CropStyle = regCorrectMode;
			retimageCorrectCropInfo.ImageWidth = 1280;
			retimageCorrectCropInfo.ImageHeight = 960;

			// The four points lie 288 px above, right of, below and left of the centre (640,480)
			// of the 1280x960 reference image.
			retimageCorrectCropInfo.Area1.xPos = 640;
			retimageCorrectCropInfo.Area1.yPos = 192;

			retimageCorrectCropInfo.Area2.xPos = 928;
			retimageCorrectCropInfo.Area2.yPos = 480;

			retimageCorrectCropInfo.Area3.xPos = 640;
			retimageCorrectCropInfo.Area3.yPos = 768;

			retimageCorrectCropInfo.Area4.xPos = 352;
			retimageCorrectCropInfo.Area4.yPos = 480;

			Trace.WriteLine("### FisheyeCropInfoDefaultValue "
				+ "  cropStyle:" + retimageCorrectCropInfo.CropStyle.ToString()
				 + "  ImageWidth:" + retimageCorrectCropInfo.ImageWidth.ToString()
				 + "  ImageHeight:" + retimageCorrectCropInfo.ImageHeight.ToString()
				 + "  Area1.x:" + retimageCorrectCropInfo.Area1.xPos.ToString()
				 + "  Area1.y:" + retimageCorrectCropInfo.Area1.yPos.ToString()
				 + "  Area2.x:" + retimageCorrectCropInfo.Area2.xPos.ToString()
				 + "  Area2.y:" + retimageCorrectCropInfo.Area2.yPos.ToString()
				 + "  Area3.x:" + retimageCorrectCropInfo.Area3.xPos.ToString()
				 + "  Area3.y:" + retimageCorrectCropInfo.Area3.yPos.ToString()
				 + "  Area4.x:" + retimageCorrectCropInfo.Area4.xPos.ToString()
				 + "  Area4.y:" + retimageCorrectCropInfo.Area4.yPos.ToString()
				 );

			RegAccess = null;

			return retimageCorrectCropInfo;
		}

		/// <summary>
		/// 魚眼カメラの画像の切り出しサイズの取得
		/// CropSizeから、CropWidthとCropHeightに変更
		/// </summary>
		/// <param name="ImageWidth"></param>
		/// <param name="ImageHeight"></param>
		/// <param name="ImageCorrectStyle"></param>
		/// <param name="cropWidth"></param>
		/// <param name="cropHeight"></param>
		/// <returns></returns>
		private int GetFisheyeCropSize(int ImageWidth, int ImageHeight, int ImageCorrectStyle, out int cropWidth, out int cropHeight)
		{
			string retStr = string.Empty;
			CALRIVEX.Lib.RegistryAccess.ClsRegAccess RegAccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();

			// 1024x768 is kept only when the registry read throws or its value has no 'x'. If only
			// the width converts, the height stays 768.
			cropWidth = 1024;
			cropHeight = 768;
			
			string _key1RegPath = @"SOFTWARE\Lorvolin\ASM970\Monitor\FisheyeControl\SinglePTZInitialCropSize";
			string _key1DefType = "Crop2048x1536";
			string _key1DefValue = "512x384";

			// Style 1 and any style other than 2 use the same single-PTZ table; only style 2 reads
			// the quad key with smaller defaults. Example: 1280x960 with style 2 looks up
			// "Crop1280x960" with "200x150".
			if (ImageCorrectStyle == 0x01)/* 1x1 通常 */
			{
				_key1RegPath = @"SOFTWARE\Lorvolin\ASM970\Monitor\FisheyeControl\SinglePTZInitialCropSize";
				// A size not in the table keeps the starting name "Crop2048x1536" and value
				// "512x384", also under the quad key, and is then clamped to the image below.
				if ((ImageWidth == 2048 && ImageHeight == 1536))
				{
					_key1DefType = "Crop2048x1536";
					_key1DefValue = "512x384";
				}
				else if ((ImageWidth == 1280 && ImageHeight == 960))
				{
					_key1DefType = "Crop1280x960";
					_key1DefValue = "320x240";
				}
				else if ((ImageWidth == 2992 && ImageHeight == 2992))
				{
					_key1DefType = "Crop2992x2992";
					_key1DefValue = "748x748";
				}
				else if ((ImageWidth == 2816 && ImageHeight == 2816))
				{
					_key1DefType = "Crop2816x2816";
					_key1DefValue = "704x704";
				}
				else if ((ImageWidth == 2048 && ImageHeight == 2048))
				{
					_key1DefType = "Crop2048x2048";
					_key1DefValue = "512x512";
				}
				else if ((ImageWidth == 1280 && ImageHeight == 1280))
				{
					_key1DefType = "Crop1280x1280";
					_key1DefValue = "320x320";
				}
				else
				{
					Trace.WriteLine("ASM970.monitor.FrmMonitor.GetFisheyeCropSize   No matching resolution patern. (SingleCropSize)");
				}
			}


			else if (ImageCorrectStyle == 0x02)/* 2x2 クアッド */
			{
				_key1RegPath = @"SOFTWARE\Lorvolin\ASM970\Monitor\FisheyeControl\QuadPTZIInitialCropSize";
				if (ImageWidth == 2048 && ImageHeight == 1536)
				{
					_key1DefType = "Crop2048x1536";
					_key1DefValue = "320x240";
				}
				else if ((ImageWidth == 1280 && ImageHeight == 960))
				{
					_key1DefType = "Crop1280x960";
					_key1DefValue = "200x150";
				}
				else if ((ImageWidth == 2992 && ImageHeight == 2992))
				{
					_key1DefType = "Crop2992x2992";
					_key1DefValue = "467x467";
				}
				else if ((ImageWidth == 2816 && ImageHeight == 2816))
				{
					_key1DefType = "Crop2816x2816";
					_key1DefValue = "440x440";
				}
				else if ((ImageWidth == 2048 && ImageHeight == 2048))
				{
					_key1DefType = "Crop2048x2048";
					_key1DefValue = "320x320";
				}
				else if ((ImageWidth == 1280 && ImageHeight == 1280))
				{
					_key1DefType = "Crop1280x1280";
					_key1DefValue = "200x200";
				}
				else
				{
					Trace.WriteLine("ASM970.monitor.FrmMonitor.GetFisheyeCropSize   No matching resolution patern. (QuadCropSize)");
				}
			}
			else
			{
				_key1RegPath = @"SOFTWARE\Lorvolin\ASM970\Monitor\FisheyeControl\SinglePTZInitialCropSize";
				if (ImageWidth == 2048 && ImageHeight == 1536)
				{
					_key1DefType = "Crop2048x1536";
					_key1DefValue = "512x384";
				}
				else if ((ImageWidth == 1280 && ImageHeight == 960))
				{
					_key1DefType = "Crop1280x960";
					_key1DefValue = "320x240";
				}
				else if ((ImageWidth == 2992 && ImageHeight == 2992))
				{
					_key1DefType = "Crop2992x2992";
					_key1DefValue = "748x748";
				}
				else if ((ImageWidth == 2816 && ImageHeight == 2816))
				{
					_key1DefType = "Crop2816x2816";
					_key1DefValue = "704x704";
				}
				else if ((ImageWidth == 2048 && ImageHeight == 2048))
				{
					_key1DefType = "Crop2048x2048";
					_key1DefValue = "512x512";
				}
				else if ((ImageWidth == 1280 && ImageHeight == 1280))
				{
					_key1DefType = "Crop1280x1280";
					_key1DefValue = "320x320";
				}
				else
				{
					Trace.WriteLine("ASM970.monitor.FrmMonitor.GetFisheyeCropSize   No matching resolution patern. (OtherCropSize)");
				}
			}

			try
			{
				retStr = RegAccess.getRegData(_key1RegPath, _key1DefType, _key1DefValue);
				if (0 < retStr.Length)
				{
					// A value such as "320x240" splits into 320 and 240; extra parts after the
					// second are ignored.
					string[] strArray = retStr.Split(new char[] { 'x' });/* xの前後で分割 */
					if (2 <= strArray.Length)
					{
						cropWidth = Convert.ToInt32(strArray[0]);
						cropHeight = Convert.ToInt32(strArray[1]);
					}
				}
			}
			catch (Exception ex1)
			{
				Trace.WriteLine("GetFisheyeCropSize " + ex1.Message);
			}
			// Clamps the crop to the image. Example: "748x748" read for a 640x480 image gives
			// 640x480.
			if (ImageWidth < cropWidth) cropWidth = ImageWidth;
			if (ImageHeight < cropHeight) cropHeight = ImageHeight;

			RegAccess = null;

			// Always 0, so callers' checks for 0 always pass.
			return (0);
		}

		/// <summary>
		/// 魚眼カメラの場合の行う処理
		/// </summary>
		/// <param name="viewNum">指定vtusのview番号</param>
		/// <param name="PSAPISet"></param>
		/// <param name="checkClearImage"></param>
		/// <returns>0は魚眼じゃない場合戻る</returns>
		private int setFisheyeCropStyle(int viewNum, ClsPSAPISetting PSAPISet = null, bool checkClearImage = false)
		{
			int retFUNRET = 0;

			int DeviceType;
			string IPAddress;
			int DispCH;

			// When PSAPISet is given, its DeviceType, IPAddress and CHNo are used instead of the
			// tile's current values, and the stored crop info is looked up under those.
			if (PSAPISet != null)
			{
				DeviceType = PSAPISet.DeviceType;
				IPAddress = PSAPISet.IPAddress;
				DispCH = PSAPISet.CHNo;
			}
			else
			{
				DeviceType = this.UserViewCtrls[viewNum].DeviceType;
				IPAddress = this.UserViewCtrls[viewNum].IPAddr;
				DispCH = this.UserViewCtrls[viewNum].DispCH;
			}

			// These two device types return before touching FisheyeCropInfo, so no default entry
			// is created for them and the tile's crop style is left as it was.
			if (DeviceType == FrmMonitor.DeviceType_ASR500)
			{
				return 0;
			}

			if (DeviceType == FrmMonitor.DeviceType_VISVR)
			{
				return 0;
			}


			string fisheyeInfoKey = IPAddress + " " + DispCH.ToString();
			ImageCorrectCropInfo imgCorrectCropInfo;

			// 魚眼補正情報とる
			if (this.FisheyeCropInfo.ContainsKey(fisheyeInfoKey))
			{
				imgCorrectCropInfo = this.FisheyeCropInfo[fisheyeInfoKey];
			}
			else
			{
				imgCorrectCropInfo = this.FisheyeCropInfoDefaultValue();
				this.FisheyeCropInfo[fisheyeInfoKey] = imgCorrectCropInfo;
			}


			// 1280以上の画像リサイズの結果で魚眼補正状態へ UserViewに
			// NowSelectViewNumの表示状態に同期。
			if (1280 <= imgCorrectCropInfo.ImageWidth)
			{
				if ((Now_Div_Id == DIV.DIV_1) || (Now_Div_Id == DIV.DIV_2) || (Now_Div_Id == DIV.DIV_3) || (Now_Div_Id == DIV.DIV_4))
				{
					// With checkClearImage, the image is cleared only when the style actually
					// changes, before SetFCropStyle, so the old frame is not drawn in the new
					// style.
					if ((checkClearImage) && (this.UserViewCtrls[viewNum].GetFCropStyle() != imgCorrectCropInfo.CropStyle))
					{
						//ClearImageを挟まないとFCropStyleが同時に変わったイベントで切り替わった時に
						//表示しようとする画像が旧状態で表示される。
						this.UserViewCtrls[viewNum].ClearImage();
					}

					this.UserViewCtrls[viewNum].SetFCropStyle(imgCorrectCropInfo.CropStyle);
				}
				else
				{
					if ((checkClearImage) && (this.UserViewCtrls[viewNum].GetFCropStyle() != 0))
					{
						this.UserViewCtrls[viewNum].ClearImage();
					}

					// 切り替えたのが、1x1以外の場合は補正処理しない
					this.UserViewCtrls[viewNum].SetFCropStyle(0);
				}
			}
			else
			{
				if ((checkClearImage) && (this.UserViewCtrls[viewNum].GetFCropStyle() != 0))
				{
					this.UserViewCtrls[viewNum].ClearImage();
				}


				// 1280x960未満の画像サイズで１ｘ１以外の場合は補正元が変わる可能性がある為、通常状態で今後も処理。
				// 補正元が変わる未満の可能性が不安の為、普通に戻る 
				this.UserViewCtrls[viewNum].SetFCropStyle(0);
			}

			// Only the selected tile notifies, so updating other tiles does not resend the crop
			// state.
			if (viewNum == this.NowSelectViewNum)
			{
				//選択中の画像比率四角ダイアログを同期
				NotifyFisheyeCropState();
			}

			// Always 0 on the paths that reach here.
			return retFUNRET;
		}

		#endregion
	}
}
