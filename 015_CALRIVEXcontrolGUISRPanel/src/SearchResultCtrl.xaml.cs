/*
 * Keeps recording search results in a DataTable bound to the grid, sorts them with three header
 * buttons, and turns ticked rows into a queue of SDownload jobs when Download is pressed. Each job
 * is split into DivTime-minute segments and fetched by one of three recorder clients, chosen by
 * device type. Their status and error callbacks retry a segment, chain to the next one through
 * NextDownload, or end the run in AfterDownloadSetting. The fields m_da, SDownloadList, errorCode,
 * retryCount and isCancelClick carry this state between callbacks, and the head of the queue is
 * the job in progress. After the last job, the collected files can be burned on a BackgroundWorker
 * through IMAPI2.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using CALRIVEX.control.GUI.RPanel;
using CALRIVEX.control.GUI.RPanel.Properties;
using CALRIVEX.Lib.EvApi;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.VIApi;
using CALRIVEX.Lib.libimapi2;
using CALRIVEX.Lib.XML;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CALRIVEX.Lib.Common;
using System.Security.Principal;
using CALRIVEX.Lib.OperationLog;
using CALRIVEX.Lib.ResolveHost;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using RPanelResources = CALRIVEX.control.GUI.RPanel.Properties.Resources;

namespace CALRIVEX.control.GUI.SRPanel
{
    /// <summary>
    /// SearchResultCtrl.xaml の相互作用ロジック
    /// </summary>
    public partial class SearchResultCtrl : UserControl, IDisposable
    {
        #region 定数
        const int CSV_DATA_LINE_MAX = 1000;  //リレー録画最大数
        const int CSV_ITEM_NUM = 5;          //引数の数
        /// <summary>
        /// The open and close animations run for this many milliseconds, animating between val_base
        /// and val_width/val_height. Those two values match the 860 x 595 size that the markup
        /// gives the control.
        /// </summary>
        const double ani_time = 100.0;       //アニメーション時の描画時間
        const double val_base = 0.0;         //ゼロ時刻
        const double val_width = 860.0;      //アニメ時2の幅
        const double val_height = 595.0;     //アニメ時2の高さ（アスペクト比：３：２）
        /// <summary>
        /// Assigned to PS_API.FtpPort every time ftpDownloadMain prepares a connection for a device
        /// type other than 500 or 600.
        /// </summary>
        const int FTP_PORT = 21;             //FTPポート番号
        /// <summary>
        /// Passed as the timeout argument to ClsResolveHostName.ResolveHostName wherever a job's
        /// address is resolved, both before a download and in the audio check.
        /// </summary>
        const int TIMER_RESOLVEHOST_VAL = 5000;
        /// <summary>
        /// Compared against SDownload.DeviceType to pick the client. 500 routes to evApi, 600
        /// routes to viApi, and any other value, including 0 and -1, goes through the PS_API FTP
        /// client.
        /// </summary>
        const int DEVICE_TYPE_ASR500 = 500;  //ASR500機種コード
        const int DEVICE_TYPE_VISVR = 600;   //miniNVR/VisSevr機種コード
        #endregion

        #region 標準インターフェース
        /// <summary>
        /// Backing table for the grid: the constructor sets it as DataContext, and the sort
        /// buttons, Add and the download builder all address its columns by name.
        /// </summary>
        private System.Data.DataTable m_db;   //リレー録画情報テーブル変数
        #endregion

        #region 内部変数
        /// <summary>
        /// At most one of the three flags is true at a time: each header click resets the other
        /// two, so the first click on a different header always sorts ascending.
        /// </summary>
        private bool isCamSortAsc;           //ソート変数
        private bool isTimeSortAsc;
        private bool isTypeSortAsc;
        #endregion

        #region 当コントロールタグ
        /// <summary>
        /// Applied to the IMAPI2 format object in backgroundBurnWorker_DoWork through the
        /// IBurnVerification cast. With NONE, the written data is not read back.
        /// </summary>
        private IMAPI_BURN_VERIFICATION_LEVEL _verificationLevel = IMAPI_BURN_VERIFICATION_LEVEL.IMAPI_BURN_VERIFICATION_NONE;
        /// <summary>
        /// Runs the disc write off the UI thread. CancellationPending is polled in
        /// discFormatData_Update and CreateMediaFileSystem, and RunWorkerCompleted finishes the run
        /// with AfterDownloadSetting.
        /// </summary>
        private BackgroundWorker backgroundBurnWorker = new BackgroundWorker();
        public int LangType { get; set; }
        /// <summary>
        /// Segment length in minutes used by getDownloadInfo; a job longer than this is fetched as
        /// several files, one per DivTime-minute slice plus the remainder.
        /// </summary>
        public int DivTime { get; set; }                   // ファイル分割時間(PC運用設定値)
        private const string ClientName = "ASM970BurnMedia";
        /// <summary>
        /// Copied into ForceMediaToBeClosed and checked before EjectMedia in
        /// backgroundBurnWorker_DoWork. No shown code changes either value from true.
        /// </summary>
        private bool _closeMedia = true;
        private bool _ejectMedia = true;
        /// <summary>
        /// Shared burn state. The worker's Update callback writes progress into it, ProgressChanged
        /// reads it, and it carries the recorder id chosen in ExecuteBurnCDDVD.
        /// AfterDownloadSetting sets it to null, and each segment start recreates it when it is
        /// null.
        /// </summary>
        private BurnData _burnData = new BurnData();
        /// <summary>
        /// Filled with downloaded files by ShowSomeDownloadResult and with viewer files by
        /// ExecuteBurnCDDVD. CreateMediaFileSystem empties it after staging, and
        /// AfterDownloadSetting sets it to null; a non-empty list at the end of the queue is what
        /// triggers a burn.
        /// </summary>
        private List<FileItem> burnFileList = new List<FileItem>();             // ISOファイルシステム:ファイルリスト
        /// <summary>
        /// Directories added to the disc root beside burnFileList. Only ExecuteBurnCDDVD adds to
        /// it, and its lifetime is the same as burnFileList's.
        /// </summary>
        private List<DirectoryItem> burnNDViewerBinList = new List<DirectoryItem>(); // ISOファイルシステム:ディレクトリリスト
        /// <summary>
        /// Counted in ShowSomeDownloadResult for each successful segment. ExecuteBurnCDDVD uses a
        /// non-zero count to decide which viewer files go onto the disc, and btn_Download_Click
        /// resets both counts.
        /// </summary>
        private int norlalioFileCount = 0;                                           // ダウンロードファイル:norlalio
        private int h3rFileCount = 0;                                           // ダウンロードファイル:h3r
        /// <summary>
        /// Taken from the UI thread in the constructor and copied onto the burn worker thread, so
        /// resource strings and formatting there use the same cultures.
        /// </summary>
        private System.Globalization.CultureInfo _curCulture = null;
        private System.Globalization.CultureInfo _curUICulture = null;
        /// <summary>
        /// Next burn-progress percentage at which ProgressChanged posts a message. It rises in
        /// steps of 10, is capped at 100, and is reset to 10 whenever a segment download starts.
        /// </summary>
        private int targetParcent = 10;
        /// <summary>
        /// Delays single-click handling by the system double-click time, so that a double click can
        /// stop it before the single-click event is raised.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_ClickTimer = null;         //クリックタイマー
        /// <summary>
        /// Last selection event sent out. A later single click on an identical row is treated as a
        /// deselect; UnselectList and the deselect path set it back to null.
        /// </summary>
        SearchResultEventArgs CurrentArgs = null;
        /// <summary>
        /// Used as Owner for several message dialogs so they stay over that window. Some dialogs in
        /// getFolderInfo and DownloadVideoAudioCheck are shown without it.
        /// </summary>
        public System.Windows.Window owner { get; set; }
        /// <summary>
        /// Job currently being fetched. Status callbacks reload it from SDownloadList[0], and the
        /// DownloadMain methods replace it with the split job before the first segment starts.
        /// </summary>
        private SDownload m_da = new SDownload();                               // 現在ダウンロードしているChのダウンロード情報
        /// <summary>
        /// Download queue built from the ticked rows. Index 0 is the running job: NextDownload and
        /// DLErrorTimer_Tick remove it when it finishes or fails, and AfterDownloadSetting clears
        /// the whole list.
        /// </summary>
        private System.Collections.Generic.List<SDownload> SDownloadList       // 録画データダウンロード情報リスト
                                                         = new System.Collections.Generic.List<SDownload>();
        private UserPsapi PS_API = null;                     // ipropsapi
        private UserEvAPI evApi = null;                      // ASR500 evApi;
        private LibVIAPILight viApi = null;                  // miniNVR/VisSevr viApi;
        /// <summary>
        /// True only while the folder dialog in getFolderInfo is open; exposed through
        /// IsDialogVisible.
        /// </summary>
        private bool fdfIsVisible = false;                                                 // FoulderBrowserdialog表示フラグ
        /// <summary>
        /// Holds the text last passed to onFtpMassegeNotify. The burn worker thread also writes it
        /// in backgroundBurnWorker_DoWork and CreateMediaFileSystem.
        /// </summary>
        private string msg_str = "";
        /// <summary>
        /// Zero means NextDownload moves to the next segment; a non-zero value makes it restart the
        /// same segment. DownloadRetry raises it, sets it back to 0 after the third retry, and a
        /// finished segment resets it.
        /// </summary>
        private int retryCount = 0;
        /// <summary>
        /// Job totals for the progress text "done/all" and the final summary. DLSuccessNum and
        /// DLNGNum are raised in NextDownload and DLErrorTimer_Tick.
        /// </summary>
        private int AllDLNum = 0;
        private int DLSuccessNum = 0;
        private int DLNGNum = 0;
        /// <summary>
        /// One-shot timer started when SetDownloadInfo cannot start a job. One second later its
        /// tick counts that job as failed and moves on, so the failure is handled outside the
        /// calling handler.
        /// </summary>
        private DispatcherTimer DLErrorTimer = null;
        /// <summary>
        /// Set by the error callbacks and read by the next status callback to choose between retry,
        /// skip and a normal finish. Every status callback and most exit paths reset it to 0.
        /// </summary>
        private long errorCode = 0;
        /// <summary>
        /// Set by Cancel or a forced logout. Every status and error callback checks it first and
        /// then runs CheckDownloadFile and DownloadCancel. BeforeDownloadSetting and
        /// AfterDownloadSetting clear it.
        /// </summary>
        private bool isCancelClick = false;
        /// <summary>
        /// Raised through onChangeDownloadStatus as the sender object, so subscribers receive a
        /// boxed bool rather than this control.
        /// </summary>
        private bool isDownLoading = false;

        /// <summary>
        /// These two counts drive the three-state All box: nowCheckedNum is the number of ticked
        /// rows and AllCanCheckNum the number of rows with a visible checkbox.
        /// </summary>
        private int  nowCheckedNum = 0;
        private int  AllCanCheckNum = 0;
        /// <summary>
        /// Viewer locations relative to the current directory. CopyViewer and ExecuteBurnCDDVD use
        /// the P folder unless it is missing and the CH folder exists.
        /// </summary>
        private const string ViewerPath = @".\Viewer\";
        private const string ViewerForHD300 = @"Viewer.exe";
        private const string ViewerPath_P = @".\Viewer\NXViewer\P\";
        private const string ViewerPath_CH = @".\Viewer\NXViewer\CH\";
        private string ViewerForOther_P = "n3vsetupnx.exe";
        private string ViewerForOther_CH = "n3vsetupnxch.exe";
        /// <summary>
        /// Read from the recorder only when ftpDownloadMain opens a connection. chgRecorderTime
        /// uses recorderTime for the time offset and summerinfo for the DST mode, and skips the
        /// offset while recorderTime is empty.
        /// </summary>
        private string summerinfo = "";
        private string recorderTime = "";
        /// <summary>
        /// Copy of the recorder history table. It is used to match a device-type 600 address
        /// against its main/backup entries valid at the current time.
        /// </summary>
        protected DataTable backupHistory = null;
        /// <summary>
        /// Last folder accepted in getFolderInfo, used as the dialog's starting folder next time.
        /// </summary>
        private string preSelectedPath = "";    //FolderBrowserDialog1-SelectedPathの保存

        /// <summary>
        /// Display format for StartDate. Add and the DayFormat setter switch the space before the
        /// hour field to '*' for rows flagged as daylight saving.
        /// </summary>
        private string _dayFormat;

        /// <summary>
        /// Copies of camera-id tables handed to XMLServerInfo when a channel number is turned into
        /// a recorder camera id.
        /// </summary>
        protected System.Data.DataTable ASR500CamID = null;
        protected System.Data.DataTable VISVRCamID = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SearchResultCtrl()
        {
            this.InitializeComponent();

            // 検索結果情報テーブルのテーブル項目を作る
            m_db = new System.Data.DataTable();
            // An invariant locale keeps the Sort and filter expressions on this table independent
            // of the user's regional settings.
            m_db.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // The column order matters: setEventData and m_ClickTimer_Tick read ItemArray
            // positions 0, 2, 3, 4, 5 and 6 as CameraID, StartDate_2, EndDate, EventType, Audio
            // and SummerTime.
            m_db.Columns.Add("CameraID", typeof(string));                            // カメラID
            m_db.Columns.Add("StartDate", typeof(string));                           // 記録開始時間
            m_db.Columns.Add("StartDate_2", typeof(DateTime));                       // 記録開始時間DateTime
            m_db.Columns.Add("EndDate", typeof(DateTime));                           // 記録終了時間
            m_db.Columns.Add("EventType", typeof(string));                           // イベント種別
            m_db.Columns.Add("Audio", typeof(int));                                  // 音声
            m_db.Columns.Add("SummerTime", typeof(int));                           // 移行フラグ
            m_db.Columns.Add("SDate", typeof(DateTime));                             // 検索用記録開始時間
            m_db.Columns.Add("Checked", typeof(bool));                               // チェック
            // In the cell template a DataTrigger hides the checkbox when this is 0, and
            // chkAllSelect_Click skips such rows, so rows without connection data cannot be
            // ticked.
            m_db.Columns.Add("CheckVisible", typeof(int));                           // チェックボックス表示・非表示フラグ (1:表示する,0:表示しない)
            m_db.Columns.Add("IPAddress", typeof(string));
            m_db.Columns.Add("HTTPPort", typeof(int));
            m_db.Columns.Add("DeviceType", typeof(int));
            m_db.Columns.Add("UserName", typeof(string));
            m_db.Columns.Add("Password", typeof(string));
            m_db.Columns.Add("Chnl", typeof(int));

            // リストビューソース作成
            this.DataContext = m_db;

            // No Interval is set here; m_Dgrid_MouseLeftButtonUp sets it to the double-click time
            // before each Start.
            m_ClickTimer = new DispatcherTimer();
            m_ClickTimer.Tick += new EventHandler(m_ClickTimer_Tick);      // 左クリック時のイベントハンドラ追加

            // Hidden until the owner shows it; close_story_Completed hides it again after the
            // close animation.
            this.Visibility = Visibility.Hidden;

            // ダウンロードエラー表示制御用タイマ初期設定・イベント登録
            DLErrorTimer = new DispatcherTimer();
            // Each tick handles one failed job start; the tick handler stops the timer so it fires
            // once per Start.
            DLErrorTimer.Tick += new EventHandler(DLErrorTimer_Tick);
            DLErrorTimer.Interval = TimeSpan.FromSeconds(1);

            // ipropsapiの設定
            setPSAPI();

            // The worker supports progress reports and cancellation. Its handlers are attached
            // once here and stay attached for the control's lifetime.
            backgroundBurnWorker.WorkerSupportsCancellation = true;
            backgroundBurnWorker.WorkerReportsProgress = true;
            backgroundBurnWorker.DoWork += new DoWorkEventHandler(backgroundBurnWorker_DoWork);
            backgroundBurnWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundBurnWorker_RunWorkerCompleted);
            backgroundBurnWorker.ProgressChanged += new ProgressChangedEventHandler(backgroundBurnWorker_ProgressChanged);

            // The constructor runs on the UI thread, so these are the UI cultures that
            // backgroundBurnWorker_DoWork copies onto its thread.
            this._curCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            this._curUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

        }
        #endregion

        /// <summary>
        /// Setting this re-renders the StartDate text of every existing row from StartDate_2 using
        /// the new pattern.
        /// </summary>
        public string DayFormat
        {
            get { return _dayFormat; }
            set
            {
                _dayFormat = value;

                // フォーマットを変更する
                if (m_db.Rows.Count != 0)
                {
                    // LangType is expected to be 0 to 3, mapping to en-US, zh-cn, ja-JP and en-GB
                    // for the CultureInfo used in formatting.
                    string lang = null;
                    switch (LangType)
                    {
                        case 0: lang = "en-US"; break;
                        case 1: lang = "zh-cn"; break;
                        case 2: lang = "ja-JP"; break;
                        case 3: lang = "en-GB"; break;
                    }
                    foreach (System.Data.DataRow row in m_db.Rows)
                    {
                        // value is rewritten as rows are visited. A DST row turns "yyyy/MM/dd
                        // HH:mm" into "yyyy/MM/dd*HH:mm", and because '*' is not a format
                        // specifier it is printed literally, so DST times show an asterisk. A
                        // later non-DST row turns it back to a space.
                        if (row["SummerTime"].Equals(1))
                        {
                            if (!value.Contains("*"))
                            {
                                // For 12-hour patterns ending in "tt" the hour field is "hh", so
                                // the replacement targets " hh" instead of " HH".
                                if (value.EndsWith("tt"))
                                    value = value.Replace(" hh", "*hh");
                                else
                                    value = value.Replace(" HH", "*HH");
                            }
                        }
                        else
                        {
                            if (value.Contains("*"))
                                value = value.Replace("*", " ");
                        }

                        // Formatting from the stored DateTime in StartDate_2, not from the old
                        // text, means repeated format changes never lose or double-convert a
                        // value. The stored _dayFormat keeps the pattern as passed in.
                        row["StartDate"] = ((DateTime)row["StartDate_2"]).ToString(value,
                            new System.Globalization.CultureInfo(lang));
                    }
                }
            }
        }

        #region 公開プロパティ
        /// <summary>
        /// ダイアログ表示状態プロパティ
        /// </summary>
        public bool IsDialogVisible
        {
            // Callers can check this to see whether the modal folder dialog is currently open.
            get
            {
                return fdfIsVisible;
            }

        }

        /// <summary>
        /// When true at the moment the folder dialog closes, getFolderInfo discards the choice and
        /// returns null, so no download starts.
        /// </summary>
        public bool ForceLogoutState { set; get; }
        /// <summary>
        /// The string "0" allows downloading; any other value makes btn_Download_Click raise
        /// onProhibit instead.
        /// </summary>
        public string DownloadRight { set; get; }

        /// <summary>
        /// SDownload格納のDataTable追加し、アクセス可能
        /// </summary>
        /// <param name="dt"></param>
        public void SetRecorderHistory(System.Data.DataTable dt)
        {
            //録画ダウンロードを行うためにダウンロード一覧をバックアップ
            if (this.backupHistory != null) { this.backupHistory = null; }
            // The table is copied, so later changes to the caller's table do not affect the
            // lookups in RecRdd_GetVISVRCamID and RecRdd_SetCurrentVISVRforDownload.
            this.backupHistory = dt.Copy();

        }
        #endregion

        #region 公開イベント
        /// <summary>
        /// リレー録画結果のデータグリッドの列をクリックした時に発生するイベント
        /// </summary>
        public event EventHandler<SearchResultEventArgs> onSelectedSearchResult = null;

        // コントロール間連携用イベント
        public event EventHandler onFtpMassegeNotify = null;
        /// <summary>
        /// As with onFtpMassegeNotify, which sends the message string as sender, this event sends
        /// the boxed isDownLoading value as sender and null as the event args.
        /// </summary>
        public event EventHandler onChangeDownloadStatus = null;
        /// <summary>
        /// Raised with a null args object when Download is pressed without permission.
        /// </summary>
        public event EventHandler onProhibit = null;
        /// <summary>
        /// Raised from the close image with the mouse event args; the subscriber is expected to
        /// close the panel.
        /// </summary>
        public event EventHandler onCloseWindow = null;

        #endregion

        #region イベント
        /// <summary>
        /// 選択された検索結果を送出するイベント
        /// </summary>
        /// <param name="e">送出データを格納した構造体</param>
        protected virtual void OnSelectedSearchResult(SearchResultEventArgs e)
        {
            // Raised for single clicks (status 1 select, 2 deselect) and for double clicks on cell
            // text (clickType 1).
            if (onSelectedSearchResult != null)
            {
                onSelectedSearchResult(this, e);
            }
        }
        #endregion

        #region コントロールデリゲート
        /// <summary>
        /// カメラIDソートボタンをクリックした時に呼ばれるイベント(UI)
        /// カメラIDソートボタンをクリックした時に呼ばれるデリゲート(UI)
        /// </summary>
        private void CamSort_Click(object sender, RoutedEventArgs e)
        {
            // The sort goes through DefaultView, which the grid shows, so m_db itself keeps
            // insertion order.
            System.Data.DataView dv = m_db.DefaultView;

            string sort = "ASC";
            // isCamSortAsc records the current order, so a click flips it. The down image stands
            // for both descending and unsorted. Ties are ordered by SDate newest first, using the
            // sort expression set below.
            if (this.isCamSortAsc == true)
            {
                // 降順
                ChangeSortImage(m_cameraImage, 0);
                sort = "DESC";
                this.isCamSortAsc = false;
            }
            else
            {
                // 昇順
                ChangeSortImage(m_cameraImage, 1);
                sort = "ASC";
                this.isCamSortAsc = true;
            }

            // リストのソート
            dv.Sort = "CameraID " + sort + ", SDate DESC";

            // リストビューを書き換え
            this.DataContext = m_db;

            // Highlight only the active header and reset the other two flags and images, so their
            // next click starts ascending.
            this.border1.BorderBrush = Brushes.LightCyan;
            this.border2.BorderBrush = Brushes.Black;
            this.border3.BorderBrush = Brushes.Black;
            this.isTimeSortAsc = false;
            this.isTypeSortAsc = false;
            ChangeSortImage(m_dateImage, 0);     // 検索結果一覧の未ソート状態の画像に変更
            ChangeSortImage(m_typeImage, 0);     // 検索結果一覧の未ソート状態の画像に変更
        }

        /// <summary>
        /// 日時ソートボタンをクリックした時に呼ばれるイベント(UI)
        /// 日時ソートボタンをクリックした時に呼ばれるデリゲート(UI)
        /// </summary>
        private void TimeSort_Click(object sender, RoutedEventArgs e)
        {
            System.Data.DataView dv = m_db.DefaultView;

            string sort = "ASC";
            // Sorting uses SDate, the DST-adjusted key from Add, not the StartDate display text,
            // so rows are ordered in time and not by their formatted text.
            if (this.isTimeSortAsc == true)
            {
                // 降順
                ChangeSortImage(m_dateImage, 0);
                sort = "DESC";
                this.isTimeSortAsc = false;
            }
            else
            {
                // 昇順
                ChangeSortImage(m_dateImage, 1);
                sort = "ASC";
                this.isTimeSortAsc = true;
            }

            // リストのソート
            dv.Sort = "SDate " + sort;

            // リストビューを書き換え
            this.DataContext = m_db;

            this.border1.BorderBrush = Brushes.Black;
            this.border2.BorderBrush = Brushes.LightCyan;
            this.border3.BorderBrush = Brushes.Black;
            this.isCamSortAsc = false;
            this.isTypeSortAsc = false;
            ChangeSortImage(m_cameraImage, 0);      // 検索結果一覧の未ソート状態の画像に変更
            ChangeSortImage(m_typeImage, 0);     // 検索結果一覧の未ソート状態の画像に変更
        }

        /// <summary>
        /// イベントソートボタンをクリックした時に呼ばれるイベント(UI)
        /// イベントソートボタンをクリックした時に呼ばれるデリゲート(UI)
        /// </summary>
        private void TypeSort_Click(object sender, RoutedEventArgs e)
        {
            System.Data.DataView dv = m_db.DefaultView;

            string sort = "ASC";
            // EventType is sorted as plain text, with no secondary key for ties.
            if (this.isTypeSortAsc == true)
            {
                // 降順
                ChangeSortImage(m_typeImage, 0);
                sort = "DESC";
                this.isTypeSortAsc = false;
            }
            else
            {
                // 昇順
                ChangeSortImage(m_typeImage, 1);
                sort = "ASC";
                this.isTypeSortAsc = true;
            }

            // リストのソート
            dv.Sort = "EventType " + sort;

            // リストビューを書き換え
            this.DataContext = m_db;

            this.border1.BorderBrush = Brushes.Black;
            this.border2.BorderBrush = Brushes.Black;
            this.border3.BorderBrush = Brushes.LightCyan;
            this.isCamSortAsc = false;
            this.isTimeSortAsc = false;
            ChangeSortImage(m_cameraImage, 0);      // 検索結果一覧の未ソート状態の画像に変更
            ChangeSortImage(m_dateImage, 0);     // 検索結果一覧の未ソート状態の画像に変更
        }

        /// <summary>
        /// データグリッド内で行をダブルクリックした時に呼ばれるイベント(UI)
        /// ダブルクリックした時に呼ばれるデリゲート(UI)
        /// </summary>
        private void m_Dgrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Stopping the pending click timer keeps the first click of a double click from also
            // firing a single-click selection event.
            m_ClickTimer.Stop();

            // 検索結果1件以下の場合、処理を抜く
            if ((DataRowView)m_Dgrid.SelectedItem == null) { return; }

            // 発行用検索結果カメラのリストボタン領域でマウスがダブルクリックされた場合、
            // 発行用検索結果リストの情報を外側に送出する
            if (e.OriginalSource is TextBlock)
            {

                // Reached only when the double click hit a TextBlock, that is, cell text. Double
                // clicks on the checkbox column or on empty grid area are ignored.
                SearchResultEventArgs data = setEventData();
                data.clickType = 1;             // ダブルクリック
                this.OnSelectedSearchResult(data);
                // Storing the args lets a following single click on the same row be recognised as
                // a deselect in m_ClickTimer_Tick.
                CurrentArgs = data;
            }

        }

        /// <summary>
        /// マウスの左ボタンが離されたとき発生するイベントルーチン(UI)
        /// マウスの左ボタンが離されたとき発生するデリゲート(UI)
        /// </summary>
        private void m_Dgrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each button release restarts the timer. If no double click stops it within the
            // system double-click time, m_ClickTimer_Tick handles the click as a single selection.
            m_ClickTimer.Interval = TimeSpan.FromMilliseconds(System.Windows.Forms.SystemInformation.DoubleClickTime);
            m_ClickTimer.Start();
        }
        #endregion

        #region ダウンロード関連
        /// <summary>
        /// Builds the queue from ticked rows, asks for a destination folder, runs the audio check,
        /// then starts only the first job. Later jobs are chained from NextDownload or
        /// DLErrorTimer_Tick.
        /// </summary>
        private void btn_Download_Click(object sender, RoutedEventArgs e)
        {
            // ダウンロードファイルカウント初期化
            norlalioFileCount = 0;
            h3rFileCount = 0;

            // Calling Equals on a null DownloadRight would throw, so the owner sets the property
            // before enabling downloads.
            if (this.DownloadRight.Equals("0"))
            {
                // 録画データダウンロード情報リストを初期化
                this.SDownloadList.Clear();
                DataView dv = m_db.DefaultView;

                // ダウンロード情報リスト作成
                for (int i = 0; i < dv.Count; i++)
                {
                    // The rows are read through DefaultView, so the queue follows the current
                    // on-screen sort order rather than the order in which the rows were added.
                    if ((bool)dv[i]["Checked"] == true)
                    {
                        SDownload sd = new SDownload();
                        sd.CameraChnl = (int)dv[i]["Chnl"];
                        sd.IPAddress = (string)dv[i]["IPAddress"];
                        sd.HttpPort = (int)dv[i]["HTTPPort"];
                        sd.DeviceType = (int)dv[i]["DeviceType"];
                        sd.UserName = (string)dv[i]["UserName"];
                        sd.Password = (string)dv[i]["Password"];
                        sd.DataType = (int)dv[i]["Audio"];
                        sd.StartTime = (DateTime)dv[i]["StartDate_2"];
                        sd.EndTime = (DateTime)dv[i]["EndDate"];
                        sd.DLCamID = (string)dv[i]["CameraID"];

                        // The combo offers 1, 3, 5 or 10 minutes; the window always starts at the
                        // row's start time.
                        string duration = cmbDownloadDuration.Text;
                        double minute = 10;
                        double.TryParse(duration, out minute);

                        // The row's own EndDate is replaced: a row starting at 12:00 with 3
                        // selected becomes 12:00 to 12:03, which getDownloadInfo then splits by
                        // DivTime.
                        sd.EndTime = sd.StartTime + TimeSpan.FromMinutes(minute);

                        this.SDownloadList.Add(sd);
                        sd = null;
                    }
                }

                // ダウンロード対象が0件の時の処理
                if (this.SDownloadList.Count == 0)
                {
                    msgDialog dialog = new msgDialog(iconSelect.BALLOON_WARNING, null, RPanelResources.msg5028, null, RPanelResources.msg5027);
                    dialog.Owner = owner;
                    dialog.ShowDialog();
                    return;
                }

                // ダウンロード先取得
                string savePath = getFolderInfo();
                // null means the dialog was cancelled, the folder was rejected, or a forced logout
                // happened while it was open.
                if (savePath == null)
                {
                    return;
                }
                //FolderBrowserDialog1-SelectedPathの保存
                this.preSelectedPath = savePath;

                // All jobs in one run write into the same folder. SavePath ends with a backslash,
                // so file names are appended to it directly.
                foreach (SDownload sd in this.SDownloadList)
                {
                    sd.SavePath = savePath;
                }
                // The counters cover this run only; DLSuccessNum plus DLNGNum grows to AllDLNum as
                // jobs finish.
                this.AllDLNum = this.SDownloadList.Count;
                this.DLSuccessNum = 0;
                this.DLNGNum = 0;

                // ASR500のダウンロード開始時、音声付き録画期間チェックを行う
                if (DownloadVideoAudioCheck() != 0)
                {
                    // A non-zero result means the operator did not confirm the audio warning, so
                    // nothing is started and no buttons have been disabled yet.
                    return;
                }

                // ダウンロード情報設定
                if (!SetDownloadInfo(this.SDownloadList[0]))
                {
                    // SetDownloadInfo returns false when the host cannot be resolved or the device
                    // cannot be opened. The timer then counts this job as failed and tries the
                    // next one a second later.
                    DLErrorTimer.Start();
                    return;
                }
            }
            else
            {
                // Without download permission the request is passed to the owner through
                // onProhibit and nothing else happens.
                if (this.onProhibit != null)
                    this.onProhibit(this, null);
            }
        }

        /// <summary>
        /// Both buttons stay disabled until AfterDownloadSetting re-enables them, when the client
        /// reports back and the callback sees isCancelClick.
        /// </summary>
        private void btn_Download_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.btn_Download.IsEnabled = false;
            this.btn_Download_Cancel.IsEnabled = false;
            // The cancel request goes to the client that serves the current job's device type, as
            // stored in m_da.
            if (this.m_da.DeviceType == DEVICE_TYPE_ASR500)
            {
                this.evApi.CancelDownload();
            }
            else if (this.m_da.DeviceType == DEVICE_TYPE_VISVR)
            {
                this.isCancelClick = true;      // キャンセルクリック中
                this.viApi.CancelDownload();
            }
            else
            {
                this.PS_API.FtpCancel();
            }
            // Set for every device type. CheckDownloadFile in the next status or error callback
            // then deletes that segment's files, and the run is torn down.
            isCancelClick = true;               // キャンセルクリック中
            // isDownLoading is set back only when a subscriber exists; AfterDownloadSetting clears
            // it in any case once the cancel is processed.
            if (this.onChangeDownloadStatus != null)
            {
                this.isDownLoading = false;
                this.onChangeDownloadStatus(this.isDownLoading, null);
            }
        }

        /// <summary>
        /// ダウンロードエラー用タイマ処理
        /// </summary>
        private void DLErrorTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes this a one-shot; SetDownloadInfo below may start the timer
            // again if the next job also fails.
            DLErrorTimer.Stop();
            // The failed job counts as NG and leaves the queue here, because it never reached
            // NextDownload.
            DLNGNum++;
            if (0 < SDownloadList.Count) 
            {
                SDownloadList.RemoveAt(0);
            }

            errorCode = 0;
            // With the queue empty, the final summary is sent, and a burn starts if any files were
            // collected; otherwise the controls are reset.
            if (SDownloadList.Count == 0)
            {
                if (this.onFtpMassegeNotify != null)
                {
                    msg_str = RPanelResources.msg4140 + "(" + RPanelResources.msg4141 + ": " + DLSuccessNum.ToString() + "   " + RPanelResources.msg4142 + ": " + DLNGNum.ToString() + ")";
                    this.onFtpMassegeNotify(msg_str, null);
                }

                // burnFileList is null after an earlier AfterDownloadSetting if no segment start
                // recreated it, so null is handled like an empty list.
                if (this.burnFileList != null)
                {
                    if (this.burnFileList.Count > 0)
                    {
                        ExecuteBurnCDDVD();

                        return;
                    }
                    else
                    {
                        AfterDownloadSetting();
                    }
                }
                else
                {
                    AfterDownloadSetting();
                }
            }
            else
            {
                // Progress text uses finished jobs over all jobs: after one success and one
                // failure out of five it reads "2/5".
                int num = DLNGNum + DLSuccessNum;

                if (this.onFtpMassegeNotify != null)
                {
                    msg_str = RPanelResources.msg4143 + " : " + num.ToString() + "/" + AllDLNum.ToString() + " " + RPanelResources.msg4144 + ".";
                    this.onFtpMassegeNotify(msg_str, null);
                }

                // ダウンロード情報設定
                if (!SetDownloadInfo(this.SDownloadList[0]))
                {
                    // If the next job fails to start as well, the timer is armed again, so a run
                    // of failing jobs is worked off one per second.
                    DLErrorTimer.Start();
                    return;
                }
            }
        }

        /// <summary>
        ///  FTPダウンロードステータスイベントハンドラー
        /// </summary>
        private void PS_API_OnFtpStatusCB(object sender, OnStatus3Args data)
        {
            // A status that arrives after a teardown cleared the queue has no job to act on.
            if (this.SDownloadList.Count == 0) { return; }
            // A pending cancel takes priority over whatever status arrived: the partial files of
            // the current segment are deleted and the run is reported as stopped.
            if (this.isCancelClick)
            {
                this.CheckDownloadFile();
                this.DownloadCancel();
                errorCode = 0;
                return;
            }

            // ダウンロード情報リストのダウンロード項目取得
            this.m_da = this.SDownloadList[0];
            // 1 is an in-progress report and is ignored, 0 means the transfer ended, and -1 ends
            // the whole run.
            switch (data.status)
            {
                // ---- ストリーム アップロードまたはダウンロード中を通知
                case 1:		                              //OP_STATUS_NOTHING_IN_STREAM:
                    break;
                // ---- 正常終了を通知
                case 0:                                   //OP_STATUS_FINISHED:
                    // errorCode is the value PS_API_OnError left for this transfer. With status 0
                    // it decides whether the segment is retried, skipped or checked as normal.
                    switch (this.errorCode)
                    {
                        // リトライ
                        case -5715:
                        case -5713:
                        case -5712:
                        case -5711:
                        case -5705:
                        case -5703:
                        case -5702:
                        case -5701:
                            // DownloadRetry marks the segment RETRY, raises retryCount and waits a
                            // second, so NextDownload restarts the same segment. On the fourth
                            // call retryCount returns to 0 and NextDownload moves on.
                            this.DownloadRetry();
                            break;

                        // 次のダウンロードへ
                        // PS_API_OnError has already called NextDownload for these codes.
                        case -5704:
                        case -5227:
                            errorCode = 0;
                            return;

                        // No data for this segment: the slot is marked NODATA, a modal warning is
                        // shown, and then the run continues with the next segment.
                        case -5904:
                            this.retryCount = 0;
                            this.m_da.downloadResultList[this.m_da.downloadCount] = (int)result.NODATA;
                            msgDialog dialog = new msgDialog(iconSelect.BALLOON_WARNING, null, RPanelResources.msg5057, null, RPanelResources.msg5056);
                            dialog.Owner = owner;
                            dialog.ShowDialog();
                            this.m_da.ClearTime();
                            break;

                        // A normal finish: the file sizes decide whether the slot becomes OK or
                        // MORE.
                        default:
                            this.retryCount = 0;
                            this.CheckDownloadFile();
                            break;
                    }
                    // Every other finished transfer goes through NextDownload, which either repeats
                    // the segment, starts the next one, or closes the job.
                    this.NextDownload();
                    break;
                // ---- ダウンロード失敗を通知
                case -1:                           // OP_STATUS_E2BIG_DATE:
                    // Status -1 stops everything: the segment is marked FAIL, the per-file and
                    // per-job messages are sent, and AfterDownloadSetting drops the remaining
                    // queue.
                    this.m_da.downloadResultList[this.m_da.downloadCount] = (int)result.FAIL;        // FAIL
                    this.ShowSomeDownloadResult();

                    this.ShowAllDownloadResult((int)allResult.FAIL);

                    this.AfterDownloadSetting();
                    break;
                default:
                    break;
            }
            // Cleared after every status, so an error code affects only the first status report
            // that follows it.
            errorCode = 0;
        }

        /// <summary>
        /// ダウンロードステータスイベントハンドラー（ASR500用）
        /// </summary>
        private void ASR500_OnDownloadStatus(object sender, CALRIVEX.Lib.EvApi.DownloadStatus data)
        {
            // The client may raise this from another thread. The handler re-invokes itself
            // synchronously on the dispatcher, so all state changes happen on the UI thread.
            if (this.Dispatcher.CheckAccess())
            {
                if (this.SDownloadList.Count == 0) { return; }
                if (this.isCancelClick)
                {
                    this.CheckDownloadFile();
                    this.DownloadCancel();
                    errorCode = 0;
                    return;
                }

                // ダウンロード情報リストのダウンロード項目取得
                this.m_da = this.SDownloadList[0];

                switch (data.Status)
                {
                    // ダウンロード成功時処理
                    case 0:
                        // For this device type errorCode does not change how a finished transfer
                        // is handled: the files are checked and the run moves on.
                        switch (this.errorCode)
                        {
                            default:
                                this.retryCount = 0;
                                this.CheckDownloadFile();
                                break;
                        }
                        this.NextDownload();
                        break;

                    // ダウンロード処理中
                    default:
                        break;
                }
                errorCode = 0;
            }
            else
            {
                this.Dispatcher.Invoke(new Action<object, CALRIVEX.Lib.EvApi.DownloadStatus>(ASR500_OnDownloadStatus),
                           new object[] { sender, data });
            }
        }

        /// <summary>
        /// ダウンロードステータスイベントハンドラー（miniNVR/VisServer用）
        /// </summary>
        private void VISVR_OnDownloadStatus(object sender, CALRIVEX.Lib.VIApi.DownloadStatus data)
        {
            // Same flow as the device-type 500 status handler: marshal to the UI thread, check for
            // a cancel, and on status 0 check the files and continue with NextDownload.
            if (this.Dispatcher.CheckAccess())
            {
                if (this.SDownloadList.Count == 0) { return; }
                if (this.isCancelClick)
                {
                    this.CheckDownloadFile();
                    this.DownloadCancel();
                    errorCode = 0;
                    return;
                }

                // ダウンロード情報リストのダウンロード項目取得
                this.m_da = this.SDownloadList[0];
                switch (data.Status)
                {
                    // ダウンロード成功時処理
                    case 0:
                        switch (this.errorCode)
                        {
                            default:
                                this.retryCount = 0;
                                this.CheckDownloadFile();
                                break;
                        }
                        this.NextDownload();
                        break;

                    // ダウンロード処理中
                    default:
                        break;
                }
                errorCode = 0;
            }
            else
            {
                this.Dispatcher.Invoke(new Action<object, CALRIVEX.Lib.VIApi.DownloadStatus>(VISVR_OnDownloadStatus),
                           new object[] { sender, data });
            }
        }

        /// <summary>
        /// ダウンロードエラー発生イベント（FTP用）
        /// </summary>
        private void PS_API_OnError(object sender, OnErrorArgs data)
        {
            // Errors that arrive when no job is queued, for example after AfterDownloadSetting,
            // are ignored.
            if (this.SDownloadList.Count == 0) { return; }
            msg_str = data.description;

            // The code keeps its leading digit group and last three digits, using integer division
            // that truncates toward zero: -57000704 gives -5 * 1000 + (-704) = -5704.
            errorCode = data.errorCode / 10000000 * 1000 + data.errorCode % 1000;

            if (this.isCancelClick)
            {
                this.CheckDownloadFile();
                this.DownloadCancel();
                errorCode = 0;
                return;
            }

            // -5227 and -5704 are handled here and the run continues. -5231 tears down the run.
            // Any other code only stays in errorCode for the next status callback to act on.
            switch (errorCode)
            {
                // 失敗として次のダウンロードへ
                case -5227:
                    // Marked as failed, and NextDownload moves straight on.
                    this.m_da.downloadResultList[this.m_da.downloadCount] = (int)result.FAIL;
                    this.NextDownload();
                    return;

                // リトライ設定
                case -5704:
                    // The retry is prepared here and NextDownload restarts the same segment while
                    // retryCount is non-zero.
                    this.DownloadRetry();
                    this.NextDownload();
                    return;

                // ダウンロード終了
                case -5231:
                    break;

                // Other codes return without teardown, leaving errorCode for PS_API_OnFtpStatusCB.
                default:
                    return;
            }

            this.AfterDownloadSetting();
        }

        /// <summary>
        /// ダウンロードエラー発生イベント（ASR500用）
        /// </summary>
        private void ASR500_OnError(object sender, CALRIVEX.Lib.EvApi.ErrorArgs data)
        {
            // The handler re-invokes itself on the UI thread and returns, so the code below always
            // runs there.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action<object, CALRIVEX.Lib.EvApi.ErrorArgs>(ASR500_OnError), new object[] { sender, data });
                return;
            }

            // A late error after the queue was cleared has no job to act on.
            if (this.SDownloadList.Count == 0) { return; }
            msg_str = data.Description;

            errorCode = data.ErrorCode;

            if (this.isCancelClick)
            {
                this.CheckDownloadFile();
                this.DownloadCancel();
                errorCode = 0;
                return;
            }

            // -15, -17 and -4 return without teardown, and the run waits for the next status
            // report. -100, -16, -18, -19 and every other code end the run in
            // AfterDownloadSetting.
            switch (errorCode)
            {
                // ダウンロードファイルが正しく開けない場合
                case -100:
                    break;

                // ネットワークエラー発生 (リトライは行わない)
                case -15:
                    return;
                // 「フルダイム録画期間がありません」
                case -17:
                    return;
                case -16:
                case -19:
                case -18:
                    break;
                // ダウンロード中止（UI表示なし）
                case -4:
                    return;
                default:
                    break;

            }
            // Ending here drops all remaining jobs; DLSuccessNum and DLNGNum are not updated and
            // no summary is sent.
            this.AfterDownloadSetting();
        }

        /// <summary>
        /// ダウンロードエラー発生イベント（miniNVR/VisServer用）
        /// </summary>
        private void VISVR_OnError(object sender, CALRIVEX.Lib.VIApi.ErrorArgs data)
        {
            // Same codes and flow as the device-type 500 error handler, run on the UI thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action<object, CALRIVEX.Lib.VIApi.ErrorArgs>(VISVR_OnError), new object[] { sender, data });
                return;
            }

            if (this.SDownloadList.Count == 0) { return; }
            msg_str = data.Description;

            errorCode = data.ErrorCode;

            if (this.isCancelClick)
            {
                this.CheckDownloadFile();
                this.DownloadCancel();
                errorCode = 0;
                return;
            }

            // -15, -17 and -4 leave the run waiting; all other codes tear it down.
            switch (errorCode)
            {
                // ダウンロードファイルが正しく開けない場合
                case -100:
                    break;

                // ネットワークエラー発生 (リトライは行わない)
                case -15:
                    return;
                // 「フルダイム録画期間がありません」
                case -17:
                    return;
                case -16:
                case -19:
                case -18:
                    break;
                // ダウンロード中止（UI表示なし）
                case -4:
                    return;
                default:
                    break;

            }
            this.AfterDownloadSetting();
        }
        #endregion
        #region 公開メソッド
        /// <summary>
        /// リレー録画結果情報テーブル初期化処理
        /// </summary>
        public void Clear()
        {
            // Clearing the rows does not touch the download queue, which holds its own SDownload
            // copies of the row data.
            m_db.Rows.Clear();

            // 全選択チェックボックスの解除
            this.chkAllSelect.IsChecked = false;
            // Both counters restart with the empty table; Add raises AllCanCheckNum again for each
            // downloadable row.
            this.nowCheckedNum = 0;

            AllCanCheckNum = 0;

            // 初期状態は、カメラIDの昇順にする
            m_db.DefaultView.Sort = "CameraID, EventType, StartDate DESC";

            // The header highlights and sort images go back to the unsorted state, while the view
            // falls back to the default sort expression set above.
            this.border1.BorderBrush = new SolidColorBrush(Colors.Black);
            this.border2.BorderBrush = new SolidColorBrush(Colors.Black);
            this.border3.BorderBrush = new SolidColorBrush(Colors.Black);
            this.isCamSortAsc = false;
            this.isTimeSortAsc = false;
            this.isTypeSortAsc = false;
            ChangeSortImage(m_cameraImage, 0);      // 検索結果一覧の未ソート状態の画像に変更
            ChangeSortImage(m_dateImage, 0);     // 検索結果一覧の未ソート状態の画像に変更
            ChangeSortImage(m_typeImage, 0);     // 検索結果一覧の未ソート状態の画像に変更

        }

        /// <summary>
        /// リレー録画結果情報テーブルにリレー録画結果情報文字列を追加する処理
        /// </summary>
        /// <param name="csvData">[in]リレー録画結果情報テーブルに追加するリレー録画結果情報文字列</param>
        /// 
        /// <returns>追加に成功したか否かを返す(true:成功、false:失敗)</returns>
        public bool Add(string csvData, ref string errData)
        {
            // The info labels lie over the grid row, so they are collapsed as soon as results
            // arrive.
            lblInfoBase.Visibility = Visibility.Collapsed;
            lblInfo.Visibility = Visibility.Collapsed;

            bool retTf = true;                        // 戻り値

            // One result per line, split on Environment.NewLine; empty lines are dropped before
            // the loop.
            string[] separator_1 = { System.Environment.NewLine };
            string[] dstr = csvData.Split(separator_1, System.StringSplitOptions.RemoveEmptyEntries);

            // Same LangType to culture mapping as the DayFormat setter.
            string lang = null;
            switch (LangType)
            {
                case 0: lang = "en-US"; break;
                case 1: lang = "zh-cn"; break;
                case 2: lang = "ja-JP"; break;
                case 3: lang = "en-GB"; break;
            }

            // リレー録画結果情報文字列受信数分、ループ
            for (int i = 0; i < dstr.Length; i++)
            {
                // Records whether AllCanCheckNum was already raised for this line, so the catch
                // block can undo it when a later field fails.
                bool isCan = false;
                try
                {
                    // Fields: 0 camera id, 1 start, 2 end, 3 event type, 4 audio. Lines with more
                    // than five fields also carry 6 DST flag, 7 address, 8 device type, 9 port, 10
                    // user, 11 password and 12 channel. Field 5 is not read.
                    string[] data = dstr[i].Split(',');

                    // 行追加準備
                    System.Data.DataRow row = m_db.NewRow();

                    // カメラID
                    int var;
                    // A non-numeric camera id skips the line without reporting it in errData. A
                    // numeric one is padded to seven digits, so "123" becomes "0000123".
                    if (int.TryParse(data[0], out var))
                    {
                        row["CameraID"] = var.ToString("D7");      // 0～4999999
                    }
                    else
                    {
                        continue;
                    }

                    // 開始時刻
                    DateTime sTime = DateTime.Parse(data[1]);

                    // Only lines with connection data get a visible checkbox. Such lines need at
                    // least thirteen fields, because indexing data[12] throws otherwise and the
                    // line is reported as an error.
                    if (data.Length > 5)
                    {
                        row["CheckVisible"] = 1;
                        AllCanCheckNum++;
                        isCan = true;
                        row["IPAddress"] = data[7];
                        // When parsing fails, int.TryParse stores 0, so the starting values -1, 80
                        // and 0 are always overwritten; an unparsable device type is then sent
                        // down the FTP path.
                        int deviceType = -1;
                        int httpPort = 80;
                        int Chnl = 0;
                        int.TryParse(data[8], out deviceType);
                        row["DeviceType"] = deviceType;
                        int.TryParse(data[9], out httpPort);
                        row["HTTPPort"] = httpPort;
                        row["UserName"] = data[10];
                        row["Password"] = data[11];
                        int.TryParse(data[12], out Chnl);
                        row["Chnl"] = Chnl;

                        // A DST flag of "1" switches the shared _dayFormat field itself to the '*'
                        // form. The next non-DST row switches it back, so the stored format
                        // follows the last row parsed.
                        if (data[6] == "1")
                        {
                            row["SummerTime"] = 1;
                            if (!_dayFormat.Contains("*"))
                            {
                                if (_dayFormat.EndsWith("tt"))
                                    _dayFormat = _dayFormat.Replace(" hh", "*hh");
                                else
                                    _dayFormat = _dayFormat.Replace(" HH", "*HH");
                            }
                        }
                        else
                        {
                            row["SummerTime"] = 0;
                            if (_dayFormat.Contains("*"))
                            {
                                _dayFormat = _dayFormat.Replace("*", " ");
                            }
                        }
                        // The display string is built from the same parsed DateTime kept in
                        // StartDate_2.
                        row["StartDate"] = sTime.ToString(_dayFormat, new System.Globalization.CultureInfo(lang));
                    }
                    else
                    {
                        // ダウンロード対象外の行
                        row["CheckVisible"] = 0;
                        // These rows never get IPAddress, DeviceType or the other connection
                        // columns, so they must stay unticked; their checkbox is hidden and All
                        // skips them.
                        row["SummerTime"] = 0;
                        if (_dayFormat.Contains("*"))
                        {
                            _dayFormat = _dayFormat.Replace("*", " ");
                        }
                        row["StartDate"] = sTime.ToString(_dayFormat, new System.Globalization.CultureInfo(lang));
                    }
                    // The raw start time is what downloads use and what DayFormat re-renders from.
                    row["StartDate_2"] = sTime;

                    // 検索用の開始時刻
                    System.TimeZoneInfo local = System.TimeZoneInfo.Local;
                    // SDate is the sort key. Daylight-saving start times, judged by the local time
                    // zone or by the recorder's DST flag, are shifted back one hour, so 02:30 in
                    // DST sorts as 01:30.
                    if (sTime.IsDaylightSavingTime())
                    {
                        row["SDate"] = sTime.Subtract(TimeSpan.FromHours(1.0));
                    }
                    else if (local.SupportsDaylightSavingTime && data.Length > 6 && data[6] == "1")
                    {
                        row["SDate"] = sTime.Subtract(TimeSpan.FromHours(1.0));
                    }
                    else
                    {
                        row["SDate"] = sTime;
                    }

                    // 終了時刻
                    row["EndDate"] = DateTime.Parse(data[2]);

                    //  イベント種別
                    row["EventType"] = data[3];

                    // 音声
                    int sound;
                    // A missing or non-numeric audio field becomes 0; only 1 later requests audio
                    // in a download.
                    if (int.TryParse(data[4], out sound))
                        row["Audio"] = sound;
                    else
                        row["Audio"] = 0;

                    // SELECT列
                    row["Checked"] = false;

                    // The row is added only after every field parsed, so a failing line never
                    // leaves a half-filled row in the table.
                    m_db.Rows.Add(row);   // テーブルに登録
                    row = null;

                    data = null;
                }
                catch (Exception)
                {
                    // The bad line is appended with a line break to errData for the caller to
                    // export; the remaining lines are still processed, and the method returns
                    // false.
                    retTf = false;                      // 戻り値
                    //CSV出力用にエラーデータを保持
                    errData = errData + dstr[i] + separator_1[0];
                    if (isCan)
                    {
                        // Undo the count taken for this line, because no row was added.
                        AllCanCheckNum--;
                    }
                }
                // 行追加終了
            }

            // After each batch the view is sorted newest first by SDate, while the header buttons
            // keep the images they had.
            m_db.DefaultView.Sort = "SDate DESC";
            separator_1 = null;
            dstr = null;

            return retTf;
        }

        /// <summary>
        /// リストの選択状態を解除する
        /// </summary>
        public void UnselectList()
        {
            // Clearing CurrentArgs makes the next click on the same row a new selection rather
            // than a deselect.
            CurrentArgs = null;
            this.m_Dgrid.UnselectAll();
        }

        /// <summary>
        /// Ipropsapi、ASR500、miniNVR/VisServer コントロールの初期設定。
        /// </summary>
        public void setPSAPI()
        {
            /* 宣言 */
            this.PS_API = new UserPsapi();

            //イベントハンドラに、エラー発生イベント登録
            PS_API.OnError += new EventHandler<OnErrorArgs>(PS_API_OnError);

            // ipropsapi、ASR500、miniNVR/VisServer 初期設定
            PS_API.OnErrorEnable = 1;

            //FTPステータス処理イベント登録
            PS_API.OnFtpStatusCB += new EventHandler<OnStatus3Args>(PS_API_OnFtpStatusCB);

            // FTPステータスイベント発生 有効
            PS_API.OnFtpStatusCBEnable = 1;

            //ASR500用
            evApi = new UserEvAPI();
            //ダウンロードステータスイベントハンドラに、ダウンロードステータスイベント登録
             evApi.evDownloadStatus += new EventHandler<CALRIVEX.Lib.EvApi.DownloadStatus>(ASR500_OnDownloadStatus);
             // Each client has handlers attached first and then its enable flags set; unloadPSAPI
             // reverses this by clearing the flags and detaching.
             evApi.DownloadStatusEnable = 1;

             //エラー発生イベントハンドラに、ダウンロードエラー発生イベント登録
             evApi.evError += new EventHandler<CALRIVEX.Lib.EvApi.ErrorArgs>(ASR500_OnError);
             evApi.ErrorEnable = 1;

             //miniNVR/VisServer用
             viApi = new LibVIAPILight();
             //ダウンロードステータスイベントハンドラに、ダウンロードステータスイベント登録
             viApi.evDownloadStatus += new EventHandler<CALRIVEX.Lib.VIApi.DownloadStatus>(VISVR_OnDownloadStatus);
             viApi.DownloadStatusEnable = 1;

             //エラー発生イベントハンドラに、ダウンロードエラー発生イベント登録
             viApi.evError += new EventHandler<CALRIVEX.Lib.VIApi.ErrorArgs>(VISVR_OnError);
             viApi.ErrorEnable = 1;

             // Reads the VI filter end time from the registry into the device-type 600 client,
             // passing 60 as the last argument.
             this.SetVIRegValue(viApi);

            // Only Download is clickable until a run starts; BeforeDownloadSetting swaps the two
            // buttons.
            btn_Download.IsEnabled = true;
            btn_Download_Cancel.IsEnabled = false;

        }

        /// <summary>
        /// イベントハンドラの登録解除。
        /// </summary>
        public void unloadPSAPI()
        {
            // The flags are cleared before the handlers are removed.
            this.PS_API.OnErrorEnable = 0;
            this.PS_API.OnFtpStatusCBEnable = 0;
            // A new delegate built from the same method and instance compares equal to the one
            // attached, so -= detaches it.
            this.PS_API.OnError -= new EventHandler<OnErrorArgs>(PS_API_OnError);
            this.PS_API.OnFtpStatusCB -= new EventHandler<OnStatus3Args>(PS_API_OnFtpStatusCB);
            this.evApi.DownloadStatusEnable = 0;
            this.evApi.ErrorEnable = 0;
            this.evApi.evDownloadStatus -= new EventHandler<CALRIVEX.Lib.EvApi.DownloadStatus>(ASR500_OnDownloadStatus);
            this.evApi.evError -= new EventHandler<CALRIVEX.Lib.EvApi.ErrorArgs>(ASR500_OnError);
            this.viApi.DownloadStatusEnable = 0;
            this.viApi.ErrorEnable = 0;
            this.viApi.evDownloadStatus -= new EventHandler<CALRIVEX.Lib.VIApi.DownloadStatus>(VISVR_OnDownloadStatus);
            this.viApi.evError -= new EventHandler<CALRIVEX.Lib.VIApi.ErrorArgs>(VISVR_OnError);
        }

        /// <summary>
        /// ダウンロード関連コントロールの有効/無効を切り替える
        /// </summary>
        public void chgEnableDownload(bool enabled)
        {
            // The Cancel button is not touched here; BeforeDownloadSetting and
            // AfterDownloadSetting manage it.
            this.btn_Download.IsEnabled = enabled;
            this.BurnToCD.IsEnabled = enabled;
            this.chkAllSelect.IsEnabled = enabled;
            this.cmbDownloadDuration.IsEnabled = enabled;
            this.chkViewer.IsEnabled = enabled;
        }

        /// <summary>
        /// Same cancel path as the Cancel button, but m_da is checked for null first, and Download
        /// is enabled immediately instead of waiting for the callback.
        /// </summary>
        public void ForceLogoutDownloadCancel()
        {
            // Setting isCancelClick below makes the client's next callback delete the segment's
            // files and run AfterDownloadSetting.
            this.btn_Download.IsEnabled = true;
            this.btn_Download_Cancel.IsEnabled = false;
            if (this.m_da != null && this.m_da.DeviceType == DEVICE_TYPE_ASR500)
            {
                this.evApi.CancelDownload();
            }
            else if (this.m_da != null && this.m_da.DeviceType == DEVICE_TYPE_VISVR)
            {
                this.isCancelClick = true;      // キャンセルクリック中
                this.viApi.CancelDownload();
            }
            else
            {
                this.PS_API.FtpCancel();
            }
            isCancelClick = true;               // キャンセルクリック中
            if (this.onChangeDownloadStatus != null)
            {
                this.isDownLoading = false;
                this.onChangeDownloadStatus(this.isDownLoading, null);
            }
        }

        /// <summary>
        /// パネルを開く
        /// </summary>
        public void PanelOpenAnimation()
        {
            // Grows the control from 0 x 0 to 860 x 595 over 100 ms; no completion handler is
            // needed for opening.
            Storyboard story = new Storyboard();

            // 横を広くする処理
            DoubleAnimation da = new DoubleAnimation();
            da.From = val_base;                          // アニメーション開始前の値
            da.To = val_width;                            // 変更値
            da.Duration = TimeSpan.FromMilliseconds(ani_time);            // 実行時間

            Storyboard.SetTargetProperty(da, new PropertyPath("Width"));
            story.Children.Add(da);
            da = null;

            // 縦を広くする処理
            DoubleAnimation add_y = new DoubleAnimation();
            add_y.From = val_base;                          // アニメーション開始前の値
            add_y.To = val_height;                            // 変更値
            add_y.Duration = TimeSpan.FromMilliseconds(ani_time);            // 実行時間

            Storyboard.SetTargetProperty(add_y, new PropertyPath("Height"));
            story.Children.Add(add_y);
            add_y = null;

            // アニメーション実行
            sr_ctrl.BeginStoryboard(story);
            story.Children.Clear();
            story = null;

        }

        /// <summary>
        /// パネルを閉じる
        /// </summary>
        public void PanelCloseAnimation()
        {
            // Shrinks the control back to 0 x 0. The animations keep their end value, so Width and
            // Height stay at 0 until the next open animation.
            Storyboard story = new Storyboard();

            // アニメーション終了イベントハンドラ登録
            story.Completed += new EventHandler(this.close_story_Completed);

            // 横を狭くする処理
            DoubleAnimation da = new DoubleAnimation();
            da.From = val_width;                          // アニメーション開始前の値
            da.To = val_base;                            // 変更値
            da.Duration = TimeSpan.FromMilliseconds(ani_time);            // 実行時間

            Storyboard.SetTargetProperty(da, new PropertyPath("Width"));
            story.Children.Add(da);

            // 縦を狭くする処理
            DoubleAnimation add_y = new DoubleAnimation();
            add_y.From = val_height;                          // アニメーション開始前の値
            add_y.To = val_base;                            // 変更値
            add_y.Duration = TimeSpan.FromMilliseconds(ani_time);            // 実行時間

            Storyboard.SetTargetProperty(add_y, new PropertyPath("Height"));
            story.Children.Add(add_y);

            // アニメーション実行
            sr_ctrl.BeginStoryboard(story);            
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// パネルを閉じるアニメーション終了時の処理
        /// </summary>
        private void close_story_Completed(object sender, EventArgs e)
        {
            // Hides the control once the close animation finishes, so it no longer takes input.
            this.Visibility = Visibility.Hidden;

            Storyboard story = sender as Storyboard;
            if (story != null)
            {
                story.Completed -= new EventHandler(this.close_story_Completed);
                story.Children.Clear();
                story = null;
            }
        }

        /// <summary>
        /// ソート状態の画像を変更する処理
        /// </summary>
        private void ChangeSortImage(Image control, int type)
        {
            // 0 loads the down arrow, which also serves as the unsorted image; any other value
            // loads the up arrow.
            BitmapImage Image = new BitmapImage();
            if (type == 0)
            {
                Image.BeginInit();
                Image.UriSource = new Uri("../Images/sort_down.PNG", UriKind.Relative);
                Image.EndInit();
            }
            else
            {
                Image.BeginInit();
                Image.UriSource = new Uri("../Images/sort_up.PNG", UriKind.Relative);
                Image.EndInit();
            }

            control.Source = Image;
        }

        /// <summary>
        /// イベント発生時に検索結果データを渡すための処理
        /// </summary>
        private SearchResultEventArgs setEventData()
        {
            // Copies the selected row by ItemArray position, which depends on the column order set
            // in the constructor. With no selection the args are returned empty.
            DataRowView row = (DataRowView)m_Dgrid.SelectedItem;
            SearchResultEventArgs data = new SearchResultEventArgs();

            if (row != null)
            {
                data.cameraId = (String)row.Row.ItemArray[0];	// 画面に表示するカメラ番号
                data.startDate = (DateTime)row.Row.ItemArray[2];	// 記録開始時間
                data.endDate = (DateTime)row.Row.ItemArray[3];		// 記録終了時間
                data.eventType = (String)row.Row.ItemArray[4];		// イベント種別
                data.audio = (int)row.Row.ItemArray[5];			// 音声
                data.dst = (int)row.Row.ItemArray[6];			// 移行フラグ
            }

            return data;
        }

        /// <summary>
        /// クリックタイマのイベントハンドラ
        /// </summary>
        private void m_ClickTimer_Tick(object sender, EventArgs e)
        {
            // Fires once after the double-click time with no double click in between, so the click
            // counts as a single click.
            m_ClickTimer.Stop();

            // 検索結果1件以下の場合、処理を抜く
            DataRowView row = (DataRowView)m_Dgrid.SelectedItem;
            if (row == null) { return; }

            //前と同じ内容の検索結果をクリックしたか判定する
            if (CurrentArgs != null && CurrentArgs.cameraId.Equals((String)row.Row.ItemArray[0]) &&
                CurrentArgs.startDate.Equals((DateTime)row.Row.ItemArray[2]) &&
                CurrentArgs.endDate.Equals((DateTime)row.Row.ItemArray[3]) &&
                CurrentArgs.eventType.Equals((String)row.Row.ItemArray[4]) &&
                CurrentArgs.audio.Equals((int)row.Row.ItemArray[5]))
            {
                #region 再検索して、同じ値を押した時、選択解除して、再検索を行う処理
                //再検索して、同じ値を押した時、選択解除して、再検索を行う処理
                CurrentArgs.clickType = 0;               // シングルクリック
                // The same row was clicked again, matched by camera, start, end, event type and
                // audio. Status 2 tells the owner to deselect, and the grid selection and
                // CurrentArgs are cleared.
                CurrentArgs.status = 2;                  //選択状態を解除
                this.OnSelectedSearchResult(CurrentArgs);
                CurrentArgs = null;
                this.m_Dgrid.UnselectAll();
                return;
                #endregion
            }

            // A new row was clicked: status 1 announces the selection and the args are kept for
            // the next comparison.
            SearchResultEventArgs data = setEventData();
            data.clickType = 0;                          // シングルクリック
            data.status = 1;                             //選択状態
            this.OnSelectedSearchResult(data);

            CurrentArgs = data;

            return;
        }

        /// <summary>
        /// ダウンロードファイルホルダー取得処理
        /// </summary>
        private string getFolderInfo()
        {
            // Returns a folder path ending in a backslash, or null when the dialog was cancelled,
            // the folder failed a check, or a forced logout happened meanwhile.
            string folderInfo = null;

            System.Windows.Forms.FolderBrowserDialog fbDialog = new System.Windows.Forms.FolderBrowserDialog();
            fbDialog.Description = RPanelResources.msg5199;
            fbDialog.ShowNewFolderButton = false;
            // The flag covers only the time the modal dialog is open, as reported by
            // IsDialogVisible.
            this.fdfIsVisible = true;
            // The dialog reopens at the last accepted folder.
            if (this.preSelectedPath != null && this.preSelectedPath.Length > 0)
            {
                fbDialog.SelectedPath = preSelectedPath;
            }
            System.Windows.Forms.DialogResult dResult = fbDialog.ShowDialog();
            this.fdfIsVisible = false;

            // ShowDialog blocks, so a forced logout can happen while the dialog is open; in that
            // case its result is ignored.
            if (!this.ForceLogoutState)
            {

                // OKボタンをクリックした場合
                if (dResult == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // ドライブルートの場合、'\'を付けない。
                        if (fbDialog.SelectedPath.EndsWith(@"\"))
                        {
                            // A drive root such as D:\ already ends with a separator. Other paths
                            // get one appended, so callers can write SavePath + fileName directly.
                            folderInfo = fbDialog.SelectedPath;
                        }
                        else
                        {
                            folderInfo = fbDialog.SelectedPath + @"\";
                        }
                        string root = System.IO.Path.GetPathRoot(folderInfo);
                        DirectoryInfo info = new DirectoryInfo(folderInfo.Remove(folderInfo.Length - 1));

                        if (info.Exists)
                        {
                            // The folder's ACL is searched for the first rule whose identity is
                            // the owner. If that rule denies WriteData the folder is refused;
                            // later rules for the owner are not examined.
                            DirectorySecurity security = info.GetAccessControl();
                            NTAccount dirOwner = (NTAccount)security.GetOwner(typeof(NTAccount));
                            foreach (FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(NTAccount)))
                            {
                                if (dirOwner.Equals(rule.IdentityReference))
                                {
                                    if (rule.AccessControlType == AccessControlType.Deny && ((rule.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData))
                                    {
                                        msgDialog dlgMsg = new msgDialog(iconSelect.BALLOON_WARNING, null, RPanelResources.msg5047, null, RPanelResources.msg5046);
                                        dlgMsg.ShowDialog();
                                        folderInfo = null;
                                        fbDialog.Dispose();
                                        fbDialog = null;
                                        return folderInfo;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A folder that no longer exists gets the same warning as one without
                            // write access.
                            msgDialog dlgMsg = new msgDialog(iconSelect.BALLOON_WARNING, null, RPanelResources.msg5047, null, RPanelResources.msg5046);
                            dlgMsg.ShowDialog();
                            folderInfo = null;
                            fbDialog.Dispose();
                            fbDialog = null;
                            return folderInfo;
                        }
                        // Paths of 225 characters or more are refused, leaving room for the
                        // generated file names.
                        if (folderInfo.Length >= 225)
                        {
                            msgDialog dlgMsg = new msgDialog(iconSelect.BALLOON_WARNING, null, RPanelResources.msg5081, null, RPanelResources.msg5080);
                            dlgMsg.ShowDialog();
                            folderInfo = null;
                            fbDialog.Dispose();
                            fbDialog = null;
                            return folderInfo;
                        }

                        // Free space is checked on the drive named by the path's first character.
                        // A caution level only posts a message and continues; an error level shows
                        // a dialog and returns null.
                        switch (DownloadDefine.CheckDriveSpace(folderInfo.Substring(0, 1)))
                        {
                            // 警告表示(継続可能)
                            case (int)DownloadDefine.DRIVE_STATUS.OVER_CAUTION:
                                if (onFtpMassegeNotify != null)
                                {
                                    string msg = RPanelResources.msg4095;
                                    onFtpMassegeNotify(msg, null);
                                }
                                break;
                            // エラー表示(継続不可)
                            case (int)DownloadDefine.DRIVE_STATUS.OVER_ERROR:
                                msgDialog dlgMsg = new msgDialog(iconSelect.BALLOON_WARNING, null, RPanelResources.msg5055, null, RPanelResources.msg5054);
                                dlgMsg.Owner = owner;
                                dlgMsg.ShowDialog();
                                folderInfo = null;
                                fbDialog.Dispose();
                                fbDialog = null;
                                return folderInfo;
                            default:
                                break;
                        }
                    }
                    catch
                    {
                        // Any exception while checking the folder, such as an ACL read failure,
                        // makes the method return null, so no download starts.
                        folderInfo = null;
                    }
                }
                // キャンセルボタンをクリックした場合
                else if (dResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    // A cancelled dialog leaves the run unstarted.
                    folderInfo = null;
                }
            }
            else
            {
                folderInfo = null;
            }

            fbDialog.Dispose();
            fbDialog = null;
            return folderInfo;
        }

        /// <summary>
        /// ダウンロード情報リストの各項目をセットする処理
        /// </summary>
        /// <param name="da">ダウンロード情報</param>
        private bool SetDownloadInfo(SDownload da)
        {
            // A null job re-enables Download and reports failure, which makes the caller arm
            // DLErrorTimer.
            if ( null == da )
            {
                this.btn_Download.IsEnabled = true;
                this.btn_Download_Cancel.IsEnabled = false;

                return false;
            }

            // ダウンロード情報の取得
            da = this.getDownloadInfo(da);

            // ダウンロード実施前の共通設定
            this.BeforeDownloadSetting();

            // getDownloadInfo has split the job into segments and BeforeDownloadSetting has locked
            // the controls. The device type now chooses the client; false means address resolution
            // or opening the device failed.
            bool retValue;

            // デバイスタイプの種別を判定
            if (da.DeviceType == DEVICE_TYPE_ASR500)
            {
                retValue = this.ASR500DownloadMain(da);
            }
            else if (da.DeviceType == DEVICE_TYPE_VISVR)
            {
                retValue = this.VISVRDownloadMain(da);
            }
            else
            {
                retValue = this.ftpDownloadMain(da);
            }
            return retValue;
        }

        /// <summary>
        /// ダウンロードファイルの時間分割を作成する処理
        /// </summary>
        /// <param name="da">ダウンロードのパラメータを格納したクラス</param>
        /// 
        /// <returns>ファイル分割したダウンロードパラメータを格納したクラス</returns>
        private SDownload getDownloadInfo(SDownload da)
        {
            // Splits the job window into DivTime-minute segments. With start 12:00, end 12:10 and
            // DivTime 3 it records 12:00-12:03, 12:03-12:06, 12:06-12:09 and the remainder
            // 12:09-12:10.
            DateTime startTime = da.StartTime;
            DateTime endTime = da.EndTime;
            DateTime tempStartTime = startTime;

            // The comparison is strict, so a remainder exactly DivTime long is not split again: 10
            // minutes with DivTime 5 gives 12:00-12:05 and then 12:05-12:10.
            while ((endTime - tempStartTime).TotalSeconds > (DivTime * 60))
            {
                // 分割時間ごとに開始・終了日時を設定する
                da.setStartDateTime(tempStartTime.ToString("yyyy/MM/dd HH:mm:ss"));
                tempStartTime = tempStartTime + TimeSpan.FromMinutes(DivTime);
                da.setEndDateTime(tempStartTime.ToString("yyyy/MM/dd HH:mm:ss"));
            }

            // 分割時間が1ファイルダウンロード時間に満たない場合に行う処理
            da.setStartDateTime(tempStartTime.ToString("yyyy/MM/dd HH:mm:ss"));
            da.setEndDateTime(endTime.ToString("yyyy/MM/dd HH:mm:ss"));

            // Fixed values passed through to FtpGet; the segment times are what differ between
            // requests.
            da.EventType = 0xFFFF;
            da.SynchroStatus = 1;

            return da;
        }
        
                /// <summary>
        /// ダウンロード処理開始。
        /// </summary>
        private void StartDownload()
        {
            // Starts the FTP fetch for the first remaining segment of m_da. The status callbacks
            // call it again through NextDownload for each later segment.
            if (this.m_da == null) { return; }
            // AfterDownloadSetting sets the burn containers to null, so they are recreated here at
            // the first segment of a new run.
            if (this._burnData == null) { this._burnData = new BurnData(); }
            if (this.burnNDViewerBinList == null) { this.burnNDViewerBinList = new List<DirectoryItem>(); }
            if (this.burnFileList == null) { this.burnFileList = new List<FileItem>(); }
            // A new run reports burn progress again from 10 percent.
            this.targetParcent = 10;
            string sTime = m_da.StartDateTime;
            string eTime = m_da.EndDateTime;

            if (!string.IsNullOrEmpty(sTime) && !string.IsNullOrEmpty(eTime))
            {
                DateTime sTime2 = DateTime.Parse(sTime);
                TimeSpan eTime2 = DateTime.Parse(eTime) - sTime2;

                // Writing the operation log is best effort; a failure, such as a non-numeric
                // camera id, does not stop the download.
                try
                {
                    clsCtrlOpeLog.Srh.DVREvent.Write(clsCtrlOpeLog.Srh.DVREvent.OpeType.PLAYBACK, int.Parse(m_da.DLCamID), false);
                }
                catch { } 

                //ダウンロードファイルの名前にカメラ番号を設定
                m_da.downloadingFileName = m_da.DLCamID + "_" + sTime2.ToString("yyyyMMddHHmmss") + "_" + eTime2.Minutes.ToString("00") + eTime2.Seconds.ToString("00");

                // The file name built above is DLCamID_start_MMSS in local time; a 3-minute
                // segment gives the suffix "0300", and hours in the length are dropped by
                // TimeSpan.Minutes. For non-zero device types the request times are then converted
                // to recorder time.
                if (m_da.DeviceType != 0)
                {
                    //取得日時を録画機時刻に変更
                    sTime = this.chgRecorderTime(sTime);
                    try
                    {
                        // The end time is the converted start plus the original length, so the
                        // segment keeps its length. If that fails, the end is converted on its
                        // own.
                        eTime = (DateTime.Parse(sTime) + eTime2).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.ToString());
                        eTime = this.chgRecorderTime(eTime);
                    }
                }

                if (!string.IsNullOrEmpty(sTime) && !string.IsNullOrEmpty(eTime))
                {
                    DateTime sTimeOver = DateTime.Parse(sTime);
                    DateTime eTimeOver = DateTime.Parse(eTime);
                    // Spans longer than 30 minutes lose one hour from the end, so 12:00 to 13:10
                    // becomes 12:00 to 12:10.
                    if ((eTimeOver - sTimeOver).TotalMinutes > 30)
                    {
                        eTimeOver = eTimeOver - TimeSpan.FromHours(1);
                        eTime = eTimeOver.ToString("yyyy/MM/dd HH:mm:ss");
                    }
                    // An end before the start skips this segment through NextDownload; its result
                    // slot is left as it is.
                    if (sTimeOver > eTimeOver)
                    {
                        NextDownload();
                        return;
                    }

                    Trace.WriteLine("SearchResultCtrl Call FtpGet(" + m_da.CameraChnl + ", " + sTime + ", " + eTime + ", "
                            + m_da.DataType + ", " + m_da.EventType + ", " + m_da.SavePath + m_da.downloadingFileName + ", " + m_da.SynchroStatus + ")");

                    //FTPでカメラ録画機から映像音声取得
                    this.PS_API.FtpGet(m_da.CameraChnl, sTime, eTime, m_da.DataType, m_da.EventType
                        , m_da.SavePath + m_da.downloadingFileName, m_da.SynchroStatus);				
                }
                else
                {
                    // An empty time after conversion, which chgRecorderTime returns for empty
                    // input, also skips the segment.
                    NextDownload();
                }
			}
		}

        /// <summary>
        /// ダウンロード処理開始（ASR500用）
        /// </summary>
        private void ASR500StartDownload()
        {
            // Same preparation, naming and time conversion as StartDownload; the request goes to
            // evApi instead.
            if (this.m_da == null) { return; }
            if (this._burnData == null) { this._burnData = new BurnData(); }
            if (this.burnNDViewerBinList == null) { this.burnNDViewerBinList = new List<DirectoryItem>(); }
            if (this.burnFileList == null) { this.burnFileList = new List<FileItem>(); }
            this.targetParcent = 10;
            string sTime = m_da.StartDateTime;
            string eTime = m_da.EndDateTime;

            if (!string.IsNullOrEmpty(sTime) && !string.IsNullOrEmpty(eTime))
            {
                DateTime sTime2 = DateTime.Parse(sTime);
                TimeSpan eTime2 = DateTime.Parse(eTime) - sTime2;

                try
                {
                    clsCtrlOpeLog.Srh.DVREvent.Write(clsCtrlOpeLog.Srh.DVREvent.OpeType.PLAYBACK, int.Parse(m_da.DLCamID), false);
                }
                catch { }

                //ダウンロードファイルの名前にカメラ番号を設定
                m_da.downloadingFileName = m_da.DLCamID + "_" + sTime2.ToString("yyyyMMddHHmmss") + "_" + eTime2.Minutes.ToString("00") + eTime2.Seconds.ToString("00");

                if (m_da.DeviceType != 0)
                {
                    //取得日時を録画機時刻に変更
                    sTime = this.chgRecorderTime(sTime);
                    try
                    {
                        eTime = (DateTime.Parse(sTime) + eTime2).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.ToString());
                        eTime = this.chgRecorderTime(eTime);
                    }
                }

                if (!string.IsNullOrEmpty(sTime) && !string.IsNullOrEmpty(eTime))
                {
                    DateTime sTimeOver = DateTime.Parse(sTime);
                    DateTime eTimeOver = DateTime.Parse(eTime);
                    TimeSpan tDiff = eTimeOver - sTimeOver;
                    if (tDiff.TotalMinutes > 30)
                    {
                        eTimeOver = eTimeOver - TimeSpan.FromHours(1);
                        eTime = eTimeOver.ToString("yyyy/MM/dd HH:mm:ss");
                    }
                    if (sTimeOver > eTimeOver)
                    {
                        NextDownload();
                        return;
                    }

                    // Channel numbers start at 1, so the default index is the channel minus one.
                    // It is replaced by the index of the camera id looked up from ASR500CamID, or
                    // by uint.MaxValue when no id is found.
                    uint cameraId = (uint)(m_da.CameraChnl - 1);

                    Trace.WriteLine("### getASR500CameraID(" + m_da.CameraChnl.ToString() + "," + evApi.IPAddr);
                    string strCameraID = XMLServerInfo.getASR500CameraID((short)m_da.CameraChnl, evApi.IPAddr, ASR500CamID);
                    if (!string.IsNullOrEmpty(strCameraID))
                    {
                        cameraId = (uint)evApi.CameraID2Index(Convert.ToUInt32(strCameraID));
                    }
                    else
                    {
                        Trace.WriteLine("[ERROR] ASC970から情報取得できていない");
                        cameraId = uint.MaxValue;
                    }

                    // Audio is requested only for rows with Audio 1. For device type 500 the
                    // per-job audio check must also have left IsDownloadVideoAudio non-zero.
                    int voiceFlag = 0;
                    if (m_da.DataType == 1)
                    {
                        voiceFlag = 1;

                        // ASR500録画 織り込み機能なし
                        if ((m_da.DeviceType == DEVICE_TYPE_ASR500) && (m_da.IsDownloadVideoAudio == 0))
                        {
                            voiceFlag = 0;
                        }
                    }
                    else
                    {
                        voiceFlag = 0;
                    }

                    // AfterDownloadSetting turns ErrorEnable off, so it is enabled again before
                    // every request.
                    evApi.ErrorEnable = 1;
                    evApi.Download(cameraId, sTime, eTime, 0x80000104, m_da.SavePath + m_da.downloadingFileName, voiceFlag);
                }
                else
                {
                    NextDownload();
                }
            }
        }

        /// <summary>
        /// ダウンロード処理開始（miniNVR/VisServer用）
        /// </summary>
        private void VISVRStartDownload()
        {
            // Same preparation as StartDownload; the camera id comes from the recorder history and
            // VISVRCamID.
            if (this.m_da == null) { return; }
            if (this._burnData == null) { this._burnData = new BurnData(); }
            if (this.burnNDViewerBinList == null) { this.burnNDViewerBinList = new List<DirectoryItem>(); }
            if (this.burnFileList == null) { this.burnFileList = new List<FileItem>(); }
            this.targetParcent = 10;
            string sTime = m_da.StartDateTime;
            string eTime = m_da.EndDateTime;

            if (!string.IsNullOrEmpty(sTime) && !string.IsNullOrEmpty(eTime))
            {
                DateTime sTime2 = DateTime.Parse(sTime);
                TimeSpan eTime2 = DateTime.Parse(eTime) - sTime2;

                try
                {
                    clsCtrlOpeLog.Srh.DVREvent.Write(clsCtrlOpeLog.Srh.DVREvent.OpeType.PLAYBACK, int.Parse(m_da.DLCamID), false);
                }
                catch { }

                //ダウンロードファイルの名前にカメラ番号を設定
                m_da.downloadingFileName = m_da.DLCamID + "_" + sTime2.ToString("yyyyMMddHHmmss") + "_" + eTime2.Minutes.ToString("00") + eTime2.Seconds.ToString("00");

                if (m_da.DeviceType != 0)
                {
                    //取得日時を録画機時刻に変更
                    sTime = this.chgRecorderTime(sTime);
                    try
                    {
                        eTime = (DateTime.Parse(sTime) + eTime2).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.ToString());
                        eTime = this.chgRecorderTime(eTime);
                    }
                }

                if (!string.IsNullOrEmpty(sTime) && !string.IsNullOrEmpty(eTime))
                {
                    DateTime sTimeOver = DateTime.Parse(sTime);
                    DateTime eTimeOver = DateTime.Parse(eTime);
                    TimeSpan tDiff = eTimeOver - sTimeOver;
                    if (tDiff.TotalMinutes > 30)
                    {
                        eTimeOver = eTimeOver - TimeSpan.FromHours(1);
                        eTime = eTimeOver.ToString("yyyy/MM/dd HH:mm:ss");
                    }
                    if (sTimeOver > eTimeOver)
                    {
                        NextDownload();
                        return;
                    }

                    // The camera id is looked up for the current UTC time, not for the segment's
                    // time.
                    DateTime dateTime_UTC = DateTime.UtcNow;
                    uint cameraId = (uint)RecRdd_GetVISVRCamID(this.viApi.IPAddr, this.viApi.Port, this.m_da.CameraChnl, dateTime_UTC);
                    // The lookup returns 0 when nothing matched; that becomes uint.MaxValue, just
                    // as for the device-type 500 path.
                    if (cameraId <= 0) { cameraId = uint.MaxValue; }

                    Trace.WriteLine("### VISVRStartDownload: VISVRCamID=" + cameraId.ToString() + " IPAddr=" + viApi.IPAddr + " CH=" + m_da.CameraChnl + " DTTM=" + dateTime_UTC.ToString());

                    int voiceFlag = 0;
                    if (m_da.DataType == 1)
                    {
                        voiceFlag = 1;

                        // VisServer録画 織り込み機能なし
                        if ((m_da.DeviceType == DEVICE_TYPE_VISVR) && (m_da.IsDownloadVideoAudio == 0))
                        {
                            voiceFlag = 0;
                        }
                    }
                    else
                    {
                        voiceFlag = 0;
                    }

                    // As with evApi, error events are enabled again before each request.
                    viApi.ErrorEnable = 1;
                    viApi.Download(cameraId, sTime, eTime, 0x104, m_da.SavePath + m_da.downloadingFileName, voiceFlag);
                }
                else
                {
                    NextDownload();
                }
            }
        }

        /// <summary>
        /// FTPダウンロード開始 
        /// </summary>
        private bool ftpDownloadMain(SDownload da)
        {
            // 切断処理を行う前にイベントを切離
            int ol = this.PS_API.OnErrorEnable;
            // The enable value in effect before the close, normally 1 from setPSAPI, is kept in ol
            // and restored after the close.
            this.PS_API.OnErrorEnable = 0;

            // FTPを切断する
            this.PS_API.Close();

            // Onエラーを元の状態に戻す
            this.PS_API.OnErrorEnable = ol;

            // Callbacks read m_da, so it must point at the newly split job before any request goes
            // out.
            m_da = da;

            
            //ホスト名を解決する
            string retIp = "";
            // Address resolution and Open both return false on failure, and the caller then arms
            // DLErrorTimer for this job.
            if ( !(new ClsResolveHostName()).ResolveHostName(da.IPAddress , TIMER_RESOLVEHOST_VAL , ref retIp ))
            {
                return false;
            }

            //set parameter
            this.PS_API.HttpPort    = da.HttpPort;
            // The FTP port is fixed; the job supplies the HTTP port, device type, resolved address
            // and credentials.
            this.PS_API.FtpPort     = FTP_PORT;
            this.PS_API.DeviceType  = da.DeviceType;
            this.PS_API.IPAddr      = retIp;
            this.PS_API.UserName    = da.UserName;
            this.PS_API.Password    = da.Password;
            this.PS_API.HttpTimeout = 3;

            //open
            if (0 <= PS_API.Open())
            {
                // The time-zone and DST strings read here are what chgRecorderTime uses to convert
                // every later segment time.
                this.recorderTime = PS_API.GetDevTimeZone;
                string currentinfo = PS_API.GetDevCurrentInfo.ToString();
                this.summerinfo = PS_API.GetInfoString("S_TIME");
            }
            else
            {
                return false;
            }

            // A job with segments gets a new result array and starts its first segment. A job
            // without segments just closes the connection.
            if (0 != da.StartTimeListNum)
            {
                // リレー録画ダンロード開始インフォメーション       
                this.ShowAllDownloadResult((int)allResult.START);

                // ダウンロード完了/停止数記憶用配列作成
                m_da.downloadResultList = new int[da.StartTimeListNum];
                // One result slot per segment; downloadCount indexes the slot of the segment in
                // progress and NextDownload advances it.
                m_da.downloadCount = 0;

                // ダウンロード開始
                StartDownload();
            }
            else { PS_API.Close(); }
            return true;
        }

        /// <summary>
        /// ダウンロード開始 
        /// </summary>
        private bool ASR500DownloadMain(SDownload da)
        {
            // m_da is set before connecting so callbacks fired by Open see this job.
            m_da = da;

            //ホスト名を解決する
            string retIp = "";
            if (!(new ClsResolveHostName()).ResolveHostName(da.IPAddress, TIMER_RESOLVEHOST_VAL, ref retIp))
            {
                return false;
            }

            evApi.IPAddr = retIp;
            evApi.Port = (ushort)(da.HttpPort);
            evApi.UserName = da.UserName;
            evApi.Password = da.Password;
            evApi.HttpTimeout = 3;

            // A connection left open by an earlier job is closed, so Open uses the new address and
            // credentials.
            if (evApi.IsOpened())
            {
                Trace.WriteLine("evapi close");
                evApi.Close();
            }
            Trace.WriteLine("evapi open");
            if (evApi.Open() < 0)
            {
                Trace.WriteLine("evapi open err");
                return false;
            }

            // Same result-array setup as the FTP path, followed by the first segment on evApi.
            if (0 != da.StartTimeListNum)
            {
                // リレー録画ダンロード開始インフォメーション       
                this.ShowAllDownloadResult((int)allResult.START);

                // ダウンロード完了/停止数記憶用配列作成
                m_da.downloadResultList = new int[da.StartTimeListNum];
                m_da.downloadCount = 0;

                // ダウンロード開始
                ASR500StartDownload();
            }

            return true;
        }

        /// <summary>
        /// ダウンロード開始 
        /// </summary>
        private bool VISVRDownloadMain(SDownload da)
        {
            // As in the device-type 500 path, m_da is set first; the connection data may then be
            // replaced from the recorder history.
            m_da = da;

            //ホスト名を解決する

            string retIp = "";
            if (!(new ClsResolveHostName()).ResolveHostName(da.IPAddress, TIMER_RESOLVEHOST_VAL, ref retIp))
            {
                return false;
            }

            // IPA carries the resolved address into RecRdd_SetCurrentVISVRforDownload, which may
            // swap it for the main or backup entry valid now.
            da.IPA = retIp;

            this.RecRdd_SetCurrentVISVRforDownload(ref da);

            // Whatever address the history chose is used for the connection below.
            retIp = da.IPA;

            viApi.IPAddr = retIp;
            viApi.Port = (ushort)(da.HttpPort);
            viApi.UserName = da.UserName;
            viApi.Password = da.Password;
            viApi.HttpTimeout = 3;

            if (viApi.IsOpened())
            {
                Trace.WriteLine("evapi close");
                viApi.Close();
            }
            Trace.WriteLine("evapi open");
            if (viApi.Open() < 0)
            {
                Trace.WriteLine("evapi open err");
                return false;
            }

            if (0 != da.StartTimeListNum)
            {
                // リレー録画ダンロード開始インフォメーション       
                this.ShowAllDownloadResult((int)allResult.START);

                // ダウンロード完了/停止数記憶用配列作成
                m_da.downloadResultList = new int[da.StartTimeListNum];
                m_da.downloadCount = 0;

                // ダウンロード開始
                VISVRStartDownload();
            }
            return true;
        }

        /// <summary>
        /// ダウンロード全体の状況メッセージ処理
        /// </summary>
        private void ShowAllDownloadResult(int state)
        {
            // START and STOP post fixed messages. FAIL posts a job summary chosen by
            // CheckDownloadResult: all, part or none downloaded. OVER posts nothing.
            if (this.m_da == null) { return; }
            switch (state)
            {
                case (int)allResult.START:
                    if (this.onFtpMassegeNotify != null)
                    {
                        msg_str = RPanelResources.msg4060 + " " + this.m_da.DLCamID + RPanelResources.msg4061;
                        this.onFtpMassegeNotify(msg_str, null);
                    }
                    break;
                    case (int)allResult.STOP:
                    if (this.onFtpMassegeNotify != null)
                    {
                        msg_str = RPanelResources.msg4071 + " " + this.m_da.DLCamID + RPanelResources.msg4072;
                        this.onFtpMassegeNotify(msg_str, null);
                    }
                    break;
                    // NextDownload also uses this case as the normal end-of-job summary, not only
                    // after failures.
                    case (int)allResult.FAIL:
                    switch (CheckDownloadResult())
                    {
                        case (int)location.FULL:
                            if (this.onFtpMassegeNotify != null)
                            {
                                msg_str = RPanelResources.msg4067 + " " + this.m_da.DLCamID + RPanelResources.msg4068;
                                this.onFtpMassegeNotify(msg_str, null);
                            }
                            break;
                        case (int)location.PART:
                            if (this.onFtpMassegeNotify != null)
                            {
                                msg_str = RPanelResources.msg4131 + " " + this.m_da.DLCamID + RPanelResources.msg4132;
                                this.onFtpMassegeNotify(msg_str, null);
                            }
                            break;
                        case (int)location.NONE:
                            if (this.onFtpMassegeNotify != null)
                            {
                                msg_str = RPanelResources.msg4075 + " " + this.m_da.DLCamID + RPanelResources.msg4076;
                                this.onFtpMassegeNotify(msg_str, null);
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
        /// ダウンロード結果のチェック処理
        /// </summary>
        private int CheckDownloadResult()
        {
            // Counts non-OK slots among the downloadCount finished segments. OK, MORE, OK, OK
            // gives one failure out of four, so PART; zero finished segments give FULL.
            int downloadFailure = 0;

            // If downloadCount ran past the array, OVER is returned without reading the slots.
            if (this.m_da.downloadCount <= this.m_da.downloadResultList.Length)
            {
                // ダウンロード失敗数の計算
                for (int idx = 0; idx < this.m_da.downloadCount; idx++)
                {
                    if (this.m_da.downloadResultList[idx] != (int)result.OK) { downloadFailure++; }
                }

                // ダウンロード失敗数からダウンロード結果情報を帰す
                if (downloadFailure == 0) { return (int)location.FULL; }
                if (downloadFailure < this.m_da.downloadCount) { return (int)location.PART; }

                return (int)location.NONE;
            }

            // ダウンロード結果数が超えた
            return (int)location.OVER;
        }

        /// <summary>
        /// ダウンロード完了時のチェック処理。
        /// ダウンロード中止時は、ダウンロードファイルを削除
        /// </summary>
        private void CheckDownloadFile()
        {
            // Deletes files judged empty, or all of the segment's files after a cancel, and
            // records OK or MORE in the segment's slot.
            if (this.m_da == null) { return; }

            // Every file sharing the segment's base name is collected, whatever its extension.
            string[] files = Directory.GetFiles(this.m_da.SavePath, this.m_da.downloadingFileName + ".*");
            int notDownloadedFiles = 0;

            // miniNVR/VisServerの場合
            if (this.m_da.DeviceType == DEVICE_TYPE_VISVR)
            {
                Thread.Sleep(100);          // 必要

                // avi が 2KB以下 もしくは、キャンセル時ファイルを削除
                string[] aviFiles = Directory.GetFiles(this.m_da.SavePath, this.m_da.downloadingFileName + ".avi");
                // For device type 600 the .avi alone decides: if it is missing or 2048 bytes or
                // less, or a cancel is pending, every file with that base name is deleted.
                if (aviFiles.Length == 0 || new FileInfo(aviFiles[0]).Length <= 2048 || this.isCancelClick == true)
                {
                    foreach (string s in files)
                    {
                        File.Delete(s);
                        notDownloadedFiles++;
                    }
                }
            }

            // ASR500/FTPの場合
            else
            {
                // 2KB以下のファイル、またはキャンセル時ファイルを削除
                foreach (string s in files)
                {
                    // For the other device types each file is judged on its own size, so small
                    // companion files are removed while the main file stays.
                    FileInfo info = new FileInfo(s);
                    if (info.Length <= 2048 || this.isCancelClick == true)
                    {
                        File.Delete(s);
                        notDownloadedFiles++;
                    }
                }
            }

            // ダウンロード結果を更新
            if (this.isCancelClick == false)
            {
                // MORE when every file was deleted, including the case where none was found, since
                // 0 >= 0; otherwise OK. After a cancel the slot is left unchanged.
                if (notDownloadedFiles >= files.Length)
                {
                    this.m_da.downloadResultList[this.m_da.downloadCount] = (int)result.MORE;
                }
                else
                {
                    this.m_da.downloadResultList[this.m_da.downloadCount] = (int)result.OK;          // OK
                }
            }

            files = null;
        }

        /// <summary>
        /// 次のダウンロード処理。
        /// </summary>
        private void NextDownload()
        {
            // Advances the run after a segment: report it, move to the next segment or job, or
            // finish the queue.
            if (this.m_da == null) { return; }

            // Reporting first also registers the segment's files for burning when its slot is OK.
            this.ShowSomeDownloadResult();
            // While a retry is pending, the segment list and downloadCount stay as they are, so
            // the same segment is requested again.
            if (this.retryCount == 0)
            {
                // ダウンロード情報リストの一行削除
                this.m_da.DeleteOne();
                this.m_da.downloadCount++;
            }

            // リレー録画ダウンロードの次ファイル送信開始分岐
            if (0 >= this.m_da.StartTimeListNum)
            {
                // ダウンロード済みあるいはダウンロード中止ファイルだったか
                if (2 != this.CheckDownloadResult())
                {
                    // A finished job counts as a success unless CheckDownloadResult returns 2, and
                    // only successful jobs get the viewer copied next to their files.
                    this.DLSuccessNum++;
                    // 保存先フォルダにビューアをコピー
                    this.CopyViewer();
                }
                else
                {
                    this.DLNGNum++;
                }

                // The job summary is posted before the job leaves the queue.
                this.ShowAllDownloadResult((int)allResult.FAIL);
                // The finished job leaves the head of the queue, so SDownloadList[0] becomes the
                // next job.
                SDownloadList.RemoveAt(0);
                errorCode = 0;
                // After the last job the run summary is sent, and the collected files are burned,
                // or the controls are reset when there is nothing to burn.
                if (0 >= SDownloadList.Count)
                {
                    if (this.onFtpMassegeNotify != null)
                    {
                        msg_str = RPanelResources.msg4140 + "(" + RPanelResources.msg4141 + ": " + DLSuccessNum.ToString() + "   " + RPanelResources.msg4142 + ": " + DLNGNum.ToString() + ")";
                        this.onFtpMassegeNotify(msg_str, null);

                        if (this.burnFileList != null)
                        {
                            if (this.burnFileList.Count > 0)
                            {
                                ExecuteBurnCDDVD();

                                return;
                            }
                            else
                            {
                                AfterDownloadSetting();
                            }
                        }
                        else
                        {
                            AfterDownloadSetting();
                        }
                    }
                }
                else
                {
                    // Progress counts finished jobs, including this one, against all jobs.
                    int num = DLNGNum + DLSuccessNum;

                    if (this.onFtpMassegeNotify != null)
                    {
                        msg_str = RPanelResources.msg4143 + " : " + num.ToString() + "/" + AllDLNum.ToString() + " " + RPanelResources.msg4144 + ".";
                        this.onFtpMassegeNotify(msg_str, null);
                    }

                    // ダウンロード情報設定
                    if (!SetDownloadInfo(this.SDownloadList[0]))
                    {
                        DLErrorTimer.Start();
                        return;
                    }
                }
            }
            else
            {
                // More segments remain in this job, so the next one is requested from the same
                // client.
                if (this.m_da.DeviceType == DEVICE_TYPE_ASR500)
                {
                    this.ASR500StartDownload();
                }
                else if (this.m_da.DeviceType == DEVICE_TYPE_VISVR)
                {
                    this.VISVRStartDownload();
                }
                else
                {
                    this.StartDownload();
                }
            }
        }

        /// <summary>
        /// ダウンロード先フォルダへビューアをコピーする処理
        /// </summary>
        private void CopyViewer()
        {
            // Copies both viewer programs into the download folder when the Viewer box is ticked.
            if (this.m_da == null) { return; }

            if (this.chkViewer.IsChecked.Value)
            {
                string srcHD300 = Path.GetFullPath(ViewerPath + ViewerForHD300);
                string dstHD300 = this.m_da.SavePath + ViewerForHD300;
                string srcOther = null;
                string dstOther = null;

                // The CH viewer is used only when the P folder is missing and the CH folder
                // exists; otherwise the P viewer is used.
                if (!Directory.Exists(ViewerPath_P) && Directory.Exists(ViewerPath_CH))
                {
                    srcOther = Path.GetFullPath(ViewerPath_CH + this.ViewerForOther_CH);
                    dstOther = this.m_da.SavePath + this.ViewerForOther_CH;
                }
                else
                {
                    srcOther = Path.GetFullPath(ViewerPath_P + this.ViewerForOther_P);
                    dstOther = this.m_da.SavePath + this.ViewerForOther_P;
                }

                // Existing copies are overwritten; a copy failure, such as a missing viewer file,
                // is ignored and does not affect the download.
                try
                {
                    if (srcHD300 != null && dstHD300 != null && srcOther != null && dstOther != null)
                    {
                        File.Copy(srcHD300, dstHD300, true);
                        File.Copy(srcOther, dstOther, true);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// ダウンロード状況のメッセージ処理
        /// </summary>
        private void ShowSomeDownloadResult()
        {
            // Posts a message for the segment at downloadCount according to its result slot, and
            // adds an OK segment's files to the burn list.
            if (this.m_da == null) { return; }

            // downloadCount has not been advanced yet, so this reads the slot of the segment that
            // just ended.
            switch (this.m_da.downloadResultList[this.m_da.downloadCount])
            {
                case (int)result.OK:
                    if (this.onFtpMassegeNotify != null)
                    {
                        msg_str = RPanelResources.msg4111 + this.m_da.downloadingFileName + RPanelResources.msg4112;
                        this.onFtpMassegeNotify(msg_str, null);
                    }
                    // ダウンロードファイルの存在チェック
                    string LocalPath = this.m_da.SavePath + this.m_da.downloadingFileName;     // ファイル名は一時ファイル名を指定
                    string norlalioFile = LocalPath + ".norlalio";
                    string n3aFile = LocalPath + ".n3a";
                    string h3rFile = LocalPath + ".h3r";
                    string h3aFile = LocalPath + ".h3a";
                    string aviFile = LocalPath + ".avi";
                    // Each extension is checked separately; every file that exists is queued for
                    // burning, and the two counted types decide which viewer the disc gets.
                    bool norlalioExist = FileExists(norlalioFile);
                    bool n3aExist = FileExists(n3aFile);
                    bool h3rExist = FileExists(h3rFile);
                    bool h3aExist = FileExists(h3aFile);
                    bool aviExist = FileExists(aviFile);
                    //ファイル情報を管理
                    if (norlalioExist)
                    {
                        // A file that cannot be wrapped as a FileItem is left out of the burn; it
                        // stays in the download folder.
                        try
                        {
                            FileItem _f = new FileItem(norlalioFile);
                            this.burnFileList.Add(_f);
                            norlalioFileCount++;
                            _f = null;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (n3aExist)
                    {
                        try
                        {
                            FileItem _f = new FileItem(n3aFile);
                            this.burnFileList.Add(_f);
                            _f = null;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (h3rExist)
                    {
                        try
                        {
                            FileItem _f = new FileItem(h3rFile);
                            this.burnFileList.Add(_f);
                            h3rFileCount++;
                            _f = null;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (h3aExist)
                    {
                        try
                        {
                            FileItem _f = new FileItem(h3aFile);
                            this.burnFileList.Add(_f);
                            _f = null;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // ディスク展開ファイル書込
                    if (aviExist)
                    {
                        try
                        {
                            FileItem _f = new FileItem(aviFile);
                            this.burnFileList.Add(_f);
                            _f = null;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    break;
                // MORE means every file of the segment was deleted as too small.
                case (int)result.MORE:
                    if (this.onFtpMassegeNotify != null)
                    {
                        msg_str = RPanelResources.msg4136 + this.m_da.downloadingFileName + RPanelResources.msg4137;
                        this.onFtpMassegeNotify(msg_str, null);
                    }
                    break;
                // RETRY is set once per segment by DownloadRetry and stays until the slot is
                // overwritten by a later check.
                case (int)result.RETRY:
                    if (this.onFtpMassegeNotify != null)
                    {
                        msg_str = RPanelResources.msg4121 + this.m_da.downloadingFileName + RPanelResources.msg4122;
                        this.onFtpMassegeNotify(msg_str, null);
                    }
                    break;
                case (int)result.NODATA:
                    if (this.onFtpMassegeNotify != null)
                    {
                        msg_str = RPanelResources.msg4126 + this.m_da.downloadingFileName + RPanelResources.msg4127;
                        this.onFtpMassegeNotify(msg_str, null);
                    }
                    break;
                case (int)result.FAIL:
                    if (this.onFtpMassegeNotify != null)
                    {
                        msg_str =RPanelResources.msg4067 + this.m_da.downloadingFileName + RPanelResources.msg4068;
                        this.onFtpMassegeNotify(msg_str, null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ファイルダウンロードを実行する前に行う共通処理（コントロール描画）
        /// </summary>
        private void BeforeDownloadSetting()
        {
            // Locks every setting that affects the running queue and swaps Download for Cancel
            // until AfterDownloadSetting undoes it.
            this.isDownLoading = true;
            this.isCancelClick = false;
            this.btn_Download.IsEnabled = false;
            this.btn_Download_Cancel.IsEnabled = true;
            this.BurnToCD.IsEnabled = false;
            this.chkAllSelect.IsEnabled = false;
            this.cmbDownloadDuration.IsEnabled = false;
            this.chkViewer.IsEnabled = false;

            if (this.onChangeDownloadStatus != null)
            {
                this.onChangeDownloadStatus(this.isDownLoading, null);
            }
        }

        /// <summary>
        /// ファイルダウンロード完了後に実行する共通処理
        /// </summary>
        private void AfterDownloadSetting()
        {
            Trace.WriteLine("### AfterDownloadedSetting");

            // If called off the UI thread, the method re-invokes itself synchronously at Render
            // priority.
            if (this.Dispatcher.CheckAccess())
            {

                // Only the client that served the current job is closed; m_da must be non-null
                // here.
                if (this.m_da.DeviceType == DEVICE_TYPE_ASR500)
                {
                    this.evApi.ErrorEnable = 0;
                    if (this.evApi.IsOpened())
                    {
                        this.evApi.Close();
                    }
                }
                else if (this.m_da.DeviceType == DEVICE_TYPE_VISVR)
                {
                    this.viApi.ErrorEnable = 0;
                    if (this.viApi.IsOpened())
                    {
                        this.viApi.Close();
                    }
                }
                else
                {
                    this.PS_API.Close();
                }
                // Clearing the queue drops any jobs that have not started, which is how a teardown
                // in mid-run ends the remaining work.
                this.SDownloadList.Clear();
                this.errorCode = 0;
                this.isCancelClick = false;
                this.isDownLoading = false;
                this.btn_Download.IsEnabled = true;
                this.btn_Download_Cancel.IsEnabled = false;
                this.BurnToCD.IsEnabled = true;
                this.chkAllSelect.IsEnabled = true;
                this.cmbDownloadDuration.IsEnabled = true;
                this.chkViewer.IsEnabled = true;
                if (this.onChangeDownloadStatus != null)
                {
                    this.onChangeDownloadStatus(this.isDownLoading, null);
                }

                // The burn containers are released here; the next segment start recreates them.
                this._burnData = null;
                this.burnFileList = null;
                this.burnNDViewerBinList = null;
            }
            else
            {
                // Invoke blocks the calling thread until the UI thread has run the reset.
                this.Dispatcher.Invoke(DispatcherPriority.Render, new Action(this.AfterDownloadSetting));
            }
        }

        /// <summary>
        /// ダウンロードキャンセル時の処理。
        /// </summary>
        private void DownloadCancel()
        {
            // Reports the job as stopped and then resets everything; CheckDownloadFile is called
            // before this by the callbacks, while isCancelClick is set, to delete the partial
            // files.
            this.ShowAllDownloadResult((int)allResult.STOP);
            this.AfterDownloadSetting();
        }

        /// <summary>
        /// ダウンロードリトライ。
        /// </summary>
        private void DownloadRetry()
        {
            // The slot is marked RETRY only on the first retry of a segment; later calls just
            // count.
            if (0 == this.retryCount)
            {
                if (this.m_da == null) { return; }
                this.m_da.downloadResultList[this.m_da.downloadCount] = (int)result.RETRY;	// リトライ
            }

            this.retryCount++;
            // Calls 1 to 3 wait a second and keep retryCount non-zero. The fourth call resets it
            // to 0 and returns at once, so NextDownload gives up and moves on.
            if (this.retryCount > 3)
            {
                // 3回以上リトライした場合はリトライを行わない
                this.retryCount = 0;
                return;
            }

            // Blocks the calling thread for one second before the segment is requested again; for
            // the marshalled callbacks that is the UI thread.
            Thread.Sleep(1000);
        }

        // 全選択ボタン押下処理
        private void chkAllSelect_Click(object sender, RoutedEventArgs e)
        {

            // A three-state box cycles unchecked, checked, indeterminate. A click from checked
            // lands on indeterminate, which is turned into unchecked, so that click clears every
            // row.
            if (this.chkAllSelect.IsChecked == null)
            {
                this.chkAllSelect.IsChecked = false;
                this.nowCheckedNum = 0;
            }
            else if (this.chkAllSelect.IsChecked == true)
            {
                // All selectable rows become ticked, so the counter jumps to the number of visible
                // checkboxes.
                this.nowCheckedNum = AllCanCheckNum;
            }
            else
            {
                this.nowCheckedNum = 0;
            }

            // The rows are changed in the table, and the two-way binding updates the visible
            // checkboxes.
            foreach (System.Data.DataRow row in m_db.Rows)
            {
                // Rows without connection data are never ticked.
                if ((int)row["CheckVisible"] != 1)
                {
                    // 対象外行はスルー
                    continue;
                }
                // check
                row["Checked"] = this.chkAllSelect.IsChecked;
            }
        }



        /// <summary>
        /// リストのチェックボタンのイベントハンドラ
        /// </summary>
        private void DownloadCheck_Click(object sender, RoutedEventArgs e)
        {
            // Click fires after the checkbox has toggled, and the two-way binding has already
            // written Checked back to the row.
            CheckBox box = sender as CheckBox;
            if (box != null)
            {
                // With three selectable rows, one tick gives 1 and indeterminate, and a third tick
                // gives 3 and checked.
                if (box.IsChecked == true)
                {
                    nowCheckedNum++;
                    if (0 < nowCheckedNum && nowCheckedNum < AllCanCheckNum)
                    {
                        this.chkAllSelect.IsChecked = null;
                    }
                    else if (nowCheckedNum == AllCanCheckNum)
                    {
                        this.chkAllSelect.IsChecked = true;
                    }
                }
                else if (box.IsChecked == false)
                {
                    // Unticking from 3 gives 2 and indeterminate; reaching 0 clears the All box.
                    nowCheckedNum--;
                    if (0 < nowCheckedNum && nowCheckedNum < AllCanCheckNum)
                    {
                        this.chkAllSelect.IsChecked = null;
                    }
                    else if (nowCheckedNum == 0)
                    {
                        this.chkAllSelect.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// 録画機時刻判定
        /// </summary>
        private string chgRecorderTime(string strDateTime)
        {
            // Converts a local time string to recorder local time. It goes through UTC, applies
            // the offset from recorderTime, and adds one hour inside the recorder's DST ranges
            // when summerinfo enables them.
            if (!string.IsNullOrEmpty(strDateTime))
            {
                DateTime sTime = DateTime.Parse(strDateTime);
                if (!string.IsNullOrEmpty(this.recorderTime))
                {
                    bool isCameraDST = false;
                    // The hour right after local DST ends: the time is shifted back one hour,
                    // converted to UTC, and brought forward again before the conversion below.
                    if (sTime.IsDaylightSavingTime() == false && sTime.AddHours(-1).IsDaylightSavingTime() == true)
                    {
                        //サマータイム終了直後の時刻は、UTC経由で補正する
                        try
                        {
                            DateTime optTime = sTime.AddHours(-1);
                            optTime = optTime.ToUniversalTime() + TimeSpan.FromHours(1);
                            sTime = optTime.ToLocalTime();
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLine(e.ToString());
                        }
                    }
                    else if (sTime.IsDaylightSavingTime() == false)
                    {
                        // The hour right before local DST starts sets isCameraDST, which takes one
                        // hour off the final result.
                        if ((sTime.AddHours(1).IsDaylightSavingTime() == true))
                        {
                            isCameraDST = true;
                        }
                    }

                    Trace.WriteLine("src_time[" + sTime.ToString() + "], ToUniversalTime[" + sTime.ToUniversalTime() + "]");
                    // From here on sTime is UTC; the recorder offset is added to it.
                    sTime = sTime.ToUniversalTime();
                    // recorderTime is split into CRLF lines. The first field of the first line is
                    // the offset in minutes; later lines hold start,end ranges.
                    string[] filterBrace = Regex.Split(this.recorderTime, "\r\n");
                    string[] standardinfo = filterBrace[0].Split(',');
                    int difference = int.Parse(standardinfo[0]);
                    // The DST ranges are checked only when the first colon-separated field of
                    // summerinfo is 1 or 2.
                    int dstinfo = int.Parse(this.summerinfo.Split(':')[0]);
                    if (dstinfo == 1 || dstinfo == 2)
                    {
                        // The ranges are scanned from the second line on, and blank entries are
                        // skipped.
                        for (int i = filterBrace.Length - 1, j = 1; j <= i; j++)
                        {
                            standardinfo = filterBrace[j].Split(',');
                            if (string.IsNullOrEmpty(standardinfo[0]) || string.IsNullOrEmpty(standardinfo[1])) { continue; }
                            // With an offset of 540 minutes, 03:00 UTC becomes 12:00. If 12:00
                            // lies inside a range it becomes 13:00, or stays 12:00 when
                            // isCameraDST is set.
                            DateTime dateTime = sTime + TimeSpan.FromMinutes(difference);
                            if (DateTime.Parse(standardinfo[0]) <= dateTime && dateTime < DateTime.Parse(standardinfo[1]))
                            {
                                dateTime = dateTime + TimeSpan.FromHours(1);
                                if (isCameraDST == true)
                                {
                                    dateTime = dateTime.AddHours(-1);
                                }
                                return dateTime.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    // Outside every range only the offset applies, again less one hour when
                    // isCameraDST is set.
                    DateTime outInfo = sTime + TimeSpan.FromMinutes(difference);
                    if (isCameraDST == true)
                    {
                        outInfo = outInfo.AddHours(-1);
                    }
                    strDateTime = outInfo.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    standardinfo = null;
                    filterBrace = null;
                }
                else
                {
                    // Without recorder time-zone data the time is only reformatted in the
                    // invariant pattern, not shifted.
                    strDateTime = sTime.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                return strDateTime;
            }

            // An empty input returns an empty string, which makes the segment starters skip the
            // segment.
            return string.Empty;
        }
        #endregion

        #region FTPのプロパティのDispose
        /// <summary>
        /// プロパティのDispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Disposes the table and the three recorder clients and detaches the click timer
            // handler. Callers must not use the control after this.
            if (disposing)
            {
                m_db.Dispose();
                m_db = null;

                m_ClickTimer.Tick -= new EventHandler(m_ClickTimer_Tick);
                m_ClickTimer = null;

                if (this.PS_API != null)
                {
                    this.PS_API.Dispose();
                    this.PS_API = null;
                }
                if (this.evApi != null)
                {
                    this.evApi.Dispose();
                    this.evApi = null;
                }
                if (this.viApi != null)
                {
                    this.viApi.Dispose();
                    this.viApi = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released the resources, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region ウィンドウを閉じるボタンイベントハンドラ
        /// <summary>
        /// ウィンドウを閉じるボタンをクリックしたときのイベントルーチン
        /// メイン側へウィンドウを閉じたことを通知する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseImage_Down(object sender, MouseButtonEventArgs e)
        {
            // The mouse args are passed on as plain EventArgs; closing is left to the subscriber.
            if (onCloseWindow != null)
            {
                onCloseWindow(this, e);
            }
        }
        #endregion

        /// <summary>
        /// 画像出力用CD/DVDディスクへのダウンロードファイルの書込
        /// </summary>
        private void ExecuteBurnCDDVD()
        {
            // Viewer files go onto the disc only for the types that were downloaded, chosen by the
            // same P/CH rule as CopyViewer.
            if (this.norlalioFileCount > 0)
            {
                // The CH set does not include the second resource DLL that the P set adds.
                if (!Directory.Exists(ViewerPath_P) && Directory.Exists(ViewerPath_CH))
                {
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\CH\NX_Viewer.exe")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\CH\NX_Viewer.exe.manifest")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\CH\FileExtensionProc.exe")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\CH\autorun.inf")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\CH\version.txt")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\CH\ViewerResource_en.dll")));
                    this.burnNDViewerBinList.Add(new DirectoryItem(Path.GetFullPath(@".\Viewer\NXViewer\CH\bin")));
                }
                else
                {
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\P\NX_Viewer.exe")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\P\NX_Viewer.exe.manifest")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\P\FileExtensionProc.exe")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\P\autorun.inf")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\P\version.txt")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\P\ViewerResource_en.dll")));
                    this.burnFileList.Add(new FileItem(Path.GetFullPath(@".\Viewer\NXViewer\P\ViewerResource_jp.dll")));
                    this.burnNDViewerBinList.Add(new DirectoryItem(Path.GetFullPath(@".\Viewer\NXViewer\P\bin")));
                }
            }
            // The other viewer program is added once when any file of the second counted type was
            // downloaded.
            if (this.h3rFileCount > 0)
            {
                FileItem _f = new FileItem(Path.GetFullPath(@".\Viewer\" + ViewerForHD300));
                this.burnFileList.Add(_f);
            }
            // The disc drives are probed even when the CD/DVD box is unticked; the box is checked
            // only after the probe.
            MsftDiscMaster2 dm = null;
            bool isSelectDisc = false;
            try
            {
                bool isSupported = true;
                // IMAPI2 reports through IsSupportedEnvironment whether disc burning is available;
                // if not, no drive is chosen.
                dm = new MsftDiscMaster2Class();
                if (!dm.IsSupportedEnvironment)
                {
                    isSupported = false;
                }
                if (dm != null && isSupported)
                {
                    // Drives are visited in IMAPI2 order, and the first one whose current media is
                    // writable is kept.
                    foreach (String uniqueRecorderId in dm)
                    {
                        MsftDiscRecorder2 discRecorder = new MsftDiscRecorder2Class();
                        try
                        {
                            // A single pass: an exception from InitializeDiscRecorder or
                            // checkMedia just skips this drive.
                            do
                            {
                                discRecorder.InitializeDiscRecorder(uniqueRecorderId);
                                if (this.checkMedia(discRecorder) == true)
                                {
                                    this._burnData.uniqueRecorderId = discRecorder.ActiveDiscRecorder;
                                    isSelectDisc = true;
                                }
                            } while (false);
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (discRecorder != null)
                            {
                                // Each recorder COM object is released after the probe; the worker
                                // opens the chosen drive again by its id.
                                Marshal.ReleaseComObject(discRecorder);
                                discRecorder = null;
                            }
                        }
                        if (isSelectDisc == true)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dm != null)
                {
                    Marshal.ReleaseComObject(dm);
                    dm = null;
                }
            }
            try
            {
                // The burn is skipped unless CD/DVD is ticked; the run then ends here with
                // AfterDownloadSetting.
                if (this.BurnToCD.IsChecked == true)
                {
                    // Cancel is disabled while the disc is written; the run ends in
                    // backgroundBurnWorker_RunWorkerCompleted.
                    this.btn_Download_Cancel.IsEnabled = false;
                    if (isSelectDisc == true)
                    {
                        // The worker receives the shared _burnData, which holds the recorder id
                        // chosen above.
                        this.backgroundBurnWorker.RunWorkerAsync(this._burnData);
                        // 書込中
                        msg_str = RPanelResources.msg4170;
                        this.onFtpMassegeNotify(msg_str, null);
                        try
                        {
                            clsCtrlOpeLog.Srh.DVREvent.Write(clsCtrlOpeLog.Srh.DVREvent.OpeType.RECORD_DL_CD, false);
                        }
                        catch { }					
                    }
                    else
                    {
                        // ディスクメディアなし
                        msg_str = RPanelResources.msg4171;
                        this.onFtpMassegeNotify(msg_str, null);
                        AfterDownloadSetting();
                    }
                }
                else
                {
                    // Without a burn request the collected files just stay in the download folder.
                    AfterDownloadSetting();
                }
            }
            catch (Exception)
            {
                // ディスクメディアなし
                msg_str = RPanelResources.msg4171;
                this.onFtpMassegeNotify(msg_str, null);
                AfterDownloadSetting();
            }
        }

        /// <summary>
        /// Returns true when the drive holds media that the data-writer object supports; any
        /// exception counts as unsupported.
        /// </summary>
        private bool checkMedia(MsftDiscRecorder2 discRecorder)
        {
            MsftDiscFormat2Data discFormatData = null;
            try
            {
                discFormatData = new MsftDiscFormat2DataClass();
                // The format object is created only for this query and released in finally.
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

        private bool FileExists(String srcFile)
        {
            if (File.Exists(srcFile))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs on a pool thread: it opens the chosen drive, builds the file system image and
        /// writes it, storing 0, -1 or a COM error code in e.Result.
        /// </summary>
        private void backgroundBurnWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            // ---- スレッドローカルなデータエリアがあるのでカルチャを合わせる
            if (this._curCulture != System.Threading.Thread.CurrentThread.CurrentCulture)
            {
                // Culture settings are per thread, so the UI cultures are applied here before any
                // resource text is read.
                System.Threading.Thread.CurrentThread.CurrentCulture = this._curCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = this._curUICulture;
            }

            MsftDiscRecorder2 discRecorder = null;
            MsftDiscFormat2Data discFormatData = null;
            try
            {
                discRecorder = new MsftDiscRecorder2Class();
                BurnData burnData = (BurnData)e.Argument;
                // The drive is opened again by the id ExecuteBurnCDDVD stored.
                discRecorder.InitializeDiscRecorder(burnData.uniqueRecorderId);
                discFormatData = new MsftDiscFormat2DataClass();
                discFormatData.Recorder = discRecorder;
                discFormatData.ClientName = ClientName;
                // The media is closed after writing according to _closeMedia, which is true in the
                // shown code.
                discFormatData.ForceMediaToBeClosed = this._closeMedia;
                // ---- IMEMO:  IBurnVerification は、MsftDiscFormat2DataClass のインターフェイスで
                // ---- 定義されているが、 IDiscFormat2Data は、継承していないのでキャストして使う
                ((IBurnVerification)discFormatData).BurnVerificationLevel = this._verificationLevel;


                object[] multisessionInterfaces = null;
                // Media that is not blank has its sessions imported, so that CreateMediaFileSystem
                // can see existing content and refuse to write.
                if (!discFormatData.MediaHeuristicallyBlank)
                {
                    multisessionInterfaces = discFormatData.MultisessionInterfaces;
                }
                System.Runtime.InteropServices.ComTypes.IStream fileSystem;
                // Non-blank media, a cancel, or a build error gives -1 and no write.
                if (!this.CreateMediaFileSystem(discRecorder, multisessionInterfaces, out fileSystem))
                {
                    e.Result = -1;
                    return;
                }
                // Update events fire on this thread during Write and feed ReportProgress.
                discFormatData.Update += new DiscFormat2Data_EventHandler(discFormatData_Update);
                try
                {
                    // Write blocks until the whole image is on the disc or an error occurs.
                    discFormatData.Write(fileSystem);
                    e.Result = 0;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    // The error text is sent from this worker thread, so onFtpMassegeNotify
                    // subscribers receive it off the UI thread.
                    e.Result = ex.ErrorCode;
                    // ディスク書込エラー
                    msg_str = RPanelResources.msg4174;
                    msg_str = msg_str + "(" + ex.ErrorCode.ToString() + ")";
                    this.onFtpMassegeNotify(msg_str, null);
                }
                finally
                {
                    // The image stream is fully released whether the write succeeded or not.
                    if (fileSystem != null)
                    {
                        Marshal.FinalReleaseComObject(fileSystem);
                        fileSystem = null;
                    }
                }
                discFormatData.Update -= new DiscFormat2Data_EventHandler(discFormatData_Update);
                // The tray is ejected after a write attempt; errors thrown before this point skip
                // the eject.
                if (this._ejectMedia)
                {
                    discRecorder.EjectMedia();
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // COM errors from opening the drive or configuring the writer end up here with
                // their error code.
                e.Result = ex.ErrorCode;
                // ディスク書込エラー
                msg_str = RPanelResources.msg4174;
                msg_str = msg_str + "(" + ex.ErrorCode.ToString() + ")";
                this.onFtpMassegeNotify(msg_str, null);
            }
            catch (Exception)
            {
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
        /// Runs on the UI thread after DoWork and posts the completion message for a result of 0,
        /// else the write error, then resets the controls.
        /// </summary>
        private void backgroundBurnWorker_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            // 画像出力用ディスクへの書込が完了しました。(失敗時はディスク書込エラー)
            msg_str = 0.Equals(e.Result) ? RPanelResources.msg4172 : RPanelResources.msg4174;
            this.onFtpMassegeNotify(msg_str, null);

            AfterDownloadSetting();
        }

        /// <summary>
        /// Turns the writer's sector counts into a percentage and posts it each time it reaches the
        /// next 10-percent step.
        /// </summary>
        private void backgroundBurnWorker_ProgressChanged(Object sender, ProgressChangedEventArgs e)
        {
            try
            {
                int per = 0;

                BurnData burnData = (BurnData)e.UserState;
                string msg = null;


                if (burnData.task == BURN_MEDIA_TASK.BURN_MEDIA_TASK_PREPARING)
                {
                    msg = burnData.statusMessage;
                }
                else if (burnData.task == BURN_MEDIA_TASK.BURN_MEDIA_TASK_WRITING)
                {

                    switch (burnData.currentAction)
                    {
                        case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA:
                            // The sectors written so far are measured from the start address of
                            // the write.
                            long write = burnData.lastWrittenLba - burnData.startLba;
                            if (write > 0 && burnData.sectorCount > 0)
                            {
                                // For example, 4500 of 18000 sectors written gives 25 percent.
                                per = (int)((100 * write) / (burnData.sectorCount));
                                // 'Writing...'
                                msg = RPanelResources.msg4173;
                                msg += String.Format(" {0}%", per);
                            }
                            else
                            {
                                // 'Writing...'
                                msg = RPanelResources.msg4173;
                                msg += " 0%";
                            }
                            break;
                        default:
                            break;
                    }
                }

                // At 25 percent with the threshold at 10 a message is posted and the threshold
                // becomes 20. Messages thus come at most once per progress report, and a jump of
                // several steps raises the threshold by only 10.
                if (per >= targetParcent)
                {
                    if (msg != null)
                    {
                        this.onFtpMassegeNotify(msg, null);
                    }
                    // Once capped at 100, every report at 100 percent posts a message again.
                    targetParcent = targetParcent + 10;
                    if (targetParcent >= 100)
                    {
                        targetParcent = 100;
                    }
                }
            }
            catch (Exception)
            {
                //swallow
            }
        }

        /// <summary>
        /// IMAPI2 progress callback, run on the worker thread during Write. It copies the progress
        /// into _burnData or, on a pending cancel, stops the write.
        /// </summary>
        private void discFormatData_Update([In, MarshalAs(UnmanagedType.IDispatch)] Object sender, [In, MarshalAs(UnmanagedType.IDispatch)]  Object progress)
        {
            try
            {
                // CancelWrite on the sender makes Write return early.
                if (this.backgroundBurnWorker.CancellationPending)
                {
                    //キャンセル要求を受けた
                    IDiscFormat2Data discFormatData = (IDiscFormat2Data)sender;
                    discFormatData.CancelWrite();
                    return;
                }

                // The progress object is cast to the event-args interface to read the LBA and time
                // values.
                IDiscFormat2DataEventArgs args = (IDiscFormat2DataEventArgs)progress;
                this._burnData.task = BURN_MEDIA_TASK.BURN_MEDIA_TASK_WRITING;
                this._burnData.elapsedTime = args.ElapsedTime;
                this._burnData.remainingTime = args.RemainingTime;
                this._burnData.totalTime = args.TotalTime;
                this._burnData.currentAction = args.CurrentAction;
                this._burnData.startLba = args.StartLba;
                this._burnData.sectorCount = args.SectorCount;
                this._burnData.lastReadLba = args.LastReadLba;
                this._burnData.lastWrittenLba = args.LastWrittenLba;
                this._burnData.totalSystemBuffer = args.TotalSystemBuffer;
                this._burnData.usedSystemBuffer = args.UsedSystemBuffer;
                this._burnData.freeSystemBuffer = args.FreeSystemBuffer;
                // The shared _burnData object itself is passed rather than a copy, so
                // ProgressChanged sees the latest values written by this callback.
                this.backgroundBurnWorker.ReportProgress(0, this._burnData);
            }
            catch (Exception)
            {
                //swallow
            }
        }

        /// <summary>
        /// Builds an ISO9660/Joliet image with the collected files and directories at the root, and
        /// returns false for used media, a cancel or any error.
        /// </summary>
        private bool CreateMediaFileSystem(IDiscRecorder2 discRecorder, Object[] multisessionInterfaces, out System.Runtime.InteropServices.ComTypes.IStream dataStream)
        {
            MsftFileSystemImage fsi = null;
            try
            {
                fsi = new MsftFileSystemImageClass();
                // The recorder's media decides the default image settings, such as capacity,
                // before the file systems are chosen.
                fsi.ChooseImageDefaults(discRecorder);
                fsi.FileSystemsToCreate = FsiFileSystems.FsiFileSystemISO9660 | FsiFileSystems.FsiFileSystemJoliet; 
                DateTime dt = DateTime.Now;

                // The volume is named after the current time in the yyyyMMddHHmmss pattern, 14
                // digits, and the literal is kept for the case where formatting fails.
                string volumeName = "ASM970";
                try
                {
                    volumeName = dt.ToString("yyyyMMddHHmmss");
                }
                catch
                {
                    volumeName = "ASM970";
                }

                fsi.VolumeName = volumeName;
                
                // Importing the previous sessions fills DirectoryCount and FileCount from the disc
                // so that the check below can see them.
                if (multisessionInterfaces != null)
                {
                    fsi.MultisessionInterfaces = multisessionInterfaces;
                    fsi.ImportFileSystem();
                }
                // The root counts as one directory, so any imported folder or file means the disc
                // already has content, and nothing is written.
                if (fsi.DirectoryCount > 1 || fsi.FileCount > 0)
                {
                    // ---- 既にディレクトリやファイルが存在する場合は書き込まない
                    dataStream = null;
                    return false;
                }
                // Every file and directory is added directly under the disc root; no subfolders
                // are created for the downloads.
                IFsiDirectoryItem rootItem = fsi.Root;

                foreach (var _f in this.burnFileList)
                {
                    if (this.backgroundBurnWorker.CancellationPending)
                    {
                        break;
                    }
                    // A file that cannot be added is reported and skipped; the rest of the image
                    // is still built.
                    if (!_f.AddToFileSystem(rootItem))
                    {
                        // IMEMO: 途中で失敗したら、通知してあきらめる
                        msg_str = RPanelResources.msg4175;
                        msg_str = msg_str + "(" + _f.Path + ")";
                        this.onFtpMassegeNotify(msg_str, null);
                    }
                }

                // Directories are added after the files, including the viewer's bin folder with
                // its contents.
                foreach (var _f in this.burnNDViewerBinList)
                {
                    if (this.backgroundBurnWorker.CancellationPending)
                    {
                        break;
                    }
                    if (!_f.AddToFileSystem(rootItem))
                    {
                        // IMEMO: 途中で失敗したら、通知してあきらめる
                        msg_str = RPanelResources.msg4175;
                        msg_str = msg_str + "(" + _f.Path + ")";
                        this.onFtpMassegeNotify(msg_str, null);
                    }
                }

                // The lists are emptied once staged, so a later run cannot burn these entries
                // again.
                this.burnFileList.Clear();
                this.burnNDViewerBinList.Clear();
                // A cancel that arrived while files were being added discards the image.
                if (this.backgroundBurnWorker.CancellationPending)
                {
                    dataStream = null;
                    return false;
                }

                // The image stream is produced only after every item has been added.
                dataStream = fsi.CreateResultImage().ImageStream;
                
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // ディスク書込エラー
                msg_str = RPanelResources.msg4174;
                msg_str = msg_str + "(" + ex.ErrorCode.ToString() + ")";
                this.onFtpMassegeNotify(msg_str, null);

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
                if (fsi != null)
                {
                    Marshal.ReleaseComObject(fsi);
                    fsi = null;
                }
            }
            // ---- 成功したら、true ----
            return true;
        }

        /// <summary>
        /// SDownload格納のDataTable追加し、アクセス可能
        /// </summary>
        /// <param name="dt"></param>
        public void SetASR500CamID(System.Data.DataTable dt)
        {
            // The table is copied, so the lookups use a snapshot taken when it was set.
            if (this.ASR500CamID != null) { this.ASR500CamID = null; }
            this.ASR500CamID = dt.Copy();
        }

        /// <summary>
        /// SDownload格納のDataTable追加し、アクセス可能
        /// </summary>
        /// <param name="dt"></param>
        public void SetVISVRCamID(System.Data.DataTable dt)
        {
            // Copied for the same reason as ASR500CamID; RecRdd_GetVISVRCamID passes it to
            // XMLServerInfo.
            if (this.VISVRCamID != null) { this.VISVRCamID = null; }
            this.VISVRCamID = dt.Copy();
        }

        /// <summary>
        /// Returns 1 when the operator declines the audio warning and 0 otherwise. Every job is
        /// marked allowed first; only device-type 500 jobs with audio are checked against the
        /// recorder.
        /// </summary>
        private int DownloadVideoAudioCheck()
        {
            bool showCautionDlg = false;

            foreach (SDownload sd in this.SDownloadList)
            {
                // Every job starts as allowed, so non-audio jobs and other device types keep
                // IsDownloadVideoAudio at 1.
                sd.IsDownloadVideoAudio = 1;

                if (sd.DataType != 1) { continue; }

                // ASR500以外は対象外
                if (sd.DeviceType != DEVICE_TYPE_ASR500) { continue; }

                // The check returns -1 when the address or connection fails. Only 0 triggers the
                // warning, so an unreachable recorder does not block the run here.
                sd.IsDownloadVideoAudio = ASR500DownloadVideoAudioCheck(sd);

                // 音声付き録画期間がフルタイムではない
                if (sd.IsDownloadVideoAudio == 0)
                {
                    // The warning is shown at most once per run; after OK, further jobs without
                    // full-time audio are accepted silently.
                    if (showCautionDlg == false)
                    {
                        msgDialog dlgMsg = new msgDialog(iconSelect.BALLOON_QUESTION,
                                                         RPanelResources.DownloadCautionAudioNotFulltimeOk,
                                                         null,
                                                         RPanelResources.DownloadCautionAudioNotFulltimeCancel,
                                                         RPanelResources.DownloadCautionAudioNotFulltime);
                        dlgMsg.Topmost = true;
                        dlgMsg.ShowDialog();

                        // The pressed button is identified by its label text from the resources.
                        if (dlgMsg.isPushButton == RPanelResources.DownloadCautionAudioNotFulltimeOk)
                        {
                            showCautionDlg = true;
                        }
                        else
                        {
                            // 「OK」を押さなかったのでキャンセル処理
                            return 1;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Opens a temporary connection to ask whether audio covers the whole window. It returns
        /// the recorder's answer, or -1 if the address or connection fails.
        /// </summary>
        private int ASR500DownloadVideoAudioCheck(SDownload da)
        {
            int isDivOver = 0;

            //ホスト名を解決する
            string retIp = "";
            if ( !(new ClsResolveHostName()).ResolveHostName(da.IPAddress , TIMER_RESOLVEHOST_VAL , ref retIp ))
            {
                return -1;
            }

            // A separate client is used, so the shared evApi connection and its event handlers are
            // not touched.
            UserEvAPI checkApi = new UserEvAPI();
            checkApi.IPAddr = retIp;
            checkApi.Port = (ushort)(da.HttpPort);
            checkApi.UserName = da.UserName;
            checkApi.Password = da.Password;
            checkApi.HttpTimeout = 3;

            Trace.WriteLine("evapi open");

            if (checkApi.Open() < 0)
            {
                Trace.WriteLine("evapi open err");
                return -1;
            }

            string sTime = string.Empty;
            string eTime = string.Empty;

            // The job's full window is checked, not the DivTime segments used later by the
            // download.
            sTime = da.StartTime.ToString("yyyy/MM/dd HH:mm:ss");
            eTime = da.EndTime.ToString("yyyy/MM/dd HH:mm:ss");

            if (!string.IsNullOrEmpty(sTime) && !string.IsNullOrEmpty(eTime))
            {
                int chnl = da.CameraChnl;
                // Same camera index mapping as the download: channel minus one, replaced by the
                // index from ASR500CamID, or uint.MaxValue when no id is found.
                uint cameraId = (uint)(chnl - 1);

                Trace.WriteLine("### getASR500CameraID(" + chnl.ToString() + "," + retIp);
                string strCameraID = XMLServerInfo.getASR500CameraID((short)chnl, retIp, ASR500CamID);
                if (!string.IsNullOrEmpty(strCameraID))
                {
                    cameraId = (uint)checkApi.CameraID2Index(Convert.ToUInt32(strCameraID));
                }
                else
                {
                    Trace.WriteLine("[ERROR] ASC970から情報取得できていない");
                    cameraId = uint.MaxValue;
                }

                // The result is stored as IsDownloadVideoAudio; 0 disables audio for the job in
                // the segment starter.
                isDivOver = checkApi.IsDownloadVideoAudio(cameraId, sTime, eTime, 0x80000104);
            }

            Trace.WriteLine("evapi close");
            // The connection is closed on every path that opened it.
            checkApi.Close();

            checkApi = null;

            return isDivOver;
        }

        /// <summary>
        /// DataTable.Select用の文字列値をエスケープする
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            // Doubling single quotes keeps a value inside a quoted DataTable filter literal, so
            // "a'b" becomes "a''b".
            return (value == null) ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 現在の共通IFの情報から、カメラIDを取得する処理（miniNVR/VisServer）
        /// </summary>
        /// <param name="strIPA">IPアドレス</param>
        /// <param name="iPort">ポート</param>
        /// <param name="channel">チャネル</param>
        /// <param name="searchDateTime">録画検索日</param>
        /// <returns>VisServer側のカメラID</returns>
        private int RecRdd_GetVISVRCamID(string strIPA, int iPort, int channel, DateTime searchDateTime)
        {
            // Returns the recorder camera id for a channel, or 0 when there is no history, no
            // match, or any error.
            int cameraId = 0;
            string ipStr = strIPA;

            // Without history there is nothing to match, so no camera id can be found.
            if (this.backupHistory == null) { return cameraId; }            //Nullは意味なし
            // A private copy is filtered, so changes by SetRecorderHistory during the lookup do
            // not affect it.
            System.Data.DataTable wrkHistory = this.backupHistory.Copy();   //ローカルでも持つ

            try
            {
                if (wrkHistory.Rows.Count > 0)
                {
                    // The search time is turned into a yyyyMMddHHmmss number and compared with the
                    // numeric StartTime and EndTime columns of the history.
                    long duration = 0;
                    // 録画検索日をlongに変換 string→long
                    if (!long.TryParse(searchDateTime.ToString("yyyyMMddHHmmss"), out duration))
                    {
                        // If the search time cannot be turned into a number, the current UTC time
                        // is used instead.
                        if (!long.TryParse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"), out duration))
                        {
                            return cameraId;
                        }
                    }
                    
                    // Selects history entries whose main or backup address and port match and
                    // whose StartTime/EndTime interval contains the search time.
                    string cameraSelect = "";
                    cameraSelect = "";
                    cameraSelect += "( ";
                    cameraSelect += "( ";
                    // The address is escaped because it is placed inside quotes; the port is
                    // inserted as text and compared as a quoted string.
                    cameraSelect += "( (MainIPA = '" + EscapeFilterValue(strIPA) + "' ) AND ( MainPort = '" + iPort + "' ) )";
                    cameraSelect += " OR ";
                    cameraSelect += "( (BackupIPA = '" + EscapeFilterValue(strIPA) + "' ) AND ( BackupPort = '" + iPort + "' ) )";
                    cameraSelect += " )";
                    cameraSelect += " AND ";
                    cameraSelect += "( ";
                    cameraSelect += "(StartTime <= " + duration + ") AND (EndTime >= " + duration + ") ";
                    cameraSelect += " )";
                    cameraSelect += " )";

                    System.Data.DataRow[] wrkrows = wrkHistory.Select(cameraSelect);
                    // Only the first match counts; its main address replaces strIPA for the
                    // camera-id lookup.
                    for (int rows = 0; rows < wrkrows.Length; rows++)
                    {
                        ipStr = (string)wrkrows[rows]["MainIPA"];
                        break;
                    }                     
                    
                }
                // With no match the original address is used.
                string id = XMLServerInfo.getVISVRCameraID((short)channel, ipStr, VISVRCamID);
                if (!string.IsNullOrEmpty(id)) 
                {
                    // Convert.ToInt32 throws on non-numeric text; the catch then logs it and 0 is
                    // returned.
                    cameraId = Convert.ToInt32(id);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("RecRdd_GetVISVRCamID:Error" + e.Message);
            }
            wrkHistory = null;
            return cameraId;
        }

        /// <summary>
        /// 録画履歴から、現在のダウンロード先(メイン/バックアップ)の接続情報を設定する。
        /// 画面表示しているものと録画ダウンロードを行うものを一致させるため。
        /// </summary>
        private void RecRdd_SetCurrentVISVRforDownload(ref SDownload da)
        {
            // For device type 600, picks the main or backup connection valid now from the history
            // and writes it into da.
            if (this.backupHistory == null) { return; }            //Nullは意味なし
            System.Data.DataTable wrkHistory = this.backupHistory.Copy();   //ローカルでも持つ

            try
            {
                if (wrkHistory.Rows.Count > 0)
                {
                    // The current UTC time is the reference, so the choice reflects the recorder
                    // in use now, not at recording time.
                    long duration = 0;
                    // 録画検索日をlongに変換 string→long
                    if (!long.TryParse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"), out duration))
                    {
                        // An unparsable timestamp leaves da unchanged.
                        return;
                    }

                    string cameraSelect = "";
                    cameraSelect = "";
                    cameraSelect += "( ";
                    cameraSelect += "( ";
                    // Same main-or-backup and time-window filter as in RecRdd_GetVISVRCamID, keyed
                    // on the resolved address and the job's port.
                    cameraSelect += "( (MainIPA = '" + EscapeFilterValue(da.IPA) + "' ) AND ( MainPort = '" + da.HttpPort + "' ) )";
                    cameraSelect += " OR ";
                    cameraSelect += "( (BackupIPA = '" + EscapeFilterValue(da.IPA) + "' ) AND ( BackupPort = '" + da.HttpPort + "' ) )";
                    cameraSelect += " )";
                    cameraSelect += " AND ";
                    cameraSelect += "( ";
                    cameraSelect += "(StartTime <= " + duration + ") AND (EndTime >= " + duration + ") ";
                    cameraSelect += " )";
                    cameraSelect += " )";

                    // The first matching entry decides; both branches break after one row.
                    System.Data.DataRow[] wrkrows = wrkHistory.Select(cameraSelect);
                    for (int rows = 0; rows < wrkrows.Length; rows++)
                    {
                        // RecType 0 selects the main entry, any other value the backup entry.
                        // RecType, MainPort and BackupPort must be Int16 columns, otherwise the
                        // unboxing casts throw and da may be left partly updated.
                        if ((short)wrkrows[rows]["RecType"] == 0)
                        {
                            da.IPA = (string)wrkrows[rows]["MainIPA"];
                            da.HttpPort = (short)wrkrows[rows]["MainPort"];
                            da.UserName = (string)wrkrows[rows]["MainUsername"];
                            da.Password = (string)wrkrows[rows]["MainPassword"];
                            break;                            
                        }
                        else
                        {
                            da.IPA = (string)wrkrows[rows]["BackupIPA"];
                            da.HttpPort = (short)wrkrows[rows]["BackupPort"];
                            da.UserName = (string)wrkrows[rows]["BackupUsername"];
                            da.Password = (string)wrkrows[rows]["BackupPassword"];
                            break;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // An error is only logged; the download goes on with whatever da holds.
                Trace.WriteLine("RecRdd_GetCurrentVISVRforDownload:Error:" + e.Message);
            }
            wrkHistory = null;
            return;
        }

        /// <summary>
        /// 検索結果フィルタの終了時刻をレジストリより取得して設定する。
        /// </summary>
        private void SetVIRegValue(LibVIAPILight obj)
        {
            // Without a client there is nothing to configure.
            if (null == obj)
            {
                return;
            }

            int regVal =  (new CALRIVEX.Lib.RegistryAccess.ClsRegAccess()).getRegData(@"SOFTWARE\Lorvolin\ASM970\Monitor\Play"
                                                                                    , "VISearchResultFilterEndTime"
                                                                                    , 60 );

            // The value is copied into the client once, at setup, and is not read again.
            obj.SearchResultFilterEndTime = regVal;
        }
    }
}
