/*
 * Reads and writes the application's settings as named values under HKEY_CURRENT_USER, and defines
 * the key paths, value names, limits and defaults they use. Subkey constants start with a
 * backslash so they can be appended to a root path, while value names have none and go in as the
 * Value argument. The getRegData overloads read through the private getRegist helpers. When a
 * value is missing or cannot be read as the expected type, they write the default back before
 * returning it, so the first read also creates the setting. Writes open or create the key for each
 * call, swallow all errors and close the key, and login strings are stored Base64-encoded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
namespace CALRIVEX.Lib.RegistryAccess
{
    /// <summary>
    /// Has no instance fields, so separate instances share nothing but the registry itself; the
    /// only static member holding data is the SupposedResolutions dictionary.
    /// </summary>
    public class ClsRegAccess
    {
        // レジストリOPEN文字列
        public const string STR_REG = "SOFTWARE\\Lorvolin\\ASM970";
        /// <summary>
        /// STR_REG above and this path both start at SOFTWARE and are complete paths from
        /// HKEY_CURRENT_USER; the backslash-led subkeys further down append to them, e.g. STR_REG +
        /// STR_REG_SYSTEM gives a path ending in \ASM970\System.
        /// </summary>
        public const string STR_REG_ORG = "SOFTWARE\\ClProf";
        /// <summary>
        /// Also a full path, but into the per-user Explorer Shell Folders key that Windows keeps,
        /// outside the application's own root.
        /// </summary>
        public const string STR_CDBURN_REG = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";

        //コントローラ画面一時保存、リロード設定
        public const string STR_REG_CONTROLL = "\\Controller";
        /// <summary>
        /// STR_REG_CONTROLL and this constant start with a backslash and so name subkeys; the Top,
        /// Left, Width, Height and Maximize names that follow are value names.
        /// </summary>
        public const string STR_REG_DISP = "\\Disp";
        /// <summary>
        /// The plain names plus their _2, _3 and _4 twins form four parallel sets of Top, Left and
        /// Maximize, while Width and Height have no numbered twins.
        /// </summary>
        public const string STR_REG_TOP = "Top";
        public const string STR_REG_TOP_2 = "Top_2";
        public const string STR_REG_TOP_3 = "Top_3";
        public const string STR_REG_TOP_4 = "Top_4";
        public const string STR_REG_LEFT = "Left";
        public const string STR_REG_LEFT_2 = "Left_2";
        public const string STR_REG_LEFT_3 = "Left_3";
        public const string STR_REG_LEFT_4 = "Left_4";
        public const string STR_REG_WIDTH = "Width";
        public const string STR_REG_HEIGHT = "Height";
        public const string STR_REG_MAXIMIZE = "Maximize"; // 最大化
        public const string STR_REG_MAXIMIZE_2 = "Maximize_2"; // 最大化
        public const string STR_REG_MAXIMIZE_3 = "Maximize_3"; // 最大化
        public const string STR_REG_MAXIMIZE_4 = "Maximize_4"; // 最大化

        //アラームPopup画面保存、リロード
        public const string STR_REG_POPUPDISP = "\\AlarmPopupDisp";

        //システム設定
        public const string STR_REG_SYSTEM = "\\System";
        /// <summary>
        /// These strings are the value names stored in the registry, so editing one, including
        /// unusual spellings such as "CamereTree Style", stops the code from finding values saved
        /// under the old name; a later getRegData call would then write the default under the new
        /// name.
        /// </summary>
        public const string STR_REG_DAYFORMAT = "Day Format"; //年月日フォーマット
        public const string STR_REG_TIMEFORMAT = "Time Format"; //時間フォーマット
        public const string STR_REG_LANGUAGE = "Language"; //言語
        public const string STR_REG_MONITOR_CON = "Monitor Enabled"; //モニター検索速度
        public const string STR_REG_DOWNLOAD = "Download"; //ダウンロード速度
        public const string STR_REG_DOWNLOADFORMAT = "DownloadFormat"; //ダウンロード形式
        public const string STR_REG_MONITOR_TREE = "MonitorTree Style"; //モニターツリー表示方法
        public const string STR_REG_CAMERA_TREE = "CamereTree Style"; //カメラツリー表示方法
        public const string STR_REG_FTPINTERVAL = "FtpInterval"; //FTP送信間隔
        public const string STR_REG_CTRLLOG_DIR = "ControllerLogDir";// コントローラログ保存先
        public const string STR_REG_MONLOG_DIR = "MonitorLogDir";      // モニターログ保存先
        /// <summary>
        /// With MonitorLogDir above, these make four monitor log folders, numbered like the
        /// Top/Left/Maximize sets, against a single controller log folder.
        /// </summary>
        public const string STR_REG_MONLOG_DIR_2 = "MonitorLogDir_2";  // モニターログ保存先2
        public const string STR_REG_MONLOG_DIR_3 = "MonitorLogDir_3";  // モニターログ保存先3
        public const string STR_REG_MONLOG_DIR_4 = "MonitorLogDir_4";  // モニターログ保存先4

        //共通設定
        public const string GetStrAutoLogonInRegstry = "Auto Login";
        /// <summary>
        /// Despite the GetStr prefix, this and the neighbouring GetStr constants are plain
        /// value-name strings, not methods.
        /// </summary>
        public const string GetStrLoginAfterForceLogoutRegstry = "LoginAfterForceLogout";
        //2016.10.11 強制切断ログイン後自動接続用情報を別に持っておく
        public const string GetStrLoginNameForceLogout = "UserNameForce";
        public const string GetStrLoginPasswordForceLogout = "UserPWForce";

        //モニター関連レジストリ
        public const string STR_REG_MONITOR = "\\Monitor"; // モニター
        public const string STR_REG_IMAGESIZE = "ImageSize"; // 映像サイズ
        public const string STR_REG_BORDERCOLOR = "BorderColor"; // 枠線色
        public const string STR_REG_FITMODE = "FitMode"; // 映像を収める
        public const string GetStrtRegPrivacyMask = "PrivacyMask"; // プライバシーマスク
        public const string GetStrUseAsDecoder = "UseAsDecoder"; // デコーダ
        public const string GetStrTransIntervalMode = "TransIntervalMode";// 画像転送間隔調整設定（用途未定)
        public const string GetStrtRegSmoothFastPlay = "SmoothFastPlayback"; // 滑らか早戻し
        public const string GetStrtRegSmoothFastPlayMax = "SmoothFastPlaybackMax"; // 滑らか早戻し (上限値　昇順は下限値を同フォルダに持つ)
        public const string GetStrtRegDecBufferNum = "DecBufferNum";// 復号バッファ数(1920x1080を超える解像度の受信フレームのデコード用)

        /* 設定項目の増減時は DisplaySettingDlg の DispSettingValidate で値確認を行う */
        public const string STR_REG_ENABLERECVFRMBUFFERING = "EnableRecvFrmBuffering";
        public const string STR_REG_BUFFERNUMRRATE = "BufferNumRate";
        public const string STR_REG_DIGITALZOOMMODE = "DigitalZoomMode";// デジタルズーム時画像の補間処理
        public const string STR_REG_H264COLORRANGEMODE = "H264ColorRangeMode"; // H.264画像色域設定

        // 映像喪失画像の表示時間（滑らか早戻し表示を分離）
        public const string STR_REG_RESTARTPLAYLIVETIMERINTERVAL = "RestartPlayLiveTimerInterval";

        /// <summary>
        /// The leading backslash makes this a subkey, with DIV1, DIV4, DIV9 and DIV16 as value
        /// names inside it; 1, 4, 9 and 16 are the squares of 1 to 4, the same counts as split_1 to
        /// split_16.
        /// </summary>
        public const string STR_REG_OSDFONTSIZE = @"\OsdFontSize";
        public const string STR_REG_DIV1 = @"DIV1";
        public const string STR_REG_DIV4 = @"DIV4";
        public const string STR_REG_DIV9 = @"DIV9";
        public const string STR_REG_DIV16 = @"DIV16";
        //
        // 刷新頻度等。機能そのものは振り分けているが、要否を効果的に判断できていない為
        // 優位性の分からないパラメータは、そのままの値にしていた箇所を除き、 PlaySearchParam.h から
        // 移して、以下の値そのものはそのままとして、場所のみ移動した。
        public const string SUBKEY_PLAY = @"\Play";
        /// <summary>
        /// Under SUBKEY_PLAY each constant's name equals its string. The normal, Hispeed and Frame
        /// families each have SearchInterval, a VI-prefixed SearchInterval and CacheInterval in a
        /// forward and a Rev form. Only the normal and Hispeed families add StartFrameThresh,
        /// giving 7 + 7 + 6 = 20 names.
        /// </summary>
        public const string PlaySearchInterval = "PlaySearchInterval";
        public const string VIPlaySearchInterval = "VIPlaySearchInterval";
        public const string PlayCacheInterval = "PlayCacheInterval";
        public const string PlayStartFrameThresh = "PlayStartFrameThresh";
        public const string RevPlaySearchInterval = "RevPlaySearchInterval";
        public const string VIRevPlaySearchInterval = "VIRevPlaySearchInterval";
        public const string RevPlayCacheInterval = "RevPlayCacheInterval";
        // 以下 滑らか早戻し
        public const string HispeedPlaySearchInterval = "HispeedPlaySearchInterval";
        public const string VIHispeedPlaySearchInterval = "VIHispeedPlaySearchInterval";
        public const string HispeedPlayCacheInterval = "HispeedPlayCacheInterval";
        public const string HispeedPlayStartFrameThresh = "HispeedPlayStartFrameThresh";
        public const string HispeedRevPlaySearchInterval = "HispeedRevPlaySearchInterval";
        public const string VIHispeedRevPlaySearchInterval = "VIHispeedRevPlaySearchInterval";
        public const string HispeedRevPlayCacheInterval = "HispeedRevPlayCacheInterval";
        // 以上 滑らか早戻し
        public const string FramePlaySearchInterval = "FramePlaySearchInterval";
        public const string VIFramePlaySearchInterval = "VIFramePlaySearchInterval";
        public const string FramePlayCacheInterval = "FramePlayCacheInterval";
        public const string FrameRevPlaySearchInterval = "FrameRevPlaySearchInterval";
        public const string VIFrameRevPlaySearchInterval = "VIFrameRevPlaySearchInterval";
        public const string FrameRevPlayCacheInterval = "FrameRevPlayCacheInterval";
        // ASR500 カメラ
        public const string GetStrtRegASR500SmoothLive = "ASR500SmoothLive";
        public const string GetStrtRegASR500SmoothLiveMax = "ASR500SmoothLiveMax";
        public const string StoredSleep4OrLess = "StoredSleep4OrLess";
        public const string StoredSleepOther = "StoredSleepOther";
        // 以下 検討後 未使用レジストリ
        public const string AutoLowRateModeTime = "AutoLowRateModeTime";
        public const string SetFrameFullrateTimerIntervalReversePlay = "SetFrameFullrateTimerIntervalReversePlay";

        // End垂れ流し対策
        public const string STR_REG_GOTOLASTGOBACKINTERVAL = "GoToLastGoBackInterval";

        //再生モードの接続数が満杯の待ち時間
        public const string STR_REG_VI_DISCONNECT_TIMEOUT = "VIDisconnectTimeout";

        public const string STR_REG_VI_IMAGESAMPLINGSKIP = "VIImageSamplingSkip";

        public const string STR_PLAYBACK_FRAMECACHE_MAXNUM = "PlaybackFrameCacheMaxNum";

        // 検索結果フィルタの終了時間
        public const string STR_REG_VI_SEARCHRESULTFILTERENDTIME = "VISearchResultFilterEndTime";

        /// <summary>
        /// Holds the same string as STR_REG_FISHEYE_DISPLAY further down, so both constants name
        /// one stored value whenever they are used under the same key.
        /// </summary>
        public const string STR_REG_FISHEYEDISPLAY = "FisheyeDisplay";  // 魚眼

        // 魚眼コントロールの表示に関する設定
        public const string STR_REG_FISHEYECONTROL = "FisheyeControl";
        // 魚眼画面の切り出し表示更新間隔
        public const string STR_REG_FISHEYECONTROL_DISPINTERVAL = "DisplayInterval";


        // 1画面時にパン・チルト表示を有効にした時の画角サイズ
        public const string STR_REG_FISHEYE_SPTZ_CROPSIZE = "SinglePTZInitialCropSize";
        // 4画面時にパン・チルト表示を有効にした時の画角サイズ
        public const string STR_REG_FISHEYE_QPTZ_CROPSIZE = "QuadPTZIInitialCropSize";

        // パン・チルト表示の画角サイズの文字
        public const string STR_REG_FISHEYE_CROP_2048_1536 = "Crop2048x1536";
        /// <summary>
        /// Crop names spell a source width and height as CropWxH; the single and quad default sizes
        /// below cover the same six resolutions in the same order.
        /// </summary>
        public const string STR_REG_FISHEYE_CROP_1280_960  = "Crop1280x960";
        public const string STR_REG_FISHEYE_CROP_2992_2992 = "Crop2992x2992";
        public const string STR_REG_FISHEYE_CROP_2816_2816 = "Crop2816x2816";
        public const string STR_REG_FISHEYE_CROP_2048_2048 = "Crop2048x2048";
        public const string STR_REG_FISHEYE_CROP_1280_1280 = "Crop1280x1280";
        // PT非対応カメラでのデフォルトのPT画角サイズ
        // 1画面
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_SINGLE_2048_1536 = "512x384";
        /// <summary>
        /// Each single-screen default is a quarter of its source per side, e.g. 2048x1536 → 512x384
        /// above, 1280x960 → 320x240 here and 2992x2992 → 748x748.
        /// </summary>
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_SINGLE_1280_960  = "320x240";
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_SINGLE_2992_2992 = "748x748";
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_SINGLE_2816_2816 = "704x704";
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_SINGLE_2048_2048 = "512x512";
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_SINGLE_1280_1280 = "320x320";
        // 4画面
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_QUAD_2048_1536   = "320x240";
        /// <summary>
        /// Each quad default is 5/32 of its source per side: 2048 × 5/32 = 320 and 1280 × 5/32 =
        /// 200, while 2992 × 5/32 = 467.5 appears as 467. Every quad value is also 5/8 of its
        /// single-screen twin, e.g. 512 → 320.
        /// </summary>
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_QUAD_1280_960    = "200x150";
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_QUAD_2992_2992   = "467x467";
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_QUAD_2816_2816   = "440x440";
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_QUAD_2048_2048   = "320x320";
        public const string STR_REG_DEF_FISHEYE_CROPSIZE_QUAD_1280_1280   = "200x200";


        // 魚眼の丸囲み秒数
        public const string STR_REG_FISHEYE_CIRCLEPADTIMESPAN = "CirclePadTimeSpan";
        // 魚眼 設置方法
        public const string STR_REG_FISHEYE_INSTALLATIONMETHOD = "InstallationMethod";
        // 魚眼パン・チルト移動量
        public const string STR_REG_FISHEYE_PANTILTMOVERATIO = "PanTiltMoveRatio";

        // 映像性能設定
        public const string STR_REG_PERFORMANCE = "\\Performance"; // 映像性能
        // 20140827  標準画質追加の為変更
        public const string STR_REG_PERFORMANCE_ORG = "\\Perf16";   // 映像性能
        // 転送レート
        public const string STR_REG_JPEGDELIVERYRATE = "JPEG Delivery Rate";     // JPEG転送レート
        //映像サイズ
        public const string STR_REG_JPEGRES = @"\JPEG Resolution";   // JPEG解像度
        /// <summary>
        /// This and the other resolution constants start with a backslash and so are subkeys,
        /// unlike the split_N and split_N_items value names that follow.
        /// </summary>
        public const string STR_REG_MPEG4RES = @"\MPEG4 Resolution"; // MPEG4解像度
        public const string STR_REG_H264RES = @"\H264 Resolution";   // H.264解像度
        public const string STR_REG_H264 = @"\H.264Stream number";   // H264 ストリーム 
        //2017 - 02 - 28 サイズ選択特殊分割対応
        public const string STR_REG_SPLIT1 = "split_1";   // H.264解像度 サイズ制限1画面
        public const string STR_REG_SPLIT4 = "split_4";   // H.264解像度 サイズ制限4画面
        public const string STR_REG_SPLIT9 = "split_9";   // H.264解像度 サイズ制限9画面
        public const string STR_REG_SPLIT16 = "split_16"; // H.264解像度 サイズ制限16画面
        // H.264サイズ選択項目制限
        public const string STR_REG_SPLIT1_ITMES = "split_1_items";   // H.264解像度 1画面 設定項目
        public const string STR_REG_SPLIT4_ITMES = "split_4_items";   // H.264解像度 4画面 設定項目
        public const string STR_REG_SPLIT9_ITMES = "split_9_items";   // H.264解像度 9画面 設定項目
        public const string STR_REG_SPLIT16_ITMES = "split_16_items"; // H.264解像度 16画面 設定項目
        //映像サイズ制限デフォルト表示サイズ(この値以下をサイズ選択肢に表示する）
        public const int DEF_REG_H264RES_SPLIT1  = 0;
        /// <summary>
        /// split_1 and split_4 default to 0, and split_9 and split_16 to 640, which is the number
        /// SupposedResolutions gives VGA.
        /// </summary>
        public const int DEF_REG_H264RES_SPLIT4  = 0;
        public const int DEF_REG_H264RES_SPLIT9  = 640;
        public const int DEF_REG_H264RES_SPLIT16 = 640;
        //H264映像サイズ制限デフォルトリスト
        public const string DEF_REG_H264RES_SPLIT1_ITMES  = "AUTO,2992,1920";
        /// <summary>
        /// Each default list is comma-separated and every entry is a key of SupposedResolutions;
        /// the 9- and 16-screen lists drop 2992 and 1920 and add VGA, QVGA and 960, keeping AUTO
        /// and 1280.
        /// </summary>
        public const string DEF_REG_H264RES_SPLIT4_ITMES  = "AUTO,2992,1920,1280";
        public const string DEF_REG_H264RES_SPLIT9_ITMES  = "AUTO,VGA,QVGA,1280,960";
        public const string DEF_REG_H264RES_SPLIT16_ITMES = "AUTO,VGA,QVGA,1280,960";
        // 負荷軽減用デコード方式
        public const string STR_REG_QUICKSYNCVIDEO = "Quick Sync Video";
        // レンダリング方式
        public const string STR_REG_DISPMODE = "Disp Mode";
        public const string STR_REG_QUICKSYNCVIDEO_MINOSVER = "QSVMinOSVersion";
        public const string DEF_REG_QUICKSYNCVIDEO_MINOSVER = "6.3.9600";
        /// <summary>
        /// Both defaults are strings; 8000000000 is larger than Int32.MaxValue (2147483647), so it
        /// could not pass through the int getRegData overloads or be stored as a DWORD by
        /// setRegist.
        /// </summary>
        public const string STR_REG_QUICKSYNCVIDEO_MINTOTALVISIBLEMEMOEY = "QSVMinTotalVisibleMemory";
        public const string DEF_REG_QUICKSYNCVIDEO_MINTOTALVISIBLEMEMOEY = "8000000000";

        // アラーム
        public const string STR_REG_ALARM = "\\Alarm";
        public const string STR_REG_BUZZERMODE = "BuzzerMode"; //アラームブザー設定
        public const string STR_REG_BUZZERTIME = "BuzzerTime"; //ブザー継続時間(秒)
        /// <summary>
        /// "Map" here is a value name, while STR_REG_SETMAP below is the subkey "\Map"; only the
        /// backslash tells them apart.
        /// </summary>
        public const string STR_REG_MAP = "Map"; //地図選択
        public const string STR_REG_POPUP = "PopupDisp"; //ポップアップ表示
        /// <summary>
        /// ALARM_PLAYBACKPRETIME_MIN, _MAX and _DEF below give this value's limits, 0 to 30
        /// seconds, and its default of 5.
        /// </summary>
        public const string STR_REG_PLAYBACKPRETIME = "PlaybackPreTime"; //アラーム発生前再生時間
        public const string STR_REG_ALM_MONSWITCH_SLEEP = "MonitorSwitchSleep";//アラーム再生時のモニター切替の待ち時間

        // 地図設定オブジェクト用レジストリ
        public const string STR_REG_SETMAP = "\\Map";
        //カメラアイコン幅
        public const string STR_REG_ICONWIDTH = "IconWidth";
        //カメラアイコン高さ
        public const string STR_REG_ICONHEIGHT = "IconHeight";
        //カメラ位置情報と画像の関係
        public const string STR_REG_MAPLINK = "CamMapLink";

        // 外部アプリケーション供用時使用レジストリ
        public const string STR_REG_APPLICATION = "\\Application";  //レジストリキー
        public const string STR_REG_EXTAPP_TITLE = "ExtAppTitle";
        public const string STR_REG_EXTAPP_FILEPATH = "AppFilePath";
        public const string STR_REG_EXTAPP_ICONFILEPATH = "IconFilePath";

        // Server Name保存用
        public const string STR_REG_SERVER = "\\Server";
        public const string STR_REG_MAINIPA = "MainIPA"; // Main IPAddress
        public const string STR_REG_BACKUPIPA = "BackupIPA"; // Backup IPAddress

        // 共通項目保存用
        public const string STR_REG_LOCALIPA = "LocalIPA"; //PC ローカルIP（ローカルDBパス取得用）

        //サーバーログイン情報保存用 20141022 追加
        public const string GetStrUserIdInRegistry = "UserID";                //ユーザID
        public const string GetStrPasswordInRegistry = "UserPW";              //ログインパスワード
        public const string GetStrLoginServer = "Login Server";               //サーバ接続状態

        // 顔認証機能追加：Start ---
        // 顔認証保存用
        public const string STR_REG_FACE = @"\FaceMatching"; // 顔認証設定
        public const string STR_REG_FACE_AUTODISP = "AutoDisp"; //モニター時認証情報自動表示
        public const string STR_REG_FACE_SIMILARITYDISP = "SimilarityDisp"; //顔画像・データベース類似度表示
        public const string STR_REG_FACE_REPORTDISP = "ReportDisp"; //顔認証結果ﾚﾎﾟｰﾄ画面表示
        public const string STR_REG_FACE_STARTMONITOR = "StartMonitor"; //顔認証ﾓﾆﾀ起動
        public const string STR_REG_FACE_GETLATESTALARM = "GetLatestAlarm"; //FDCﾓﾆﾀ起動時最新ｱﾗｰﾑ取得
        public const string STR_REG_FACE_CONFIRMALMDEL = "ConfirmAlmDel"; //顔認証ｱﾗｰﾑ削除時確認
        public const string STR_REG_FACE_ALM_ELIMINATE_PERFECTLY = "AlarmEliminatePerfectry"; //検出ﾃﾞｰﾀも含めてｱﾗｰﾑを完全削除
        public const string STR_REG_FACE_DISPFACEMAX = "DisplayFaceMaxNum"; //顔認証一覧表示枠数
        public const string STR_REG_FACE_FACEDECTMAXSIZE = "FaceDetectMaxSize"; //顔認証検出対象サイズ(長辺)
        public const string STR_REG_FACE_FACEEXCSREG = "FaceExcessRegion"; //顔認証検出対象領域
        public const string STR_REG_FACE_FACEIMGEVAL = "FaceImageEvaluation"; //顔認証検出対象画像評価
        public const string STR_REG_FACE_EYEMOVE = "EyeMove"; // 目・口移動量
        public const string STR_REG_FACE_EYESDIST = "EyesDistance"; // 目・口距離
        public const string STR_REG_FACE_SRCHSTARTTIME = "SearchStartTime"; //検認開始時間
        public const string STR_REG_FACE_SRCHENDTIME = "SearchEndTime"; //検認終了時間
        public const string STR_REG_FACE_JPEGREG = "JpegRegist"; //顔認証JPEG登録数
        public const string STR_REG_FACE_JPEGQUAL = "JpegQuality"; //顔認証JPEG登録品質
        public const string STR_REG_FACE_FACESVLNGRSPTIME = "FaceServerLongRspTime"; // FDCｻｰﾊﾞ応答待ちﾀｲﾑ(search)
        public const string STR_REG_FACE_FACESVRSPTIME = "FaceServerRspTime"; // FDCｻｰﾊﾞ応答待ちﾀｲﾑ(auth etc)
        public const string STR_REG_FACE_DISPFACECLM = "DispFaceColumnNum"; // 認証画面顔画像表示列数／行数
        public const string STR_REG_FACE_RTALMFIXCNT = "RTAlarmFixCount"; // 認証画面リアルタイムモニタ確定判定回数
        public const string STR_REG_FACE_SAVELOAD = "FaceFileSaveLoad"; // 人検出JPEG保存/取得
        public const string STR_REG_FACE_ALARMSENSITIVITY = "AlarmSensitivity"; //顔認証アラーム感度
        public const string STR_REG_FACE_THUMBSIZE1 = "ThumbSize1"; //人物顔画像表示領域サイズ１(リアルタイムモニタ)
        public const string STR_REG_FACE_THUMBSIZE2 = "ThumbSize2"; //顔画像詳細情報PopUp
        public const string STR_REG_FACE_THUMBSIZE3 = "ThumbSize3"; //アラーム通報一覧の顔画像
        public const string STR_REG_FACE_THUMBSIZE4 = "ThumbSize4"; //アラーム通報一覧の顔
        public const string STR_REG_FACE_THUMBSIZE5 = "ThumbSize5"; //照合結果一覧の顔画像
        public const string STR_REG_FACE_THUMBSIZEPRESENTVAL = "ThumbSizePresentValue"; //頭部表示サイズ指定値
        public const string STR_REG_FACE_RTALMLIST_IMGSIZE = "RTAlarmListImgSize"; //リアルタイムアラームリスト画像サイズ
        public const string STR_REG_FACE_MOUSE_DISP = "MouseDisp"; //マウス動きから顔位置表示
        public const string STR_REG_FACE_FACEPOS_DISP = "FacePosDisp"; //顔位置からの部位詳細情報の表示
        public const string STR_REG_FACE_MOUTHMOVE = "MouthMove";	// PGM #309 口の動き
        public const string STR_REG_FACE_RTALARMPARTS_FONTSIZE = "RTAlarmPartsFontSize";	// PGM #551
        public const string STR_REG_FACE_KNOWWHO_LIST_IMGSIZE = "KnowWhoListImageSize";	// PGM #562
        public const string STR_REG_FACE_KNOWWHO_LIST_FONTSIZE = "KnowWhoListFontSize";	// PGM #562
        public const string STR_REG_FACE_KNOWWHO_LIST_COLUMNNUM = "KnowWhoListColumnNum";	// PGM #562
        public const string STR_REG_FACE_KNOWWHO_DTL_IMGSIZE = "KnowWhoDtlImageSize";	// PGM #562
        public const string STR_REG_FACE_KNOWWHO_DTL_FONTSIZE = "KnowWhoDtlFontSize";	// PGM #562
        public const string STR_REG_FACE_KNOWWHO_HTML_WITHCOND = "KnowWhoHtmlWithCond";	// PGM #562
        public const string STR_REG_FACE_FACERESULTSIMDISP = "FaceResultSimDisp" ;//FaceMatching Issue0095 Similarity and ReportInformation are displayed at all time in face result window
        public const string STR_REG_FACE_SIMSRH_DEFVALUE = "SimSrhDefValue" ;  //FaceMatching #605 : WantMore
        public const string STR_REG_FACE_KNOWWHO_LIST_OUTPUT = "KnowWhoListOutput";  //FaceMatching #556 画面上に表示しない情報を含めて出力したい	
		// 顔認証機能追加:  --- End

		// PGM # 469 魚眼レンズカメラ
        public const string STR_REG_FISHEYE_DISPLAY = "FisheyeDisplay";

		// Grouoing Vers3.0
        public const string STR_REG_FACE_LICENCE = "ASE231";
        public const string STR_REG_FISHEYE_LICENSE = "ASE999";
        public const string STR_REG_FOURMON_LICENSE = "ASE902";
        public const string STR_REG_VISIBILITYENHANCEMENT_LICENSE = "ASE903";
        public const string STR_REG_CROPAND4MONITOR_LICENSE = "ASE905";

        // コーデック別最大フレームレート記録方法
        public const string STR_REG_FRAMERATE_LIMITATION_IPP = "\\IPP";
        /// <summary>
        /// \IPP and \QSV carry a leading backslash and so are subkeys, whereas frame and resolution
        /// are value names.
        /// </summary>
        public const string STR_REG_FRAMERATE_LIMITATION_QSV = "\\QSV";
        public const string STR_REG_FRAMERATE_LIMITATION_FRAME = "frame";
        public const string STR_REG_FRAMERATE_LIMITATION_RESOLUTION = "resolution";

        public const string STR_REG_VISIBILITYENHANCEMENT       = "\\VisibilityEnhancement";
        public const string STR_REG_VETEXTDISP                  = "TextDisp" ; //視認性向上機能：テキスト情報表示有無設定 (オン = 0, オフ = 1)
        public const string STR_REG_VEDISPPOS                   = "DispPos";    //視認性向上機能：テキスト情報表示位置 (左上 = 0, 右上 = 1, 左下 = 2, 右下 = 3)

        /* PGM #564 + */
        // PBにおける未表示画像保存回避
        /* UserLog 収集用レジストリ */
        public const string SUB_KEY_DEBUG = @"\Debug";
        public const string STR_SHOWIMAGECALLINTERVAL = "ShowImageCallInterval";
        public const string STR_SHOWIMAGEELAPSED = "ShowImageElapsed";
        public const string STR_DOUBLEBUFFERSWITCHINGINTERVAL = "DoubleBufferSwitchingInterval";
        public const string STR_ONNEWFRAMEINTERVAL = "OnNewFrameInterval";
        public const string STR_FRAMERECVINTERVAL = "FrameRecvInterval";
        public const string STR_DURATIONKEYFRAMETOKEYFRAME = "DurationKeyFrameToKeyFrame";
        public const string STR_ONNEWFRAMETIMESTAMP = "OnNewFrameTimeStamp";
        public const string STR_DISPIMAGESETINTERVAL = "DispImageSetInterval";
        public const string STR_FRAMETIMEDIFFANDSLEEP = "FrameTimeDiffAndSleep";
        public const string STR_SLEEPINGTIME = "SleepingTime";
        /* PGM #564 - */

        /* PGM #675 + */
		 // 映像再生の設定
        public const string STR_PLAY                                = "Play";
        /* PGM #675 - */

        /* 滑らか早戻し */
        public static int Recommended_Res_Height
        {
            // These are fixed values, not read from the registry: 1280 × 1024 is a 5:4 shape,
            // unlike the 1920 × 1080 pair below.
            get { return 1024;}
        }

        public static int Recommended_Res_Width
        { 
            get { return 1280;}
        }

        public static int Fix_16_9_Res_Heigt
        {
            // 1920 / 1080 reduces to 16 / 9, the shape the property names give.
            get { return 1080;}
        }

        public static int Fix_16_9_Res_Width
        {
            get { return 1920;}
        }

        /// <summary>
        /// Maps each size name to a number. AUTO and MIN both give 0, MAX gives the largest, 2992,
        /// and standard names share numbers with digit keys, e.g. SXVGA and 1280 both give 1280.
        /// The static dictionary is shared by every caller in the process.
        /// </summary>
        public static Dictionary<string, int> SupposedResolutions = new Dictionary<string, int>(){
            // 文字列の大小は気にしない
            { "AUTO", 0 },
            { "MAX", 2992 },
            { "2992", 2992 },
            { "2048", 2048 },
            { "1920", 1920 },
            { "1706", 1706 },
            { "1600", 1600 },
            { "SXVGA", 1280 },
            { "1280", 1280 },
            { "960", 960 },
            { "800", 800 },
            { "720", 720 },
            { "VGA", 640 },
            { "400", 400 },
            { "QVGA", 320 },
            { "160", 160 },
            { "MIN", 0 }
        };

        // アラーム発生前再生時間（秒）
        public const int ALARM_PLAYBACKPRETIME_MIN = 0;
        /// <summary>
        /// When these are passed to the ranged getRegData as MinNum, MaxNum and DefaultNum, a
        /// stored 45 is above 30, so 5 is written back and returned, while a stored 0 is kept.
        /// </summary>
        public const int ALARM_PLAYBACKPRETIME_MAX = 30;
        public const int ALARM_PLAYBACKPRETIME_DEF = 5;

        #region 読み込み
        /// <summary>
        /// 数値を取得する。無い場合・範囲外の場合は既定値を書き込んで返す
        /// </summary>
        public int getRegData(string myRegKey, string Value, int DefaultNum, int MinNum, int MaxNum)
        {
            // Reads through getRegist and falls back to DefaultNum in two cases, each of which
            // also writes DefaultNum back: the value is missing or not an int, or it lies outside
            // MinNum..MaxNum inclusive. With MinNum 1, MaxNum 10 and DefaultNum 3, a stored 11
            // becomes 3 in the registry and in the result, and a stored 10 is returned unchanged.
            // DefaultNum itself is not checked against the range, and a failed write-back is not
            // reported.
            int nVal;
            if (!getRegist(myRegKey, Value, out nVal))
            {
                setRegist(myRegKey, Value, DefaultNum);
                nVal = DefaultNum;
            }
            else if (nVal > MaxNum || nVal < MinNum)
            {
                setRegist(myRegKey, Value, DefaultNum);
                nVal = DefaultNum;
            }
            return nVal;
        }

        /// <summary>
        /// 数値を取得する。無い場合は既定値を書き込んで返す
        /// </summary>
        public int getRegData(string myRegKey, string Value, int DefaultNum)
        {
            // Uses the same fallback as the ranged overload, without bounds: any stored int comes
            // back as it is, negatives included, and only a missing or non-int value is replaced
            // by DefaultNum, which is written back first.
            int nVal;
            if (!getRegist(myRegKey, Value, out nVal))
            {
                setRegist(myRegKey, Value, DefaultNum);
                nVal = DefaultNum;
            }
            return nVal;
        }

        /// <summary>
        /// 文字列を取得する。無い場合は既定値を書き込んで返す
        /// </summary>
        public string getRegData(string myRegKey, string Value, string DefaultValue)
        {
            // getRegist fails when the key is absent, the value is missing, or the value is not a
            // string (a DWORD, for example). In each case DefaultValue is written as a String
            // value, replacing whatever was there. An exception from opening the key passes up
            // through this method, because getRegist(string) does not catch it.
            string strVal = string.Empty;
            if (!getRegist(myRegKey, Value, out strVal))
            {
                setRegistString(myRegKey, Value, DefaultValue);
                strVal = DefaultValue;
            }
            return strVal;
        }

        /// <summary>
        /// 画面位置を取得する。無い場合は既定値を書き込んで返す
        /// </summary>
        public int getRegDataPos(string myRegKey, string Value, int DefaultNum)
        {
            // Follows the same steps as getRegData without a range: no bounds are applied, so
            // negative or very large screen coordinates come back exactly as stored.
            int nVal;
            if (!getRegist(myRegKey, Value, out nVal))
            {
                setRegist(myRegKey, Value, DefaultNum);
                nVal = DefaultNum;
            }
            return nVal;
        }

        /// <summary>
        /// IPアドレス等の文字列を取得する
        /// </summary>
        public string getRegIpData(string myRegKey, string Value)
        {
            // Unlike getRegData, this writes nothing: a missing key or value, or a non-string
            // value, yields null.
            string strVal = null;
            getRegist(myRegKey, Value, out strVal);
            return strVal;
        }

        /// <summary>
        /// ログイン情報を取得する(Base64復元)
        /// </summary>
        public string GetRegLogonData(string myRegKey, string Value)
        {
            // Returns null when the value is missing, and also when it is stored but empty or not
            // valid Base64, since fromBase64 returns null in those cases; otherwise it returns the
            // decoded ASCII text.
            string strVal = null;
            if (getRegist(myRegKey, Value, out strVal))
            {
                strVal = fromBase64(strVal);
            }
            return strVal;
        }

        /// <summary>
        /// Int reader behind getRegData and getRegDataPos. It returns true only when the key opens
        /// and the value unboxes to int; on false, nVal is -1, so callers must check the return
        /// value rather than the output.
        /// </summary>
        private bool getRegist(string myRegKey, string Value, out int nVal)
        {
            nVal = -1;
            bool result = false;
            RegistryKey regKey = Registry.CurrentUser;
            try
            {
                // Opens the key read-only; if the subkey does not exist, OpenSubKey gives null and
                // the method returns false without writing anything.
                regKey = regKey.OpenSubKey(myRegKey);
                if (regKey != null)
                {
                    try
                    {
                        // GetValue gives null for a missing value and a string or long for other
                        // value kinds; each of those makes the cast throw, and the empty catch
                        // turns that into a false result with nVal still -1.
                        nVal = (int)regKey.GetValue(Value);
                        result = true;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        regKey.Close();
                    }
                }
            }
            catch
            {
                // Reached when OpenSubKey itself throws, for instance on a key the user may not
                // read; the method then returns false, as for a missing value.
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// String counterpart of the int reader, public so callers can read without a default being
        /// written. It returns true only for an existing value that casts to string, and leaves
        /// nVal null otherwise.
        /// </summary>
        public bool getRegist(string myRegKey, string Value, out string nVal)
        {
            nVal = null;
            bool result = false;
            RegistryKey regKey = Registry.CurrentUser;
            // OpenSubKey sits outside any try here, unlike in the int reader, so an exception
            // while opening the key reaches the caller instead of becoming false.
            regKey = regKey.OpenSubKey(myRegKey);
            if (regKey != null)
            {
                try
                {
                    object obj = regKey.GetValue(Value);
                    // A null object means the value does not exist, so result stays false; a
                    // non-string object makes the cast throw into the empty catch, which also
                    // leaves false.
                    if (obj != null)
                    {
                        nVal = (string)obj;
                        result = true;
                    }
                }
                catch
                {
                }
                finally
                {
                    regKey.Close();
                }
            }
            return result;
        }
        #endregion

        #region 書き込み
        /// <summary>
        /// Public int write that goes straight to setRegist, so it stores a DWORD, creates any
        /// missing keys and reports no failure.
        /// </summary>
        public void setRegData(string myRegKey, string Value, int nVal)
        {
            setRegist(myRegKey, Value, nVal);
        }

        /// <summary>
        /// Public string write through setRegistIP, which stores a plain String value the same way
        /// setRegistString does.
        /// </summary>
        public void setRegData(string myRegKey, string Value, string nStr)
        {
            setRegistIP(myRegKey, Value, nStr);
        }

        /// <summary>
        /// Shared int writer for setRegData and the default write-backs in the getRegData
        /// overloads. Any exception, such as a denied key, is swallowed, so the caller cannot tell
        /// that the value was not stored.
        /// </summary>
        private void setRegist(string myRegKey, string Value, int nVal)
        {
            RegistryKey regKey = null;
            try
            {
                // CreateSubKey opens the key writable and creates every missing level of the path
                // first, so writing into a fresh profile needs no setup.
                regKey = Registry.CurrentUser.CreateSubKey(myRegKey);
                // Storing as DWord replaces any existing value of another kind under the same
                // name, such as a string left where an int is now expected.
                regKey.SetValue(Value, nVal, RegistryValueKind.DWord);
            }
            catch
            {
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
        }

        /// <summary>
        /// Writes nStr as a String value for setRegData(string) and SetRegLogonData; a null nStr
        /// makes SetValue throw, and the catch leaves the registry unchanged.
        /// </summary>
        private void setRegistIP(string myRegKey, string Value, string nStr)
        {
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.CurrentUser.CreateSubKey(myRegKey);
                regKey.SetValue(Value, nStr, RegistryValueKind.String);
            }
            catch
            {
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
        }

        /// <summary>
        /// Public string writer with the same steps as setRegistIP; getRegData(string) uses it for
        /// its default write-back.
        /// </summary>
        public void setRegistString(string myRegKey, string Value, string nStr)
        {
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.CurrentUser.CreateSubKey(myRegKey);
                regKey.SetValue(Value, nStr, RegistryValueKind.String);
            }
            catch
            {
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
        }

        /// <summary>
        /// ログイン情報を書き込む(Base64変換)
        /// </summary>
        public void SetRegLogonData(string myRegKey, string Value, string nStr)
        {
            // An empty or null nStr makes ToBase64String return null, which setRegistIP cannot
            // store, so the old stored value stays in place; DeleteRegistry is what removes a
            // value.
            string strBase64 = ToBase64String(nStr);
            setRegistIP(myRegKey, Value, strBase64);
        }

        /// <summary>
        /// Removes one value, not the key. The key is opened writable, and DeleteValue's false
        /// argument makes a missing value a no-op. A missing key leaves regKey null, so the call
        /// throws into the empty catch and nothing changes.
        /// </summary>
        public void DeleteRegistry(string name, string value)
        {
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.CurrentUser.OpenSubKey(name, true);
                regKey.DeleteValue(value, false);
            }
            catch
            {
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                    regKey = null;
                }
            }
        }
        #endregion

        #region Base64変換
        /// <summary>
        /// Decodes Base64 and reads the bytes as ASCII. Null or empty input and invalid Base64 both
        /// give null rather than an exception, and bytes above 127 decode as '?'.
        /// </summary>
        private static string fromBase64(string strOrigin)
        {
            string result = null;
            if (!string.IsNullOrEmpty(strOrigin))
            {
                try
                {
                    byte[] bytes = Convert.FromBase64String(strOrigin);
                    result = Encoding.ASCII.GetString(bytes);
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Encodes to ASCII bytes before Base64, so only ASCII text round-trips: a character
        /// outside ASCII becomes '?' and decodes back as '?'. For example, "ab" gives bytes 97 98
        /// and the string "YWI=".
        /// </summary>
        private static string ToBase64String(string strOrigin)
        {
            string result = null;
            if (!string.IsNullOrEmpty(strOrigin))
            {
                try
                {
                    result = Convert.ToBase64String(Encoding.ASCII.GetBytes(strOrigin));
                }
                catch
                {
                }
            }
            return result;
        }
        #endregion
    }
}
