/*
 * Holds the monitor window's state for up to 16 user views, along with its timers, display
 * constants and playback command words, and handles events from the fisheye-correction dialog.
 * Per-view state lives in parallel int arrays indexed by view number. Each view also has an entry
 * in UserViewCtrls. When the dialog reports a moved crop frame, the crop size and the four
 * crop-area positions are read back from it. They go first to the selected view, then to every
 * other visible view showing the same address and channel, and the result is stored in
 * FisheyeCropInfo under an "address channel" key. A fatal dialog error shows a topmost modal
 * message and then closes the dialog. The closing handler detaches the three dialog handlers and
 * drops the reference, which tells the other handlers that no dialog is open.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.monitor.Properties;
using System.Diagnostics;
using System.Data;
using System.Text;
using CALRIVEX.Lib.Common;
using System.Windows.Interop;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.monitor.RemoteTransObject;

namespace CALRIVEX.monitor
{
    /// <summary>
    /// FrmMonitor.xaml の相互作用ロジック
    /// </summary>
    public partial class FrmMonitor : Window
    {
        //#region 変数
        /// <summary>表示可能な最大のカメラ数初期値(４画面表示)</summary>
        private const int MAX_COUNT_VIEW = 16;//20150623 Featuer#11624表示可能な最大のカメラ数 ※4*4
        /// <summary>UserView の リスト</summary>
        private List<UserView> UserViewCtrls;
        /// <summary>ユーザＥｖＡＰＩの リスト</summary>
        private Dictionary<string, CALRIVEX.Lib.EvApi.UserEvAPI> ASR500MultiLiveCtrls;
        /// <summary>現在選択象限</summary>
        private DIV Now_Div_Id;
        /// <summary>以前選択象限</summary>
        private DIV Old_Div_id;
        /// <summary>現在の画面分割番号</summary>
        private short Now_Disp_Pattern;
        /// <summary>以前画面分割番号</summary>
        private short Old_Disp_Pattern;

        /// <summary>ユーザView表示・非表示状態(0:非表示、1:コンテナ選択、2:表示中)(PlayLive)</summary>
        private int[] UsrViewVisible;
        /// <summary>ユーザView接続中フラグ(0:未接続、1:接続中)(PlayLive)</summary>
        private int[] UsrViewConnecting;
        /// <summary>ユーザView同期状態(0:送信、1:受信、2:受信完了、3:送信のみ、4:途中録画再生)(PlayLive)</summary>
        private int[] UsrViewSync;
        /// <summary>デコーダからの再生状態取得結果　0：STOP, 1：PLAY, 2: PAUSE</summary>
        private int[] UsrViewPlayState;
        /// <summary>デコーダへ送信する再生状態の設定"PLAY","PAUSE","STEP","IFRAME","TOUR"など</summary>
        private int[] UserViewPlayStep;
        /// <summary>ユーザViewのツアー再生状態 0：停止中、1：ツアー実行中</summary>
        private int[] UsrViewTourStatus;

        /// <summary>ASR500ユーザ数保持リスト</summary>
        public DataTable ASR500CamID;
        /// <summary>VISVRカメラリスト</summary>
        public DataTable VISVRCamID;
        /// <summary>奇怪歪補正用CGIデコーダ</summary>
        private ClsCGIDecode CgiDecoeder;
        /// <summary>ログ出力用クラス</summary>
        private ClsOutputLog OutputLog = null;
        /// <summary>モニタタイマ周期（ミリ秒）</summary>
        private const int TIMER_INTERVAL = 1000;//20150623 Featuer#11624noticefeetimer
        /// <summary>モニタタイマ</summary>
        private DispatcherTimer processTimer;
        /// <summary>モニタタイマ</summary>
        private DispatcherTimer chkMonStatusTimer;
        /// <summary>デバック用ログフォルダパス</summary>
        private string tool_LogDir;
        /// <summary>制御モジュールからの再生/停止要求受付許可フラグ（true: 許可中）</summary>
        private bool playbackControllerStart;
        /// <summary>リストア機能での画像表示中のモニタウインドウ数</summary>
        private int MonitorWindowNumber;
        /// <summary>MPEG4配信する際の各ユーザビュー専用PortNo</summary>
        private int[] _mpeg4PortNumber;

        /// <summary>MPEG4配信する際の各ユーザビュー専用PortNoの開始番号</summary>
        private const int MPEG4_PORT_START_NUM = 2000;//20150623 Featuer#11624固定値を定数化
        /// <summary>MPEG4配信する際の各ユーザビュー専用PortNoの開始番号から割当て範囲</summary>
        private const int MPEG4_PORT_RANGE = 1000;//20150623 Featuer#11624固定値を定数化
        /// <summary>MJPEGフレームレートのMAX設定値</summary>
        private const int MAX_FRAME_RATE = 300;//20150623 Featuer#11624固定値を定数化

        /// <summary>日時表示フォーマット(0:なし、1:年月日、2:曜日付き)</summary>
        private int m_DayFormat;
        /// <summary>時間表示フォーマット(0:時分、1:時分秒)</summary>
        private int m_TimeFormat;
        /// <summary>カメラタイトル</summary>
        private string m_CaltureName;
        /// <summary>MJPEGフレームレート</summary>
        private int m_JpegRate;
        /// <summary>MJPEGフレームレート(15fps以下設定モード時の設定値)</summary>
        private int m_JpegRateSetting;
        /// <summary>クイックシンク、クイック映像出力(0:OFF、1:ON)</summary>
        private int m_QuickSyncVideo;
        /// <summary>スムース倍速再生設定(0:OFF、1:ON)</summary>
        private int mSmoothFastPlay;
        /// <summary>スムース倍速LIVE時刻同期再生設定(0:OFF、1:ON)</summary>
        private int mSmoothFastLive;
        /// <summary>デコードバッファ枚数(0:自動、1:可変、2:30枚などの負荷の少ない動作)</summary>
        private int mDecBufferNum;
        /// <summary>表示モード(0:60%表示 1:100%表示)</summary>
        private int m_DispMode;
        /// <summary>端末毎のH.264再生色域設定(0:AUTO, 1:強制SD, 2:強制HD)</summary>
        private int m_H264ColorRangeMode;

        /// <summary>表示チャンネルの初期値</summary>
        private int DEFAULT_DISP_CH { get { return 1; } }

        /// <summary>
        /// 画像表示画面のコンテナ作成モード
        /// true:  特定の管理サーバで接続可能端末数が超過しているため、
        ///         画面表示時に実際に接続する管理サーバへ再ログインして表示を行う
        /// false: モニタタケ゛から直接カメラへログインして表示を行う
        /// </summary>
        public bool flgUseMonToCon
        {
            // Plain pass-through to _flgUseMonToCon, with no validation or change notification, so
            // setting it only changes the stored flag.
            get { return _flgUseMonToCon; }
            set { _flgUseMonToCon = value; }
        }

        /// <summary>往復連携用:モニタ画面からのログインか判定用フラグ
        /// true:  特定の管理サーバで接続可能端末数が超過しているため、
        ///         画面表示時に実際に接続する管理サーバへ再ログインして表示を行う
        /// false: モニタタケ゛から直接カメラへログインして表示を行う
        /// </summary>
        private bool _flgUseMonToCon;

        /// <summary>往復連携用:Server側ClsServerオブジェクト </summary>
        private ClsServer ms;
        /// <summary>往復連携用:Client側ClsClientオブジェクト </summary>
        private ClsClient mc;

        /// <summary>親画面には、 MonitorUser クラスで格納</summary>
        public int UserID { get; set; }

        //PlayLive機能/SyncPlay機能の時刻表示テキスト
        public string TIME_FORMAT_TEXT
        {
            // A fixed custom format with a 24-hour clock and zero-padded fields. For example, 9
            // seconds past five past two in the afternoon renders its time part as 14:05:09, and
            // the whole text always has the same length.
            get { return "yyyy/MM/dd HH:mm:ss"; }
        }


        /// <summary>表示領域ウインドウの幅</summary>
        private double m_lngDispWidth;
        /// <summary>表示領域ウインドウの高さ</summary>
        private double m_lngDispHeight;

        /// <summary>推奨解像度高さ</summary>
        private int Recommended_Res_Height { get { return 1024; } }
        /// <summary>推奨解像度幅</summary>
        private int Recommended_Res_Width { get { return 1280; } }
        /// <summary>固定16:9 の解像度高さ</summary>
        private int Fix_16_9_Res_Heigt { get { return 1080; } }
        /// <summary>固定16:9 の解像度幅</summary>
        private int Fix_16_9_Res_Width { get { return 1920; } }

        /// <summary>解像度幅 VGA</summary>
        private int RES_VGA { get { return 640; } }
        /// <summary>解像度幅 QVGA</summary>
        private int RES_QVGA { get { return RES_VGA / 2; } }
        /// <summary>解像度幅 4VGA</summary>
        private int RES_4VGA { get { return RES_VGA * 2; } }
        /// <summary>解像度幅 QQVGA</summary>
        private int RES_QQVGA { get { return RES_VGA / 4; } }
        /// <summary>解像度幅 2992</summary>
        private int RES_2992 { get { return 2992; } }
        /// <summary>解像度幅 2816</summary>
        private int RES_2816 { get { return 2816; } }
        /// <summary>解像度幅 2560</summary>
        private int RES_2560 { get { return 2560; } }
        /// <summary>解像度幅 2048</summary>
        private int RES_2048 { get { return 2048; } }
        /// <summary>解像度幅 1920</summary>
        private int RES_1920 { get { return 1920; } }
        /// <summary>解像度幅 1280</summary>
        private int RES_1280 { get { return 1280; } }
        /// <summary>解像度幅 800</summary>
        private int RES_800 { get { return 800; } }

        /// <summary>リトライタイマ周期（ミリ秒）</summary>
        private int Retry_TIMER_INTERVAL { get { return 60000; } }

        /// <summary>西暦の上２桁</summary>
        private string m_str_21st { get { return "20"; } }

        /// <summary>リトライタイマ</summary>
        private DispatcherTimer RetryTimer;
        /// <summary>NoticeMonitor通知用タイマ</summary>
        private DispatcherTimer NoticeMonitorTimer;
        /// <summary>PlayLive機能のNoticeMonitor通知結果を格納するワークエリア</summary>
        private bool flgNoticeMonSelect;

        //定数
        private const int DeviceType_ASR500 = 500;
        /// <summary>
        /// Paired with DeviceType_ASR500 above; the two numeric codes must stay distinct so a type
        /// value can tell the two apart.
        /// </summary>
        private const int DeviceType_VISVR = 600;
        /// <summary>PlayControl の録画形式エラー（エラー番号の下3桁）</summary>
        private const int EVWRI_ERR_REC_FORMAT = -1003;
        /// <summary>
        /// Each command constant's text equals its name without the STR_ prefix, for example
        /// STR_NEXTFRAME is "NEXTFRAME", so renaming a constant must not change its string value.
        /// </summary>
        private const string STR_PLAY = "PLAY";                                        //PLAY
        private const string STR_PAUSE = "PAUSE";                                       //PAUSE
        private const string STR_STOP = "STOP";                                        //STOP
        private const string STR_BPLAY = "BPLAY";                                       //BPLAY
        private const string STR_FF = "FF";                                          //FF
        private const string STR_REW = "REW";                                         //REW
        private const string STR_NEXTFRAME = "NEXTFRAME";                                  //NEXTFRAME
        private const string STR_PREVFRAME = "PREVFRAME";                                  //PREVFRAME
        private const string STR_NEXTSKIP = "NEXTSKIP";                                   //NEXTSKIP
        private const string STR_PREVSKIP = "PREVSKIP";                                   //PREVSKIP
        private const string STR_GOTODATE = "GOTODATE";                                   //GOTODATE
        private const string STR_GOTOLAST = "GOTOLAST";                                   //GOTOLAST
        private const string STR_SETRATE = "SETRATE";                                    //SETRATE


        #region SyncPlay機能用

        /// <summary>SyncPlay機能のリトライタイマ</summary>
        private DispatcherTimer SyncPlayTimer;
        /// <summary>SyncPlay機能のユーザ間通信時の接続情報</summary>
        private SyncConnectState nSyncConnectState;

        /// <summary>SyncPlay機能でプライバシーマスクダイアログを表示したかどうかを判定</summary>
        private bool blnPrivacyMaskOnPlay;

        /// <summary>
        /// DECCAM12951/DECCMND11346対応
        /// between monitor and Decoder.
        /// true : Monitor at client side, Decoder at server side
        /// false: Monitor at server side, Decoder at client side
        /// </summary>
        private bool blnUseAsDecoder;

        //定数// DECCAM12951/DECCMND11346対応
        /// <summary>SyncPlay同期情報(プライバシーマスクの初期値)</summary>
        private string STR_SYNC_PLAYMASK
        {
            get { return "0000000000000000000000000000000000000000000000000000000000000000"; }
        }

        /// <summary>SyncPlay同期情報(「途中から録画再生中」)</summary>
        private string STR_SYNC_START { get { return "START"; } }


        /// <summary>SyncPlay同期情報(「PAUSE状態」or「非表示状態」)</summary>
        private string STR_SYNC_STOP { get { return "STOP"; } }

        /// <summary>
        /// Treats the On and Off audio-receive buttons as one unit: the setter gives both the same
        /// visibility, while the getter reports only the On button's.
        /// </summary>
        private Visibility Btn_AudioRcvMarkVisible
        {
            get
            {
                return Btn_AudioRecive_On.Visibility;
            }
            set
            {
                // CheckAccess is true only on the window's UI thread; any other thread must not
                // touch the buttons directly and takes the marshalled path below.
                if (this.Dispatcher.CheckAccess())
                {
                    Btn_AudioRecive_Off.Visibility = value;
                    Btn_AudioRecive_On.Visibility = value;
                }
                else
                {
                    // The lambda captures the setter's value, so the UI thread applies exactly the
                    // visibility that was requested.
                    Action delegate1 = delegate
                    {
                        Btn_AudioRecive_Off.Visibility = value;
                        Btn_AudioRecive_On.Visibility = value;
                    };
                    // Dispatcher.Invoke is synchronous, so the calling thread waits at Render
                    // priority until both buttons have changed, and later code on that thread sees
                    // the new state.
                    Dispatcher.Invoke(DispatcherPriority.Render, delegate1);
                }
            }
        }

        /// <summary>
        /// Same pattern as the receive marks, applied to the audio-send button pair; the getter
        /// reads only the On button.
        /// </summary>
        private Visibility Btn_AudioSndMarkVisible
        {
            get
            {
                return Btn_AudioSend_On.Visibility;
            }
            set
            {
                // Off the UI thread the button update is marshalled below; on the UI thread it is
                // applied at once.
                if (this.Dispatcher.CheckAccess())
                {
                    Btn_AudioSend_Off.Visibility = value;
                    Btn_AudioSend_On.Visibility = value;
                }
                else
                {
                    Action delegate2 = delegate
                    {
                        Btn_AudioSend_Off.Visibility = value;
                        Btn_AudioSend_On.Visibility = value;
                    };
                    // Blocks the caller until the UI thread has applied the visibility, keeping
                    // its order relative to the caller's later steps.
                    Dispatcher.Invoke(DispatcherPriority.Render, delegate2);
                }
            }
        }

        /// <summary>スナップショットボタンの有効・無効</summary>
        private bool Btn_SnapshotIsEnable
        {
            // Reads the snapshot button's current enabled state directly.
            get
            {
                return BtnSnapShot.IsEnabled;
            }
            set
            {
                // Checks access on the button's own dispatcher rather than the window's, then
                // applies the change directly or marshals it.
                if (BtnSnapShot.Dispatcher.CheckAccess())
                {
                    BtnSnapShot.IsEnabled = value;
                }
                else
                {
                    Action delegate3 = delegate
                    {
                        BtnSnapShot.IsEnabled = value;
                    };
                    // Synchronous Render-priority invoke; the caller continues only after the
                    // button's enabled state has changed.
                    BtnSnapShot.Dispatcher.Invoke(DispatcherPriority.Render, delegate3);
                }
            }
        }

        /// <summary>
        /// RD録画機能：再生中のリストA、Bの最小時刻
        /// RD録画機能：再生中のリストAの最小時刻
        /// </summary>
        private Dictionary<int, string> _HlsChkIPAPortList;
        /// <summary>
        /// RD録画機能：RD録画のリストAステータスを未取得のIP:Port番号（録画サーバ単位）：0=未取得、1=取得済み
        /// RD録画機能：再生中のリストAの録画時刻に録画中か
        /// </summary>
        private Dictionary<string, int> _HlsChkRecStatusList;
        /// <summary>
        /// RD録画機能：常設のレコーダーのIPアドレス保持リスト
        /// </summary>
        private Dictionary<string, int> _MainRecorderList;

        /// <summary>
        /// RD録画機能：録画再生する録画サーバの履歴テーブル
        /// DataTable
        /// UserViewNo　: ユーザビューの番号
        /// RecIpAddrPort:　接続している録画サーバのIPアドレス:ポート番号
        /// </summary>
        private System.Data.DataTable _RecRddHistoryTable;

        /// <summary>RD録画機能：各ユーザビューの再生中の録画時刻ステータス</summary>
        private System.Data.DataTable _RecRddStatusTable;

        /// <summary>RD録画機能：再生中のプレイバックマスタテーブルの時系列順リスト</summary>
        private List<ClsPlaybackList> _RecRddPlaybackList;

        /// <summary>
        /// RD録画機能に関するタイマー
        /// 再生中、接続中の録画サーバがプレイバックマスタテーブルに
        /// 記載されていないか５分おきに確認する。
        /// </summary>
        private DispatcherTimer RecRddControlTimer;

        /// <summary>フォーカスのあるウィンドウ上で 顔認識・魚眼補正が有効か判定用フラグ</summary>
        private bool _isFace;
        /// <summary>
        /// Has no summary of its own; the one on _isFace above covers both flags.
        /// </summary>
        private bool _isFisheye;

        /// <summary>
        /// 鮮明化機能履歴を選択したウィンドウではなく画像を表示している全てのウィンドウが対象か
        /// </summary>
        private bool _isVisibilityEnhancementLicense;

        /// <summary>
        /// 鮮明化機能のライセンス許可
        /// </summary>
        private bool _isVisibilityEnhancementAuthority;

        /// <summary>魚眼補正ダイアログ</summary>
        private ImageWindow.FisheyeControlWF fisheyeControl;

        /// <summary>再ログイン機能（往路）、再ログイン用タイマーの周期（ミリ秒）</summary>
        private const Int32 TIMER_RESOLVEHOST_VAL = 5000;

        /// <summary>鮮明化機能ダイアログ</summary>
        private ImageWindow.VisibilityEnhancementSelectWindow VESelectWindow;
        /// <summary>印刷ウィンドウ</summary>
        private ImageWindow.PrintImageWindow printImageWindow;
        /// <summary>
        /// 鮮明化機能致命的なエラーが発生したか
        /// 0:発生していない
        /// 1:発生した
        /// </summary>
        private int VEFatalErrorOccurred;

        /// <summary>
        /// 鮮明化機能致命的なエラーが発生していた場合のエラー内容番号
        /// -1:エラーなし
        /// 0:ウルトラノイズオフ開始失敗
        /// 1:続行できない重大なエラーが発生した
        /// </summary>
        private int VEFatalErrorOccurredDetail;

        /// <summary>
        /// 鮮明化機能致命的なエラーが発生したときにメッセージ表示するダイアログ
        /// </summary>
        private CALRIVEX.Lib.Common.msgDialog VEErrMsgDialog;

        /// <summary>
        /// 切り出し情報(カメラごとに保持)key:IPアドレス value:切出し情報
        /// </summary>
        private Dictionary<string, CALRIVEX.Lib.RemoteTransObject.ClsCroppingInfo> CroppingInfos;

        /// <summary>
        /// 切り出し情報S(サーバで保持するコンテナの共通切出し情報)
        /// </summary>
        private CALRIVEX.Lib.RemoteTransObject.ClsCroppingCommonSettingBase CroppingCommonInfo;

        #endregion //SyncPlay機能用

        /// <summary>リトライ中のライブ再生再開確認用タイマー</summary>
        private DispatcherTimer RestartPlayLiveTimer;

        /// <summary>
        /// 魚眼補正ダイアログを閉じたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClosingFisheControl(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("[EVENT]### ClosingFisheControl:");
            // Detaches all three handlers from the closing dialog, so the closed instance cannot
            // call back into this window and a later dialog can subscribe without the handlers
            // running twice.
            this.fisheyeControl.ClosingFisheControl -= this.ClosingFisheControl;
            this.fisheyeControl.CropPosChange -= this.FisheyeControlCropPosChange;
            this.fisheyeControl.ErrorOccurred -= this.FisheyeControlErrorOccurred;
            // A null reference is how FisheyeControlErrorOccurred recognizes that no dialog is
            // open.
            this.fisheyeControl = null;
        }

        /// <summary>
        /// 魚眼補正の補正枠を移動したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FisheyeControlCropPosChange(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("[EVENT]### FisheyeControlCropPosChange:");
            // A negative view number means no view is selected, and then the whole update is
            // skipped.
            if (0 <= this.NowSelectViewNum)
            {
                // The key joins the view's address, one space and its display channel, for example
                // the address followed by " 2" for channel 2, so different channels of one camera
                // keep separate crop settings.
                string currentIPAddrAndCh = this.UserViewCtrls[this.NowSelectViewNum].IPAddr + " " + this.UserViewCtrls[this.NowSelectViewNum].DispCH.ToString(); //20160519
                ImageCorrectCropInfo cropInfo;
                // Reuses the stored crop settings for this address and channel; when there are
                // none, starts from the defaults from FisheyeCropInfoDefaultValue.
                if (this.FisheyeCropInfo.ContainsKey(currentIPAddrAndCh))
                {
                    cropInfo = this.FisheyeCropInfo[currentIPAddrAndCh];
                }
                else
                {
                    cropInfo = this.FisheyeCropInfoDefaultValue();
                }

                int result;

                //切り出し可能な最大サイズを変更
                result = this.UserViewCtrls[this.NowSelectViewNum].GetImageResolution;
                // A result of 0 means the decoder reported a resolution; with any other result the
                // stored or default image size stays as it was.
                if (0 == result) // デコーダから解像度を取得
                {
                    int imageWidth = this.UserViewCtrls[this.NowSelectViewNum].ImageResolutionWidth;
                    int imageHeight = this.UserViewCtrls[this.NowSelectViewNum].ImageResolutionHeight;
                    // Only positive dimensions replace the stored ones, so a zero width or height
                    // from the decoder cannot shrink the frame to nothing.
                    if (0 < imageWidth)         { cropInfo.ImageWidth = imageWidth; }
                    if (0 < imageHeight)        { cropInfo.ImageHeight = imageHeight; }
                }
                int maxWidth;
                int maxHeight;
                // Derives the largest allowed crop from the image size and the crop style; the
                // selected view's crop size is updated only when this returns 0.
                result = this.GetFisheyeCropSize(cropInfo.ImageWidth, cropInfo.ImageHeight, cropInfo.CropStyle, out maxWidth, out maxHeight);
                if (0 == result)
                {
                    this.UserViewCtrls[this.NowSelectViewNum].SetFCropSize(maxWidth, maxHeight, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                }

                //切り出し枠を移動
                this.fisheyeControl.GetCropPos(1, out cropInfo.Area1.xPos, out cropInfo.Area1.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                this.UserViewCtrls[this.NowSelectViewNum].SetFCropPos(1, cropInfo.Area1.xPos, cropInfo.Area1.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                this.fisheyeControl.GetCropPos(2, out cropInfo.Area2.xPos, out cropInfo.Area2.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                this.UserViewCtrls[this.NowSelectViewNum].SetFCropPos(2, cropInfo.Area2.xPos, cropInfo.Area2.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                this.fisheyeControl.GetCropPos(3, out cropInfo.Area3.xPos, out cropInfo.Area3.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                this.UserViewCtrls[this.NowSelectViewNum].SetFCropPos(3, cropInfo.Area3.xPos, cropInfo.Area3.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                this.fisheyeControl.GetCropPos(4, out cropInfo.Area4.xPos, out cropInfo.Area4.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                this.UserViewCtrls[this.NowSelectViewNum].SetFCropPos(4, cropInfo.Area4.xPos, cropInfo.Area4.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                // Storing the updated settings under the key lets the next move event and any
                // other view with the same address and channel start from these values.
                this.FisheyeCropInfo[currentIPAddrAndCh] = cropInfo;

                //同じIP、同じチャンネルを使っている全てのビューを更新する
                foreach (UserView ctrl in UserViewCtrls)
                {
                    // Skips the selected view, which was already updated above.
                    if (ctrl.viewNum != this.NowSelectViewNum)
                    {
                        string otherIPAddrAndCh = ctrl.IPAddr + " " + ctrl.DispCH.ToString(); //20160519
                        // Only visible views with the same address and channel receive the change;
                        // hidden views keep their old crop frames.
                        if (otherIPAddrAndCh.Equals(currentIPAddrAndCh) && ctrl.IsVisible)
                        {
                            // Applies the same size first, then the four area positions, in the
                            // same order as for the selected view.
                            ctrl.SetFCropSize(maxWidth, maxHeight, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                            ctrl.SetFCropPos(1, cropInfo.Area1.xPos, cropInfo.Area1.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                            ctrl.SetFCropPos(2, cropInfo.Area2.xPos, cropInfo.Area2.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                            ctrl.SetFCropPos(3, cropInfo.Area3.xPos, cropInfo.Area3.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                            ctrl.SetFCropPos(4, cropInfo.Area4.xPos, cropInfo.Area4.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight); //20160519
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 魚眼補正/補正枠切り出しで致命的なエラーが発生した
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FisheyeControlErrorOccurred(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("[EVENT]### FisheyeControlErrorOccurred");
            // メッセージを表示
            CALRIVEX.Lib.Common.msgDialog msgFisheyeControlError = new CALRIVEX.Lib.Common.msgDialog(CALRIVEX.Lib.Common.iconSelect.Error, null, monitor.Properties.Resources.msg5156, null, ImageWindow.Properties.Resources.FisheyeControlErrorMessage);
            // Topmost keeps the message above the fisheye dialog and other windows, where the user
            // will see it.
            msgFisheyeControlError.Topmost = true;
            // ShowDialog blocks here until the user dismisses the message, so the fisheye dialog
            // is closed only after acknowledgement.
            msgFisheyeControlError.ShowDialog();
            msgFisheyeControlError = null;

            // The dialog may already have been closed, with the field cleared by
            // ClosingFisheControl, so Close is called only while a reference is still held.
            if (null != this.fisheyeControl)
            {
                this.fisheyeControl.Close();
            }
        }
    }
}
