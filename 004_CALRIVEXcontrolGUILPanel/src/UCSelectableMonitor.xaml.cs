/*
 * Drives a slide-out WPF panel that shows how a monitor device divides its screen, using sixteen
 * Mon tiles keyed "01" to "16" that are placed into rap1 to rap4 inside rap_Main. SetMonGroupInfo
 * binds the tiles to MonitorItem entries and stores the area, logical and device IDs. Open then
 * fetches device info on a BackgroundWorker, and only a successful fetch lays out the tiles,
 * widens the panel to 640 and starts two 5-second DispatcherTimers. The device-info timer re-runs
 * the fetch and each completion restarts it, while the image timer hands the selected tile's
 * logical ID to the cropping setup control and asks it for a new image. The _objSelectedMonDevInfo
 * struct is shared by the UI thread and the worker thread, and both places that write it take
 * _devInfoLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Diagnostics;
using CALRIVEX.Lib.XML;
using System.Xml.Linq;
using System.ComponentModel;
using System.Windows.Threading;


namespace CALRIVEX.control.GUI.LPanel
{
	/// <summary>
	/// UCSelectableMonitor.xaml の相互作用ロジック
	/// </summary>
	public partial class UCSelectableMonitor : UserControl
	{
		#region declaration

		/// <summary>
		/// Width the panel animates to when it opens; Close animates back to 0.
		/// </summary>
		private const int MYWIDTH = 640;

		private const int MYHEIGTH = 480; 

		/// <summary>
		/// クロッピング対象となるEXACQの名前
		/// </summary>
		public const string Asr500Name = "ASR500";

        /// <summary>
        /// クロッピング対象となるEXACQのタイプ番号
        /// </summary>
        private const int DEVICE_TYPE_ASR500 = 500;

		/// <summary>
		/// VISVRの名前
		/// </summary>
		public const string VisvrName = "VideoInsight";

        /// <summary>
        /// クロッピング対象となるVisVRのタイプ番号
        /// </summary>
        private const int DEVICE_TYPE_VISVR = 600;
		
		/// <summary>
		/// 選択モニターのデバイス情報格納部
		/// </summary>
		private MonDevInfo _objSelectedMonDevInfo;

		/// <summary>
		/// デバイス情報読み込み非同期Work
		/// </summary>
		private BackgroundWorker _wrkGetdevInfo;

		/// <summary>
		/// デバイス情報ポーリングタイマ
		/// </summary>
		private DispatcherTimer _tmrUpdate;

		/// <summary>
		/// パネルの展開状態
		/// </summary>
		private bool _isOpened;

		/// <summary>
		/// 選択中のカメラID
		/// </summary>
		private int _intSelectCamera;

		/// <summary>
		/// 選択中のカメラ情報
		/// </summary>
		private CameraItem _objCamItem;

		/// <summary>
		/// 画像ポーリングタイマ
		/// </summary>
		private DispatcherTimer _tmrImageUpdate;

		/// <summary>
		/// 現在選択されているモニタ分割画面
		/// </summary>
		private Dictionary<string, Mon> _dicMon = new Dictionary<string, Mon>();
		
		/// <summary>
		/// モニタ分割パターンの描画コントロール
		/// </summary>
		private Dictionary<int, WrapPanel> _dicPanel = new Dictionary<int, WrapPanel>();

		/// <summary>
		/// モニタ分割パネルの名前プロパティ
		/// </summary>
		private string _strTitle = "";

		/// <summary>
		/// モニタ分割パネルのデバイスタイププロパティ
		/// </summary>
		private string _strDevType = "";

		/// <summary>
		/// デバイス情報排他用
		/// </summary>
		private readonly object _devInfoLock = new object();


		#endregion

		#region event

		/// <summary>
		/// Raised after the division window reports a new division, once all layout panels have
		/// been cleared; sender and arguments are those of the window's event.
		/// </summary>
		public event EventHandler OnSeparateChange;

		/// <summary>
		/// Raised when any tile is clicked, with the clicked Mon as sender so the handler can tell
		/// which tile it was.
		/// </summary>
		public event RoutedEventHandler OnMonitorSelect;

		/// <summary>
		/// Raised only when the fetch started by Open succeeds, after the tiles are laid out and
		/// both timers are started.
		/// </summary>
		public event EventHandler OnPanelOpened;

		/// <summary>
		/// Raised by Close after both timers stop and the worker is dropped.
		/// </summary>
		public event EventHandler OnPanelClosed;

		/// <summary>
		/// 画像要求イベント
		/// </summary>
		public event EventHandler<RequireImageEventArgs> OnRequireImage;
		#endregion

		#region public property

		/// <summary>
		/// The setter also copies the value into txt_Title, so the shown title follows every
		/// assignment.
		/// </summary>
		public string Title
		{
			get { return _strTitle; }
			set 
			{ 
				_strTitle = value;
				this.txt_Title.Text = _strTitle;
			}
		}

		/// <summary>
		/// Checked for the substring "ASM970" when the division window opens; any other value
		/// selects GXD.
		/// </summary>
		public string DevType
		{
			get { return _strDevType; }
			set { _strDevType = value; }
		}

		/// <summary>
		/// Source of device info for GetMonDevInfo; while it is null every fetch returns false, so
		/// Open never opens the panel.
		/// </summary>
		public XMLServerInfo ServerInfo
		{
			get;
			set;
		}

		#endregion

		#region const

        /// <summary>
        /// GXE5のデバイスタイプ
        /// </summary>
        private string[] Encorder = { "GXE5", "NT3" };

        /// <summary>
        /// HDRのデバイスタイプ
        /// </summary>
        private string[] Recorder = { "HD6", "HD7" };

        /// <summary>
        /// NDの機種
        /// </summary>
        private string[] NDR = { "ND", "NV" };

        /// <summary>
        /// HD3EXアナログのデバイスタイプ
        /// </summary>
        private string[] HD3xxNW = { "HD3" };

        /// <summary>
        /// ASR500の機種
        /// </summary>
        private string[] EXACQs = { Asr500Name };

        /// <summary>
        /// VisVRの機種
        /// </summary>
        private string[] VISVRs = { VisvrName };

        /// <summary>
        /// NXシリーズ
        /// </summary>
        private string[] NXSeries = { "NX4" };

		#endregion

		#region _enum


		/// <summary>
		/// Chooses which RunWorkerCompleted handler StartWorker attaches: opening the panel, or
		/// only re-laying out an already open one.
		/// </summary>
		enum AfterWork
		{
			OpenPanel					= 0,

			OnlyDivisionChange			= 1
		}

		/// <summary>
		/// モニタデバイス情報
		/// </summary>
		private struct MonDevInfo
		{
			/// <summary>
			/// Every field is set from the same-named attribute of a MonDevInfo XML element in
			/// GetMonDevInfo, and a missing attribute leaves null; DivScreen and DivPattern feed
			/// DivisionChange and VideoState feeds SetSnapVisibility.
			/// </summary>
			public string SWType;
			public string DevId;
			public string Model;
			public string LogicalID;
			public string AreaID;
			public string VideoState;
			public string DivScreen;
			public string DivPattern;
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Selectable Monitor描画コントロール
		/// </summary>
		public UCSelectableMonitor()
		{
			InitializeComponent();

			///5秒タイマ
			TimeSpan timer1sec = new TimeSpan(0,0,0,5,0);
			// Device-info poll interval of 5 seconds; the timer is not started here but only after
			// the panel opens, and it runs one shot at a time because the tick stops it and the
			// worker completion restarts it.
			this._tmrUpdate = new DispatcherTimer();
			this._tmrUpdate.Tick += new EventHandler(this.UpdateTimer_Tick);
			this._tmrUpdate.Interval = timer1sec;

			///モニタ表示オブジェクトを定義
			for (int i = 1; i <= 16; i++)
			{
				// The tiles are created once and reused; the two-digit key from i.ToString("00"),
				// such as "03" for i = 3, is what SetMonGroupInfo matches against
				// MonitorItem.ChnlID and what DivisionChange looks up by tile number.
				Mon mon = new Mon();
				mon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
				mon.VerticalAlignment = System.Windows.VerticalAlignment.Top;
				mon.OnClicked += new MouseButtonEventHandler(Mon_OnClicked);
				mon.Tag = i.ToString("00");
				_dicMon.Add(mon.Tag.ToString(), mon);
			}

			///分割パネルオブジェクトを定義
			_dicPanel.Add(1, this.rap1);
			// Panel keys run 1 to 4 because DivisionChange reads _dicPanel[1] up to
			// _dicPanel[wrapNum], and wrapNum is at most 4.
			_dicPanel.Add(2, this.rap2);
			_dicPanel.Add(3, this.rap3);
			_dicPanel.Add(4, this.rap4);
		}

		#endregion

		/// <summary>
		/// モニタセット
		/// </summary>
		/// <param name="items">ロジカルIDごとに登録されているカメラID,とモニタ上のタイトルのリスト</param>
		/// <param name="area">エリアID</param>
		/// <param name="lId">ロジカルID</param>
		/// <param name="devId">モニタデバイスのデバイスID</param>
		/// <param name="title">パネルタイトル名</param>
		/// <param name="devType">パネルのデバイスタイプ</param>
		public void SetMonGroupInfo(List<MonitorItem> items,
			string area, string lId, string devId, string title, string devType)
		{
			// True when the device differs from the stored one; the struct starts with a null
			// DevId, so the first call with any non-null devId counts as a change and rebuilds the
			// tile bindings.
			bool reflection = this._objSelectedMonDevInfo.DevId != devId;

			try
			{
				if (reflection)
				{
					// Empties the layout so no tile stays attached to a panel; the tiles appear
					// again only when DivisionChange runs after a device-info fetch.
					this.rap_Main.Children.Clear();
					this.rap1.Children.Clear();
					this.rap2.Children.Clear();
					this.rap3.Children.Clear();
					this.rap4.Children.Clear();

					foreach(KeyValuePair<string, Mon> kvp in _dicMon)
					{
						string key = kvp.Key;
						Mon value = kvp.Value;
						value.IsSelected = false;

						// Each tile takes the first item whose ChnlID equals its key, or null when
						// none matches, so tiles without a channel entry lose an earlier binding.
						// A null items list makes the query throw, which the empty catch swallows
						// while the finally still stores the IDs.
						IEnumerable<MonitorItem> finds = from n in items where n.ChnlID == key select n;
						MonitorItem[] findItems = finds.ToArray();
						if (finds != null && findItems.Length != 0)
						{
							value.MonItem = findItems[0];
						}
						else
						{
							value.MonItem = null;
						}
					}

					this.Title = title;
					this.DevType = devType;
				}

				// Runs on every call, device changed or not: every tile whose bound item has the
				// given logical ID becomes selected, which can be several tiles.
				foreach (KeyValuePair<string, Mon> kvp in _dicMon)
				{
					Mon value = kvp.Value;
					value.IsSelected = false;

					if (value.MonItem != null && value.MonItem.LogicalID == lId)
					{
						value.IsSelected = true;
					}
				}
			}
			catch
			{
			}
			finally
			{
				// Taken under the lock because the worker thread writes the same struct in
				// GetMonDevInfo; this runs even when the code above throws.
				lock (this._devInfoLock)
				{
					this._objSelectedMonDevInfo.AreaID	= area;
					this._objSelectedMonDevInfo.LogicalID = lId;
					this._objSelectedMonDevInfo.DevId = devId;
				}

				if (reflection)
				{
					// A new device needs its division read again, but only while the panel is
					// open; a closed panel reads it on the next Open.
					if (_isOpened) this.StartWorker(AfterWork.OnlyDivisionChange);
				}
			}
		}

		/// <summary>
		/// カメラ切り替え情報セット

		/// </summary>
		/// <param name="isSelect"></param>
		/// <param name="id"></param>
		public void SetSelectCamera(bool isSelect, int id, CameraItem camera)
		{
			// With isSelect true the id goes to every selected tile; id 0 means unassigned and
			// clears the stored camera, while a non-zero id with a null camera keeps the
			// previously stored camera item, whose ItemLeft then becomes the title.
			if (isSelect)
			{
				_intSelectCamera = id;
				if (_intSelectCamera == 0)
				{
					///未割り当て
					_objCamItem = null;
				}
				else if (camera != null)
				{
					_objCamItem = camera;
				}

				foreach (KeyValuePair<string, Mon> kvp in _dicMon)
				{
					Mon value = kvp.Value;
					if (value.IsSelected)
					{
						///カメラIDセット
						value.CameraID = id;
						value.CameraTitle = _objCamItem == null ? string.Empty : _objCamItem.ItemLeft;
					}
				}
			}
			else
			{
				///未割り当て
				_intSelectCamera = 0;

				// Deselection clears camera ID and title on the selected tiles but leaves
				// _objCamItem as it was.
				foreach (KeyValuePair<string, Mon> kvp in _dicMon)
				{
					Mon value = kvp.Value;
					if (value.IsSelected)
					{
						///カメラIDセット
						value.CameraID = 0;
						value.CameraTitle = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// パネルを閉じる
		/// </summary>
		public void Close()
		{
			// Order matters: _isOpened is cleared before the timers stop so that a tick or
			// completion already queued does not restart polling, and dropping the worker makes
			// its completion handler ignore the result.
			this.MakeAnimation(0);
			this._isOpened = false;
			this.StopUpdateTimer();
			this.StopGetMonDevWorker();
			this.StopImageUpdateTimer();
			if (this.OnPanelClosed != null) this.OnPanelClosed.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// パネルを開く
		/// </summary>
		public void Open()
		{
			// Opening is deferred: the panel widens only when the worker's fetch returns true, so
			// with missing IDs, a null ServerInfo or a failed fetch it stays closed and
			// OnPanelOpened is not raised.
			this.StartWorker(AfterWork.OpenPanel);
		}

		/// <summary>
		/// クロッピング設定用画像をセット
		/// </summary>
		/// <param name="buf">画像バッファ</param>
		public void SetCroppingImage(byte[] buf)
		{
			try
			{
				// A null buffer, or any tab other than the cropping tab being selected, drops the
				// image without passing it on.
				if (buf != null)
				{
					TabItem selectTab = tabctrl_function.SelectedItem as TabItem;
					if (selectTab != null && selectTab == this.tabitem_Cropping)
					{
						uc_CroppingAreaSetup.SetImage(buf);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}
		#region private method


		#region Event Handler
		/// <summary>
		/// デバイス情報ポーリングトリガ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UpdateTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				// Stopping first and letting the worker's completion restart the timer means the
				// next poll starts 5 seconds after the previous fetch finishes, so fetches never
				// overlap through this path.
				this.StopUpdateTimer();
				if (this._isOpened) this.StartWorker(AfterWork.OnlyDivisionChange);
			}
			catch
			{
			}
		}

        
        private void ImageUpdateTimer_Tick(object sender, EventArgs e)
        {
            Trace.WriteLine("ASM970.control.GUI.LPanel.UCSelectableMonitor.ImageUpdateTimer_Tick");
			try
			{
				// Same one-shot pattern: the timer is restarted only while the panel is open and
				// visible, and an exception before the restart also leaves it stopped, so image
				// polling then waits until StartImageUpdateTimer runs on the next successful Open.
				if (_tmrImageUpdate != null) _tmrImageUpdate.Stop();
	            if (_isOpened && this.IsVisible)
	            {
	                // Uses the first selected tile the loop reaches; when no tile is selected
	                // MonitorLID keeps its previous value and the image update still runs.
	                foreach (KeyValuePair<string, Mon> kvp in _dicMon)
	                {
		                Mon value = kvp.Value;
		                if (value.IsSelected)
		                {
                            uc_CroppingAreaSetup.MonitorLID = value.MonItem.LogicalID;
			                break;
		                }
	                }
                    uc_CroppingAreaSetup.UpdateImage();

                    if (_tmrImageUpdate != null) _tmrImageUpdate.Start();
	            }
            }
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
        }
        

		/// <summary>
		/// 下位のマウスクリックイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Mon_OnClicked(object sender, MouseButtonEventArgs e)
		{
			if (this.OnMonitorSelect != null) this.OnMonitorSelect.Invoke(sender, e);
		}

		/// <summary>
		/// 分割設定ボタン押下イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
            // Opens a non-modal division window at the mouse position converted to screen
            // coordinates; its two handlers are detached again in msw_onCloseWindow.
            MonitorStyleWindow msw = new MonitorStyleWindow();
			msw.onMonitoDivided += new RoutedEventHandler(msw_onMonitoDivided);
			msw.onCloseWindow += new EventHandler(msw_onCloseWindow); 

			Point pt = new Point();
			pt = Mouse.GetPosition(this);
			pt = this.PointToScreen(pt);

			string title = this.Title;
			// Any DevType containing "ASM970" targets the ASM device and every other value,
			// including an empty one, targets GXD; the label text is built from resource strings
			// around the device name and panel title.
			if(this.DevType.Contains("ASM970"))
			{
				msw.SelectMonitorID(MonDevice.ASM);
				msw.label1.Text = Properties.Resources.msg1214 + "ASM970" + Properties.Resources.msg1215 + title + Properties.Resources.msg1216;
			}
			else
			{
				msw.SelectMonitorID(MonDevice.GXD);
				msw.label1.Text = Properties.Resources.msg1214 + "GXD400" + Properties.Resources.msg1215 + title + Properties.Resources.msg1216;				   
			}

			msw.Top = pt.Y;
			msw.Left = pt.X;
			msw.Show();
		}

		/// <summary>
		/// スナップボタン押下イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Snap_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// 戻るボタン下位フォーム閉める
		/// </summary>
		/// <param name="sender"></param>
		void msw_onCloseWindow(object sender, EventArgs e)
		{
			#region event de-registration

			// Removing with a new delegate works because delegates compare equal by target and
			// method, so this detaches the handlers added when the window was opened.
			MonitorStyleWindow msw = sender as MonitorStyleWindow;
			if(msw != null)
			{
				msw.onMonitoDivided -= new RoutedEventHandler(msw_onMonitoDivided);
				msw.onCloseWindow -= new EventHandler(msw_onCloseWindow);msw = null;
			}

			e = null;
			#endregion
		}


		void msw_onMonitoDivided(object sender, RoutedEventArgs e)
		{
			#region  rap_main reset
			// The old layout is cleared before OnSeparateChange is raised; this control rebuilds
			// it only in DivisionChange after a later device-info fetch.
			rap_Main.Children.Clear();
			rap1.Children.Clear();
			rap2.Children.Clear();
			rap3.Children.Clear();
			rap4.Children.Clear();
			#endregion  rap_main reset


			if (OnSeparateChange != null)
			{
				OnSeparateChange.Invoke(sender, e);
			}
		}

		/// <summary>
		/// 対象機器情報更新終了のみ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkerGetdevInfoOnlyDivisionChange_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A worker that was replaced by StartWorker or dropped by StopGetMonDevWorker no
			// longer matches the field, so its late result is ignored here.
			if (sender != this._wrkGetdevInfo) return;
			try
			{
				// A null Result, which DoWork leaves when an ID does not parse as a number, makes
				// this cast throw; the empty catch turns that into a skipped update.
				if ((bool)e.Result)
				{
					this.DivisionChange(_objSelectedMonDevInfo.DivScreen, _objSelectedMonDevInfo.DivPattern);
					SetSnapVisibility();
				}
			}
			catch
			{
			}
			finally
			{
				// The poll timer is restarted whether or not the fetch succeeded, which keeps
				// polling alive while the panel is open.
				this.StopGetMonDevWorker();
				if (this._isOpened) this.StartUpdateTimer();
			}
		}

		/// <summary>
		/// 対象機器情報更新終了及びパネルオープン
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkerGetdevInfoAndOpenPanel_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (sender != this._wrkGetdevInfo) return;
			try
			{
				// Only a successful fetch lays out the tiles, widens the panel to MYWIDTH, marks
				// it open and starts both timers, all before OnPanelOpened is raised.
				if ((bool)e.Result)
				{
					this.DivisionChange(_objSelectedMonDevInfo.DivScreen, _objSelectedMonDevInfo.DivPattern);
					SetSnapVisibility();

					this.MakeAnimation(MYWIDTH);
					this._isOpened = true;
					this.StartUpdateTimer();
					this.StartImageUpdateTimer();
					if (this.OnPanelOpened != null) this.OnPanelOpened.Invoke(this, new EventArgs());
				}
			}
			catch
			{
			}
			finally
			{
				// On failure no timer was started, so the panel stays closed and polling does not
				// begin.
				this.StopGetMonDevWorker();
			}
		}

		/// <summary>
		/// 対象機器情報更新開始
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WorkerGetdevInfo_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Runs on a worker thread. For example AreaID "3" and LogicalID "12" call
				// GetMonDevInfo(3, 12); a null ID sets false, while a non-numeric ID leaves Result
				// null.
				if (this._objSelectedMonDevInfo.AreaID != null && this._objSelectedMonDevInfo.LogicalID != null)
				{
					int area = 0;
					int lid = 0;

					if (int.TryParse(this._objSelectedMonDevInfo.AreaID, out area)
						&& int.TryParse(this._objSelectedMonDevInfo.LogicalID, out lid))
					{
						e.Result = this.GetMonDevInfo(area, lid);
					}
				}
				else
				{
					e.Result = false;
				}
			}
			catch
			{
				e.Result = false;
			}
		}

		#endregion

		#region public method

		/// <summary>
		/// 対象機器情報更新停止
		/// </summary>
		private void StopUpdateTimer()
		{
			try
			{
				_tmrUpdate.Stop();
			}
			catch
			{
			}
		}

		/// <summary>
		/// 対象機器情報更新開始
		/// </summary>
		private void StartUpdateTimer()
		{
			try
			{
				_tmrUpdate.Start();
			}
			catch
			{
			}
		}

		/// /// <summary>
		/// ポーリング停止
		/// </summary>
		private void StopGetMonDevWorker()
		{
			try
			{
				// Dispose does not stop a DoWork that is still running; it is the null field that
				// makes the completion handlers discard that worker's result.
				if (this._wrkGetdevInfo != null)
				{
					this._wrkGetdevInfo.Dispose();
					this._wrkGetdevInfo = null;
				}
			}
			catch
			{
			}
			finally
			{
				this._wrkGetdevInfo = null;
			}
		}

		/// <summary>
		/// ポーリング開始
		/// </summary>
		private void StartWorker(AfterWork after)
		{
			// Each call creates a fresh worker and overwrites the field, so a worker still running
			// from an earlier call is orphaned and its completion is discarded by the sender
			// check.
			this._wrkGetdevInfo = new BackgroundWorker();
			this._wrkGetdevInfo.DoWork += new DoWorkEventHandler(WorkerGetdevInfo_DoWork);
			switch (after)
			{
				case AfterWork.OpenPanel:
					this._wrkGetdevInfo.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerGetdevInfoAndOpenPanel_RunWorkerCompleted);
					break;
				case AfterWork.OnlyDivisionChange:
					this._wrkGetdevInfo.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerGetdevInfoOnlyDivisionChange_RunWorkerCompleted);
					break;
				default:
					break;
			}
			// DoWork runs on a thread-pool thread; RunWorkerCompleted is raised back on the UI
			// thread because the worker is started from it, which lets the handlers touch
			// controls.
			this._wrkGetdevInfo.RunWorkerAsync();
		}

		/// <summary>
		///対象機器情報更新
		/// </summary>
		/// <param name="map"></param>
		/// <param name="mon"></param>
		private bool GetMonDevInfo(int map, int mon)
		{
			XMLServerInfo svr = this.ServerInfo;
			if(svr == null) return false;

			try
			{
				// Area and logical ID are packed into one number, area times 10000 plus logical
				// ID: area 3 and logical ID 12 give 30012.
				int mapMon = map * 10000 + mon;
				string result = svr.GetMonDevInfo(mapMon);
				// An empty or null reply changes nothing and still returns true, so the caller
				// lays out again from the previously stored division values.
				if (!string.IsNullOrEmpty(result))
				{
					// Descendants skips the root element itself, so only MonDevInfo elements
					// nested below it are read, and the break after the first one means only that
					// element is used; malformed XML throws and returns false.
					foreach (XElement xe in XElement.Parse(result).Descendants("MonDevInfo").Select(n => n))
					{
						try
						{
							lock (this._devInfoLock)
							{
								// All eight fields are replaced together under the lock, including
								// the IDs SetMonGroupInfo stored, so after a fetch they hold the
								// server's values.
								this._objSelectedMonDevInfo.AreaID = (string)xe.Attribute("AreaID");
								this._objSelectedMonDevInfo.DevId = (string)xe.Attribute("DevId");
								this._objSelectedMonDevInfo.LogicalID = (string)xe.Attribute("LogicalID");
								this._objSelectedMonDevInfo.SWType = (string)xe.Attribute("SWType");
								this._objSelectedMonDevInfo.VideoState = (string)xe.Attribute("VideoState");
								this._objSelectedMonDevInfo.Model = (string)xe.Attribute("Model");
								this._objSelectedMonDevInfo.DivPattern = (string)xe.Attribute("DivPattern");
								this._objSelectedMonDevInfo.DivScreen = (string)xe.Attribute("DivScreen");
							}
							break;
						}
						catch
						{
							return false;
						}
					}
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// パネル開閉動作
		/// </summary>
		/// <param name="num">パネルの幅</param>
		private void MakeAnimation(double num)
		{
			// Animates the control's Width from its current value to num over 100 ms; beginning a
			// new storyboard replaces a running Width animation, so a quick close after open still
			// ends at the new target, and the final width is held afterwards.
			Storyboard stb = new Storyboard();
			Duration time = new Duration(TimeSpan.FromMilliseconds(100));
			DoubleAnimation da = new DoubleAnimation(num, time);
			Storyboard.SetTargetProperty(da, new PropertyPath(Control.WidthProperty));
			Storyboard.SetTarget(da, this);
			stb.Children.Add(da);
			da = null;

			this.BeginStoryboard(stb);
			stb.Children.Clear();
			stb = null;
		}

		/// <summary>
		/// 分割設定表示
		/// </summary>
		/// <param name="divNum">分割数</param>
		/// <param name="selectNum">選択数</param>
		private void DivisionChange(string divNum, string selectNum)
		{
			int selectedNumber = 0;
			// Drawing area inside the 640 by 480 panel; every panel and tile size below is this
			// width or height divided by one of the factors.
			double pnlWidth = 638;
			double pnlHeight = 478;

			this.rap_Main.Children.Clear();
			this.rap1.Children.Clear();
			this.rap2.Children.Clear();
			this.rap3.Children.Clear();
			this.rap4.Children.Clear();

			// DivPattern is a zero-based index and becomes a one-based tile or group number;
			// anything unparsable returns with all panels left empty.
			if (int.TryParse(selectNum, out selectedNumber))
			{
				selectedNumber++;
			}
			else
			{
				return;
			}

			// lis holds how many tiles go into each used panel, in panel order; the defaults below
			// describe four half-size panels and are overridden per division count.
			List<int> lis = new List<int>();
			/// パネル3列のうち2列幅
			int twoColWrap = 4;
			/// パネル2行のうち塗りつぶす行数
			int fullWrap = 1;
			/// パネル数
			int wrapNum = 4;
			/// 横方向のパネル左右分け列
			double dblWrap1 = 2;
			/// 横方向の左右分け列よりも右パネルの分割数
			double dblWrap2 = 2;
			/// 横方向の1モニタ当たりの分割数
			double dblMonitor1 = 2;
			/// 縦方向のパネルの分割数
			double dblMonitor2 = 4;
			/// 縦方向で幅を倍にする場合の行数
			double dblMonitor3 = 4;
			/// 選択したモニタの表示開始位置
			int selectedIdx = 1;

			switch (divNum)
			{
				/// 1分割
				case "1":
					// One full-size tile of 638 by 478 chosen by the pattern: DivPattern "2" gives
					// tile 03, and a tile number above 16 leaves the panel empty.
					lis.Add(1);
					wrapNum = 1;
					dblWrap1 = 1;
					dblMonitor1 = 1;
					dblMonitor2 = 1;
					dblMonitor3 = 1;
					fullWrap = 0;
					selectedIdx = selectedNumber;
					break;

				/// 4分割
				case "4":
					// Four 319 by 239 tiles in a 2 by 2 grid starting at (selectedNumber - 1) * 4
					// + 1: DivPattern "1" gives tiles 05 to 08, and "3" gives 13 to 16.
					lis.Add(4);
					wrapNum = 1;
					dblWrap1 = 1;
					dblMonitor1 = 1;
					dblMonitor2 = 2;
					dblMonitor3 = 2;
					fullWrap = 0;
					selectedIdx = (selectedNumber - 1) * 4 + 1;
					break;

				/// 9分割
				case "9":
					// Nine tiles 01 to 09, each 638/3 by 478/3; the pattern only has to parse.
					lis.Add(9);
					wrapNum = 1;
					dblWrap1 = 1;
					dblMonitor1 = 1;
					dblMonitor2 = 3;
					dblMonitor3 = 3;
					fullWrap = 0;
					break;

				/// 16分割
				case "16":
					lis.Add(16);
					wrapNum = 1;
					dblWrap1 = 1;
					dblMonitor1 = 1;
					dblMonitor2 = 4;
					dblMonitor3 = 4;
					fullWrap = 0;
					break;

				/// 6分割
				case "6":
					// Six tiles of 638/3 by 239, three per row on two rows.
					lis.Add(6);
					wrapNum = 1;
					dblWrap1 = 1;
					dblMonitor1 = 1;
					dblMonitor2 = 3;
					dblMonitor3 = 2;
					fullWrap = 0;
					break;

				/// 7分割
				case "7":
					// Four 319 by 239 quarters: tiles 01, 02 and 03 fill one quarter each, and the
					// fourth quarter holds tiles 04 to 07 at 159.5 by 119.5 in a 2 by 2 grid.
					lis.Add(1);
					lis.Add(1);
					lis.Add(1);
					lis.Add(4);
					fullWrap = 3;
					dblWrap2 = 4;
					break;

				/// 10分割
				case "10":
					// Tiles 01 and 02 fill two 319 by 239 panels; a full-width 638 by 239 panel
					// then holds tiles 03 to 10 at 159.5 by 119.5, four across and two down.
					lis.Add(1);
					lis.Add(1);
					lis.Add(8);
					fullWrap = 2;
					wrapNum = 3;
					twoColWrap = 2;
					dblWrap2 = 1;
					break;

				/// 13分割
				case "13":
					// Tile 01 fills a 319 by 239 panel, a second 319 by 239 panel holds tiles 02
					// to 05 in a 2 by 2 grid, and a full-width panel holds tiles 06 to 13 four
					// across and two down.
					lis.Add(1);
					lis.Add(4);
					lis.Add(8);
					fullWrap = 1;
					wrapNum = 3;
					twoColWrap = 2;
					dblWrap2 = 1;
					break;

				/// 3分割
				case "3":
					// Tile 01 fills a left panel 638/1.5 wide and the full 478 high; the right
					// panel is 638/3 wide and stacks tiles 02 and 03 at 239 high each.
					lis.Add(1);
					lis.Add(2);
					twoColWrap = 1;
					fullWrap = 1;
					wrapNum = 2;
					dblWrap1 = 1.5;
					dblWrap2 = 3;
					dblMonitor1 = 1;
					dblMonitor2 = 3;
					dblMonitor3 = 2;
					break;

				// Any other division count leaves the layout empty.
				default:
					return;
			}

			for (int i = 1; i <= wrapNum; i++)
			{
				WrapPanel wp = _dicPanel[i];
				// Panels numbered up to twoColWrap take their width from dblWrap1 and later ones
				// from dblWrap2; tiles in panels up to fullWrap fill the panel, later ones use the
				// grid size from dblMonitor2 and dblMonitor3.
				wp.Width = pnlWidth / (i <= twoColWrap ? dblWrap1 : dblWrap2);
				wp.Height = pnlHeight / dblMonitor1;
				this.rap_Main.Children.Add(wp);

				// selectedIdx keeps counting across panels, so tile numbers continue from one
				// panel to the next; numbers above 16 have no tile and are skipped but still
				// counted.
				for (int j = selectedIdx, k = selectedIdx + lis[i-1] - 1; j <= k; j++)
				{
					if (_dicMon.ContainsKey(j.ToString("00")))
					{
						Mon mon = _dicMon[j.ToString("00")];
						mon.Width = pnlWidth / (i <= fullWrap ? dblWrap1 : dblMonitor2);
						mon.Height = pnlHeight / (i <= fullWrap ? dblMonitor1 : dblMonitor3);
						wp.Children.Add(mon);
					}
					selectedIdx++;
				}
			}
		}

		/// <summary>
		/// デバイスモデル文字列から該当するデバイスタイプの決定
		/// </summary>
		/// <param name="model">デバイスモデル文字列</param>
		/// <returns>該当するデバイスタイプ</returns>
		private int getDeviceType(string model)
		{
			// Substring tests run in a fixed order and the first match wins, so a model containing
			// both "NV" and "NX4" maps to ASM200; a null, empty or unmatched model gives -1.
			int retType = -1;
			if (string.IsNullOrEmpty(model) == false)
			{
				for (int i = 0; i < Encorder.Length; i++)
				{
                    if (model.Contains(Encorder[i]))
					{
						retType = (int)ASM970DeviceInfo.DiviceType.ASM85;
						return retType;
					}
				}

				for (int i = 0; i < Recorder.Length; i++)
				{
                    if (model.Contains(Recorder[i]))
					{
						retType = (int)ASM970DeviceInfo.DiviceType.ASM9000;
						return retType;
					}
				}

				for (int i = 0; i < NDR.Length; i++)
				{
                    if (model.Contains(NDR[i]))
					{
						retType = (int)ASM970DeviceInfo.DiviceType.ASM200;
						return retType;
					}
				}

                for (int i = 0; i < HD3xxNW.Length; i++)
                {
                    if (model.Contains(HD3xxNW[i]))
                    {
                        retType = (int)ASM970DeviceInfo.DiviceType.GXDAnlg;
                        return retType;
                    }
                }

                for (int i = 0; i < NXSeries.Length; i++)
                {
                    if (model.Contains(NXSeries[i]))
                    {
                        retType = (int)ASM970DeviceInfo.DiviceType.ASM9000NX;
                        return retType;
                    }
                }

				for (int i = 0; i < EXACQs.Length; i++)
				{
					if (model.Contains(EXACQs[i]))
					{
                        retType = DEVICE_TYPE_ASR500;
						return retType;
					}
				}

				for (int i = 0; i < VISVRs.Length; i++)
				{
					if (model.Contains(VISVRs[i]))
					{
                        retType = DEVICE_TYPE_VISVR;
						return retType;
					}
				}
			}

			return retType;
		}

		/// <summary>
		/// スナップボタン表示/非表示設定
		/// </summary>
		private void SetSnapVisibility()
		{
			// Exact, case-sensitive comparison; any other state, including null before the first
			// fetch, hides the snap button while keeping its layout space.
			if (this._objSelectedMonDevInfo.VideoState == "LIVE")
			{
				this.img_Snap.Visibility = Visibility.Visible;
			}
			else
			{
				this.img_Snap.Visibility = Visibility.Hidden;
			}
		}

		#endregion
		#region private method

		/// <summary>
		/// 画像ポーリング開始
		/// </summary>
		private void StartImageUpdateTimer()
		{
			try
			{
				// The timer is created on first use only, so its Tick handler is attached exactly
				// once however often the panel is opened.
				if (_tmrImageUpdate == null)
				{
					_tmrImageUpdate = new DispatcherTimer();
					this._tmrImageUpdate.Tick += new EventHandler(ImageUpdateTimer_Tick);
					TimeSpan timer5sec = new TimeSpan(0, 0, 0, 5);
					this._tmrImageUpdate.Interval = timer5sec;
				}

	            // When the timer is already running nothing happens; otherwise the selected tile's
	            // logical ID is passed on and an image is requested at once, before the first
	            // 5-second tick.
	            if (!_tmrImageUpdate.IsEnabled)
	            {
	                foreach (KeyValuePair<string, Mon> kvp in _dicMon)
	                {
		                Mon value = kvp.Value;
		                if (value.IsSelected)
		                {
                            uc_CroppingAreaSetup.MonitorLID = value.MonItem.LogicalID;
			                break;
		                }
	                }

                    uc_CroppingAreaSetup.UpdateImage();

                    this._tmrImageUpdate.Start();
                }
            }
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// 画像ポーリング停止
		/// </summary>
		private void StopImageUpdateTimer()
		{
			try
			{
				// The timer may not exist yet because it is created only when the panel first
				// opens.
				if(_tmrImageUpdate != null) _tmrImageUpdate.Stop();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		#endregion


		#endregion
	}
}
