/*
 * Shows a live camera picture in a topmost window through a UserPsapi control and lets the user
 * drag up to four numbered marker labels over it, reporting their centres in source-image
 * coordinates. setPSAPI has to run before the form loads: it resolves the host, copies the
 * settings into the control and sets IsSetPSAPI, and without that flag the Open step returns -1
 * and loading stops. After a successful open, one PlayLive is requested and a one-shot timer
 * requests it again at the registry interval. Each image-refresh event switches further refresh
 * events off and queues a PlayControl call onto the UI thread. SetCropPos and GetCropPos scale
 * between image coordinates and control pixels, and BackgroundExcludedRegionLabel clips each
 * marker to its glyph pixels so the video shows around the digit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.Timers;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.ResolveHost;
using System.Drawing.Imaging;

namespace CALRIVEX.monitor.ImageWindow {
	/// <summary>
	/// 魚眼レンズ補正表示
	/// </summary>
	public class FisheyeControlWF : Form {

		#region - <member variable> -

		/// <summary>
		/// 計算中にクローズイベントが発生したので閉じていい依頼イベント
		/// </summary>
		public EventHandler ClosingFisheControl;
		/// <summary>
		/// エラー発生状態イベント
		/// </summary>
		public EventHandler ErrorOccurred;

		/// <summary>
		/// 背景更新タイマ
		/// </summary>
		private System.Timers.Timer ImageUpdateTimer;

		/// <summary>
		/// PSAPI設定フラグ true:設定済み
		/// </summary>
		private bool IsSetPSAPI = false;

		/// <summary>
		/// タイマ値
		/// </summary>
		private const int TIMER_RESOLVEHOST_VAL = 5000;

		/// <summary>
		/// 背景更新フラグ 
		/// </summary>
		private bool _ImageUpdateEnable = true;
		/// <summary>
		/// Written by setPSAPI; ImageUpdate takes the PlayLive channel from its DispCH field.
		/// </summary>
		private PSAPISettings _PSAPISettingInfo;

		/// <summary>
		/// 1 shows only label1 and 2 shows all four. LabelControlVisibleSwitch runs only when
		/// FisheyeControlMode is set, so until then all four labels keep their designer visibility.
		/// </summary>
		private int _FisheyeControlMode = 1;

		/// <summary>
		/// 各ラベルの画像座標
		/// </summary>
		private Point Pos1;
		/// <summary>
		/// Pos1 to Pos4 hold marker centres in userPSAPI pixel coordinates, last written by
		/// SetCropPos or GetCropPos.
		/// </summary>
		private Point Pos2;
		private Point Pos3;
		private Point Pos4;
		#endregion

		#region - <event definition> -
		/// <summary>
		/// カメラ映像更新フィールドの変更を通知する
		/// </summary>
		public EventHandler CropPosChange;
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FisheyeControlWF() {
			InitializeComponent();
		}

		/// <summary>
		/// ロードイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FisheyeControlWF_Load(object sender, EventArgs e) {
			ClsRegAccess objRegAccess = new ClsRegAccess();

			this.Text = global::CALRIVEX.monitor.ImageWindow.Properties.Resources.FisheyeControl;

			//画像更新イベントを設定
			userPSAPI.OnImageRefresh += new EventHandler<Lib.ipropsapi.NONEArgs>(userPSAPI_OnImageRefresh);
			//エラーイベントを設定
			userPSAPI.OnError += new EventHandler<Lib.ipropsapi.OnErrorArgs>(userPSAPI_OnError);
			//エラーイベント有効
			userPSAPI.OnErrorEnable = 1;

			//userPSAPIをOpen
			if (0 > UserPsapi_Open()) {
				// Reached when Open fails, or returns -1 because setPSAPI was never called. No
				// timer is created and the labels get no drag handlers, so the markers cannot be
				// moved.
				objRegAccess = null;
				return;
			}

			//画像更新
			if (0 != ImageUpdate()) {
				// A failed first PlayLive also ends loading before the timer and drag handlers are
				// set up.
				objRegAccess = null;
				return;
			}

			String strRegPath = string.Empty;
			String strRegName = string.Empty;
			strRegPath = "SOFTWARE\\Lorvolin\\ASM970\\Monitor\\FisheyeControl";
			strRegName = "DisplayInterval";
			// Reads the refresh period from the registry, passing 3000, 1000 and 60000 to
			// getRegData; the result is used as the timer interval in milliseconds.
			int interval = objRegAccess.getRegData(strRegPath, strRegName, 3000, 1000, 60000);

			//背景更新タイマ設定
			ImageUpdateTimer = new System.Timers.Timer();
			ImageUpdateTimer.Interval = interval;
			ImageUpdateTimer.Elapsed += new ElapsedEventHandler(ImageUpdateTimer_Elapsed);
			// Makes Elapsed run on the form's thread, the same thread as the load handler and the
			// label code.
			ImageUpdateTimer.SynchronizingObject = this;
			// One-shot timer. The handler restarts it only after a successful update, so ticks
			// never overlap, and a failed update leaves it stopped.
			ImageUpdateTimer.AutoReset = false;
			//タイマスタート 
			ImageUpdateTimer.Start();

			AttachDragMove(label1);
			AttachDragMove(label2);
			AttachDragMove(label3);
			AttachDragMove(label4);

			objRegAccess = null;
		}

		/// <summary>
		/// FormClosingイベントハンドラ
		/// </summary>
		private void FisheyeControlWF_FormClosing(object sender, FormClosingEventArgs e) {
			// The timer is stopped and detached before the stream is closed, so no PlayLive can
			// follow Close.
			if (ImageUpdateTimer != null) {
				ImageUpdateTimer.Stop();
				ImageUpdateTimer.Elapsed -= new ElapsedEventHandler(ImageUpdateTimer_Elapsed);
				ImageUpdateTimer = null;
			}

			UserPsapi_Close();

			// Raised last, once the timer is gone and the stream is closed.
			if (ClosingFisheControl != null)	//クローズ時に計算を止めていい
				ClosingFisheControl(this, new EventArgs());
		}

		/// <summary>
		/// エラー発生時処理
		/// </summary>
		private void ErrorOccurredProcessing() {
			// After any error the timer stays off, so no further PlayLive calls are made until
			// something restarts it.
			if (ImageUpdateTimer != null && ImageUpdateTimer.Enabled) {
				ImageUpdateTimer.Enabled = false;
			}
			if (ErrorOccurred != null) {
				// BeginInvoke posts ErrorOccurred to the message loop instead of calling it inside
				// the current handler.
				this.BeginInvoke(ErrorOccurred);
			}
		}

		/// <summary>
		/// 画像更新タイマ発火イベントハンドラ
		/// </summary>
		private void ImageUpdateTimer_Elapsed(Object sender, ElapsedEventArgs ea) {
			// A tick can still arrive after FormClosing has cleared the field or after disposal.
			if (ImageUpdateTimer == null || this.IsDisposed) {
				return;
			}
			ImageUpdateTimer.Stop();

			//画像更新 
			if (0 != ImageUpdate()) {
				// No restart here: ErrorOccurredProcessing has already disabled the timer.
				return;
			}

			ImageUpdateTimer.Start();
		}

		/// <summary>
		/// ViewBasePsapiタブを更新する
		/// </summary>
		/// <returns>0:正常終了、0より小さい値:失敗</returns>
		private int ImageUpdate() {
			int iRetPlayLive = 0;

			try {
				// While updates are disabled this returns 0, so loading continues and the timer
				// keeps restarting without requesting images.
				if (!ImageUpdateEnable)
					return iRetPlayLive;

				if (IsSetPSAPI) {

					//PlayLiveを行う前にレスポンスを受け取る設定にする
					userPSAPI.OnImageRefreshEnable = 1;

					//PlayLive設定
					Trace.WriteLine("[CALL][FisheyeControl] PlayLive(" + PSAPISettingInfo.DispCH + ", 0)");
					// Refresh events are enabled just before this call so the handler sees the
					// image it produces. The handler switches them off at once, so one refresh is
					// handled per request.
					iRetPlayLive = userPSAPI.PlayLive(PSAPISettingInfo.DispCH, 0);
					if (0 != iRetPlayLive) {
						Trace.WriteLine("[ERROR]### FisheyeControl.ImageUpdate : PlayLive ret[" + iRetPlayLive + "].");
						ErrorOccurredProcessing();
						return iRetPlayLive;
					}
				}
			} catch (Exception ex) {
				Trace.WriteLine("[ERROR]### ImageUpdate : " + ex.ToString());
				// Exceptions are reported to the caller as -1.
				iRetPlayLive = -1;
				ErrorOccurredProcessing();
			}
			return iRetPlayLive;
		}

		/// <summary>
		/// 画像受信イベントハンドラ
		/// </summary>
		private void RecvdOnImageRefreshEvent() {
			int iRet = 0;

			try {
				if (userPSAPI != null) {
					Trace.WriteLine("[CALL][FisheyeControl] PlayControl(1,1,0)");
					// This is the same call UserPsapi_Close makes. A nonzero result stops the
					// timer, while an exception here is only logged.
					iRet = userPSAPI.PlayControl(1, 1, 0);
					if (0 != iRet) {
						Trace.WriteLine("[ERROR]### FisheyeControl.RecvdOnImageRefreshEvent : UserPsapi.PlayControl ret[" + iRet + "].");
						ErrorOccurredProcessing();
					}
				}
			} catch (Exception ex) {
				Trace.WriteLine("[ERROR]### FisheyeControl.ImageUpdate : " + ex.ToString());
			}
		}

		/// <summary>
		/// ImageUpdateEnable取得/設定
		/// </summary>
		public bool ImageUpdateEnable {
			get { return _ImageUpdateEnable; }
			set { _ImageUpdateEnable = value; }
		}
		/// <summary>
		/// PSAPIパラメータの設定
		/// </summary>
		/// <param name="setInfo"></param>
		public int setPSAPI(PSAPISettings setInfo) {
			//設定値の保持
			this.PSAPISettingInfo = setInfo;

			//IPアドレス解決
			string resolvedIPAddr = "";
			ClsResolveHostName clsrhn = new ClsResolveHostName();
			// TIMER_RESOLVEHOST_VAL is passed as the wait value. On success, resolvedIPAddr
			// receives the address used below.
			bool ret = clsrhn.ResolveHostName(setInfo.IPAddr, TIMER_RESOLVEHOST_VAL, ref resolvedIPAddr);
			// The settings are already stored at this point. IsSetPSAPI is not set, so on a first
			// call Open fails later and the form shows no video, and -99 is returned.
			if (ret == false) {
				Trace.WriteLine("[CALL][usrViewWpf] ResolveHostName: Error ret[" + ret + "]");
				userPSAPI.IPAddr = "0.0.0.0";
				return -99; // アプリ内エラー
			}

			Trace.WriteLine("[CALL][usrViewWpf] ResolveHostName: Set IPAddr = [" + resolvedIPAddr + "] (Host=" + setInfo.IPAddr + ")");

			//userPSAPIパラメータに値を設定する
			userPSAPI.IPAddr = resolvedIPAddr;
			// These values only take effect if copied before the form loads, because Open runs in
			// the load handler.
			userPSAPI.DeviceType = setInfo.DeviceType;
			userPSAPI.HttpPort = setInfo.HttpPort;
			userPSAPI.UserName = setInfo.UserName;
			userPSAPI.Password = setInfo.Password;
			userPSAPI.StreamFormat = setInfo.StreamFormat;
			userPSAPI.StreamNumber = setInfo.StreamNumber;
			userPSAPI.InternetMode = setInfo.InternetMode;
			userPSAPI.JPEGResolution = setInfo.JPEGResolution;
			userPSAPI.MPEG4Resolution = setInfo.MPEG4Resolution;
			userPSAPI.H264Resolution = setInfo.H264Resolution;
			userPSAPI.MulticastAutoConf = setInfo.MulticastAutoConf;

			//DispModeはDefaultを使用するように設定
			userPSAPI.PictureFitMode = 0;

			//PSAPI設定済みに設定
			IsSetPSAPI = true;
			// IsSetPSAPI is never cleared; a later call overwrites the settings in place.
			return 0;
		}
		/// <summary>
		/// PSAPI設定情報
		/// </summary>
		public PSAPISettings PSAPISettingInfo {
			get {
				return this._PSAPISettingInfo;
			}
			set {
				this._PSAPISettingInfo = value;
			}
		}

		/// <summary>
		/// カメラ画像の更新イベントの発生通知
		/// </summary>
		/// <param name="data"></param>
		private void userPSAPI_OnImageRefresh(object sender, Lib.ipropsapi.NONEArgs data) {
			Trace.WriteLine("[EVENT][FisheyControl] userPSAPI_OnImageRefresh");

			//BLへ引き渡し
			userPSAPI.OnImageRefreshEnable = 0;
			// This may run off the UI thread. Refresh events are switched off immediately, and
			// PlayControl is queued onto the form's thread.
			this.BeginInvoke(new Action(RecvdOnImageRefreshEvent));
		}

		/// <summary>
		/// エラー通知イベント
		/// </summary>
		private void userPSAPI_OnError(Object sender, Lib.ipropsapi.OnErrorArgs e) {
			Trace.WriteLine("[EVENT][FisheyControl] userPSAPI_OnError  " + e.errorCode.ToString() + " : " + e.description);
		}

		/// <summary>
		/// Psapi Open
		/// </summary>
		/// <returns>0:正常終了 -1:失敗</returns>
		private int UserPsapi_Open() {
			// Stays -1 when setPSAPI was never called, which the load handler treats as failure.
			int ret = -1;

			if (IsSetPSAPI) {
				ret = userPSAPI.Open();
				if (ret < 0) {
					Trace.WriteLine("[ERROR]### FisheyeControl.UserPsapi_Open : UserPsapi.Open ret[" + ret + "].");
					ErrorOccurredProcessing();
				}

			}
			return ret;
		}

		/// <summary>
		/// PSAPI Close
		/// </summary>
		/// <returns>0:正常終了</returns>
		private int UserPsapi_Close() {
			int ret = -1;

			if (IsSetPSAPI) {
				//PlayControl
				ret = userPSAPI.PlayControl(1, 1, 0);

				userPSAPI.Close();
				// Returns 0 whenever settings were applied; the PlayControl and Close results are
				// discarded.
				ret = 0;
			}

			return ret;
		}

		private void AttachDragMove(Label element) {
			// Each call captures its own closure variables, so the four labels drag independently
			// of each other.
			Point lastMousePosition = new Point();

			bool mouseCapture = false;
			Point dragStartPosition = new Point();

			element.MouseDown += new MouseEventHandler((sender, e) => {
				if (e.Button == MouseButtons.Left) {
					mouseCapture = true;
					// Screen coordinates are used instead of e.Location, so deltas stay correct
					// while the label moves under the cursor.
					lastMousePosition = System.Windows.Forms.Control.MousePosition;
					dragStartPosition = element.Location;
				}
			});

			element.MouseMove += new MouseEventHandler((sender, e) => {
				if (!mouseCapture) {
					return;
				}

				Point mousePos = Control.MousePosition;
				int diffX = mousePos.X - lastMousePosition.X;
				int diffY = mousePos.Y - lastMousePosition.Y;
				// The candidate centre is the new top-left plus half the size. For example, a
				// 36x36 label at (302,78) moved by (5,0) gives (325,96).
				Point afterMove = new Point(element.Left + diffX, element.Top + diffY);
				afterMove.Offset(element.Width / 2, element.Height / 2);

				// If the centre would leave the circle the move is refused and lastMousePosition
				// is kept. The next delta is then measured from the last accepted point, so the
				// label catches up once the cursor returns inside.
				if (isInsideFisheyeCircle(afterMove)) {
					element.Location = new Point(element.Left + diffX, element.Top + diffY);
					lastMousePosition = mousePos;
				}
			});

			element.MouseUp += new MouseEventHandler((sender, e) => {
				if (e.Button == MouseButtons.Left) {
					if (mouseCapture) {
						mouseCapture = false;
						// Raised on left release only after a left press on this label, even if no
						// move was accepted. The label is passed as sender.
						if (CropPosChange != null)
							CropPosChange(sender, new System.EventArgs());
					}
				}
			});
		}

		/// <summary>
		/// Points with a negative coordinate are rejected first. The circle's diameter is 3/4 of
		/// the larger control side, and it is centred horizontally with its top at y=0. For
		/// 640x480: r=240, centre (320,240); (325,96) gives 25+20736 &lt; 57600, so it is inside.
		/// Points exactly on the edge count as outside.
		/// </summary>
		private bool isInsideFisheyeCircle(Point pos) {
			if (pos.X < 0) return false;
			if (pos.Y < 0) return false;

			double larger;
			if (this.userPSAPI.Width > this.userPSAPI.Height) {
				larger = this.userPSAPI.Width;
			} else {
				larger = this.userPSAPI.Height;
			}
			double diam = larger * 3 / 4; // 4:3の画像切りだし比率での対角線
			double r = diam / 2;
			double centerX = larger / 2;
			double centerY = diam / 2;

			double x = pos.X;
			double y = pos.Y;

			if (Math.Pow(centerX - x, 2) + Math.Pow(centerY - y, 2) < Math.Pow(r, 2)) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// ユーザーコントロールの表示位置を通知点画像座標に合せて変更する。
		/// </summary>
		/// <param name="ID">ユーザーコントロールID</param>
		/// <param name="xPos">画像座標X</param>
		/// <param name="yPos">画像座標Y</param>
		/// <returns>0:成功、その他:失敗</returns>
		public int SetCropPos(int ID, int xPos, int yPos, int ImageWidth, int ImageHeight) {

			int ret = -1;

			// userPSAPIの大きさのサイズを持つピクチャボックスの座標に合わせる
			// うまく動かないのを避けるためにuserPSAPIが最初から大きいことを前提としている
			// だから基本的に縮小するしかない

			double userPSAPI_w = userPSAPI.Width;
			double userPSAPI_h = userPSAPI.Height;

			double scale_x = 1;
			double scale_y = 1;

			// A scale is applied only for a positive image size; otherwise it stays 1. A 1920x1440
			// image on a 640x480 control gives scale 1/3, so (960,720) becomes (320,240),
			// truncated toward zero.
			if (0 < ImageWidth) scale_x = userPSAPI_w / ImageWidth;
			if (0 < ImageHeight) scale_y = userPSAPI_h / ImageHeight;

			xPos = (int)(xPos * scale_x);
			yPos = (int)(yPos * scale_y);

			// IDs outside 1 to 4 change nothing and return -1.
			switch (ID) {
				case 1:
					this.Pos1.X = xPos;
					this.Pos1.Y = yPos;
					PosToLabelPos(this.label1, this.Pos1);
					ret = 0;
					break;
				case 2:
					this.Pos2.X = xPos;
					this.Pos2.Y = yPos;
					PosToLabelPos(this.label2, this.Pos2);
					ret = 0;
					break;
				case 3:
					this.Pos3.X = xPos;
					this.Pos3.Y = yPos;
					PosToLabelPos(this.label3, this.Pos3);
					ret = 0;
					break;
				case 4:
					this.Pos4.X = xPos;
					this.Pos4.Y = yPos;
					PosToLabelPos(this.label4, this.Pos4);
					ret = 0;
					break;
				default:
					break;
			}
			return ret;
		}

		/// <summary>
		/// ユーザーコントロールから元画像配置とスケール解除した座標得る。
		/// </summary>
		/// <param name="ID">ユーザーコントロールID</param>
		/// <param name="xPos">(out)画像座標X</param>
		/// <param name="yPos">(out)画像座標Y</param>
		/// <returns>0:成功、その他:失敗</returns>
		public int GetCropPos(int ID, out int xPos, out int yPos, int ImageWidth, int ImageHeight) {
			int ret = -1;
			xPos = 0;
			yPos = 0;

			try {
				switch (ID) {
					case 1:
						// Reads the label's centre back into Pos1. This value is still in control
						// pixels until it is divided by the scale below.
						LabelPosToPos(this.label1, out this.Pos1);
						xPos = Convert.ToInt32(this.Pos1.X);
						yPos = Convert.ToInt32(this.Pos1.Y);
						ret = 0;
						break;
					case 2:
						LabelPosToPos(this.label2, out this.Pos2);
						xPos = Convert.ToInt32(this.Pos2.X);
						yPos = Convert.ToInt32(this.Pos2.Y);
						ret = 0;
						break;
					case 3:
						LabelPosToPos(this.label3, out this.Pos3);
						xPos = Convert.ToInt32(this.Pos3.X);
						yPos = Convert.ToInt32(this.Pos3.Y);
						ret = 0;
						break;
					case 4:
						LabelPosToPos(this.label4, out this.Pos4);
						xPos = Convert.ToInt32(this.Pos4.X);
						yPos = Convert.ToInt32(this.Pos4.Y);
						ret = 0;
						break;
					default:
						break;
				}
				// userPSAPIの大きさのサイズを持つピクチャボックスの座標を画像座標に合わせる
				// うまく動かないのを避けるためにuserPSAPIが最初から大きいことを前提としている

				double userPSAPI_w = userPSAPI.Width;
				double userPSAPI_h = userPSAPI.Height;

				double scale_x = 1;
				double scale_y = 1;

				if (0 < ImageWidth) scale_x = userPSAPI_w / ImageWidth;
				if (0 < ImageHeight) scale_y = userPSAPI_h / ImageHeight;

				// Undoes the SetCropPos scaling; with scale 1/3, a centre of 320 becomes 960.
				double xf = xPos / scale_x;
				double yf = yPos / scale_y;

				// Rounds toward the image centre, using ImageWidth/2 with integer division. With
				// width 1920, 100.4 gives 101 and 1000.6 gives 1000. For an unknown ID the result
				// stays 0 and -1 is returned.
				if (ImageWidth / 2 < xf)
					xPos = (int)Math.Floor(xf);
				else
					xPos = (int)Math.Ceiling(xf);

				if (ImageHeight / 2 < yf) 
					yPos = (int)Math.Floor(yf);
				else
					yPos = (int)Math.Ceiling(yf);


			} catch (Exception ex) {
				Trace.WriteLine("[ERROR]### GetCropPos : " + ex.ToString());
				// Conversion failures are reported as -2, with the output values left at whatever
				// they held.
				ret = -2;
			}

			return ret;

		}

		/// <summary>
		/// 画像座標値からLabel位置を設定する
		/// </summary>
		/// <param name="element"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		private int PosToLabelPos(Label element, Point pos) {

			int w = element.Width / 2;
			int h = element.Height / 2;

			// Point is a value type, so shifting pos by half the label size leaves the caller's
			// Pos field unchanged. The shift puts the label's centre on the point.
			pos.Offset(-w, -h);

			element.Location = pos;

			return 0;
		}
		/// <summary>
		/// Label位置から画像座標値を得る
		/// </summary>
		/// <param name="element"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		private int LabelPosToPos(Label element, out Point pos) {
			pos = new Point();

			int w = element.Width / 2;
			int h = element.Height / 2;

			// pos holds a copy of Location, so the offset moves only the returned centre and not
			// the label.
			pos = element.Location;

			pos.Offset(w, h);

			return 0;
		}

		/// <summary>
		/// 魚眼レンズ補正モードを取得/設定する
		/// </summary>
		public int FisheyeControlMode {
			get {
				return this._FisheyeControlMode;
			}
			set {

				// Any value other than 1 or 2 is stored as 1, and label visibility is refreshed on
				// every set.
				if (value == 1 || value == 2)
					this._FisheyeControlMode = value;
				else
					this._FisheyeControlMode = 1;

				LabelControlVisibleSwitch(this._FisheyeControlMode);

			}
		}
		/// <summary>
		/// ラベルの表示を切り替える
		/// </summary>
		/// <param name="mode">表示モード</param>
		private void LabelControlVisibleSwitch(int mode) {

			if (mode == 1) {
				this.label1.Visible = true;
				this.label2.Visible = false;
				this.label3.Visible = false;
				this.label4.Visible = false;
			} else {
				this.label1.Visible = true;
				this.label2.Visible = true;
				this.label3.Visible = true;
				this.label4.Visible = true;
			}

		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The labels are added before userPSAPI, so they sit above the docked video in z-order.
		/// Their start centres are (320,96), (464,240), (320,384) and (176,240), each 144 pixels
		/// from (320,240) and inside the 640x480 circle.
		/// </summary>
		private void InitializeComponent() {
			this.userPSAPI = new CALRIVEX.Lib.ipropsapi.UserPsapi();
			this.label4 = new BackgroundExcludedRegionLabel();
			this.label3 = new BackgroundExcludedRegionLabel();
			this.label2 = new BackgroundExcludedRegionLabel();
			this.label1 = new BackgroundExcludedRegionLabel();
			this.SuspendLayout();
			// 
			// userPSAPI
			// 
			this.userPSAPI.AudioRcvEnable = 0;
			this.userPSAPI.AudioRcvMute = 0;
			this.userPSAPI.AudioRcvVolume = 10;
			this.userPSAPI.AudioSendMute = 0;
			this.userPSAPI.AudioSendVolume = 10;
			this.userPSAPI.AutoSize = true;
			this.userPSAPI.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.userPSAPI.BackColor = System.Drawing.SystemColors.Control;
			this.userPSAPI.DblClickEnable = 0;
			this.userPSAPI.DecBufferNum = 4;
			this.userPSAPI.DecResolutionMode = 0;
			this.userPSAPI.DeviceType = 2;
			this.userPSAPI.DevMaxChannel = 0;
			this.userPSAPI.DigitalZoom = 10;
			this.userPSAPI.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userPSAPI.FastPlayMode = 0;
			this.userPSAPI.FCropStyle = 0;
			this.userPSAPI.FtpPort = 21;
			this.userPSAPI.H264Port = 12500;
			this.userPSAPI.H264Resolution = 640;
			this.userPSAPI.HttpPort = 80;
			this.userPSAPI.HttpTimeout = 10;
			this.userPSAPI.InternetMode = 0;
			this.userPSAPI.IPAddr = "192.168.0.10";
			this.userPSAPI.JPEGResolution = 640;
			this.userPSAPI.Location = new System.Drawing.Point(0, 0);
			this.userPSAPI.MouseDownEnable = 0;
			this.userPSAPI.MouseMoveEnable = 0;
			this.userPSAPI.MouseUpEnable = 0;
			this.userPSAPI.MouseWheelEnable = 0;
			this.userPSAPI.MPEG4Port = 12500;
			this.userPSAPI.MPEG4Resolution = 640;
			this.userPSAPI.MulticastAddr = "";
			this.userPSAPI.MulticastAutoConf = 0;
			this.userPSAPI.MultiScreenChannel = "0000000000000000000000000000000000000000000000000000000000000000";
			this.userPSAPI.Name = "userPSAPI";
			this.userPSAPI.OnErrorEnable = 0;
			this.userPSAPI.OnFtpStatusCBEnable = 0;
			this.userPSAPI.OnImageRefreshEnable = 0;
			this.userPSAPI.OnPlayStatusEnable = 0;
			this.userPSAPI.OnRecordStatusEnable = 0;
			this.userPSAPI.Password = "";
			this.userPSAPI.PictureFitMode = 1;
			this.userPSAPI.Size = new System.Drawing.Size(640, 480);
			this.userPSAPI.SkipRecordGap = 1;
			this.userPSAPI.StreamFormat = 0;
			this.userPSAPI.StreamNumber = 1;
			this.userPSAPI.TabIndex = 0;
			this.userPSAPI.TransFrameRate = 0;
			this.userPSAPI.TransIntervalMode = 0;
			this.userPSAPI.UserName = "";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Cursor = System.Windows.Forms.Cursors.Cross;
			this.label4.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 128);
			this.label4.ForeColor = System.Drawing.Color.Aqua;
			this.label4.Location = new System.Drawing.Point(158, 222);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(36, 36);
			this.label4.TabIndex = 5;
			this.label4.Text = "4";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Cursor = System.Windows.Forms.Cursors.Cross;
			this.label3.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 128);
			this.label3.ForeColor = System.Drawing.Color.Aqua;
			this.label3.Location = new System.Drawing.Point(302, 366);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(36, 36);
			this.label3.TabIndex = 5;
			this.label3.Text = "3";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Cursor = System.Windows.Forms.Cursors.Cross;
			this.label2.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 128);
			this.label2.ForeColor = System.Drawing.Color.Aqua;
			this.label2.Location = new System.Drawing.Point(446, 222);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(36, 36);
			this.label2.TabIndex = 5;
			this.label2.Text = "2";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Cursor = System.Windows.Forms.Cursors.Cross;
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 128);
			this.label1.ForeColor = System.Drawing.Color.Aqua;
			this.label1.Location = new System.Drawing.Point(302, 78);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(36, 36);
			this.label1.TabIndex = 5;
			this.label1.Text = "1";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// FisheyeControlWF
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.userPSAPI);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FisheyeControlWF";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FisheyeControlWF_FormClosing);
			this.Load += new System.EventHandler(this.FisheyeControlWF_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private IContainer components;
		/// <summary>
		/// Its Width and Height define the pixel space used for the markers, the drag circle and
		/// the crop scaling.
		/// </summary>
		private CALRIVEX.Lib.ipropsapi.UserPsapi userPSAPI;
		private BackgroundExcludedRegionLabel label1;
		private BackgroundExcludedRegionLabel label2;
		private BackgroundExcludedRegionLabel label3;
		private BackgroundExcludedRegionLabel label4;

		/// <summary>
		/// PSAPI設定情報
		/// </summary>
		public struct PSAPISettings {
			/// <summary>
			/// IPアドレス
			/// </summary>
			public string IPAddr;
			/// <summary>
			/// ポート番号
			/// </summary>
			public int HttpPort;
			/// <summary>
			/// チャンネルID
			/// </summary>
			public int DispCH;
			/// <summary>
			/// デバイスタイプ
			/// </summary>
			public int DeviceType;
			/// <summary>
			/// ユーザ名
			/// </summary>
			public string UserName;
			/// <summary>
			/// パスワード
			/// </summary>
			public string Password;
			/// <summary>
			/// ストリーミング種別
			/// </summary>
			public int StreamFormat;
			/// <summary>
			/// ストリーミングポート番号
			/// </summary>
			public int StreamNumber;
			/// <summary>
			/// UDP/TCPフラグ
			/// </summary>
			public int InternetMode;
			/// <summary>
			/// JPEG解像度
			/// </summary>
			public int JPEGResolution;
			/// <summary>
			/// MPEG4解像度
			/// </summary>
			public int MPEG4Resolution;
			/// <summary>
			/// H264解像度
			/// </summary>
			public int H264Resolution;
			/// <summary>
			/// マルチキャスト自動設定モード
			/// </summary>
			public int MulticastAutoConf;
		}



	}

	/// <summary>
	/// 文字の背景だけ描画されないLabel
	/// 文字すべてを含む最小矩形を自動計算し, 自動的にその矩形外の部分を描画対象から除外する
	/// </summary>
	class BackgroundExcludedRegionLabel : Label {

		~BackgroundExcludedRegionLabel() {
			if (this.Region != null) {
				this.Region = null;
			}
		}

		/// <summary>
		/// Draws the text centred into an ARGB bitmap and excludes every pixel whose alpha is
		/// exactly 0. The remaining region is the glyph, with anti-aliased edge pixels kept.
		/// </summary>
		public void UpdateRegion() {
			Region newRegion = new Region(this.ClientRectangle);
			int width = this.ClientSize.Width;
			int height = this.ClientSize.Height;

			// ラベルの文字をビットマップに描画
			// TextRenderer.DrawText()を使った場合、文字気をRectangleに収めると左右に1px程度のずれを生じるため使用せず
			Bitmap draw = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			using (Graphics graph = Graphics.FromImage(draw))
			using (SolidBrush brush = new SolidBrush(this.ForeColor)) {
				// The text rectangle is the client area minus padding, matching the labels'
				// MiddleCenter alignment.
				Rectangle rectText = new Rectangle(
					this.Padding.Left, this.Padding.Top,
					this.ClientRectangle.Width - this.Padding.Left - this.Padding.Right,
					this.ClientRectangle.Height - this.Padding.Top - this.Padding.Bottom);
				StringFormat StrFormat = new StringFormat();
				StrFormat.Alignment = StringAlignment.Center;
				StrFormat.LineAlignment = StringAlignment.Center;
				graph.DrawString(this.Text, this.Font, brush, rectText, StrFormat);
			}

			// ビットマップのアルファチャンネルを順に見て, 背景領域と判断できた領域を描画領域として除外する
			BitmapData draw_data = draw.LockBits(this.ClientRectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			int data_stride = draw_data.Stride;
			// Rows are indexed by stride, which can exceed width times four.
			int data_len = data_stride * height; // use abs() if format is Format32bppRgb
			byte[] draw_arr = new byte[data_len];
			// Copying the pixels to a managed array allows the bitmap to be unlocked and disposed
			// before the scan.
			System.Runtime.InteropServices.Marshal.Copy(draw_data.Scan0, draw_arr, 0, data_len);
			draw.UnlockBits(draw_data);
			draw.Dispose();

			int threash = 0;
			int offset = 0;
			for (int i = 0; i < height; ++i) {
				offset = data_stride * i;
				for (int j = 0; j < width; ++j) {
					// Excludes one 1x1 rectangle per transparent pixel, which for a 36x36 label
					// can mean up to 1296 Exclude calls.
					if (draw_arr[offset + (j * 4) + 3] == threash) {
						newRegion.Exclude(new Rectangle(j, i, 1, 1));
					}
				}
			}

			// A window region limits both painting and mouse hit-testing, so a drag starts only on
			// the digit's own pixels.
			this.Region = newRegion;
		}

		protected override void OnTextChanged(EventArgs e) {
			// The region is rebuilt on text, size and padding changes, only at run time and only
			// while the background is transparent.
			if (!this.DesignMode && this.BackColor == Color.Transparent) {
				UpdateRegion();
			}
			base.OnTextChanged(e);
		}

		protected override void OnSizeChanged(EventArgs e) {
			if (!this.DesignMode && this.BackColor == Color.Transparent) {
				UpdateRegion();
			}
			base.OnSizeChanged(e);
		}

		protected override void OnPaddingChanged(EventArgs e) {
			if (!this.DesignMode && this.BackColor == Color.Transparent) {
				UpdateRegion();
			}
			base.OnPaddingChanged(e);
		}

	}

}
