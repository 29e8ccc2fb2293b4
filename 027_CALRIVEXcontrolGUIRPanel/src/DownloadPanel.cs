using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System.Xml.Linq;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

using System.Windows.Threading;
using System.Diagnostics;
using System.Resources;
using MSDrawing = System.Windows.Forms;
using wfi = System.Windows.Forms.Integration;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;

using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.XML;
using CALRIVEX.Lib.ipropsapi;
using EvApi = CALRIVEX.Lib.EvApi;
using VIApi = CALRIVEX.Lib.VIApi;
using CALRIVEX.Lib.ResolveHost;
using CALRIVEX.Lib.OperationLog;
using DlPanel = CALRIVEX.Lib.OperationLog.clsCtrlOpeLog.Download.DlPanel;

using CALRIVEX.Lib.libimapi2;

namespace CALRIVEX.control.GUI.RPanel
{
	/// <summary>
	/// downloadpanel.xaml の相互作用ロジック
	/// </summary>
	public partial class DownloadPanel : UserControl, IDisposable
	{
		#region プロパティ
		/// <summary>
		/// Segment length in minutes that getDownloadInfo uses to split each camera's span; for
		/// example 10 turns a 25-minute request into segments of 10, 10 and 5 minutes.
		/// </summary>
		public int DivTime { get; set; }
		/// <summary>
		/// Source of the camera structure lists and of GlobalCamNumbering; showCameraList(int)
		/// returns -1 while it is null, and btnDownload_Click reads it for every queued camera.
		/// </summary>
		public XMLServerInfo info { get; set; }//カメラリスト表示元のinfo.xml情報
		/// <summary>
		/// Format index 0 to 4 that SetTimeFormat maps to a date pattern for the two date pickers.
		/// </summary>
		public int DayFormat { get; set; }

		/// <summary>
        /// 0 = 24H制, 1 = 12H制(AM/PM)
		/// </summary>
		private int _TimeFormat;
		/// <summary>
		/// Setting this rewrites both time pickers' format at once: 0 shows text such as 14:05:00,
		/// and any other value shows 02:05:00 PM. The setter touches StartTime and EndTime, so it
		/// can only run after InitializeComponent.
		/// </summary>
		public int TimeFormat
		{
			get { return _TimeFormat; }
			set { _TimeFormat = value;
                if (_TimeFormat == 0)
                {
                    StartTime.CustomFormat = "HH:mm:ss";
                    EndTime.CustomFormat = "HH:mm:ss";
                }
                else
                {
                    StartTime.CustomFormat = "hh:mm:ss tt";
                    EndTime.CustomFormat = "hh:mm:ss tt";
                }
			}
		}
		/// <summary>
		/// Passed on as SetTimeFormat's lng argument; the pattern chosen there depends only on the
		/// type and the thread culture.
		/// </summary>
		public int LangType { get; set; }
		#endregion

		//定数
		private const int MAX_CAM_ID_ORDER = 7;//カメラID上限桁数
		/// <summary>
		/// Standard FTP control port, assigned to PS_API.FtpPort before every FTP connection.
		/// </summary>
		private const int FTP_PORT = 21;
		/// <summary>
		/// Fallback PS_API.DeviceType for model names that match none of DownloadTargetType.
		/// </summary>
		private const int DEVICE_TYPE = 1;		// 1 = HD MOVIE
		/// <summary>
		/// FTP download API, created and wired to PS_API_OnError and PS_API_OnFtpStatusCB in
		/// setPSAPI and released in Dispose.
		/// </summary>
		private UserPsapi PS_API;
		
        /// <summary>
        /// Long-lived API for the DEVICE_TYPE_ASR500 path; ASR500DownloadVideoAudioCheck opens a
        /// separate short-lived instance so that its check never disturbs this connection.
        /// </summary>
        private EvApi.UserEvAPI evApi;
        private VIApi.LibVIAPILight viApi;
        /// <summary>
        /// Text of the last status or error message; many methods overwrite it just before raising
        /// onFtpMassegeNotify.
        /// </summary>
        private string msg_str;
		private msgDialog msg_dialog;
		/// <summary>
		/// Last error code saved by an OnError handler; PS_API_OnFtpStatusCB branches on it, and
		/// every status callback and NextDownload resets it to 0 so that a stale code never applies
		/// to the next segment.
		/// </summary>
		private long errorCode;
		/// <summary>
		/// A nonzero value means the current segment is being retried, so NextDownload reissues the
		/// same segment instead of advancing to the next one.
		/// </summary>
		private int retryCount;

		/// <summary>
		/// The camera currently being downloaded. Each *DownloadMain replaces it, the status
		/// callbacks reload it from dl_ArgList[0], and btnCancel_Click and AfterDownloadSetting
		/// read its DeviceType to pick the API to cancel or close.
		/// </summary>
		private DownloadArgs m_da = new DownloadArgs();
		/// <summary>
		/// Values written to PS_API.DeviceType by ftpDownloadMain; the value 0 chosen for HD3 also
		/// makes StartDownload skip the recorder-time conversion.
		/// </summary>
		private const int DEVICE_TYPE_HD6 = 4;
		private const int DEVICE_TYPE_HD3 = 0;
		private const int DEVICE_TYPE_NX4 = 6;
        /// <summary>
        /// Panel-only markers stored in DownloadArgs.DeviceType that route start, cancel and close
        /// to evApi or viApi; they are never passed to PS_API.
        /// </summary>
        private const int DEVICE_TYPE_ASR500 = 500;
        private const int DEVICE_TYPE_VISVR = 600;
		/// <summary>
		/// The order matters: ftpDownloadMain's switch maps the index of the first matching entry,
		/// so reordering changes which device type a model gets.
		/// </summary>
		string[] DownloadTargetType = { "HD7", "HD6", "HD3", "NX4" };

		/// <summary>
		/// Relative paths, resolved against the process's current directory by Path.GetFullPath in
		/// CopyViewer and ExecuteBurnCDDVD.
		/// </summary>
		private const string ViewerPath = @".\Viewer\";
		private const string ViewerForHD300 = "Viewer.exe";
		private const string ViewerPath_P = @".\Viewer\NXViewer\P\";
		private const string ViewerPath_CH = @".\Viewer\NXViewer\CH\";

		/// <summary>
		/// Installer names copied by CopyViewer; the P or CH variant is chosen by which viewer
		/// folder exists.
		/// </summary>
		string ViewerForOther_P = "n3vsetupnx.exe";
		string ViewerForOther_CH = "n3vsetupnxch.exe";


		/// <summary>
		/// True only while getFolderInfo's folder dialog is open; exposed through IsDialogVisible.
		/// </summary>
		bool fdfIsVisible;

		/// <summary>
		/// Raw time-zone text from PS_API.GetDevTimeZone, CRLF-separated lines of comma fields,
		/// read by chgRecorderTime; only ftpDownloadMain assigns it.
		/// </summary>
		string recorderTime;
		/// <summary>
		/// S_TIME info string from the FTP recorder; chgRecorderTime parses the integer before its
		/// first colon.
		/// </summary>
		string summerinfo;
		//ダウンロードキャンセル押下状態
		bool isCancelClick = false;
		//ダウンロード状態
		bool isDownLoading = false;

        /// <summary>
        /// Setting.xaml.cs から複製
        /// </summary>
        List<CamListItem> C_CamList;

        /// <summary>
        /// Unit ID of the list last built by showCameraList(int).
        /// </summary>
        int C_UnitID;

        /// <summary>
        /// カメラリストのボタンの幅
        /// </summary>
        const int val_CameraListItemWidth = 282;

		/// <summary>
		/// Raised by the Download header button so that the host can switch panels.
		/// </summary>
		public event EventHandler<MyClickArgs> MyClick;													// Cameralist用

		/// <summary>
		/// The index of the matching entry becomes CamListItem.DeviceType; the loops have no break,
		/// so the last matching entry wins, and GetRedundantNDRInfo skips items with index 5.
		/// </summary>
		string[] SearchTargetType = { "RT4", "HD7", "HD6", "HD3", "ASR5", "VideoInsight", "NX4" };

		/// <summary>
		/// Queue of the cameras still to download; index 0 is the current one. NextDownload and
		/// DLErrorTimer_Tick remove the head, and AfterDownloadSetting clears the whole queue.
		/// </summary>
		ArrayList dl_ArgList = new ArrayList();//ダウンロードリストArrayションリストで設定していたもののArrayション。
		private DownloadArgs[] m_daList = null;
		/// <summary>
		/// Receives the message text as the sender argument.
		/// </summary>
		public event EventHandler onFtpMassegeNotify;					// FTP関係のコールバック
		/// <summary>
		/// Receives the boxed isDownLoading value as the sender argument.
		/// </summary>
		public event EventHandler onChangeDownloadStatus;				// ダウンロード状態が変化した
		/// <summary>
		/// Raised only when getRecXMLData returns msg5019 as its message.
		/// </summary>
		public event EventHandler<RecvArg> onDownLoadError;				// 無操作タイムアウトを伝えるイベント
		/// <summary>
		/// Carries trace lines ("[Call][Rpanel]..." and errors) for the host's log.
		/// </summary>
		public event EventHandler<RecvArg> onNotifyLogMessage;			// 

		public bool IsDialogVisible
		{
			get { return fdfIsVisible; }
		}
		/// <summary>
		/// Counters for one session: AllDLNum is fixed at the start, and success plus NG give the
		/// "done/total" progress text, for example 2/5.
		/// </summary>
		int AllDLNum = 0;
		int DLSuccessNum = 0;
		int DLNGNum = 0;

		/// <summary>
		/// One-second delay used when SetDownloadInfo fails; its tick counts that camera as failed
		/// and moves on, so the failing call returns before the next camera starts.
		/// </summary>
		private DispatcherTimer DLErrorTimer;

		/// <summary>
		/// Drive the select-all checkbox's three states in C_item_Click; AllCanCheckNum equals the
		/// number of list items built.
		/// </summary>
		int nowCheckedNum = 0;
		int AllCanCheckNum = 0;

		/// <summary>
		/// Wait value passed to every ResolveHostName call.
		/// </summary>
		private const int TIMER_RESOLVEHOST_VAL = 5000;     	// DNSによる名前解決を待つ
		/// <summary>
		/// Column names of the backupHistory table, shared by GetRedundantNDRInfo and the two
		/// RecRdd_ methods.
		/// </summary>
		private const string UNIT_ID_STR = "UnitID";
		private const string REC_TYPE_STR = "RecType";
		private const string REC_ID_LID_STR = "RecIDLID";
		private const string LINKED_LID_STR = "LinkedLID";
		private const string START_TIME_STR = "StartTime";
		private const string END_TIME_STR = "EndTime";

		private const string MAIN_IPA_STR = "MainIPA";
		private const string MAIN_PORT_STR = "MainPort";
		private const string MAIN_USER_STR = "MainUsername";
		private const string MAIN_PASSWD_STR = "MainPassword";

		private const string BACKUP_IPA_STR = "BackupIPA";
		private const string BACKUP_PORT_STR = "BackupPort";
		private const string BACKUP_USER_STR = "BackupUsername";
		private const string BACKUP_PASSWD_STR = "BackupPassword";

		/// <summary>
		/// getFolderInfo reads this after its dialog closes and discards the chosen folder when it
		/// is true.
		/// </summary>
		public bool ForceLogoutState { get; set; }	// 強制ログアウト状態の保持

		#region 書き込み専用変数
				// the media will be closed
		bool _closeMedia = true;
				// take the media out of the drive
		bool _ejectMedia = true;

		/// <summary>
		/// Never assigned in this class, so the enum's default value goes to BurnVerificationLevel.
		/// </summary>
		IMAPI_BURN_VERIFICATION_LEVEL _verificationLevel;
		const string ClientName = "ASM970BurnMedia";
		/// <summary>
		/// Progress snapshot written by discFormatData_Update on the worker thread and read by
		/// backgroundBurnWorker_ProgressChanged; it also carries the recorder ID chosen in
		/// ExecuteBurnCDDVD.
		/// </summary>
		BurnData _burnData = new BurnData();

		/// <summary>
		/// Files gathered from successful segments plus the viewer files. AfterDownloadSetting sets
		/// the lists to null and the StartDownload variants recreate them, so they only exist
		/// during a session.
		/// </summary>
		List<FileItem> burnFileList = new List<FileItem>();
        List<DirectoryItem> burnNDViewerBinList = new List<DirectoryItem>();
		/// <summary>
		/// Counts of .norlalio and .h3r files added to burnFileList, reset on each download click;
		/// ExecuteBurnCDDVD adds a viewer to the disc only for the file kinds that were seen.
		/// </summary>
		int norlalioFileCount = 0;
		int h3rFileCount = 0;
		/// <summary>
		/// Runs the disc write off the UI thread; its handlers are attached in the constructor.
		/// </summary>
		BackgroundWorker backgroundBurnWorker = new BackgroundWorker();

		#endregion

		/// <summary>
		/// Next percentage at which burn progress is reported; reset to 10 whenever a segment
		/// starts.
		/// </summary>
		private int targetParcent = 10;

		/// <summary>
        /// 前回選択ディレクトリのパス
        /// </summary>
		private string preSelectedPath = "";

		/// <summary>
		/// Captured on the constructing thread; backgroundBurnWorker_DoWork copies them onto the
		/// worker thread so that resource messages keep the same language.
		/// </summary>
		CultureInfo _curCulture;
		CultureInfo _curUICulture;

        /// <summary>
        /// 冗長構成のファイル保持日数、なしは"0"保存ファイルテーブルのデータカラムの値を保存
        /// </summary>
        protected DataTable backupHistory;

        /// <summary>
        /// Copy passed to XMLServerInfo.getASR500CameraID to map a channel to the recorder's camera
        /// ID.
        /// </summary>
        protected DataTable ASR500CamID;

        /// <summary>
        /// Copy passed to XMLServerInfo.getVISVRCameraID in RecRdd_GetVISVRCamID.
        /// </summary>
        protected DataTable VISVRCamID;


	    #region ★コンストラクタ★
		/// <summary>
		/// Builds the controls, bounds the date pickers, creates the three download APIs through
		/// setPSAPI (which also sets a default span) and wires the burn worker.
		/// </summary>
		public DownloadPanel()
		{// 作る時に呼ばれる
			InitializeComponent();

			//StartDate設定
			StartDate.MinDate = new DateTime(2005,1,1,0,0,0);
			// Both pickers share one fixed range; ResetDownload uses the same upper bound, so its
			// default span stays selectable.
			StartDate.MaxDate = new DateTime(2034,12,31,23,59,59);
			EndDate.MinDate = new DateTime(2005,1,1,0,0,0);
			EndDate.MaxDate = new DateTime(2034,12,31,23,59,59);

			// Re-applies the date format each time a calendar drop-down closes.
			StartDate.CloseUp += new EventHandler(StartTime_CloseUp);
			EndDate.CloseUp += new EventHandler(EndTime_CloseUp);

			// The tick handler stops the timer itself, so each Start gives exactly one tick after
			// one second.
			DLErrorTimer = new DispatcherTimer();
			DLErrorTimer.Tick += new EventHandler(DLErrorTimer_Tick);
			DLErrorTimer.Interval = TimeSpan.FromSeconds(1); // 

			//IPropsAPIの設定をする
			setPSAPI();

			//DVD対応
			this.backgroundBurnWorker.WorkerSupportsCancellation = true;
			// Progress reports go through ReportProgress in discFormatData_Update, and
			// cancellation is checked there and in CreateMediaFileSystem.
			this.backgroundBurnWorker.WorkerReportsProgress = true;
			this.backgroundBurnWorker.DoWork += backgroundBurnWorker_DoWork;
			this.backgroundBurnWorker.RunWorkerCompleted += backgroundBurnWorker_RunWorkerCompleted;
			this.backgroundBurnWorker.ProgressChanged += backgroundBurnWorker_ProgressChanged;

			// The constructor runs on the UI thread, so this is the culture the worker thread must
			// match.
			_curCulture = Thread.CurrentThread.CurrentCulture;
			_curUICulture = Thread.CurrentThread.CurrentUICulture;
		}
		#endregion

		#region ★ダウンロード画面-Download★
		/// <summary>
		/// ダウンロードで、ダウンロード画面表示
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Download_Click(object sender, RoutedEventArgs e)
		{
			// Forwards the click to the host through MyClick.
			if (MyClick != null)
			{
				MyClick(this,new MyClickArgs(e));
			}
		}

        /// <summary>
        /// 指定区間(IPP)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void btnDownload_Click(object sender, RoutedEventArgs e)
		{
			// Validates the span, expands redundant recorders into extra entries, asks for a save
			// folder, queues one DownloadArgs per entry and starts the first camera. The per-file
			// counters reset here, so a disc burn only counts files from this click.
			norlalioFileCount = 0;
			h3rFileCount = 0;
			// The date comes from the date picker and the time of day from the separate time
			// picker; each picker's Value also holds a part that is ignored here.
			DateTime iDtStart = new DateTime(StartDate.Value.Year, StartDate.Value.Month, StartDate.Value.Day, StartTime.Value.Hour, StartTime.Value.Minute, StartTime.Value.Second);
			DateTime iDtEnd = new DateTime(EndDate.Value.Year, EndDate.Value.Month, EndDate.Value.Day, EndTime.Value.Hour, EndTime.Value.Minute, EndTime.Value.Second);
			// 興奮して年月間違え入力して落ちた時終了（TimeSpanの範囲決まってる）
			TimeSpan ts = iDtEnd - iDtStart;
			// A zero or negative span is refused before anything is queued; for example an end at
			// 10:00 with a start at 10:00 shows msg5024.
			if (ts.TotalSeconds <= 0)
			{
				msg_dialog = new msgDialog(iconSelect.error, null, Properties.Resources.msg5024, null, Properties.Resources.msg5023);
				msg_dialog.ShowDialog();
				return;
			}
			// A span longer than 24 hours is refused, for example 10:00 one day to 10:01 the next.
			if (ts.TotalHours > 24)
			{
				msg_dialog = new msgDialog(iconSelect.error, null, Properties.Resources.msg5030, null, Properties.Resources.msg5029);
				msg_dialog.ShowDialog();
				return;
			}
			// Entries stay in listBox1 order; a redundant camera contributes several entries in
			// StartTime order.
			ArrayList camItemList = new ArrayList();
			foreach (CamListItem item in listBox1.Children)
			{
				if (item.IsChecked == true)
				{
					try
					{
						ArrayList outList = new ArrayList();
						// Fills outList with one entry per backup-history interval; if it adds
						// nothing, the item is queued once with the full requested span. An
						// exception skips only this item.
						GetRedundantNDRInfo(item, ref outList); // 冗長構成カメラの場合に置き換える処理
						if ((outList != null) && (outList.Count > 0))
						{
							camItemList.AddRange(outList);
						}
						else
						{
							// The span is rebuilt from the pickers rather than taken from iDtStart
							// and iDtEnd.
							DateTime dtStart = new DateTime(StartDate.Value.Year, StartDate.Value.Month, StartDate.Value.Day, StartTime.Value.Hour, StartTime.Value.Minute, StartTime.Value.Second);
							DateTime dtEnd = new DateTime(EndDate.Value.Year, EndDate.Value.Month, EndDate.Value.Day, EndTime.Value.Hour, EndTime.Value.Minute, EndTime.Value.Second);
							item.startTime = dtStart;
							item.endTime = dtEnd;
							camItemList.Add(item); // 置き換えは行わない
						}
					}
					catch (Exception) { }
				}
			}
			// 冗長構成カメラの判定処理ここまで

			if (camItemList.Count <= 0)
			{
				msg_dialog = new msgDialog(iconSelect.error, null, Properties.Resources.msg5028, null, Properties.Resources.msg5027);
				msg_dialog.ShowDialog();
				return;
			}

			// Sized to the entry count; slots are filled at index dl_ArgList.Count, so they land
			// at 0, 1, 2 only because AfterDownloadSetting leaves dl_ArgList empty.
			m_daList = new DownloadArgs[camItemList.Count];

			//保存先フォルダ取得
			string iBuffer = getFolderInfo();
			// Cancel or any failed check on the folder ends the click with nothing queued.
			if (iBuffer == null) { return; }

			//今回の保存先格納
			this.preSelectedPath = iBuffer;

			foreach (CamListItem clitem in camItemList)
			{
				DownloadArgs da = new DownloadArgs();
				// Each DownloadArgs is stored in m_daList and also appended to dl_ArgList, which
				// drives the download order.
				m_daList[dl_ArgList.Count] = da;
				m_daList[dl_ArgList.Count].CameraID = clitem.CameraNo;
				m_daList[dl_ArgList.Count].UnitID = clitem.UnitID;
				// グローバルカメラレコードの場合はカメラID を変更する
				if (info.GlobalCamNumbering.Equals("1"))
				{
					// Global numbering makes the ID from a 2-digit unit and a 5-digit camera
					// number, for example unit 3 and camera 45 give 0300045; this ID starts the
					// file name.
					m_daList[dl_ArgList.Count].DLCamID = clitem.UnitID.ToString("00") + clitem.CameraNo.ToString("00000");
				}
				else
				{
					// Without global numbering only the camera number is used, padded to 7 digits:
					// 45 gives 0000045.
					m_daList[dl_ArgList.Count].DLCamID = clitem.CameraNo.ToString("D7");
				}
				m_daList[dl_ArgList.Count].SavePath = iBuffer;
				m_daList[dl_ArgList.Count].IPA = clitem.IPA;
				m_daList[dl_ArgList.Count].Port = clitem.Port;
				m_daList[dl_ArgList.Count].Username = clitem.Username;
				m_daList[dl_ArgList.Count].Password = clitem.Password;
				m_daList[dl_ArgList.Count].startTime = clitem.startTime;
				m_daList[dl_ArgList.Count].endTime = clitem.endTime;

				dl_ArgList.Add(m_daList[dl_ArgList.Count]);
			}

			// The total used in the "done/total" progress text.
			AllDLNum = dl_ArgList.Count;
			DLSuccessNum = DLNGNum = 0;

			// A nonzero result means the operator rejected the missing-audio warning, so nothing
			// starts and the queue is emptied for the next click.
			if (DownloadVideoAudioCheck() != 0)
			{
				dl_ArgList.Clear();
				return;
			}
			// A false result means the first camera could not start; the timer counts it as failed
			// and tries the next.
			if (SetDownloadInfo((DownloadArgs)dl_ArgList[0]) == false)
			{
				DLErrorTimer.Start();
			}
		}

		/// <summary>
		/// 録画レコードの冗長構成を検出して録画レコードの再作成を行う
		/// </summary>
		/// <param name="item">録画レコードの情報</param>
		/// <param name="outList">確認済み区間のリスト</param>
		private void GetRedundantNDRInfo(CamListItem item, ref ArrayList outList)
		{
			// Reads backupHistory, a table of recorded intervals per unit and main recorder, and
			// turns every interval that overlaps the picked span into its own CamListItem with
			// that interval's connection. Without history, with a null argument or for DeviceType
			// 5, outList stays empty and the caller queues the item unchanged.
			if (backupHistory == null)
			{
				return;
			}

			// A copy, so Select runs on a snapshot even if SetRecorderHistory replaces the table
			// meanwhile.
			DataTable tableDownload = backupHistory.Copy();

			if ((outList == null) || (item == null))
			{
				return;
			}

			// Index 5 of SearchTargetType; those items are never split here and get their
			// redundant connection later in RecRdd_SetCurrentVISVRforDownload.
			if (item.DeviceType == 5)
			{
				return;
			}

			DateTime dtStart;
			DateTime dtEnd;
			DateTime dtStartUTC;
			DateTime dtEndUTC;
			try
			{
				dtStart = new DateTime(StartDate.Value.Year, StartDate.Value.Month, StartDate.Value.Day, StartTime.Value.Hour, StartTime.Value.Minute, StartTime.Value.Second);
				dtEnd = new DateTime(EndDate.Value.Year, EndDate.Value.Month, EndDate.Value.Day, EndTime.Value.Hour, EndTime.Value.Minute, EndTime.Value.Second);

				// History times are stored in UTC, so the local picker values are converted before
				// comparing; a conversion error leaves outList empty.
				dtStartUTC = TimeZoneInfo.ConvertTimeToUtc(dtStart);
				dtEndUTC = TimeZoneInfo.ConvertTimeToUtc(dtEnd);
			}
			catch (Exception)
			{
				return;
			}

			// yyyyMMddHHmmss yields a 14-digit number whose numeric order matches time order,
			// which lets the filter compare the stored long columns directly.
			string strStart = dtStartUTC.ToString("yyyyMMddHHmmss");
			string strEnd = dtEndUTC.ToString("yyyyMMddHHmmss");

			string strFltUnit = String.Format("UnitID = {0}", item.UnitID.ToString());
			string strFltRedu = string.Format("(MainIPA = '{0}')", EscapeFilterValue(item.IPA));
			// Keeps every interval that overlaps the request: a row starting before the request
			// ends and ending after it starts. Request 10:00–12:00 matches rows 09:30–10:45 and
			// 10:45–13:00 but not 12:30–13:00.
			string strFltTime = string.Format("StartTime <= {0} AND EndTime >= {1}", strEnd, strStart);
			string strFlt = strFltUnit + " AND " + strFltRedu + " AND " + strFltTime;

			// Sorted by StartTime, so outList comes out in time order and the clamp below can
			// adjust only the first and last entries.
			DataRow[] searchList = tableDownload.Select(strFlt, START_TIME_STR);

			if ((searchList != null) && (searchList.Length > 0))
			{
				foreach (DataRow row in searchList)
				{
					try
					{
						// The casts require long StartTime/EndTime and short RecType/port columns;
						// a row of another type throws and is skipped by the catch.
						long longIn = (long)row[START_TIME_STR];
						long longOt = (long)row[END_TIME_STR];

						CamListItem item_new = new CamListItem();

						// The stored UTC digits are parsed back and shown in local time, so the
						// entry's span matches what the pickers show.
						DateTime dateInputFix = DateTime.ParseExact(longIn.ToString(), "yyyyMMddHHmmss", null);
						item_new.startTime = TimeZoneInfo.ConvertTimeFromUtc(dateInputFix, TimeZoneInfo.Local);

						DateTime dateOutputFix = DateTime.ParseExact(longOt.ToString(), "yyyyMMddHHmmss", null);
						item_new.endTime = TimeZoneInfo.ConvertTimeFromUtc(dateOutputFix, TimeZoneInfo.Local);

						item_new.Chnl = item.Chnl;
						item_new.DeviceType = item.DeviceType;
						item_new.UnitID = item.UnitID;
						item_new.CameraNo = item.CameraNo;
						// RecType 1 takes the backup recorder's connection from the row; any other
						// value keeps the selected item's main connection.
						if ((short)row[REC_TYPE_STR] == 1)
						{
							item_new.IPA = (string)row[BACKUP_IPA_STR];
							item_new.Port = ((short)row[BACKUP_PORT_STR]).ToString();
							item_new.Username = (string)row[BACKUP_USER_STR];
							item_new.Password = (string)row[BACKUP_PASSWD_STR];
						}
						else
						{
							item_new.IPA = item.IPA;
							item_new.Port = item.Port;
							item_new.Username = item.Username;
							item_new.Password = item.Password;
						}
						if (outList != null)
						{
							outList.Add(item_new);
						}
						item_new = null;
					}
					catch (Exception) { }
				}
			}

			// 録画開始と終了を考慮
			if ((outList != null) && (outList.Count <= 0))
			{
				return;
			}
			// Only the outer ends are clamped: rows 09:30–10:45 and 10:45–13:00 for a 10:00–12:00
			// request become 10:00–10:45 and 10:45–12:00.
			CamListItem buff_start = (CamListItem)outList[0];
			if (buff_start.startTime < dtStart)
			{
				buff_start.startTime = dtStart;
			}
			outList[0] = buff_start;
			CamListItem buff_end = (CamListItem)outList[outList.Count - 1];
			if (dtEnd < buff_end.endTime)
			{
				buff_end.endTime = dtEnd;
			}
			outList[outList.Count - 1] = buff_end;
		}

		/// <summary>
		/// ダウンロードの情報取得
		/// </summary>
		/// <param name="da"></param>
		/// <returns></returns>
		private bool SetDownloadInfo(DownloadArgs da)
		{
			// A null argument resets the panel to idle and reports failure.
			if (da == null)
			{
				if (onChangeDownloadStatus != null)
				{
					isDownLoading = false;
					onChangeDownloadStatus(isDownLoading, null);
				}
				btnDownload.IsEnabled = true;
				btnCancel.IsEnabled = false;
				return false;
			}
			// Looks up the camera's recorder configuration; a null result means no record, with
			// strMsg saying why.
			UsePreparationOfPsAPI prepare = new UsePreparationOfPsAPI(info);

			try
			{
				// Logs the operation; DLCamID parses as a number because it is built from digits
				// only, and a logging failure is ignored.
				DlPanel.Write(DlPanel.OpeType.DownloadBtn, Int32.Parse(da.DLCamID), false);
			}
			catch
			{
			}

			string strMsg;
			RecXMLInfo rec_info = prepare.getRecXMLData(da.UnitID, da.CameraID, out strMsg);

			if (rec_info != null)
			{
				//ダウンロード状態取得
				if (rec_info.ModelName.Contains("VideoInsight"))
				{
					// Must run before the lines below, because it may replace da's address and
					// credentials with those of the recorder active now, and those are then copied
					// into rec_info.
					RecRdd_SetCurrentVISVRforDownload(ref da);
				}
                // The queued connection wins over the configured one, so a backup recorder chosen
                // in GetRedundantNDRInfo is the one used.
                rec_info.IpAddress = da.IPA;
                rec_info.PortNumber = da.Port;
                rec_info.UserName = da.Username;
                rec_info.Password = da.Password;
				// This model is refused with a dialog; the false return sends the camera through
				// DLErrorTimer and counts it as failed.
				if (rec_info.ModelName.Contains("RT4"))
				{
					msg_dialog = new msgDialog(iconSelect.error, null, Properties.Resources.msg5049, null, Properties.Resources.msg5048);
					msg_dialog.ShowDialog();
					return false;
				}

				// This model is refused only when audio is requested.
				if (rec_info.ModelName.Contains("ND300"))
				{
					if (AudioDL.IsChecked == true)
					{
						msg_dialog = new msgDialog(iconSelect.error, null, Properties.Resources.msg5136, null, Properties.Resources.msg5135);
						msg_dialog.ShowDialog();
						return false;
					}
				}

				// Fills the segment list, DataType, EventType and SynchroStatus on da.
				getDownloadInfo(rec_info, da); // ダウンロード情報を収集

				// Locks the controls and sets isDownLoading, which the status event below reports.
				BeforeDownloadSetting();

				if (onChangeDownloadStatus != null)
				{
					onChangeDownloadStatus(isDownLoading, null);
				}

				// The model name picks the transport, and DeviceType is set on da before the call
				// so that cancel and close later reach the same API.
				if (rec_info.ModelName.Contains("ASR500"))
				{
					da.DeviceType = DEVICE_TYPE_ASR500;
					return ASR500DownloadMain(da, rec_info);
				}
				else if (rec_info.ModelName.Contains("VideoInsight"))
				{
					da.DeviceType = DEVICE_TYPE_VISVR;
					return VISVRDownloadMain(da, rec_info);
				}
				else
				{
					// デバイスタイプ確定したので再設定
					da.DeviceType = -1;
					// -1 marks the FTP path; ftpDownloadMain computes the real PS_API.DeviceType
					// itself.
					return ftpDownloadMain(da, rec_info);
				}
			}
			else
			{
				// No recorder record: the panel returns to idle and the message goes to
				// onDownLoadError for msg5019 and to onFtpMassegeNotify otherwise.
				btnCancel.IsEnabled = false;
				btnDownload.IsEnabled = true;
				if (onChangeDownloadStatus != null)
				{
					isDownLoading = false;
					onChangeDownloadStatus(isDownLoading, null);
				}
                if (string.IsNullOrEmpty(strMsg) == false)
				{
                    if (strMsg == Properties.Resources.msg5019)
					{
                        if (onDownLoadError != null)
						{
                            onDownLoadError(this, new RecvArg(new EventArgs(), strMsg));
						}
					}
					else
					{
						if (onFtpMassegeNotify != null)
						{
                            onFtpMassegeNotify(strMsg, null);
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// ダウンロードキャンセルボタン押下処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Both buttons stay disabled until AfterDownloadSetting runs from the error or status
			// callback that follows the cancel.
			btnDownload.IsEnabled = false;
			btnCancel.IsEnabled = false;

            if (m_da.DeviceType == DEVICE_TYPE_ASR500)
            {
                evApi.CancelDownload();
            }
            else if (m_da.DeviceType == DEVICE_TYPE_VISVR)
            {
                isCancelClick = true;
                viApi.CancelDownload();
            }
            else
            {
                PS_API.FtpCancel();
            }
			// The next error or status callback sees this flag, runs CheckDownloadFile, which
			// deletes every file of the interrupted segment, and then DownloadCancel.
			isCancelClick = true;

			if (onChangeDownloadStatus != null)
			{
				isDownLoading = false;
				onChangeDownloadStatus(isDownLoading, null);
			}
		}
		#endregion

        #region ★FTPダウンロードメイン処理★
		/// <summary>
		/// ダウンロード開始時の処理
		/// </summary>
		/// <param name="da"></param>
		/// <param name="rec_info"></param>
		/// <returns></returns>
		private bool ftpDownloadMain(DownloadArgs da, RecXMLInfo rec_info)
		{
            // Connects PS_API to the recorder for this camera, records its time-zone data for
            // chgRecorderTime and issues the first segment; the results arrive later in
            // PS_API_OnFtpStatusCB. A false return means name resolution or Open failed.
            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ftpDownloadMain", LogLevel.INFO));

			// Download実行前に既に接続している場合は切断する
			int iDatOnError = PS_API.OnErrorEnable;
			// Errors are switched off around Close so that closing an earlier connection cannot
			// raise PS_API_OnError and disturb the new session; the saved setting is then
			// restored.
			PS_API.OnErrorEnable = 0;
			PS_API.Close();
			PS_API.OnErrorEnable = iDatOnError;

			m_da = da;

            // Int32.Parse throws on a non-numeric port, and SetDownloadInfo does not catch it.
            PS_API.HttpPort = Int32.Parse(rec_info.PortNumber);	// (config.xmlより取得)
			PS_API.FtpPort = FTP_PORT;								// 未使用項目ポート番号:21(config.xmlより取得は保留)

			// デバイスタイプ設定(exe定数で設定)
			int iBuffer =-1;
			int index;
			// Stops at the first DownloadTargetType entry contained in the model name.
			for (index=0; index<DownloadTargetType.Count<string>(); index++)
			{
				if (rec_info.ModelName.Contains(DownloadTargetType[index])==true)
				{
					iBuffer=index;
					break;
				}
			}

			// HD7 and HD6 share one device type; a model matching no entry falls back to
			// DEVICE_TYPE.
			switch (iBuffer)
			{
			case 0: /* HD7 */
			case 1: /* HD6 */
				iBuffer = DEVICE_TYPE_HD6;
				break;
			case 2: /* HD3 */
				iBuffer = DEVICE_TYPE_HD3;
				break;
			case 3: /* NX4 */
				iBuffer = DEVICE_TYPE_NX4;
				break;
			default:
				iBuffer = DEVICE_TYPE;
				break;
			}
            PS_API.DeviceType = iBuffer;

			// IPアドレス(名前解決した結果)
			string iBuffer2 = "";
			// A failed resolution returns false before any connection is made, so the camera is
			// counted as failed.
			ClsResolveHostName prh = new ClsResolveHostName();
			if (true != prh.ResolveHostName(rec_info.IpAddress, TIMER_RESOLVEHOST_VAL, ref iBuffer2))
			{	// 名前解決	
				return false;
			}
			PS_API.IPAddr = iBuffer2;

			PS_API.UserName = rec_info.UserName;					// ユーザ名
			PS_API.Password = rec_info.Password;					// パスワード

			// 接続タイムアウト設定（config.xmlより取得）sec
			PS_API.HttpTimeout = 3;

			// デバイスへ接続
			iBuffer = PS_API.Open();

			// 録画機の時刻関係取得
			if (iBuffer >= 0)
			{	// OPEN成功時
				// Read right after Open; chgRecorderTime uses recorderTime and summerinfo for
				// every segment of this camera.
				iBuffer2 = PS_API.GetDevTimeZone;
				recorderTime = iBuffer2;

				string str_S_TIME = PS_API.GetDevCurrentInfo.ToString();
				summerinfo = PS_API.GetInfoString("S_TIME");
			}
			else
			{	// OPEN失敗時
				return false;
			}
			// 時刻関係取得ここまで

			//FTPダウンロード実行
			if (da.StartTimeListNum != 0)
			{
				// Announces the camera start with its DLCamID.
				ShowAllDownloadResult(0);

				// One result slot per segment, indexed by downloadCount; CheckDownloadResult later
				// reads the first downloadCount slots.
				m_da.downloadResultList = new int[da.StartTimeListNum];

				m_da.downloadCount = 0;
				StartDownload();
			}
			else
			{
				// No segments: the connection is closed and true is returned without any download.
				PS_API.Close();
			}
			// ダウンロード実行ここまで

			return true;
		}
		#endregion

        #region ★ASR500ダウンロードのメイン処理★
		/// <summary>
		/// ダウンロード開始時の処理
		/// </summary>
		/// <param name="da"></param>
		/// <param name="rec_info"></param>
		/// <returns></returns>
		private bool ASR500DownloadMain(DownloadArgs da, RecXMLInfo rec_info)
		{
            // Connects evApi and issues the first segment through ASR500StartDownload; a false
            // return means resolution or Open failed. This path does not refresh recorderTime or
            // summerinfo.
            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ASR500DownloadMain", LogLevel.INFO));

			m_da = da;

			// IPアドレス(名前解決した結果)
			string iBuffer = "";
			ClsResolveHostName prh = new ClsResolveHostName();
			if (true != prh.ResolveHostName(rec_info.IpAddress, TIMER_RESOLVEHOST_VAL, ref iBuffer))
			{	// 名前解決	
				return false;
			}
			evApi.IPAddr = iBuffer;

            evApi.Port = (UInt16)Int32.Parse(rec_info.PortNumber);	// (config.xmlより取得)
			evApi.UserName = rec_info.UserName;						// ユーザ名
			evApi.Password = rec_info.Password;						// パスワード

			// 接続タイムアウト設定（config.xmlより取得）sec
			evApi.HttpTimeout = 3;

			// デバイスへ接続
			if (evApi.IsOpened())
			{
				// An old session is closed first so that Open always starts fresh.
				System.Diagnostics.Trace.WriteLine("evapi close");
				evApi.Close();
			}
			System.Diagnostics.Trace.WriteLine("evapi open");
			// A negative result from Open counts as failure.
			if (evApi.Open() < 0)
			{
				System.Diagnostics.Trace.WriteLine("evapi open err");
				return false;
			}

			//ダウンロード実行
			if (da.StartTimeListNum != 0)
			{
				// Same start sequence as the FTP path: announce, allocate one result slot per
				// segment, then issue segment 0.
				ShowAllDownloadResult(0);

				m_da.downloadResultList = new int[da.StartTimeListNum];

				m_da.downloadCount = 0;
				ASR500StartDownload();
			}
			// ダウンロード実行ここまで
			return true;
		}
		#endregion

		#region ★VIダウンロードのメイン処理★

		/// <summary>
		/// ダウンロード開始時の処理★
		/// </summary>
		/// <param name="da"></param>
		/// <param name="rec_info"></param>
		/// <returns></returns>
		private bool VISVRDownloadMain(DownloadArgs da, RecXMLInfo rec_info)
		{
            // Connects viApi and issues the first segment through VISVRStartDownload; it mirrors
            // ASR500DownloadMain, including the close-before-open and the false return on failure.
            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]VISVRDownloadMain", LogLevel.INFO));

			m_da = da;

			// IPアドレス(名前解決した結果)
			string iBuffer = "";
			ClsResolveHostName prh = new ClsResolveHostName();
			if (true != prh.ResolveHostName(rec_info.IpAddress, TIMER_RESOLVEHOST_VAL, ref iBuffer))
			{	// 名前解決	
				return false;
			}
			viApi.IPAddr = iBuffer;

            viApi.Port = (UInt16)Int32.Parse(rec_info.PortNumber);	// (config.xmlより取得)
			viApi.UserName = rec_info.UserName;						// ユーザ名
			viApi.Password = rec_info.Password;						// パスワード

			// 接続タイムアウト設定（config.xmlより取得）sec
			viApi.HttpTimeout = 3;

			// デバイスへ接続
			if (viApi.IsOpened())
			{
				System.Diagnostics.Trace.WriteLine("viapi close");
				viApi.Close();
			}
			System.Diagnostics.Trace.WriteLine("viapi open");
			if (viApi.Open() < 0)
			{
				System.Diagnostics.Trace.WriteLine("viapi open err");
				return false;
			}

			//ダウンロード実行
			if (da.StartTimeListNum != 0)
			{
				ShowAllDownloadResult(0);

				m_da.downloadResultList = new int[da.StartTimeListNum];

				m_da.downloadCount = 0;
                VISVRStartDownload();
			}
			// ダウンロード実行ここまで

			return true;
		}
		#endregion

		#region ★ダウンロード関連★
		/// <summary>
		/// デバイスからのエラーメッセージを受け取るEvent（★FTP★）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		private void PS_API_OnError(object sender, OnErrorArgs data)
		{
            // Handles FTP errors: logs the code, saves a folded code in errorCode for the next
            // status callback, and acts at once on a few codes. While a cancel is pending, it
            // finishes the cancel instead.
            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg(
                        "[Call][Rpanel]PS_API_OnError code=" + data.errorCode.ToString() + ", msg=" + data.description,
                        LogLevel.INFO));

			// An error with no queued camera is ignored.
			if (dl_ArgList.Count == 0)
			{
				return;
			}
			msg_str = data.description;
			// Integer division and % keep the sign, so the code keeps its top digits in the
			// thousands and its last three digits: -12,345,678 gives -1 × 1000 + -678 = -1678.
			errorCode = data.errorCode/10000000*1000 + data.errorCode%1000;

			// After a cancel, any error ends the session and removes the partial segment files;
			// errorCode is cleared so that nothing else acts on it.
			if (isCancelClick)
			{
				CheckDownloadFile();
				DownloadCancel();
                errorCode = 0;
				return;
			}

			System.Diagnostics.Trace.WriteLine("errorCode = " + errorCode.ToString());
			// Codes not listed are only saved in errorCode for PS_API_OnFtpStatusCB.
			switch (errorCode)
			{
			// Records result 4 for the segment and moves on at once.
			case -5227:	// WinsockError
				m_da.downloadResultList[m_da.downloadCount] = 4;
				NextDownload();
				break;
			// Ends the whole session: the connection is closed and the queue cleared.
			case -5231:	// WinsockError
				AfterDownloadSetting();
				break;
			// DownloadRetry may sleep and leave retryCount nonzero, in which case NextDownload
			// reissues the same segment.
			case -5704:
				DownloadRetry(); // Retryに入る分岐だったのがNextに・・・
				NextDownload();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// デバイスからのエラーメッセージを受け取るEvent（★ASR★）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		private void ASR500_OnError(object sender, EvApi.ErrorArgs data)
		{
			// The evApi event may arrive on another thread, so the call is re-run on the UI thread
			// and this call returns.
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(new Action<object, EvApi.ErrorArgs>(ASR500_OnError), new Object[] { sender, data });
				return;
			}

            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg(
                        "[Call][Rpanel]ASR500_OnError code=" + data.ErrorCode.ToString() + ", msg=" + data.Description,
                        LogLevel.INFO));

			if (dl_ArgList.Count == 0)
			{
				return;
			}
			// The ASR500 codes are stored unchanged; there is no folding as in the FTP handler.
			msg_str = data.Description;
			errorCode = data.ErrorCode;

			if (isCancelClick)
			{
				CheckDownloadFile();
				DownloadCancel();
                errorCode = 0;
				return;
			}

			// Codes -4, -15 and -17 are ignored; any other code ends the whole session.
			switch (errorCode)
			{
			case -4:
			case -15:
			case -17:
				break;
			default:
				AfterDownloadSetting();
				break;
			}
		}

		/// <summary>
		/// デバイスからのエラーメッセージを受け取るEvent（★VISVR★）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		private void VISVR_OnError(object sender, VIApi.ErrorArgs data)
		{
			// Same marshaling as ASR500_OnError, because viApi events may also arrive off the UI
			// thread.
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(new Action<object, VIApi.ErrorArgs>(VISVR_OnError), new Object[] { sender, data });
				return;
			}

            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg(
                        "[Call][Rpanel]VISVR_OnError code=" + data.ErrorCode.ToString() + ", msg=" + data.Description,
                        LogLevel.INFO));

			if (dl_ArgList.Count == 0)
			{
				return;
			}
			msg_str = data.Description;
			errorCode = data.ErrorCode;

			if (isCancelClick)
			{
				CheckDownloadFile();
				DownloadCancel();
                errorCode = 0;
				return;
			}

			// Same rule as ASR500_OnError: the three listed codes are ignored and any other ends
			// the session.
			switch (errorCode)
			{
			case -4:
			case -15:
			case -17:
				break;
			default:
				AfterDownloadSetting();
				break;
			}
		}
		

		/// <summary>
		/// 録画機からのイベント（★FTP★）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		private void PS_API_OnFtpStatusCB(object sender, OnStatus3Args data)
		{
            // Status callback for FTP segments: status 0 ends a segment and moves on, -1 ends the
            // whole session with result 4, and 1 is only logged. errorCode from the preceding
            // error callback decides what status 0 does.
            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]PS_API_OnFtpStatusCB", LogLevel.INFO));

			// A status after AfterDownloadSetting cleared the queue has no camera to act on.
			if (dl_ArgList.Count == 0)
			{
				return;
			}
			if (isCancelClick)
			{
				CheckDownloadFile();
				DownloadCancel();
			}
			else
			{
				// Reloads the current camera from the queue head, because m_da can point elsewhere
				// after a re-entrant call.
				m_da = (DownloadArgs)dl_ArgList[0];

				// ダウンロードの結果が戻ってきたときの処理
				switch (data.status)
				{
				case 0:	// ダウンロードなし
                    if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]PS_API_OnFtpStatusCB<FTPダウンロードなし>", LogLevel.INFO));

					// Branches on the code saved by PS_API_OnError just before this status
					// arrived.
					switch (errorCode)
					{
					// Marks result 3, tells the operator with msg5057 and calls m_da.ClearTime
					// before NextDownload.
					case -5904:
						retryCount = 0;
						m_da.downloadResultList[m_da.downloadCount] = 3;
						msg_dialog = new msgDialog(iconSelect.error, null, Properties.Resources.msg5057, null, Properties.Resources.msg5056);
						msg_dialog.ShowDialog();
						m_da.ClearTime();
						break;
					// These codes go through DownloadRetry, so the same segment can be requested
					// again up to three times, with one second between tries.
					case -5715:
					case -5713:
					case -5712:
					case -5711:
					case -5705:
					case -5703:
					case -5702:
					case -5701:
						DownloadRetry();
						break;
					// PS_API_OnError already acted on these codes and called NextDownload.
					case -5704:
					case -5227:
						errorCode = 0;
						return;
					// Any other code counts as a normal end: CheckDownloadFile sets result 0 or 1
					// from the files on disk.
					default:
						retryCount = 0;
						CheckDownloadFile();
						break;
					}
					// Advances (or retries) after status 0 for every other code.
					NextDownload();
					break;
				case 1:	// ダウンロード中
                    if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]PS_API_OnFtpStatusCB<FTPダウンロード中>", LogLevel.INFO));
					break;
				// Marks result 4, shows the results and then ends the whole session; the remaining
				// queue is cleared by AfterDownloadSetting.
				case -1: // ダウンロード完了
					if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]PS_API_OnFtpStatusCB<FTPダウンロード中>", LogLevel.INFO));

					m_da.downloadResultList[m_da.downloadCount] = 4;
					ShowSomeDownloadResult();
					ShowAllDownloadResult(2);
					AfterDownloadSetting();
					break;
				default:
                    if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]PS_API_OnFtpStatusCB<その他>", LogLevel.INFO));
					break;
				}
			}
			// Cleared so that a later status is not judged by this segment's error.
			errorCode = 0;
		}

		/// <summary>
		/// 録画機からのイベント（★ASR★）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		private void ASR500_OnDownloadStatus(object sender, EvApi.DownloadStatus data)
		{
			// Same marshaling as the error handlers.
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(new Action<object, EvApi.DownloadStatus>(ASR500_OnDownloadStatus), new Object[] { sender, data });
				return;
			}

            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ASR500_OnDownloadStatus", LogLevel.INFO));

			if (dl_ArgList.Count == 0)
			{
				return;
			}
			if (isCancelClick)
			{
				CheckDownloadFile();
				DownloadCancel();
			}
			else
			{
				m_da = (DownloadArgs)dl_ArgList[0];
				// ダウンロードの結果が戻ってきたときの処理
				switch (data.Status)
				{
					// ASR500 has no retry branch: status 0 always checks the files and advances.
					case 0:	// ダウンロードなし
                        if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ASR500_OnDownloadStatus<FTPダウンロードなし>IPA:" + m_da.IPA + ",CamID:" + m_da.CameraID, LogLevel.INFO));
						retryCount = 0;
						CheckDownloadFile();
						NextDownload();
						break;
					case 1:	// ダウンロード中
						if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ASR500_OnDownloadStatus<FTPダウンロード中>", LogLevel.INFO));
						break;
					default:
						if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ASR500_OnDownloadStatus<その他>", LogLevel.INFO));
						break;
				}
			}
			errorCode = 0;
		}

		/// <summary>
		/// 録画機からのイベント（★VISVR★）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		private void VISVR_OnDownloadStatus(object sender, VIApi.DownloadStatus data)
		{
			// Same marshaling as the error handlers.
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(new Action<object, VIApi.DownloadStatus>(VISVR_OnDownloadStatus), new Object[] { sender, data });
				return;
			}

            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]VISVR_OnDownloadStatus", LogLevel.INFO));

			if (dl_ArgList.Count == 0)
			{
				return;
			}
			if (isCancelClick)
			{
				CheckDownloadFile();
				DownloadCancel();
			}
			else
			{
				m_da = (DownloadArgs)dl_ArgList[0];
				// ダウンロードの結果が戻ってきたときの処理
				switch (data.Status)
				{
					// Same as the ASR500 status 0 path; CheckDownloadFile applies its AVI-specific
					// rule because DeviceType is DEVICE_TYPE_VISVR.
					case 0:	// ダウンロードなし
						if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]VISVR_OnDownloadStatus<FTPダウンロードなし>IPA:" + m_da.IPA + ",CamID:" + m_da.CameraID, LogLevel.INFO));
						retryCount = 0;
						CheckDownloadFile();
						NextDownload();
						break;
					case 1:	// ダウンロード中
						if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]VISVR_OnDownloadStatus<FTPダウンロード中>", LogLevel.INFO));
						break;
					default:
						if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]VISVR_OnDownloadStatus<その他>", LogLevel.INFO));
						break;
				}
			}
			errorCode = 0;
		}


		/// <summary>
		/// ダウンロードキャンセル（★CP★）
		/// </summary>
		private void DownloadCancel()
		{
			// Reports the cancel for the current camera and ends the session.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]DownloadCancel", LogLevel.INFO));

			ShowAllDownloadResult(1);
			AfterDownloadSetting();
		}

		/// <summary>
		/// ダウンロード再試行（★CP★）
		/// </summary>
		private void DownloadRetry()
		{
			// Counts retries for the current segment. The first call marks the segment with result
			// 2, and each call up to the third blocks the UI thread for one second so that the
			// recorder connection can settle before the segment is reissued.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]DownloadRetry", LogLevel.INFO));

			// Result 2 stays if the retries run out, so CheckDownloadResult counts the segment as
			// NG.
			if (retryCount == 0)
			{
				if (m_da == null) { return; }
				m_da.downloadResultList[m_da.downloadCount] = 2;
			}
			// The fourth call resets the count to 0 without sleeping, so NextDownload then
			// advances: calls 1–3 retry and call 4 gives up.
			if (++retryCount > 3)
			{
				retryCount = 0;
				return;
			}
			// ここでブロックしておかないとデバイス接続中のまま次のダウンロードに入ってしまう
			System.Threading.Thread.Sleep(1000);	// 1秒待つ
		}

		/// <summary>
		/// ダウンロードファイルチェック（★CP★）
		/// </summary>
		private void CheckDownloadFile()
		{
			// Deletes the current segment's files when they are too small to hold video (or all of
			// them after a cancel) and records result 1 if every file went, else 0. With no files
			// at all, 0 >= 0 gives 1.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]CheckDownloadFile", LogLevel.INFO));

			if (m_da == null) { return; }

			// Matches every extension of the segment's base name, for example name.norlalio and
			// name.n3a.
			var fileList = System.IO.Directory.GetFiles(m_da.SavePath, m_da.downloadingFileName + ".*");
			int dlFileCnt = 0;
            // For the viApi path the AVI alone decides: if it is missing or no larger than 2048
            // bytes, or a cancel is pending, every file of the segment is deleted.
            if(m_da.DeviceType == DEVICE_TYPE_VISVR)
            {
                // Waits briefly, apparently so that the AVI is complete on disk before its size is
                // checked.
                System.Threading.Thread.Sleep(100);

                string[] aviList = System.IO.Directory.GetFiles(m_da.SavePath, m_da.downloadingFileName + ".avi");
                // A 3000-byte AVI keeps all files and gives result 0; a 2048-byte one deletes them
                // all and gives result 1.
                if (aviList.Length == 0 || new FileInfo(aviList[0]).Length <= 2048 || isCancelClick)
                {
                    foreach (var fileName in fileList)
                    {
                        System.IO.File.Delete(fileName);
                        dlFileCnt++;
                    }
                }
            }
            else
            {
                // Other paths judge each file alone: a 1 MB .norlalio and a 1 KB .n3a leave only the
                // .norlalio, one of two deleted, so the result is 0.
                foreach (var fileName in fileList)
                {
                    FileInfo fi = new FileInfo(fileName);
                    if (fi.Length <= 2048 || isCancelClick)
                    {
                        System.IO.File.Delete(fileName);
                        dlFileCnt++;
                    }
                }
            }

			// After a cancel, no result is recorded for the segment.
			if (isCancelClick == false)
			{
				if (dlFileCnt >= fileList.Length)
				{
					m_da.downloadResultList[m_da.downloadCount] = 1;
				}
				else
				{
					m_da.downloadResultList[m_da.downloadCount] = 0;
				}
			}
			fileList = null;
		}

		/// <summary>
		/// 次のダウンロードを開始する（★CP★）
		/// </summary>
		private void NextDownload()
		{
			// Reports the segment just finished, then either issues the next segment of the same
			// camera or, when none remain, classifies the camera, removes it from the queue and
			// starts the next camera or the final burn. Retries reuse this path without advancing.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]NextDownload", LogLevel.INFO));

			if (m_da == null) { return; }

			ShowSomeDownloadResult();
			// A nonzero retryCount means DownloadRetry wants the same segment again, so the
			// segment list and counter stay as they are.
			if (retryCount == 0)
			{
				m_da.DeleteOne();
				m_da.downloadCount++;
			}
			// No segments left: the camera is complete.
			if (m_da.StartTimeListNum <= 0)
			{
				// Any outcome except all-NG counts as a success, so a camera with some failed
				// segments still gets the viewer copied.
				if (CheckDownloadResult() != 2)
				{
					DLSuccessNum++;
					CopyViewer();
				}
				else
				{
					DLNGNum++;
				}
				ShowAllDownloadResult(2);

				// The finished camera leaves the queue only here or in DLErrorTimer_Tick.
				dl_ArgList.RemoveAt(0);
				errorCode = 0;
				// Last camera: the summary is sent and either the burn starts or the session ends.
				// All of it sits inside the onFtpMassegeNotify null check, so without a listener
				// AfterDownloadSetting is not called here.
				if (dl_ArgList.Count == 0)
				{
					if (onFtpMassegeNotify != null)
					{
						msg_str = Properties.Resources.msg4140 + "(" + Properties.Resources.msg4141 + ": " + DLSuccessNum.ToString()
							+ "   " + Properties.Resources.msg4142 + ": " + DLNGNum.ToString() + ")";
						onFtpMassegeNotify(msg_str, null);
                        // [DVDBurn][20131003]UsbDVDBurn
                        if (this.burnFileList != null)
                        {
                            if (this.burnFileList.Count > 0)
                            {
                                this.ExecuteBurnCDDVD();
                            }
                            else
                            {
                                this.AfterDownloadSetting();
                            }
                        }
                        else
                        {
                            this.AfterDownloadSetting();
                        }
					}
				}
				else
				{
					// For example, after two of five cameras with one failure the text shows 2/5.
					int conut = DLNGNum + DLSuccessNum; // 実行済みのダウンロード件数
					if (onFtpMassegeNotify != null)
					{
						msg_str = Properties.Resources.msg4143 + " : " + conut.ToString() + "/" + AllDLNum.ToString() + " " + Properties.Resources.msg4144 + ".";
						onFtpMassegeNotify(msg_str, null);
					}

					// A failure to start the next camera goes through DLErrorTimer_Tick, which
					// counts it as NG and continues.
					if (SetDownloadInfo((DownloadArgs)dl_ArgList[0]) == false)
					{
						DLErrorTimer.Start();
					}
				}
			}
			else
			{
				// The marker set in SetDownloadInfo picks the API for the next segment of the same
				// camera.
				if(m_da.DeviceType == DEVICE_TYPE_ASR500)//★
				{
					ASR500StartDownload();
				}
				else if (m_da.DeviceType == DEVICE_TYPE_VISVR)//★
				{
					VISVRStartDownload();
				}
				else
				{
					StartDownload();
				}
			}
		}

		/// <summary>
		/// ダウンロード開始★FTP★（★CP★）
		/// </summary>
		private void StartDownload()
		{
			// Issues one FTP segment: it builds the file name from the local start time, converts
			// the segment to recorder time when the device type is not 0, trims long spans, and
			// calls FtpGet. The outcome arrives in PS_API_OnError or PS_API_OnFtpStatusCB.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]StartDownload", LogLevel.INFO));

			if (m_da == null) { return; }
            // [DVDBurn][20131003]UsbDVDBurn
            if (_burnData == null)
            {
                // The burn lists are recreated here because AfterDownloadSetting sets them to null
                // at the end of every session.
                _burnData = new BurnData();
            }
            if (burnNDViewerBinList == null)
            {
                burnNDViewerBinList = new List<DirectoryItem>();
            }
            if (burnFileList == null)
            {
                burnFileList = new List<FileItem>();
            }
			// Each segment restarts burn progress reporting at 10%.
			this.targetParcent = 10;
			string strStart = m_da.StartDateTime;
			string strEnd = m_da.EndDateTime;
			// A segment with no start or end text returns without issuing a request, so no
			// callback follows for it.
			if (string.IsNullOrEmpty(strStart) || string.IsNullOrEmpty(strEnd))
			{
				return;
			}

			// 録画機の設定時刻で実施したいので
			DateTime dtOriginalStart = DateTime.Parse(strStart);
			// The duration is taken from the local times, so the converted end can be rebuilt as
			// converted start plus duration.
			TimeSpan tsDuration = DateTime.Parse(strEnd) - dtOriginalStart;

			// The name is DLCamID, the local start and the duration's minutes and seconds: a
			// 10-minute segment from camera 0000045 ends in _1000. Hours are dropped, so 1 h 05
			// min also gives _0500.
			m_da.downloadingFileName = m_da.DLCamID + "_" + dtOriginalStart.ToString("yyyyMMddHHmmss")
										+ "_" + tsDuration.Minutes.ToString("00") + tsDuration.Seconds.ToString("00");

			// Device type 0 (HD3 in ftpDownloadMain) gets the local times unconverted.
			if (PS_API.DeviceType != 0)
			{
				strStart = chgRecorderTime(strStart, recorderTime);
				try
				{
					// Only the start goes through chgRecorderTime; the end keeps the same duration
					// after it. If parsing fails, the end is converted on its own.
					strEnd = (DateTime.Parse(strStart) + tsDuration).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.ToString());
					strEnd = chgRecorderTime(strEnd, recorderTime);
				}
			}

			// 30分以上のファイルダウンロードを防ぐ
			DateTime dt1 = DateTime.Parse(strStart);
			// A converted span over 30 minutes loses one hour from its end: 70 minutes becomes 10,
			// and 40 minutes ends before it starts and is skipped by the check below.
			DateTime dt2 = DateTime.Parse(strEnd);
			TimeSpan ts = dt2 - dt1;
			if (ts.TotalMinutes > 30)
			{
				dt2 = dt2 - TimeSpan.FromHours(1);
				strEnd = dt2.ToString("yyyy/MM/dd HH:mm:ss");
			}
			// A segment whose end falls before its start is not requested; NextDownload moves past
			// it at once.
			if (dt1 > dt2)
			{
				NextDownload();
				return;
			}

			System.Diagnostics.Trace.WriteLine("Download Call FtpGet(" + m_da.CameraChnl + ", " +
				strStart + ", " + strEnd + ", " + m_da.DataType + ", " + m_da.EventType + ", " + m_da.SavePath + m_da.downloadingFileName + ", " + m_da.SynchroStatus + ")");
			// The file path has no extension; the transport adds one per file type, which
			// CheckDownloadFile and ShowSomeDownloadResult match afterwards.
			PS_API.FtpGet(m_da.CameraChnl, strStart, strEnd, m_da.DataType, m_da.EventType, m_da.SavePath + m_da.downloadingFileName, m_da.SynchroStatus);
		}

        /// <summary>
        /// ダウンロード開始★ASR★（★CP★）
        /// </summary>
        private void ASR500StartDownload()
        {
            // Issues one evApi segment. It follows StartDownload's naming, conversion and
            // trimming, but always converts times, then maps the channel to the recorder's camera
            // index and picks video-only or video-with-audio.
            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ASR500StartDownload", LogLevel.INFO));

            if (m_da == null) { return; }
            // [DVDBurn][20131003]UsbDVDBurn
            if (_burnData == null)
            {
                _burnData = new BurnData();
            }
            if (burnNDViewerBinList == null)
            {
                burnNDViewerBinList = new List<DirectoryItem>();
            }
            if (burnFileList == null)
            {
                burnFileList = new List<FileItem>();
            }
            this.targetParcent = 10;
            string strStart = m_da.StartDateTime;
            string strEnd = m_da.EndDateTime;
            if (string.IsNullOrEmpty(strStart) || string.IsNullOrEmpty(strEnd))
            {
                return;
            }

            // 録画機の設定時刻で実施したいので
            DateTime dtOriginalStart = DateTime.Parse(strStart);
            TimeSpan tsDuration = DateTime.Parse(strEnd) - dtOriginalStart;

            m_da.downloadingFileName = m_da.DLCamID + "_" + dtOriginalStart.ToString("yyyyMMddHHmmss")
                                        + "_" + tsDuration.Minutes.ToString("00") + tsDuration.Seconds.ToString("00");

            // chgRecorderTime reads recorderTime and summerinfo, which only ftpDownloadMain sets;
            // while recorderTime is empty the times pass through unchanged.
            strStart = chgRecorderTime(strStart, recorderTime);
            try
            {
                strEnd = (DateTime.Parse(strStart) + tsDuration).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                strEnd = chgRecorderTime(strEnd, recorderTime);
            }

            // 30分以上のファイルダウンロードを防ぐ
            DateTime dt1 = DateTime.Parse(strStart);
            DateTime dt2 = DateTime.Parse(strEnd);
            TimeSpan ts = dt2 - dt1;
            if (ts.TotalMinutes > 30)
            {
                dt2 = dt2 - TimeSpan.FromHours(1);
                strEnd = dt2.ToString("yyyy/MM/dd HH:mm:ss");
            }
            if (dt1 > dt2)
            {
                NextDownload();
                return;
            }

            // The channel-based default is replaced in both branches below: by the index of the
            // camera ID found in ASR500CamID, or by uint.MaxValue when no ID is found.
            uint DeviceCameraID = (uint)(m_da.CameraChnl - 1);
            Trace.WriteLine("### getASR500CameraID(" + m_da.CameraChnl.ToString() + "," + evApi.IPAddr);
            string strDeviceCameraID = XMLServerInfo.getASR500CameraID((Int16)m_da.CameraChnl, evApi.IPAddr, this.ASR500CamID);
            if (!string.IsNullOrEmpty(strDeviceCameraID))
            {
                DeviceCameraID = (uint)evApi.CameraID2Index(System.Convert.ToUInt32(strDeviceCameraID));
            }
            else
            {
                Trace.WriteLine("[ERROR] ASC970から情報取得できていない");
                DeviceCameraID = uint.MaxValue;
            }

            // Audio is requested only when the operator asked for it and DownloadVideoAudioCheck
            // did not report 0 for this camera's span; a -1 from a failed check still asks for
            // audio.
            int DataType = 0;
            if (m_da.DataType == 1)
            {
                DataType = 1;
                if ((m_da.DeviceType == DEVICE_TYPE_ASR500) && (m_da.IsDownloadVideoAudio == 0))
                {
                    DataType = 0;
                }
            }
            else
            {
                DataType = 0;
            }

            // Re-enabled for each segment because AfterDownloadSetting sets it to 0 when a session
            // ends.
            evApi.ErrorEnable = 1;

            evApi.Download(DeviceCameraID, strStart, strEnd, 0x80000104, m_da.SavePath + m_da.downloadingFileName, DataType);
        }


        /// <summary>
        /// ダウンロード開始★VISVR★（★CP★）
        /// </summary>
        private void VISVRStartDownload()
        {
            // Issues one viApi segment. It matches ASR500StartDownload except for the camera
            // lookup, which goes through backupHistory and VISVRCamID using the current UTC time.
            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]VISVRStartDownload", LogLevel.INFO));

            if (m_da == null) { return; }
            // [DVDBurn][20131003]UsbDVDBurn
            if (_burnData == null)
            {
                _burnData = new BurnData();
            }
            if (burnNDViewerBinList == null)
            {
                burnNDViewerBinList = new List<DirectoryItem>();
            }
            if (burnFileList == null)
            {
                burnFileList = new List<FileItem>();
            }
            this.targetParcent = 10;
            string strStart = m_da.StartDateTime;
            string strEnd = m_da.EndDateTime;
            if (string.IsNullOrEmpty(strStart) || string.IsNullOrEmpty(strEnd))
            {
                return;
            }

            // 録画機の設定時刻で実施したいので
            DateTime dtOriginalStart = DateTime.Parse(strStart);
            TimeSpan tsDuration = DateTime.Parse(strEnd) - dtOriginalStart;

            m_da.downloadingFileName = m_da.DLCamID + "_" + dtOriginalStart.ToString("yyyyMMddHHmmss")
                                        + "_" + tsDuration.Minutes.ToString("00") + tsDuration.Seconds.ToString("00");

            strStart = chgRecorderTime(strStart, recorderTime);
            try
            {
                strEnd = (DateTime.Parse(strStart) + tsDuration).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                strEnd = chgRecorderTime(strEnd, recorderTime);
            }

            // 30分以上のファイルダウンロードを防ぐ
            DateTime dt1 = DateTime.Parse(strStart);
            DateTime dt2 = DateTime.Parse(strEnd);
            TimeSpan ts = dt2 - dt1;
            if (ts.TotalMinutes > 30)
            {
                dt2 = dt2 - TimeSpan.FromHours(1);
                strEnd = dt2.ToString("yyyy/MM/dd HH:mm:ss");
            }
            if (dt1 > dt2)
            {
                NextDownload();
                return;
            }

            // UTC now, because history intervals are stored as UTC digits; the lookup finds the
            // recorder active now, not at the segment's time.
            DateTime dateDown = DateTime.UtcNow;
            uint DeviceCameraID = (uint)RecRdd_GetVISVRCamID(viApi.IPAddr, viApi.Port, m_da.CameraChnl, dateDown);
            // The ID is unsigned, so this catches only 0, the lookup's not-found value, and sends
            // uint.MaxValue instead.
            if (DeviceCameraID <= 0)
            {
                DeviceCameraID = uint.MaxValue;
            }
            Trace.WriteLine("### VISVRStartDownload: VISVRCamID=" + DeviceCameraID.ToString()
                            + " IPAddr=" + viApi.IPAddr
                            + " CH=" + m_da.CameraChnl
                            + " DTTM=" + dateDown.ToString());

            int DataType = 0;
            if (m_da.DataType == 1)
            {
                DataType = 1;
                if ((m_da.DeviceType == DEVICE_TYPE_VISVR) && (m_da.IsDownloadVideoAudio == 0))
                {
                    DataType = 0;
                }
            }
            else
            {
                DataType = 0;
            }

            viApi.ErrorEnable = 1;

            viApi.Download(DeviceCameraID, strStart, strEnd, 0x104, m_da.SavePath + m_da.downloadingFileName, DataType);
        }


		/// <summary>
		/// 録画機の時刻を実時刻に変換
		/// </summary>
		/// <param name="strDateTime"></param>
		/// <param name="recorderTime"></param>
		/// <returns></returns>
		private string chgRecorderTime(string strDateTime, string recorderTime)
		{
			// Turns a local time string into recorder local time: it converts to UTC, adds the
			// offset in minutes from recorderTime's first field, and adds one hour when the
			// recorder's summer-time setting is 1 or 2 and the result lies inside one of the
			// listed periods. Example without summer time: local 12:00 on a UTC+1 PC gives 11:00
			// UTC, and an offset field of 540 gives 20:00.
			DateTime df;
			DateTime convertedTime = DateTime.Parse(strDateTime);
			// Without recorder time-zone data, the input is only reformatted.
			if (!(string.IsNullOrEmpty(recorderTime)))
			{
				bool is_winterTimeHappen = false;
				bool is_summerTimeStarted = false;

				// 入力時刻がサマータイムと標準時刻を経過する時はサマータイム情報で補正しようとするとおかしくなるのでチェックする
				// 標準 -> サマータイム移行をチェック
				if (!(convertedTime.IsDaylightSavingTime()))
				{
					// The input is outside summer time but one hour earlier is inside, which means
					// it lies just after the local clock went back.
					var buf = convertedTime.AddHours(-1);
					if (buf.IsDaylightSavingTime())
					{
						is_summerTimeStarted = true;
						try
						{ // ToUniversalTimeが秒までで丸めるのでややこしい
							// The input is rebuilt through UTC from the hour before, so that
							// ToUniversalTime does not apply the offset of the wrong side of the
							// change.
							buf = convertedTime.AddHours(-1);
							buf = buf.ToUniversalTime();
							buf = buf.AddHours(1);
							convertedTime = buf.ToLocalTime();
						}
						catch (Exception ex)
						{
							Trace.WriteLine(ex.ToString());
						}
					}
				}
				// サマータイム終了後の標準時刻判定
				if (!is_summerTimeStarted && !(convertedTime.IsDaylightSavingTime()))
				{
					// Outside summer time with summer time one hour later means the input lies
					// just before a local change; the flag makes the result one hour earlier at
					// the end.
					var buf = convertedTime.AddHours(1);
					if (buf.IsDaylightSavingTime())
					{
						// サマータイムが終了して標準時間に入ったタイミングの検出
						// この場合のTimezoneは実質サマータイムのままになるが、
						// サマータイムである1時間進んだ事に補正されてしまうので
						// その補正を入れない措置を行う
						// 注意点：サマータイムが終了する時間帯に10分しかダウンロードしない事ができないと言うことでもあります。
						is_winterTimeHappen = true;
					}
				}
				// UTC = 録画機時刻 - タイムゾーン差分（秒） - サマータイム設定が有効の時‥1時間
				Trace.WriteLine("src_time[" + convertedTime.ToString() + "], ToUniversalTime[" + convertedTime.ToUniversalTime() + "]");
				// DateTime.Parse gives an unspecified kind, so ToUniversalTime treats the value as
				// PC local time.
				convertedTime = convertedTime.ToUniversalTime();
				// The first line's first field is the offset; each later line is a start,end pair,
				// and lines with an empty field are skipped.
				string[] split = Regex.Split(recorderTime, "\r\n");
				string[] seg = split[0].Split(',');
				// The field is in minutes, as TimeSpan.FromMinutes below shows; a non-numeric
				// value throws to the caller.
				int timeZone = Int32.Parse(seg[0]);
				string sdata = summerinfo;
				char[] scharr = { ':' };
				// Only the part before the first colon of the S_TIME string is read; values 1 and
				// 2 enable the period check.
				sdata = sdata.Split(scharr)[0];
				int isSummerTime = Int32.Parse(sdata);
				// The recorder's summer-time setting decides, not the PC's; with any other value
				// no extra hour is ever added.
				if (isSummerTime == 1 || isSummerTime == 2)
				{	// 録画機の記憶しているサマータイムモードが1,2
					// 録画機と端末の時刻が一致していれば意味のない処理だが
					for (int index = 1; index <= (split.Length - 1); index++)
					{	// サマータイムの開始と終了をチェック
						// Periods are compared against the recorder local time without the extra
						// hour, and the first matching period wins.
						seg = split[index].Split(',');
						if (string.IsNullOrEmpty(seg[0])
							|| string.IsNullOrEmpty(seg[1])
							)
						{
							continue;
						}

						// With 20:00 recorder time inside a listed period, the loop adds one hour
						// and returns 21:00.
						df = convertedTime + TimeSpan.FromMinutes(timeZone);	// サマータイム解除時の補正分を加えてから比較する
						if ((DateTime.Parse(seg[0]) <= df) && (df < DateTime.Parse(seg[1])))
						{	// 録画機にサマータイム設定が入っていて、かつ期間だったら補正をかける
							// 録画機から1時間進んでいるので、1時間補正を入れる
							convertedTime = convertedTime + TimeSpan.FromHours(1);	// 先にタイムゾーンの補正を入れる
							// The extra hour is added before the offset, and the winter flag can
							// take it off again.
							df = convertedTime + TimeSpan.FromMinutes(timeZone);	// サマータイム解除時の補正分を加えてから比較する

							if (is_winterTimeHappen == true)
							{
								df = df.AddHours(-1);
							}
							return df.ToString("yyyy/MM/dd HH:mm:ss");
						}
					}
				}
				// No matching period: UTC plus the offset, less one hour in the winter case.
				df = convertedTime + TimeSpan.FromMinutes(timeZone);
				if (is_winterTimeHappen == true)
				{
					df = df.AddHours(-1);
				}
			}
			else
			{
				// Without recorder data the parsed time is returned unchanged; only its format
				// changes.
				df = convertedTime;
			}

			return df.ToString("yyyy/MM/dd HH:mm:ss");
		}

		/// <summary>
		/// 1つのダウンロード結果を表示（★CP★）
		/// </summary>
		private void ShowSomeDownloadResult()
		{
			// Shows the message for the current segment's result, indexed by downloadCount. For
			// result 0 it also queues every existing output file of the segment for burning and
			// counts .norlalio and .h3r files so that the matching viewer goes on the disc.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ShowSomeDownloadResult", LogLevel.INFO));

			if (m_da == null) { return; }

			// Codes: 0 success, 1 all files deleted as empty, 2 retried, 3 set for error -5904, 4
			// set for error -5227 and on completion; any other value shows nothing.
			switch (m_da.downloadResultList[m_da.downloadCount])
			{
				case 0:
					// [DVDBurn][20131003]UsbDVDBurn
					if (onFtpMassegeNotify != null)
					{
						msg_str = Properties.Resources.msg4111 + m_da.downloadingFileName + Properties.Resources.msg4112;
						onFtpMassegeNotify(msg_str, null);
					}
                    // Checked for each extension that the transports produce; only files still
                    // present after CheckDownloadFile are queued.
                    string targetStrippedName = m_da.SavePath + m_da.downloadingFileName;
                    string fileNameNORLALIO = targetStrippedName + ".norlalio";
                    string fileNameN3A = targetStrippedName + ".n3a";
                    string fileNameH3R = targetStrippedName + ".h3r";
                    string fileNameH3A = targetStrippedName + ".h3a";
                    string fileNameAVI = targetStrippedName + ".avi";

                    bool isNORLALIOExist = this.FileExists(fileNameNORLALIO);
                    bool isN3AExist = this.FileExists(fileNameN3A);
                    bool iSH3RExist = this.FileExists(fileNameH3R);
                    bool isH3AExist = this.FileExists(fileNameH3A);
                    bool isAVIExist = this.FileExists(fileNameAVI);

                    // A FileItem that fails to build is skipped silently, so that file is left off
                    // the disc.
                    if (isNORLALIOExist)
                    {
                        try
                        {
                            FileItem itemNORLALIO = new FileItem(fileNameNORLALIO);
                            this.burnFileList.Add(itemNORLALIO);
                            this.norlalioFileCount++;
                            itemNORLALIO = null;
                        }
                        catch (Exception)
                        {}
                    }

                    if (isN3AExist)
                    {
                        try
                        {
                            FileItem itemN3A = new FileItem(fileNameN3A);
                            this.burnFileList.Add(itemN3A);
                            itemN3A = null;
                        }
                        catch (Exception)
                        { }
                    }

                    if (iSH3RExist)
                    {
                        try
                        {
                            FileItem itemH3R = new FileItem(fileNameH3R);
                            this.burnFileList.Add(itemH3R);
                            this.h3rFileCount++;
                            itemH3R = null;
                        }
                        catch (Exception)
                        { }
                    }

                    if (isH3AExist)
                    {
                        try
                        {
                            FileItem itemH3A = new FileItem(fileNameH3A);
                            this.burnFileList.Add(itemH3A);
                            itemH3A = null;
                        }
                        catch (Exception)
                        { }
                    }

                    if (isAVIExist)
                    {
                        try
                        {
                            FileItem itemAVI = new FileItem(fileNameAVI);
                            this.burnFileList.Add(itemAVI);
                            itemAVI = null;
                        }
                        catch (Exception)
                        { }
                    }
					break;
				// Result 1 shows msg4136 only; nothing is queued for the disc.
				case 1:
					if (onFtpMassegeNotify != null)
					{
						msg_str = Properties.Resources.msg4136 + m_da.downloadingFileName + Properties.Resources.msg4137;
						onFtpMassegeNotify(msg_str, null);
					}
					break;
				case 2:
					if (onFtpMassegeNotify != null)
					{
						msg_str = Properties.Resources.msg4121 + m_da.downloadingFileName + Properties.Resources.msg4122;
						onFtpMassegeNotify(msg_str, null);
					}
					break;
				case 3:
					if (onFtpMassegeNotify != null)
					{
						msg_str = Properties.Resources.msg4126 + m_da.downloadingFileName + Properties.Resources.msg4127;
						onFtpMassegeNotify(msg_str, null);
					}
					break;
				case 4:
					if (onFtpMassegeNotify != null)
					{
						msg_str = Properties.Resources.msg4067 + m_da.downloadingFileName + Properties.Resources.msg4068;
						onFtpMassegeNotify(msg_str, null);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 全てのダウンロード結果を表示（★CP★）
		/// </summary>
		/// <param name="state"></param>
		private void ShowAllDownloadResult(int state)
		{
			// Sends a per-camera message: state 0 announces the start, 1 the cancel, and 2 a
			// summary chosen by CheckDownloadResult (all OK, partly NG or all NG).
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ShowAllDownloadResult", LogLevel.INFO));

			if (m_da == null) { return; }

			switch (state)
			{
				case 0:
					if (onFtpMassegeNotify != null)
					{
						string strBuf = Properties.Resources.msg4060 + " " + m_da.DLCamID + Properties.Resources.msg4061;
						onFtpMassegeNotify(strBuf, null);
					}
					break;
				case 1:
					if (onFtpMassegeNotify != null)
					{
						msg_str = Properties.Resources.msg4071 + " " + m_da.DLCamID + Properties.Resources.msg4072;
						onFtpMassegeNotify(msg_str, null);
					}
					break;
				case 2:
					// Result 3 from CheckDownloadResult falls to default and sends nothing.
					switch (CheckDownloadResult())
					{
						case 0:
							if (onFtpMassegeNotify != null)
							{
								msg_str = Properties.Resources.msg4067 + " " + m_da.DLCamID + Properties.Resources.msg4068;
								onFtpMassegeNotify(msg_str, null);
							}
							break;
						case 1:
							if (onFtpMassegeNotify != null)
							{
								msg_str = Properties.Resources.msg4131 + " " + m_da.DLCamID + Properties.Resources.msg4132;
								onFtpMassegeNotify(msg_str, null);
							}
							break;
						case 2:
							if (onFtpMassegeNotify != null)
							{
								msg_str = Properties.Resources.msg4075 + " " + m_da.DLCamID + Properties.Resources.msg4076;
								onFtpMassegeNotify(msg_str, null);
							}
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Viewerをコピーする(★CP★)
		/// </summary>
		private void CopyViewer()
		{
			// When the Viewer box is ticked, copies Viewer.exe and one viewer installer into the
			// save folder, overwriting earlier copies; a copy failure is only logged.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]CopyViewer", LogLevel.INFO));

			if (m_da==null) { return; }
			// Value throws if IsChecked is null; the Viewer checkbox is not three-state, so it
			// stays true or false.
			if(Viewer.IsChecked.Value)
			{
				string srcEXEPath = null;
				string srcINIPath = null;
				string destEXEPath = null;
				string destINIPath = null;
				srcEXEPath = Path.GetFullPath(ViewerPath+ViewerForHD300);
				destEXEPath = m_da.SavePath + ViewerForHD300;
				// The CH installer is used only when the P folder is missing and the CH folder
				// exists; otherwise the P installer is chosen, even if its folder is absent, in
				// which case File.Copy fails and the error is logged.
				if(!(Directory.Exists(ViewerPath_P)) && Directory.Exists(ViewerPath_CH))
				{
					srcINIPath = Path.GetFullPath(ViewerPath_CH + ViewerForOther_CH);
					destINIPath = m_da.SavePath + ViewerForOther_CH;
				} else {
					srcINIPath = Path.GetFullPath(ViewerPath_P + ViewerForOther_P);
					destINIPath = m_da.SavePath + ViewerForOther_P;
				}
				try
				{
					if (srcEXEPath != null && destEXEPath != null && srcINIPath != null && destINIPath != null)
					{
						// If the first copy fails, the second is not attempted.
						File.Copy(srcEXEPath, destEXEPath, true);
						File.Copy(srcINIPath, destINIPath, true);
					}
				}
				#region Catch
				catch (Exception ex)
				{
					if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg(
						"[Error]:PS_API_OnFtpStatusCB" + ex.Message,
						LogLevel.ERROR));
				}
				#endregion
			}
		}

		/// <summary>
		/// ダウンロード開始前の設定★CP★
		/// </summary>
		private void BeforeDownloadSetting()
		{
			// Locks every input for the duration of a download and arms a fresh cancel state; it
			// runs again for each camera.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]BeforeDownloadSetting", LogLevel.INFO));

			isDownLoading = true;
			isCancelClick = false;
			btnDownload.IsEnabled = false;
			btnCancel.IsEnabled = true;

			AudioDL.IsEnabled = false;

			StartDate.Enabled = false;
			StartTime.Enabled = false;
			EndDate.Enabled = false;
			EndTime.Enabled = false;

			listBox1.IsEnabled = false;
			chkCAllSelect.IsEnabled = false;

			Viewer.IsEnabled = false;
			BurnToCD.IsEnabled = false;
		}

		/// <summary>
		/// ダウンロード終了後の設定★CP★
		/// </summary>
		private void AfterDownloadSetting()
		{
			// Ends a session: it closes the connection matching m_da.DeviceType, clears the queue
			// and error state, re-enables the inputs and drops the burn lists. It is called from
			// UI events, API callbacks and burn completion, so it marshals to the UI thread first.
			Trace.WriteLine("### AfterDownloadedSetting");
			// Invoke is synchronous, so callers on other threads wait until the UI has been reset.
			if (this.Dispatcher.CheckAccess()==false)
			{
				this.Dispatcher.Invoke(DispatcherPriority.Render, new Action(AfterDownloadSetting));
				return;
			}

            // Error events are switched off before Close so that closing does not raise further
            // errors into a session that is ending.
            if (m_da.DeviceType == DEVICE_TYPE_ASR500)
            {
                evApi.ErrorEnable = 0;
                if (evApi.IsOpened())
                {
                    evApi.Close();
                }
            }
			else if (m_da.DeviceType == DEVICE_TYPE_VISVR)
			{
				viApi.ErrorEnable = 0;
				if (viApi.IsOpened())
				{
					viApi.Close();
				}
			}
			else
            {
                PS_API.Close();
            }

			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]AfterDownloadSetting", LogLevel.INFO));

			// Clearing the queue means later status callbacks for this session find no camera; the
			// status and error handlers then return early.
			dl_ArgList.Clear();
			errorCode = 0;

			isCancelClick = false;
			isDownLoading = false;
			btnDownload.IsEnabled = true;
			btnCancel.IsEnabled = false;

			AudioDL.IsEnabled = true;

			StartDate.Enabled = true;
			StartTime.Enabled = true;
			EndDate.Enabled = true;
			EndTime.Enabled = true;

			listBox1.IsEnabled = true;
			chkCAllSelect.IsEnabled = true;

			Viewer.IsEnabled = true;
            if (onChangeDownloadStatus != null)
            {
                onChangeDownloadStatus(isDownLoading, null);
            }
            // [DVDBurn][20131003]UsbDVDBurn
            this._burnData = null;
            // Set to null so that nothing from this session can be burned later; the next
            // StartDownload variant recreates the lists.
            this.burnFileList = null;
            this.burnNDViewerBinList = null;
			// ここでボタンの状態更新をしないとダウンロードボタンが押せなくなった？
			BurnToCD.IsEnabled = true;
		}

		/// <summary>
		/// 全てのコントロールを有効にするかを選択する
		/// </summary>
		/// <param name="enabled"></param>
		public void chgEnableAll(bool enabled)
		{
			// Host-driven switch for the inputs; btnCancel is left as it is.
			btnDownload.IsEnabled = enabled;

			AudioDL.IsEnabled = enabled;

			StartDate.Enabled = enabled;
			StartTime.Enabled = enabled;
			EndDate.Enabled = enabled;
			EndTime.Enabled = enabled;

			listBox1.IsEnabled = enabled;
			chkCAllSelect.IsEnabled = enabled;
			BurnToCD.IsEnabled = enabled;
			Viewer.IsEnabled = enabled;

		}

		/// <summary>
		/// ダウンロード結果を確認する(★CP★)
		/// 失敗の判定が厳しかったので、判定基準を見直しました。
		/// </summary>
		/// <returns></returns>
		private int CheckDownloadResult()
		{
			// Classifies the current camera from its first downloadCount results: 0 if none is
			// nonzero, 1 if some are, 2 if all are, 3 if downloadCount is beyond the array.
			// [0,1,0] gives 1, [2,2,2] gives 2, and a count of 0 gives 0.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]CheckDownloadResult", LogLevel.INFO));

			int DownloadNGNum = 0;
			// Any nonzero code counts as NG, including 4.
			if (m_da.downloadCount <= m_da.downloadResultList.Length)
			{
				for (int i = 0; i < m_da.downloadCount; i++)
				{
					if (m_da.downloadResultList[i] != 0)
					{
						DownloadNGNum++;
					}
				}
				// A camera with no finished segments has no NG and returns 0.
				if (DownloadNGNum == 0)
				{
					return 0;
				}
				else if (DownloadNGNum < m_da.downloadCount)
				{
					return 1;
				}
				else
				{
					return 2;
				}
			}
			else
			{
				return 3;
			}
		}


		/// <summary>
		/// ダウンロードエラーハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DLErrorTimer_Tick(object sender, EventArgs e)
		{
			// Runs one second after a camera failed to start: it counts the failure, drops that
			// camera and either finishes the session or tries the next camera, re-arming itself if
			// that one fails too.
			DLErrorTimer.Stop();
			DLNGNum++;

			// Guarded because AfterDownloadSetting may already have emptied the queue.
			if (0 < dl_ArgList.Count)
			{
				dl_ArgList.RemoveAt(0);
			}

			errorCode = 0;
			// Same finish as in NextDownload, except that AfterDownloadSetting or the burn runs
			// even without an onFtpMassegeNotify listener.
			if (dl_ArgList.Count == 0)
			{
				if (onFtpMassegeNotify != null)
				{
					msg_str = Properties.Resources.msg4140 + "(" + Properties.Resources.msg4141 + ": " + DLSuccessNum.ToString()
						+ "   " + Properties.Resources.msg4142 + ": " + DLNGNum.ToString() + ")";
					onFtpMassegeNotify(msg_str, null);
				}
                // [DVDBurn][20131003]UsbDVDBurn
                if (this.burnFileList != null)
                {
                    if (this.burnFileList.Count > 0)
                    {
                        this.ExecuteBurnCDDVD();
                    }
                    else
                    {
                        this.AfterDownloadSetting();
                    }
                }
                else
                {
                    this.AfterDownloadSetting();
                }
			}
			else
			{
				int conut = DLNGNum + DLSuccessNum; // 実行済みのダウンロード件数
				if (onFtpMassegeNotify != null)
				{
					msg_str = Properties.Resources.msg4143 + " : " + conut.ToString() + "/" + AllDLNum.ToString() + " " + Properties.Resources.msg4144 + ".";
					onFtpMassegeNotify(msg_str, null);
				}
				// Consecutive failures chain one second apart, one camera per tick, until one
				// starts or the queue empties.
				if (SetDownloadInfo((DownloadArgs)dl_ArgList[0]) == false)
				{
					DLErrorTimer.Start();
				}
			}
		}
		#endregion

		#region ★強制ログアウト★
		/// <summary>
		/// 強制ログアウト要求が発生したときのダウンロードキャンセル
		/// </summary>
		public void ForceLogoutDownloadCancel()
		{
			// Cancels the running download for a forced logout. Unlike btnCancel_Click it
			// re-enables Download at once and tolerates a null m_da. isCancelClick makes the next
			// callback finish the cleanup.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]ForceLogoutDownloadCancel", LogLevel.INFO));

			btnDownload.IsEnabled = true;
			btnCancel.IsEnabled = false;

			// The API is chosen from m_da.DeviceType; with no current camera, the FTP cancel is
			// used.
			if ((m_da!=null) && (m_da.DeviceType==DEVICE_TYPE_ASR500))
			{
				evApi.CancelDownload();
			}
			else if ((m_da != null) && (m_da.DeviceType == DEVICE_TYPE_VISVR))
			{
				isCancelClick = true;
				viApi.CancelDownload();
			}
			else
			{
				PS_API.FtpCancel();
			}
			isCancelClick = true;

			if (onChangeDownloadStatus != null)
			{
				isDownLoading = false;
				onChangeDownloadStatus(isDownLoading, null);
			}
		}
		#endregion

		#region ★リソースデータ取得★
		/// <summary>
		/// 冗長構成のデータを保存
		/// </summary>
		/// <param name="dt"></param>
		public void SetRecorderHistory(DataTable dt)
		{
			// Keeps a copy of the redundant-recording history; GetRedundantNDRInfo and both
			// RecRdd_ methods read it, and while it is null no redundant handling happens.
			if (backupHistory != null)
			{
				backupHistory = null;
			}
			// A null argument throws here.
			backupHistory = dt.Copy();
		}

		/// <summary>
		/// ASR500使用CamIDを保存
		/// </summary>
		/// <param name="dt"></param>
		public void SetASR500CamID(DataTable dt)
		{
			if (ASR500CamID != null)
			{
				ASR500CamID = null;
			}
			// Kept as a copy; read by ASR500StartDownload and ASR500DownloadVideoAudioCheck.
			ASR500CamID = dt.Copy();
		}

		/// <summary>
		/// VISVR使用CamIDを保存
		/// </summary>
		/// <param name="dt"></param>
		public void SetVISVRCamID(DataTable dt)
		{
			if (VISVRCamID != null)
			{
				VISVRCamID = null;
			}
			// Kept as a copy; read by RecRdd_GetVISVRCamID.
			VISVRCamID = dt.Copy();
		}
		#endregion

		#region ★ダウンロードキャンセル＆保存先確認★
		/// <summary>
		/// ダウンロード情報を設定（★CP★）
		/// </summary>
		/// <param name="rec_info"></param>
		/// <param name="da"></param>
		/// <returns></returns>
		private DownloadArgs getDownloadInfo(RecXMLInfo rec_info, DownloadArgs da)
		{
			// Fills da for download: the channel from the recorder record, the segment list cut
			// from da.startTime to da.endTime in DivTime steps, audio from the AudioDL box, and
			// fixed event and sync values. DownloadVideoAudioCheck also calls it on scratch
			// copies.
			if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg("[Call][Rpanel]getDownloadInfo", LogLevel.INFO));

			//カメラNo.
			da.CameraChnl = Int32.Parse(rec_info.VideoChnl);
			//時刻情報
			DateTime dt_start = da.startTime; // de.startTimeは30分以内に制限されるから、設定値をつくった
			// Example with DivTime 10: 10:00–10:25 gives 10:00–10:10, 10:10–10:20 and 10:20–10:25,
			// while 10:00–10:20 gives 10:00–10:10 and 10:10–10:20, because the loop only runs
			// while more than one step remains.
			DateTime dt_end = da.endTime;
			DateTime tmpDt = dt_start;
			/*
             * 時間環境リソースの定義値以上の場合は分割する
             */
			while ((dt_end - tmpDt).TotalSeconds > (DivTime * 60))
			{
				// Each pass appends one full-length segment; setStartDateTime and setEndDateTime
				// are called in pairs so that the two lists stay aligned.
				da.setStartDateTime(tmpDt.ToString("yyyy/MM/dd HH:mm:ss"));
				tmpDt = tmpDt + TimeSpan.FromMinutes(DivTime);
				da.setEndDateTime(tmpDt.ToString("yyyy/MM/dd HH:mm:ss"));
			}
			/*
             * 残りの時間分
             */
			da.setStartDateTime(tmpDt.ToString("yyyy/MM/dd HH:mm:ss"));
			// The remainder, or the whole span when it fits within one step, forms the last
			// segment.
			da.setEndDateTime(dt_end.ToString("yyyy/MM/dd HH:mm:ss"));

			// DataType 1 asks for audio; the StartDownload variants may still fall back to 0 from
			// the pre-check.
			if (AudioDL.IsChecked == true)
			{
				da.DataType = 1;
			}
			else
			{
				da.DataType = 0;
			}

			// Passed unchanged to FtpGet as event type and sync status.
			da.EventType = 65535;
			da.SynchroStatus = 1;

			return da;
		}

		/// <summary>
		/// Re-applies the end picker's date format after its calendar closes.
		/// </summary>
		private void EndTime_CloseUp(object sender, EventArgs e)
		{
			SetTimeFormat(1, DayFormat, LangType);
		}

		private void StartTime_CloseUp(object sender, EventArgs e)
		{
			SetTimeFormat(0, DayFormat, LangType);
		}

		/// <summary>
		/// 日付けとタイム設定★CP★
		/// </summary>
		public void setDayFormat()
		{
			// Applies DayFormat to both date pickers; only the date pickers are affected, and time
			// formats come from TimeFormat.
			SetTimeFormat(0, DayFormat, LangType);
			SetTimeFormat(1, DayFormat, LangType);
		}

		/// <summary>
		/// 日付時刻を入力パネルに設定★CP★
		/// </summary>
		/// <param name="target"></param>
		/// <param name="type"></param>
		/// <param name="lng"></param>
		/// <returns></returns>
		private int SetTimeFormat(int target, int type, int lng)
		{
			// Sets the date picker's pattern from type: 0 dd/MM/yyyy, 2 MM/dd/yyyy, 4 yyyy/MM/dd,
			// and 1 and 3 like 0 and 2 but with a month abbreviation, except under the listed
			// Chinese cultures. It returns -1 for a bad target and -3 for a bad type.
			MSDrawing.DateTimePicker targetTime;
			switch (target)
			{
				case 0: /* START */
					targetTime = this.StartDate; 
					break;
				case 1: /* END */
					targetTime = this.EndDate; 
					break;
				default:
					return -1;
			}

			// The thread culture, not lng, decides whether month names appear.
			string culture = Thread.CurrentThread.CurrentCulture.ToString();

			switch (type)
			{
				// Type 0 gives text such as 05/03/2015 for the 5th of March.
				case 0: /* yyyy/mm/dd */
					targetTime.CustomFormat = "dd/MM/yyyy";
					break;
				case 1: /* yyyy/mm/dd If culture is CN (能化形式) */
					// Under zh-CN, zh-SG, zh-MO or zh-TW, type 1 keeps numeric months; other
					// cultures show text such as 05/Mar/2015.
					if (culture.Equals("zh-CN") ||
						culture.Equals("zh-SG") ||
						culture.Equals("zh-MO") ||
						culture.Equals("zh-TW"))
					{
						targetTime.CustomFormat = "dd/MM/yyyy";
					}
					else
					{
						targetTime.CustomFormat = "dd/MMM/yyyy";
					}
					break;
				case 2: /* mm/dd/yyyy */
					targetTime.CustomFormat = "MM/dd/yyyy";
					break;
				case 3: /* mm/dd/yyyy If culture is CN (能化形式) */
					if (culture.Equals("zh-CN") ||
						culture.Equals("zh-SG") ||
						culture.Equals("zh-MO") ||
						culture.Equals("zh-TW"))
					{
						targetTime.CustomFormat = "MM/dd/yyyy";
					}
					else
					{
						targetTime.CustomFormat = "MMM/dd/yyyy";
					}
					break;
				case 4: /* yyyy/mm/dd */
					targetTime.CustomFormat = "yyyy/MM/dd";
					break;
				default:
					// An unknown type leaves the picker's current pattern in place.
					return -3;
			}
			return 0;
		}

		/// <summary>
		/// 時刻を設定する★CP★
		/// </summary>
		/// <param name="target"></param>
		/// <param name="dt"></param>
		public void DownLoad_setTime(int target,DateTime dt)
		{
			// Puts dt into both the date and the time picker of the start (0) or end (1) pair;
			// btnDownload_Click later reads the date part of one and the time part of the other.
			// Other targets are ignored.
			MSDrawing.DateTimePicker targetTime1;
			MSDrawing.DateTimePicker targetTime2;
			switch (target)
			{
			case 0: /* START */
				targetTime1 = this.StartDate;
				targetTime2 = this.StartTime;
				break;
			case 1: /* END */
				targetTime1 = this.EndDate;
				targetTime2 = this.EndTime;
				break;
			default:
				return;
			}
			// Assigning a value outside the date picker's range throws; ResetDownload keeps its
			// default inside it.
			targetTime1.Value = dt;
			targetTime2.Value = dt;
			SetTimeFormat(target, DayFormat, LangType);
		}
		#endregion

		#region ★初期設定★
		/// <summary>
		/// IPropsAPIのイベントの割り当てと初期設定
		/// </summary>
		public void setPSAPI()
		{
			//FTPダウンロードのAPI設定
			PS_API = new UserPsapi();
			// Creates the three download APIs and attaches this panel's handlers, then resets the
			// span to the last ten minutes. Calling it again creates new API objects without
			// detaching the old handlers.
			PS_API.OnError += new EventHandler<OnErrorArgs>(PS_API_OnError);
			PS_API.OnErrorEnable = 1;

			PS_API.OnFtpStatusCB += new EventHandler<OnStatus3Args>(PS_API_OnFtpStatusCB);
			PS_API.OnFtpStatusCBEnable = 1;

			
			//ASR500ダウンロードのAPI設定
			evApi = new EvApi.UserEvAPI();//処理を他のクラスに移行した。
			// Status and error events are enabled as well as subscribed; unloadPSAPI turns both
			// off.
			evApi.evDownloadStatus += new EventHandler<EvApi.DownloadStatus>(ASR500_OnDownloadStatus);
			evApi.DownloadStatusEnable = 1;
			evApi.evError += new EventHandler<EvApi.ErrorArgs>(ASR500_OnError);
			evApi.ErrorEnable = 1;

			//VISVRダウンロードのAPI設定
			viApi = new VIApi.LibVIAPILight();
			viApi.evDownloadStatus += new EventHandler<VIApi.DownloadStatus>(VISVR_OnDownloadStatus);
			viApi.DownloadStatusEnable = 1;
			viApi.evError += new EventHandler<VIApi.ErrorArgs>(VISVR_OnError);
			viApi.ErrorEnable = 1;

			// Applies the stored VI setting before any download.
			SetVIRegValue(viApi);

			// Must come after the pickers exist, which the constructor's call order ensures.
			ResetDownload();
		}

		/// <summary>
		/// IPropsAPIのイベントの割り当て解除
		/// </summary>
		public void unloadPSAPI()
		{
			// Callbacks are disabled before the handlers are detached; removing with a new
			// delegate works because delegates compare by target and method.
			PS_API.OnErrorEnable = 0;
			PS_API.OnFtpStatusCBEnable = 0;
			PS_API.OnError -= new EventHandler<OnErrorArgs>(PS_API_OnError);
			PS_API.OnFtpStatusCB -= new EventHandler<OnStatus3Args>(PS_API_OnFtpStatusCB);

			evApi.DownloadStatusEnable = 0;
			evApi.ErrorEnable = 0;
			evApi.evDownloadStatus -= new EventHandler<EvApi.DownloadStatus>(ASR500_OnDownloadStatus);
			evApi.evError -= new EventHandler<EvApi.ErrorArgs>(ASR500_OnError);

			viApi.DownloadStatusEnable = 0;
			viApi.ErrorEnable = 0;
			viApi.evDownloadStatus -= new EventHandler<VIApi.DownloadStatus>(VISVR_OnDownloadStatus);
			viApi.evError -= new EventHandler<VIApi.ErrorArgs>(VISVR_OnError);
		}

		/// <summary>
		/// ダウンロード画面を初期設定に戻す★CP★
		/// </summary>
		private void ResetDownload()
		{
			// Sets the span to the ten minutes before now, for example 14:20–14:30, unchecks audio
			// and leaves only Download enabled.
			DateTime dtNow = DateTime.Now;
			DateTime dtMax = new DateTime(2034,12,31,23,59,59);
			DateTime dtStaG;
			// Past the pickers' upper bound, the default span ends at that bound instead, so
			// DownLoad_setTime never throws.
			if (dtNow > dtMax)
			{
				dtStaG = dtMax - TimeSpan.FromMinutes(10);
			}
			else
			{
				dtStaG = dtNow - TimeSpan.FromMinutes(10);
			}
			DownLoad_setTime(0, dtStaG);
			DownLoad_setTime(1, dtStaG + TimeSpan.FromMinutes(10));

			AudioDL.IsChecked = false;



			btnDownload.IsEnabled = true;
			btnCancel.IsEnabled = false;
		}
		#endregion

		#region ★録画機一覧表示★
		/// <summary>
		///  カメラリスト表示（Setting.xaml.cs から複製）
		/// </summary>
		/// <param name="unit_id">表示するカメラリストのユニット ID</param>
		/// <returns>0(正常)、-1(カメラが存在しない)</returns>
		public int showCameraList(int unit_id)
		{
            // [150121]カメラリスト作成時に例外入ったので強引だが保護
            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg(
                        "[Call][Rpanel]showCameraList unit_id[" + unit_id.ToString() + "]",
                        LogLevel.INFO));

            // Rebuilds the camera list for one unit: it takes the unit's cameras in LogicalID
            // order, keeps those with a video channel, copies the channel's recorder connection
            // and model index into each item and attaches the selection handler. It returns -1
            // without info or camera data and -2 without channel data.
            if (this.info == null)
            {
                return -1;
            }

			// Old items lose their handler and leave the panel first, so clicks on discarded items
			// cannot change nowCheckedNum.
			if (C_CamList != null)
			{
				foreach (CamListItem item in C_CamList)
				{
					if (item != null)
					{
						item.Click -= new RoutedEventHandler(C_item_Click);
						listBox1.Children.Remove(item);
					}
				}
				C_CamList = null;
			}

			C_CamList = new List<CamListItem>();

			// Structure list 4 must hold Camera elements and list 5 VideoChnl elements, as the
			// queries below read them.
			ResultDat resXML = info.getStructureList(4, 0, unit_id); 
			if (resXML.ErrorCode == -1)
			{
				return -1;
			}

			ResultDat resXML2 = info.getStructureList(5, 0, unit_id);
			if (resXML2.ErrorCode == -1)
			{
				return -2;
			}

			// Cameras are sorted by their numeric LogicalID, so the list follows camera number
			// rather than XML order.
			var cam_elm = from n in XElement.Parse(resXML.XmlData).Descendants("Camera")
						  orderby (int)n.Attribute("LogicalID")
						  select n;
			var videoChnl_elm = XElement.Parse(resXML2.XmlData);

			int Cnt = 0;
			foreach (XElement elm in cam_elm)
			{
				// A camera is matched to its channels by comparing CameraLID with LogicalID as
				// strings.
				var videoChnl = from n in videoChnl_elm.Descendants("VideoChnl")
							    where (string)n.Attribute("CameraLID") == (string)elm.Attribute("LogicalID")
							    select n;
				if (videoChnl.Count() != 0)
				{
					CamListItem newItem = new CamListItem();
					// Shows the 2-digit unit and 5-digit camera number, for example unit 3, camera
					// 45, title Gate gives 0300045 Gate.
					newItem.Content = unit_id.ToString("00") + ((int)elm.Attribute("LogicalID")).ToString("00000") + " " + (string)elm.Attribute("Title");
					newItem.Tag = (string)elm.Attribute("LogicalID");

					XElement videoChnl_0 = videoChnl.First();
					// The recorder connection sits on the channel's parent element; only the first
					// channel found is used.
					newItem.IPA = (string)videoChnl_0.Parent.Attribute("IPA");
					newItem.Port = (string)videoChnl_0.Parent.Attribute("Port");
					newItem.Username = (string)videoChnl_0.Parent.Attribute("Username");
					newItem.Password = (string)videoChnl_0.Parent.Attribute("Password");

					newItem.Chnl = (string)videoChnl_0.Attribute("Chnl");

                    newItem.DeviceType = -1;
                    newItem.UnitID = unit_id;
                    newItem.CameraNo = (int)elm.Attribute("LogicalID");

					// Without a match DeviceType stays -1; with several matches the last one wins.
					for (int index = 0; index < SearchTargetType.Count<string>(); index++)
					{
						if (((string)videoChnl_0.Parent.Attribute("Model")).Contains(SearchTargetType[index]) == true)
						{
							newItem.DeviceType = index;
						}
					}

					try
					{
						// Uses the styled look when the resource exists and falls back to fixed
						// colours and sizes.
						Style tmpStyle = (Style)this.FindResource("SearchCameratem2");
						newItem.Style = tmpStyle;
					}
					catch (ResourceReferenceKeyNotFoundException)
					{
						newItem.Foreground = Brushes.White;
						newItem.BorderBrush = Brushes.DarkGray;
						newItem.FontSize = 14;
						newItem.Height = 16;
						newItem.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
						newItem.VerticalAlignment = System.Windows.VerticalAlignment.Top;
					}
					newItem.Width = val_CameraListItemWidth;
					newItem.Click += new RoutedEventHandler(C_item_Click);
					listBox1.Children.Add(newItem);
					C_CamList.Add(newItem);
					Cnt++;
				}
				// Set inside the loop, so after the last camera it equals the number of items
				// added.
				AllCanCheckNum = Cnt;
			}

			// このクラスに保持しているカメラリストのユニットIDを更新する
			C_UnitID = unit_id;

			return 0;
		}

		/// <summary>
		/// グローバルカメラリスト表示
		/// </summary>
		/// <param name="GlobalCamData">グローバルカメラリスト</param>
		internal void showCameraList(DataTable GlobalCamData)
		{
            // [150121]カメラリスト作成時に例外入ったので強引だが保護
            if (onNotifyLogMessage != null) onNotifyLogMessage(this, new RecvArg(
                        "[Call][Rpanel]showCameraList Global",
                        LogLevel.INFO));
            

            // Builds a combined list from all units: one row per camera LogicalID, taking the
            // connection from the first unit that lists the camera and the title from
            // GlobalCamData, then adds items sorted by ID with 7-digit labels.
            if (this.C_CamList != null)
			{
				foreach (CamListItem item in C_CamList)
				{
					item.Click -= new RoutedEventHandler(C_item_Click);
					listBox1.Children.Remove(item);
				}
			}

			// A scratch table gathers and de-duplicates cameras before the items are made.
			DataTable CamTable = new DataTable();
			CamTable.Locale = CultureInfo.InvariantCulture;

			CamTable.Columns.Add("CamLogicID", typeof(int));
			CamTable.Columns.Add("CamTitle", typeof(string));
			CamTable.Columns.Add("Model", typeof(int));
			CamTable.Columns.Add("IPA", typeof(string));
			CamTable.Columns.Add("Port", typeof(string));
			CamTable.Columns.Add("Username", typeof(string));
			CamTable.Columns.Add("Password", typeof(string));
			CamTable.Columns.Add(UNIT_ID_STR, typeof(int));
			CamTable.Columns.Add("Chnl", typeof(string));

			// Structure list 0 supplies the Unit elements that are walked.
			ResultDat resXML = info.getStructureList(0, 0, info.UnitID);
			if (resXML.ErrorCode != -1)
			{
				foreach (XElement elm in XElement.Parse(resXML.XmlData).Descendants("Unit").Select(n => n))
				{
					try
					{
						// Any exception inside a unit skips the rest of that unit's channels but
						// not the other units.
						Int32 unitID = Int32.Parse(elm.Attribute(UNIT_ID_STR).Value);
						ResultDat resXML_ch = info.getStructureList(5, 0, unitID);
						if (resXML_ch.ErrorCode != -1)
						{
							foreach (XElement elm_ch in XElement.Parse(resXML_ch.XmlData).Descendants("VideoChnl").Select(n => n))
							{
								int logicalid = Int32.Parse(elm_ch.Attribute("CameraLID").Value);
								DataView tempView = CamTable.DefaultView;
								// A camera already added from an earlier unit is skipped, so the
								// first unit in XML order supplies its connection.
								tempView.RowFilter = "CamLogicID=" + logicalid;
								if (tempView.Count == 0)
								{	// 未登録時にだけ追加
									// If GlobalCamData has no row for the ID, the indexer throws
									// and the catch ends this unit.
									DataView GloabalDv = GlobalCamData.DefaultView;
									GloabalDv.RowFilter = "LogicalID=" + logicalid;
									DataRow newRow = CamTable.NewRow();
									newRow["CamLogicID"] = logicalid;
									newRow["CamTitle"] = GloabalDv[0]["Title"];
									newRow[UNIT_ID_STR] = unitID;
									newRow["IPA"] = (string)elm_ch.Parent.Attribute("IPA");
									newRow["Port"] = (string)elm_ch.Parent.Attribute("Port");
									newRow["Username"] = (string)elm_ch.Parent.Attribute("Username");
									newRow["Password"] = (string)elm_ch.Parent.Attribute("Password");
									newRow["Chnl"] = (string)elm_ch.Attribute("Chnl");
									newRow["Model"] = -1;

									// Same last-match rule as in showCameraList(int); -1 means no
									// match.
									for (int index = 0; index < SearchTargetType.Count<string>(); index++)
									{
										if (((string)elm_ch.Parent.Attribute("Model")).Contains(SearchTargetType[index]) == true)
										{	// 機種名が入っているか検査
											newRow["Model"] = index;
										}
									}
									CamTable.Rows.Add(newRow);
									GloabalDv.RowFilter = null;
								}
								tempView.RowFilter = null;
							}
						}
						resXML_ch = null;
					}
					catch { }
				}
				// 作ったデータから並べ替えて追加
				if (CamTable.Rows.Count > 0)
				{
					// Sorting the view orders the list by camera ID regardless of unit order.
					DataView dv = CamTable.DefaultView;
					dv.Sort = "CamLogicID ASC";
					C_CamList = new List<CamListItem>();
					Int32 Cnt = 0;
					for (int index = 0; index < dv.Count; index++)
					{
						CamListItem newItem = new CamListItem();
						// Global IDs are padded to 7 digits, for example 45 gives 0000045 Global.
						newItem.Content = ((int)dv[index]["CamLogicID"]).ToString("D7") + " " + dv[index]["CamTitle"];
						newItem.Tag = dv[index]["CamLogicID"].ToString();
						newItem.IPA = dv[index]["IPA"].ToString();
						newItem.Port = dv[index]["Port"].ToString();
						newItem.Username = dv[index]["Username"].ToString();
						newItem.Password = dv[index]["Password"].ToString();
						newItem.Chnl = dv[index]["Chnl"].ToString();
						newItem.DeviceType = (int)dv[index]["Model"];
                        newItem.UnitID = (int)dv[index][UNIT_ID_STR];
                        newItem.CameraNo = (int)dv[index]["CamLogicID"];
						try
						{
							Style tmpStyle = (Style)this.FindResource("SearchCameratem2");
							newItem.Style = tmpStyle;
						}
						catch (ResourceReferenceKeyNotFoundException)
						{
							newItem.Foreground = Brushes.White;
							newItem.BorderBrush = Brushes.DarkGray;
							newItem.FontSize = 14;
							newItem.Height = 16;
							newItem.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
							newItem.VerticalAlignment = System.Windows.VerticalAlignment.Top;
						}
						newItem.Width = val_CameraListItemWidth;
						newItem.Click += new RoutedEventHandler(C_item_Click);
						listBox1.Children.Add(newItem);
						C_CamList.Add(newItem);
						Cnt++;
						newItem = null;
					}
					AllCanCheckNum = Cnt;
				}
			}
			resXML = null;
			// The scratch table is only needed while the items are built.
			CamTable.Dispose();
			CamTable = null;
		}

		/// <summary>
		/// カメラリストのプルダウンリストの選択状態を初期化する★CP★
		/// </summary>
		/// <returns></returns>
		public int QueryReset()
		{
			// Unticks every camera; nowCheckedNum and the select-all box are left as they are.
			foreach (var dat in listBox1.Children)
			{
				((CamListItem)dat).IsChecked = false;
			}

			return 0;
		}
		#endregion

		#region ★フォルダブラウザ★
		/// <summary>
		/// フォルダ選択ダイアログの表示
		/// </summary>
		/// <returns></returns>
		private string getFolderInfo()
		{
			// Asks for the save folder and checks it: the folder must exist, its owner's first
			// access rule must not deny WriteData, the path with a trailing backslash must stay
			// under 225 characters, and the drive must have room. It returns the path ending in a
			// backslash, or null on cancel, failure or forced logout.
			string strBuf = null;
			MSDrawing.FolderBrowserDialog Fbrowser = new MSDrawing.FolderBrowserDialog();

			// フォルダを指定する際のメッセージを設定する
			Fbrowser.Description = Properties.Resources.msg5199;
			// 新しいフォルダ作成ボタンを非表示
			Fbrowser.ShowNewFolderButton = false;

			// Reopens at the last used folder when there is one.
			if (this.preSelectedPath != null && this.preSelectedPath.Length != 0)
			{
				Fbrowser.SelectedPath = this.preSelectedPath;
			}
            
			// ダイアログを表示する
			fdfIsVisible = true;
			// The dialog is modal; IsDialogVisible reports true only while it is open.
			MSDrawing.DialogResult Result = Fbrowser.ShowDialog();
			fdfIsVisible = false;
			// A forced logout during the dialog discards the choice.
			if (ForceLogoutState == false)
			{
				if (Result == MSDrawing.DialogResult.OK)
				{
					try
					{
						// The result always ends in a backslash, because callers append file names
						// directly: D:\Video becomes D:\Video\.
						if (Fbrowser.SelectedPath.EndsWith(@"\"))
						{ // 末尾に円マークがついていたら使えない
							strBuf = Fbrowser.SelectedPath;
						}
						else
						{
							strBuf = Fbrowser.SelectedPath + @"\";
						}

						// ボリューム指定で作成したアクセスチェックができない判別用コードを入れていたが、
						// 既存ファイルがアクセス不能であることを視野にいれてのチェックと気づいたので削除
						string rootpath = Path.GetPathRoot(strBuf);
						// The trailing backslash is removed again so that DirectoryInfo names the
						// folder itself.
						DirectoryInfo d = new DirectoryInfo(strBuf.Remove(strBuf.Length - 1));
						if (d.Exists == true)
						{
							// Only the first rule whose identity equals the folder's owner is
							// examined; a Deny rule containing WriteData rejects the folder.
							DirectorySecurity ds = d.GetAccessControl();
							NTAccount ntaccount = (NTAccount)ds.GetOwner(typeof(NTAccount));
							foreach (FileSystemAccessRule rule in ds.GetAccessRules(true, true, typeof(NTAccount)))
							{
								// The loop stops at that first owner rule whether or not it denies
								// anything.
								if (ntaccount.Equals(rule.IdentityReference) == true)
								{
									if ((rule.AccessControlType == AccessControlType.Deny) && ((rule.FileSystemRights & FileSystemRights.WriteData) != 0))
									{
										msgDialog msg = new msgDialog(iconSelect.error, null, Properties.Resources.msg5047, null, Properties.Resources.msg5046);
										msg.ShowDialog();

										strBuf = null;
										Fbrowser.Dispose();
										Fbrowser = null;
										return strBuf;
									}
									break;
								}
							}
						}
						else
						{
							msg_dialog = new msgDialog(iconSelect.error, null, Properties.Resources.msg5047, null, Properties.Resources.msg5046);
							msg_dialog.ShowDialog();

							strBuf = null;
							Fbrowser.Dispose();
							return strBuf;
						}

						// D:\Video\ is 9 characters and passes; 225 characters or more are
						// refused.
						if (strBuf.Length >= 225)
						{
							msg_dialog = new msgDialog(iconSelect.error, null, Properties.Resources.msg5081, null, Properties.Resources.msg5080);
							msg_dialog.ShowDialog();

							strBuf = null;
							Fbrowser.Dispose();
							Fbrowser = null;
							return strBuf;
						}

						// Only the first character of the path is passed, the drive letter for
						// paths like D:\...; 1 only warns, 2 refuses.
						int intRet = DownloadDefine.CheckDriveSpace(strBuf.Substring(0, 1));
						switch (intRet)
						{
							case 0: /* DOWNLOAD可能容量 */
								break;
							case 1: /* DOWNLOAD可能容量まで後5G以下 */
								if (onFtpMassegeNotify != null)
								{
									string strMsg = Properties.Resources.msg4095;
									onFtpMassegeNotify(strMsg, null);
								}
								break;
							case 2: /* DOWNLOAD不可能容量 */
								msg_dialog = new msgDialog(iconSelect.error, null, Properties.Resources.msg5055, null, Properties.Resources.msg5054);
								msg_dialog.ShowDialog();

								strBuf = null;
								Fbrowser.Dispose();
								Fbrowser = null;
								return strBuf;
						}
					}
					catch
					{
						strBuf = null;
					}
				}
				else if (Result == MSDrawing.DialogResult.Cancel)
				{
					strBuf = null;
				}
			}
			else
			{
				strBuf = null;
			}
			Fbrowser.Dispose();
			return strBuf;
		}
		#endregion

		#region ★カメラリストの手動で選択★
		/// <summary>
		/// カメラリストの全て選択チェックボックスを押した時のイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCAllSelect_Click(object sender, RoutedEventArgs e)
		{
			// Ticks or unticks every camera according to the select-all box.
			CameraAllCheck();
		}

		private void btnCAllClear_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// An indeterminate box is reset to unchecked and clears all, so clicking the box in its
		/// mixed state clears the selection.
		/// </summary>
		private void CameraAllCheck(){
			bool b;
			if (chkCAllSelect.IsChecked == null)
			{
				chkCAllSelect.IsChecked = false;
				nowCheckedNum = 0;
				b = false;
			}
			else if (chkCAllSelect.IsChecked == true)
			{
				nowCheckedNum = AllCanCheckNum;
				b = true;
			}
			else
			{
				nowCheckedNum = 0;
				b = false;
			}
			foreach (var item in listBox1.Children)
			{
				((CamListItem)item).IsChecked = b;
			}
		}

		/// <summary>
		/// カメラリストの個別チェクボックスを押した時のイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void C_item_Click(object sender, RoutedEventArgs e)
		{
			// Keeps nowCheckedNum and the select-all box in step with single clicks: with
			// AllCanCheckNum 5, three ticked show mixed, five show checked and zero show
			// unchecked.
			CheckBox cb = sender as CheckBox;
			if (cb != null)
			{
				// チェックボタン連動処理
				if (cb.IsChecked == true)
				{ // 驚くほどえぐい判定だがチェックするのも処理だと考えて泣き落とし
					nowCheckedNum++;

					// Each step counts by one, so the counter only stays right while every tick
					// goes through this handler.
					if ((0 < nowCheckedNum) && (nowCheckedNum < AllCanCheckNum))
					{
						chkCAllSelect.IsChecked = null;
					}
					else if (nowCheckedNum == AllCanCheckNum)
					{
						chkCAllSelect.IsChecked = true;
					}
				}
				else if (cb.IsChecked == false)
				{
					nowCheckedNum--;

					if ((0 < nowCheckedNum) && (nowCheckedNum < AllCanCheckNum))
					{
						chkCAllSelect.IsChecked = null;
					}
					else if (nowCheckedNum == 0)
					{
						chkCAllSelect.IsChecked = false;
					}
				}
			}
		}
		#endregion

		#region ★解放処理★
		/// <summary>
		/// 解放（★CP★）
		/// </summary>
		/// <param name="dispoing"></param>
		protected virtual void Dispose(bool dispoing)
		{
			// Only PS_API is released here, and only when called with true.
			if (dispoing)
			{
				if (PS_API != null)
				{
					PS_API.Dispose();
					PS_API = null;
				}
				DownloadTargetType = null;
				SearchTargetType = null;
				m_daList = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

        #region ★DVD書き込み処理★
        /// <summary>
        /// Runs after the last camera when files were collected. It adds the viewer for the file
        /// kinds found, looks for the first drive whose current disc is usable, and if BurnToCD is
        /// ticked and such a drive exists starts the burn worker; otherwise it ends the session.
        /// </summary>
        private void ExecuteBurnCDDVD()
        {
            // The P or CH viewer set is chosen by folder presence, as in CopyViewer; the bin
            // folder is added as a directory.
            if (this.norlalioFileCount > 0)
            {
                if (!(Directory.Exists(ViewerPath_P)) && Directory.Exists(ViewerPath_CH))
                {
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_CH + "NX_Viewer.exe")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_CH + "NX_Viewer.exe.manifest")));                                                            
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_CH + "FileExtensionProc.exe")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_CH + "autorun.inf")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_CH + "version.txt")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_CH + "ViewerResource_en.dll")));
                    this.burnNDViewerBinList.Add(new DirectoryItem(Path.GetFullPath(ViewerPath_CH + "bin")));
                }
                else
                {
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_P + "NX_Viewer.exe")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_P + "NX_Viewer.exe.manifest")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_P + "FileExtensionProc.exe")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_P + "autorun.inf")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_P + "version.txt")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_P + "ViewerResource_en.dll")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(ViewerPath_P + "ViewerResource_jp.dll")));
                    this.burnNDViewerBinList.Add(new DirectoryItem(Path.GetFullPath(ViewerPath_P + "bin")));
                }
            }

            // The single-file viewer goes on the disc when .h3r files were collected.
            if (this.h3rFileCount > 0)
            {
                FileItem item = new FileItem(Path.GetFullPath(ViewerPath + "Viewer.exe"));
                this.burnFileList.Add(item);
            }

            MsftDiscMaster2 DiscMaster = null; 
            bool bIsExistRecorder = false;

            try
            {
                bool bIsSupportedEnvironment = true;
                // The recorder search runs even when BurnToCD is unticked; any COM failure leaves
                // bIsExistRecorder false.
                DiscMaster = new MsftDiscMaster2Class(); 
                if (!DiscMaster.IsSupportedEnvironment) bIsSupportedEnvironment = false;

                // Does the target environment support the Imapi API?
                if (DiscMaster != null && bIsSupportedEnvironment)
                {
                    // Loop over each device in the master collection.
                    foreach (string uniqueRecorderId in DiscMaster)
                    {
                        // Each recorder object is released in the finally block whether or not it
                        // qualified.
                        MsftDiscRecorder2 discRecorder = new MsftDiscRecorder2Class();
                        try
                        {
                            // Initialize the recorder object, ignore any that are not supported.
                            discRecorder.InitializeDiscRecorder(uniqueRecorderId);
                            // A drive qualifies only if the data writer supports the disc now in
                            // it.
                            bool bStatus = checkMedia(discRecorder);
                            if (bStatus)
                            {
                                _burnData.uniqueRecorderId = discRecorder.ActiveDiscRecorder;
                                bIsExistRecorder = true;
                            }
                        }
                        catch (Exception)
                        {}
                        finally
                        {
                            if (discRecorder != null)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(discRecorder);
                                discRecorder = null;
                            }
                        }
                        // The first qualifying drive is used.
                        if (bIsExistRecorder) break;
                    }
                }
            }
            catch (Exception)
            {}
            finally
            {
                if (DiscMaster != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(DiscMaster);
                    DiscMaster = null;
                }
            }
            try
            {
                // Cancel is disabled before the burn, so an active burn cannot be stopped from the
                // panel.
                if (BurnToCD.IsChecked == true)
                {
                    btnCancel.IsEnabled = false;
                    if (bIsExistRecorder)
                    {
                        // The worker reads the recorder ID from _burnData;
                        // backgroundBurnWorker_RunWorkerCompleted ends the session.
                        backgroundBurnWorker.RunWorkerAsync(_burnData);
                        this.msg_str = Properties.Resources.msg4170;
                        this.onFtpMassegeNotify(this.msg_str,null);

                        // <<オペレーションログ出力.NO.22-4>>
                        try
                        {
                            DlPanel.Write(DlPanel.OpeType.FdBurn, false);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        this.msg_str = Properties.Resources.msg4171;
                        this.onFtpMassegeNotify(this.msg_str, null);
                        this.AfterDownloadSetting();
                    }
                }
                else
                {
                    this.AfterDownloadSetting();
                }
            }
            catch (Exception)
            {
                this.msg_str = Properties.Resources.msg4171;
                this.onFtpMassegeNotify(this.msg_str, null);
                this.AfterDownloadSetting();
            }

        }

        /// <summary>
        /// Returns true only when a data writer bound to this drive reports the current disc as
        /// supported; any COM error means false.
        /// </summary>
        private bool checkMedia(MsftDiscRecorder2 discRecorder)
        {
            MsftDiscFormat2Data discFormatData = null;
            try
            {
                discFormatData = new MsftDiscFormat2DataClass();                
                if (!discFormatData.IsCurrentMediaSupported(discRecorder))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (discFormatData != null)
                {
                    Marshal.ReleaseComObject(discFormatData);
                    discFormatData = null;
                }
            }
        }

        /// <summary>
        /// Thin wrapper over File.Exists.
        /// </summary>
        private bool FileExists(string srcFile)
        {
            if (!File.Exists(srcFile))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes burnFileList and burnNDViewerBinList to the chosen drive on the worker thread. It
        /// builds an ISO9660+Joliet image and writes it with progress events, then ejects the disc.
        /// e.Result is 0 on success, -1 if the image could not be built, or a COM error code.
        /// </summary>
        private void backgroundBurnWorker_DoWork(object sender, DoWorkEventArgs e)
        {            
            // Copies the UI culture so that resource messages built on this thread use the same
            // language.
            if (_curCulture != Thread.CurrentThread.CurrentCulture)
            {
                Thread.CurrentThread.CurrentCulture = _curCulture;
                Thread.CurrentThread.CurrentUICulture = _curUICulture;
            }
            
            MsftDiscRecorder2 discRecorder = null;
            MsftDiscFormat2Data discFormatData = null;
            try
            {
                discRecorder = new MsftDiscRecorder2Class();
                // The argument is the shared _burnData passed to RunWorkerAsync.
                BurnData burnData = (BurnData)e.Argument;

                // Initialize the DiscRecorder object
                discRecorder.InitializeDiscRecorder(burnData.uniqueRecorderId);

                MsftDiscFormat2Data MsftDiscFmt2Data = new MsftDiscFormat2DataClass();
                MsftDiscFmt2Data.Recorder = discRecorder;
                MsftDiscFmt2Data.ClientName = ClientName;
                // _closeMedia is true, so the disc is closed after this write.
                MsftDiscFmt2Data.ForceMediaToBeClosed = _closeMedia;
                discFormatData = MsftDiscFmt2Data;
                (discFormatData as IBurnVerification).BurnVerificationLevel = this._verificationLevel;

                // Get the current physical media state.
                object[] multisessionInterfaces = null;
                // A used disc's earlier sessions are passed on so that CreateMediaFileSystem can
                // import them.
                if (!discFormatData.MediaHeuristicallyBlank)
                {
                    multisessionInterfaces = discFormatData.MultisessionInterfaces;
                }

                // Create the file system on the media.
                IStream dataStream;
                // A false result, for example a disc that already holds files, ends the worker
                // with -1 and without writing.
                bool success = this.CreateMediaFileSystem(discRecorder, multisessionInterfaces, out dataStream);
                if (!success)
                {
                    e.Result = -1;
                    return;
                }
                // Progress and cancellation reach discFormatData_Update only while this handler is
                // attached, that is, during Write.
                discFormatData.Update += discFormatData_Update;
                try
                {
                    // Blocks until the disc is written or the write is cancelled.
                    discFormatData.Write(dataStream);
                    e.Result = 0;
                }
                catch (COMException ex)
                {
                    e.Result = ex.ErrorCode;
                    this.msg_str = Properties.Resources.msg4174;
                    this.msg_str = this.msg_str + "(" + ex.ErrorCode.ToString() + ")";
                    this.onFtpMassegeNotify(this.msg_str, null);
                }
                finally
                {
                    if (dataStream != null)
                    {
                        Marshal.FinalReleaseComObject(dataStream);
                        dataStream = null;
                    }
                }
                // Detached before the eject so that no progress arrives afterwards.
                discFormatData.Update -= discFormatData_Update;

                // Should the device be ejected?
                if (_ejectMedia)
                {
                    discRecorder.EjectMedia();
                }
                
                return;
            }
            catch (COMException ex)
            {
                e.Result = ex.ErrorCode;
                this.msg_str = Properties.Resources.msg4174;
                this.msg_str = this.msg_str + "(" + ex.ErrorCode.ToString() + ")";               
                this.onFtpMassegeNotify(this.msg_str, null);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (discRecorder != null)
                {
                    Marshal.ReleaseComObject(discRecorder);
                    discRecorder = null;
                }
                if (discFormatData != null)
                {
                    Marshal.ReleaseComObject(discFormatData);
                    discFormatData = null;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after every burn outcome: msg4172 for a result of 0, else the
        /// write error msg4174, before the session ends.
        /// </summary>
        private void backgroundBurnWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.msg_str = 0.Equals(e.Result) ? Properties.Resources.msg4172 : Properties.Resources.msg4174;
            this.onFtpMassegeNotify(this.msg_str, null);
            this.AfterDownloadSetting();
        }

        private void backgroundBurnWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Turns the written sector count into a percentage and reports it in steps of
                // about 10. With start LBA 0, last written 5000 and 20000 sectors the result is
                // 25%.
                int currentParcent = 0;
                BurnData burnData = (BurnData)e.UserState;
                string message = null;
                if (burnData.task == BURN_MEDIA_TASK.PREPARING)
                {
                    message = burnData.statusMessage;
                }
                else if (burnData.task == BURN_MEDIA_TASK.BURNING)
                {
                    switch (burnData.currentAction)
                    {
                        case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA:
                            // A written count of 0 or a sector count of 0 reports 0% and avoids a
                            // division by zero.
                            Int64 nWritten = (burnData.lastWrittenLba - burnData.startLba);
                            if ((nWritten > 0) && (burnData.sectorCount > 0))
                            {
                                currentParcent = (int)((nWritten * 100) / (burnData.sectorCount));
                                message = Properties.Resources.msg4173;
                                message += String.Format(" {0}%", currentParcent);
                            }
                            else
                            {
                                message = Properties.Resources.msg4173;
                                message += " 0%";
                            }
                            break;
                        default:
                            break;
                    }
					
				}
                
                // A message goes out only when the percentage reaches the target; then the target
                // rises by 10, capped at 100. With 25% after a target of 10, it is reported and
                // the next target is 20.
                if (currentParcent >= targetParcent)
				{
					if (message != null)
                    {
                        this.onFtpMassegeNotify(message, null);
                    }
					targetParcent += 10;
					if (targetParcent >= 100)
					{
						targetParcent = 100;
					}
				}
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// IMAPI calls this during Write on the worker thread. It cancels the write if cancellation
        /// is pending, otherwise it copies the progress into _burnData and raises ReportProgress,
        /// which delivers the snapshot to the UI thread.
        /// </summary>
        private void discFormatData_Update([In, MarshalAs(UnmanagedType.IDispatch)] object sender,
                [In, MarshalAs(UnmanagedType.IDispatch)] object progress)
        {
            try
            {
                // Cancelling here stops Write, which then throws to DoWork's catch.
                if (this.backgroundBurnWorker.CancellationPending)
                {
                    IDiscFormat2Data discFormat = (IDiscFormat2Data)sender;
                    discFormat.CancelWrite();
                    return;
                }
                IDiscFormat2DataEventArgs iProgress = (IDiscFormat2DataEventArgs)progress;
                this._burnData.task = BURN_MEDIA_TASK.BURNING;
                this._burnData.elapsedTime = iProgress.ElapsedTime;
                this._burnData.remainingTime = iProgress.RemainingTime;
                this._burnData.totalTime = iProgress.TotalTime;
                this._burnData.currentAction = iProgress.CurrentAction;
                this._burnData.startLba = iProgress.StartLba;
                this._burnData.sectorCount = iProgress.SectorCount;
                this._burnData.lastReadLba = iProgress.LastReadLba;
                this._burnData.lastWrittenLba = iProgress.LastWrittenLba;
                this._burnData.totalSystemBuffer = iProgress.TotalSystemBuffer;
                this._burnData.usedSystemBuffer = iProgress.UsedSystemBuffer;
                this._burnData.freeSystemBuffer = iProgress.FreeSystemBuffer;
                // The percentage argument is always 0; backgroundBurnWorker_ProgressChanged
                // computes its own from _burnData.
                this.backgroundBurnWorker.ReportProgress(0, this._burnData);
            }
            catch (Exception)
            {}
        }
        
        /// <summary>
        /// Builds the disc image from burnFileList and burnNDViewerBinList and returns its stream.
        /// It refuses a disc whose imported file system already has files or folders, stops early
        /// on cancellation, and empties both lists once they have been added.
        /// </summary>
        private bool CreateMediaFileSystem(IDiscRecorder2 discRecorder, object[] multisessionInterfaces, out IStream dataStream)
        {
            MsftFileSystemImage fileSystemImage = null;
            try
            {
                fileSystemImage = new MsftFileSystemImageClass();
                //// Set the file system
                //// If more than one file system is chosen, each file system
                //// will have its own set of files and folders on the disc.
                //// The last file system selected will be the first file
                //// system presented to the end user.
                fileSystemImage.ChooseImageDefaults(discRecorder);
                // ISO9660 and Joliet both go on the disc.
                fileSystemImage.FileSystemsToCreate = FsiFileSystems.FsiFileSystemISO9660 | FsiFileSystems.FsiFileSystemJoliet;
                DateTime dNow = System.DateTime.Now;
                string volumeName = "ASM970";
                try
                {
                    // The volume name is the 14-digit local time of the burn, with no separators.
                    volumeName = dNow.ToString("yyyyMMddHHmmss"); // 20桁が許可されているファイルシステムが有るらしいので、コロンは使わない
                }
                catch 
                {
                    volumeName = "ASM970";
                }
                fileSystemImage.VolumeName = volumeName; ;

                // Importing the earlier sessions fills the image with what the disc already holds,
                // so the check below can see it.
                if (multisessionInterfaces != null)
                {
                    fileSystemImage.MultisessionInterfaces = multisessionInterfaces;
                    fileSystemImage.ImportFileSystem();
                }

                // Only a disc with nothing but the root directory and no files is accepted.
                if (fileSystemImage.DirectoryCount > 1 || fileSystemImage.FileCount > 0)
                {
                    dataStream = null;
                    return false;
                }

                IFsiDirectoryItem rootItem = fileSystemImage.Root;
                // A file that fails to add is reported with its path and skipped; the burn
                // continues with the rest.
                foreach (IMediaItem item in this.burnFileList)
                {
                    if (this.backgroundBurnWorker.CancellationPending)
                    {
                        break;
                    }
                    if (!item.AddToFileSystem(rootItem))
                    {
                        this.msg_str = Properties.Resources.msg4175;
                        this.msg_str = this.msg_str + "(" + item.Path + ")";
                        this.onFtpMassegeNotify(this.msg_str, null);
                    }
                }
                foreach (IMediaItem item in this.burnNDViewerBinList)
                {
                    if (this.backgroundBurnWorker.CancellationPending)
                    {
                        break;
                    }
                    if (!item.AddToFileSystem(rootItem))
                    {
                        this.msg_str = Properties.Resources.msg4175;
                        this.msg_str = this.msg_str + "(" + item.Path + ")";
                        this.onFtpMassegeNotify(this.msg_str, null);
                    }
                }
                // Both lists are emptied whether or not every item was added.
                this.burnFileList.Clear();
                this.burnNDViewerBinList.Clear();
                if (this.backgroundBurnWorker.CancellationPending)
                {
                    dataStream = null;
                    return false;
                }
                // The stream stays valid after fileSystemImage is released in finally; DoWork
                // releases it after the write.
                dataStream = fileSystemImage.CreateResultImage().ImageStream;
            }
            catch (COMException ex)
            {
                this.msg_str = Properties.Resources.msg4174;
                this.msg_str = this.msg_str + "(" + ex.ErrorCode.ToString() + ")";
                this.onFtpMassegeNotify(this.msg_str, null);
                dataStream = null;
                return false;
            }
            catch (Exception)
            {
                dataStream = null;
                return false;
            }
            finally
            {
                if (fileSystemImage != null)
                {
                    Marshal.ReleaseComObject(fileSystemImage);
                    fileSystemImage = null;
                }
            }
            return true;
        }


		#endregion
		/// <summary>
		/// Checks audio availability before anything downloads. For each queued camera with audio
		/// requested on the ASR500 path, it asks the recorder whether the span has audio and stores
		/// the answer in IsDownloadVideoAudio (1 by default). On the first answer of 0 it warns
		/// once; declining the warning returns 1 and stops the whole download.
		/// </summary>
		private int DownloadVideoAudioCheck()
		{
			// Video&Auio指定チェック
			bool isMessageStop = false;
			foreach (var da in dl_ArgList)
			{
				// A scratch copy, so that getDownloadInfo's segment lists do not land on the
				// queued DownloadArgs.
				DownloadArgs checkDa = new DownloadArgs();

				checkDa.UnitID = ((DownloadArgs)da).UnitID;
				checkDa.CameraID = ((DownloadArgs)da).CameraID;
				checkDa.IPA = ((DownloadArgs)da).IPA;
				checkDa.Port = ((DownloadArgs)da).Port;
				checkDa.Username = ((DownloadArgs)da).Username;
				checkDa.Password = ((DownloadArgs)da).Password;
				checkDa.startTime = ((DownloadArgs)da).startTime;
				checkDa.endTime = ((DownloadArgs)da).endTime;
				checkDa.CameraChnl = ((DownloadArgs)da).CameraChnl;
				checkDa.DataType = ((DownloadArgs)da).DataType;
				checkDa.DeviceType = ((DownloadArgs)da).DeviceType;

				// 1 is kept unless the check below returns otherwise; cameras without a record or
				// without audio requested stay at 1.
				checkDa.IsDownloadVideoAudio = 1; // 初期値セット

				UsePreparationOfPsAPI prepare = new UsePreparationOfPsAPI(info);

				string strMsg;
				RecXMLInfo rec_info = prepare.getRecXMLData(checkDa.UnitID, checkDa.CameraID, out strMsg);
				if (rec_info == null)
				{
					continue;
				}
				rec_info.IpAddress = checkDa.IPA;
				rec_info.PortNumber = checkDa.Port;
				rec_info.UserName = checkDa.Username;
				rec_info.Password = checkDa.Password;

				// Sets DataType from the AudioDL box, which decides whether the check runs.
				getDownloadInfo(rec_info, checkDa); // ダウンロード情報を収集
				//ダウンロード状態取得
				// 音声ONが有るかどうかの判定は音声だけチェックすれば良い
				if (checkDa.DataType == 1)
				{
					//	Audio-ON
					if (rec_info.ModelName.Contains("ASR500"))
					{
						// The check returns -1 when the recorder cannot be reached, which neither
						// triggers the warning nor later drops the audio.
						checkDa.IsDownloadVideoAudio = ASR500DownloadVideoAudioCheck(checkDa);
						if ((checkDa.IsDownloadVideoAudio == 0) && (isMessageStop == false))
						{	// DL区間に音声データが記録されていない

							msgDialog msg = new msgDialog(iconSelect.warning,
														Properties.Resources.DownloadCautionAudioNotFulltimeOk,
														null,
														Properties.Resources.DownloadCautionAudioNotFulltimeCancel,
														Properties.Resources.DownloadCautionAudioNotFulltime);
							msg.Topmost = true;
							msg.ShowDialog();
							// Any answer other than the OK button cancels the whole download.
							if (msg.isPushButton != Properties.Resources.DownloadCautionAudioNotFulltimeOk)
							{
								return 1;
							}
							isMessageStop = true;
						}
					}
					else if (rec_info.ModelName.Contains("VideoInsight"))
					{
						// 今は事前チェックする機能が無い
					}
				}
				// Videoはチェックが無い
				((DownloadArgs)da).IsDownloadVideoAudio = checkDa.IsDownloadVideoAudio;
				checkDa = null;
			}
			return 0;
		}

		/// <summary>
		/// ASR500 の指定録画区間が Video & Vudio であるかどうかのチェック
		/// </summary>
		/// <param name="da"></param>
		/// <returns>成功・失敗値（True:Video&Audio指定可、False:不可）</returns>
		private int ASR500DownloadVideoAudioCheck(DownloadArgs da)
		{
			// Opens a separate evApi connection to ask the recorder whether the camera's full span
			// includes audio, and returns the recorder's answer or -1 when name resolution or Open
			// fails. The connection is closed before returning.
			int checkresult = 0;

			string strIPAddr = "";
			ClsResolveHostName prh = new ClsResolveHostName();
			if (true != prh.ResolveHostName(da.IPA, TIMER_RESOLVEHOST_VAL, ref strIPAddr))
			{	// 名前解決	
				return -1;
			}

			// A separate instance leaves the panel's evApi connection and event handlers
			// untouched.
			EvApi.UserEvAPI evApiLocal = new EvApi.UserEvAPI();//処理を他クラスに移行。

			evApiLocal.IPAddr = strIPAddr;
			evApiLocal.Port = (UInt16)Int32.Parse(da.Port);								// (config.xmlより取得)
			evApiLocal.UserName = da.Username;											// ユーザ名
			evApiLocal.Password = da.Password;											// パスワード
			evApiLocal.HttpTimeout = 3;													// ConnectionTimeOut

			// デバイスへ接続
			System.Diagnostics.Trace.WriteLine("evapi open");
			if (evApiLocal.Open() < 0)
			{
				System.Diagnostics.Trace.WriteLine("evapi open err");
				return -1;
			}

			string evDtStart = string.Empty;
			string evDtEnd = string.Empty;
			evDtStart = da.startTime.ToString("yyyy/MM/dd HH:mm:ss");
			evDtEnd = da.endTime.ToString("yyyy/MM/dd HH:mm:ss");

			//ダウンロード実行
			if (!string.IsNullOrEmpty(evDtStart) && !string.IsNullOrEmpty(evDtEnd))
			{
				int DeviceCameraIDAlias = da.CameraChnl;			// 機種固有のカメラＩＤに変換する場合は修正する
				// The channel-based default is replaced: by the index of the ID found in
				// ASR500CamID, or by uint.MaxValue when no ID is found.
				uint DeviceCameraID = (uint)(DeviceCameraIDAlias - 1);

				Trace.WriteLine("### getASR500CameraID(" + DeviceCameraIDAlias.ToString() + "," + strIPAddr);
				string strDeviceCameraID = XMLServerInfo.getASR500CameraID((Int16)DeviceCameraIDAlias, strIPAddr, this.ASR500CamID);
				if (!string.IsNullOrEmpty(strDeviceCameraID))
				{
					DeviceCameraID = (uint)evApiLocal.CameraID2Index(System.Convert.ToUInt32(strDeviceCameraID));
				}
				else
				{
					Trace.WriteLine("[ERROR] ASC970から情報取得できていない");
					DeviceCameraID = uint.MaxValue;
				}

				// Checks the camera's whole requested span at once, not the DivTime segments.
				checkresult = evApiLocal.IsDownloadVideoAudio(DeviceCameraID, evDtStart, evDtEnd, 0x80000104);
			}

			Trace.WriteLine("evapi close");
			// Closed on every path after a successful Open.
			evApiLocal.Close();//処理を他クラスに移行。
			evApiLocal = null;

			return checkresult;
		}

        #region ★VISVR取得★
		/// <summary>
		/// 抽出条件式に埋め込む文字列値のエスケープ
		/// </summary>
		/// <param name="value">埋め込む値</param>
		/// <returns>エスケープ済みの値</returns>
		private static string EscapeFilterValue(string value)
		{
			// Doubles single quotes so that a value can sit inside a quoted DataTable filter
			// literal: a'b becomes a''b. null is returned as null.
			if (value == null)
			{
				return value;
			}
			return value.Replace("'", "''");
		}

		/// <summary>
		/// VisVRのデバイス識別用IDを取得
		/// </summary>
		/// <param name="strIPA">録画機のＩＰ</param>
		/// <param name="iPort">録画機のポート</param>
		/// <param name="channel">録画機のチャンネル</param>
		/// <returns>デバイス識別用ＩＤ（不正値：０）</returns>
		private int RecRdd_GetVISVRCamID(string strIPA, int iPort, int channel, DateTime searchDateTime)
		{
			// Finds the recorder camera ID for a channel. It searches backupHistory for an
			// interval covering searchDateTime on a recorder matching the given address and port,
			// as main or backup, takes that row's main address, and looks the channel up in
			// VISVRCamID. It returns 0 when nothing is found or the ID is not numeric.
			int deviceCameraID = 0;

			string rddIPA = strIPA;

			if (backupHistory == null)
			{
				return deviceCameraID;
			}

			DataTable tableDownload = backupHistory.Copy();

			try
			{
				if (tableDownload.Rows.Count > 0)
				{
					long dtSearch = 0;

					// 検索日時が不正であればＵＴＣを適用する
					if (long.TryParse(searchDateTime.ToString("yyyyMMddHHmmss"), out dtSearch) == false)
					{
						// If the given time does not give a number, UTC now is used instead.
						DateTime dtUTC = DateTime.UtcNow;
						if (long.TryParse(dtUTC.ToString("yyyyMMddHHmmss"), out dtSearch) == false)
						{
							return deviceCameraID;
						}
					}

					string strFlt = "";
					strFlt += "( ";
					strFlt += "( ";
					// The address matches either the main or the backup columns, so a download
					// from a backup still finds its row.
					strFlt += "( (" + MAIN_IPA_STR + " = '" + EscapeFilterValue(strIPA) + "' ) AND ( " + MAIN_PORT_STR + " = '" + iPort.ToString() + "' ) )";
					strFlt += " OR ";
					strFlt += "( (" + BACKUP_IPA_STR + " = '" + EscapeFilterValue(strIPA) + "' ) AND ( " + BACKUP_PORT_STR + " = '" + iPort.ToString() + "' ) )";
					strFlt += " )";
					strFlt += " AND ";
					strFlt += "( ";
					strFlt += "(" + START_TIME_STR + " <= " + dtSearch + ") ";
					strFlt += "AND";
					strFlt += "(" + END_TIME_STR + " >= " + dtSearch + ") ";
					strFlt += " )";
					strFlt += " )";

					DataRow[] searchList = tableDownload.Select(strFlt);

					for (int index = 0; index < searchList.Length; index++)
					{	// 条件に合致した機器を取得
						// The first matching row's main address replaces the given one, so the ID
						// lookup always runs against the main recorder's entry.
						rddIPA = (string)searchList[index][MAIN_IPA_STR];						// ★カメラIDの条件をくわえてあげれる事ができるなら対応を勧める,現状判別できない。
						break;
					}
				}

				// Without history rows the given address is looked up unchanged.
				string strDeviceCameraID = XMLServerInfo.getVISVRCameraID((Int16)channel, rddIPA, this.VISVRCamID);
				if (!string.IsNullOrEmpty(strDeviceCameraID))
				{
					// Convert.ToInt32 throws on a non-numeric value; the catch then leaves the
					// result at 0.
					deviceCameraID = System.Convert.ToInt32(strDeviceCameraID);	// 数値でなかったら０ではじく
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("RecRdd_GetVISVRCamID:Error" + ex.Message);
			}

			tableDownload = null;
			return deviceCameraID;
		}

		/// <summary>
		/// ダウンロード用実効中のＶｉｓｖｒを取得（★ＶＩ★）
		/// </summary>
		/// <param name="da"></param>
		private void RecRdd_SetCurrentVISVRforDownload(ref DownloadArgs da)
		{
			// Points da at the redundant recorder active now: among history rows whose main or
			// backup address and port match da and whose interval covers the current UTC time, the
			// first decides. RecType 0 takes the main connection, any other value the backup.
			// Without history or a matching row, da stays unchanged.
			if (backupHistory == null)
			{
				return;
			}

			DataTable tableDownload = backupHistory.Copy();

			try
			{
				if (tableDownload.Rows.Count > 0)
				{
					long dtSearch = 0;

					// 不正値だったら判別できないので中止
					if (long.TryParse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"), out dtSearch) == false)
					{
						// A current time that does not parse as a number leaves da unchanged.
						return;
					}

					string strFlt = "";
					strFlt += "( ";
					strFlt += "( ";
					strFlt += "( (" + MAIN_IPA_STR + " = '" + EscapeFilterValue(da.IPA) + "' ) AND ( " + MAIN_PORT_STR + " = '" + EscapeFilterValue(da.Port) + "' ) )";
					strFlt += " OR ";
					strFlt += "( (" + BACKUP_IPA_STR + " = '" + EscapeFilterValue(da.IPA) + "' ) AND ( " + BACKUP_PORT_STR + " = '" + EscapeFilterValue(da.Port) + "' ) )";
					strFlt += " )";
					strFlt += " AND ";
					strFlt += "( ";
					strFlt += "(" + START_TIME_STR + " <= " + dtSearch + ") ";
					strFlt += "AND";
					strFlt += "(" + END_TIME_STR + " >= " + dtSearch + ") ";
					strFlt += " )";
					strFlt += " )";

					DataRow[] searchList = tableDownload.Select(strFlt);

					for (int index = 0; index < searchList.Length; index++)
					{	// 条件に合致した機器を取得
						DataRow searchRow = searchList[index];
						// The port column must be a short, as in GetRedundantNDRInfo; a cast
						// failure is caught and da keeps whatever was assigned before it.
						if ((short)searchRow[REC_TYPE_STR] == 0)
						{
							da.IPA = (string)searchRow[MAIN_IPA_STR];
							da.Port = ((short)searchRow[MAIN_PORT_STR]).ToString();
							da.Username = (string)searchRow[MAIN_USER_STR];
							da.Password = (string)searchRow[MAIN_PASSWD_STR];
						}
						else
						{
							da.IPA = (string)searchRow[BACKUP_IPA_STR];
							da.Port = ((short)searchRow[BACKUP_PORT_STR]).ToString();
							da.Username = (string)searchRow[BACKUP_USER_STR];
							da.Password = (string)searchRow[BACKUP_PASSWD_STR];
						}
						break;
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("RecRdd_GetCurrentVISVRforDownload:Error:" + ex.Message);
			}

			tableDownload = null;
			return;
		}
#endregion

		#region ★VI_ド_グローバル動作変数★
		private void SetVIRegValue(VIApi.LibVIAPILight obj)
		{
			// Passes the stored VI search setting to the viApi object; getRegData is given 60 as
			// its third argument.
			if (obj == null) { return; }

			// 録画機検索一時ファイル結果削除待機時間のセッティング
			ClsRegAccess ra = new ClsRegAccess();
			// The value is assigned once at setup; a change in the registry takes effect only when
			// setPSAPI runs again.
			int val_vi_AvailableArea = ra.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Play", "VISearchResultFilterEndTime", 60);	// VIタイムオフセット（秒）
			obj.SearchResultFilterEndTime = val_vi_AvailableArea;
		}
		#endregion
	}
}
