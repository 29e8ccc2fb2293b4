/*
 * Wraps a VISvr connection in a call-and-return-code API: connection settings sit in properties,
 * Open builds the VISvr, and each public call returns 0 or a negative ErrorType, also raising
 * evError when ErrorEnable is 1. Search and Download both rebuild recording spans per camera day
 * by day through GetRecordingInfoPerDay. That method merges the server's per-minute presence map
 * with recording-file and motion-detect tables, and times are shifted between UTC and server-local
 * time by GetServerTimeZone minutes. GetNumCamera must run before GetCameraInfo or GetDeviceInfo,
 * since it fills the arrays they read. MyState, changed only through myStateChange, decides when
 * search and download status events fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data;
using System.Timers;
using Videoinsight.LIB;

namespace CALRIVEX.Lib.VIApi
{
	/// <summary>
	/// ライブラリーを使用するためのクラスです。
	/// </summary>
    public class LibVIAPILight : IDisposable
	{
		#region 変数/定数/構造体/クラス等定義

        /// <summary>
        /// Delegate type with the same signature as the public SearchVideoAudioList method, so that
        /// method can be invoked through a delegate.
        /// </summary>
        private delegate int DelegateSearchVideoAudioList(uint CameraIndex, String start, String end, uint flag, ref List<DataInfo> vList, ref List<DataInfo> aList);
        private delegate int DelegateIntersectVideoAudioList(List<DataInfo> list1, List<DataInfo> list2, ref List<DataInfo> listnew);

		/// <summary>
		/// エラー通知
		/// </summary>
		public event EventHandler<ErrorArgs> evError;
		/// <summary>
		/// 再生ステータス通知
		/// </summary>
		public event EventHandler<PlayStatusArgs> evPlayStatus;
        /// <summary>
        /// 再生ステータス通知(FPSMON用)
        /// </summary>
        public event EventHandler<PSAPIPlayStatusArgs> evPSAPIPlayStatus;
		/// <summary>
		/// 録画ステータス通知
		/// </summary>
		public event EventHandler<RecordStatus> evRecordStatus;
		/// <summary>
		/// ダウンロードのステータス通知
		/// </summary>
		public event EventHandler<DownloadStatus> evDownloadStatus;
		/// <summary>
		/// アラーム通知
		/// </summary>
		public event EventHandler<AlarmType> evAlarm;
		/// <summary>
		/// 検索ステータス通知
		/// </summary>
		public event EventHandler<SearchStatus> evSearchStatus;

		/// <summary>
		/// エラーコードフラグ
		/// </summary>
		public enum ErrorType : int
		{
			/// <summary>
			/// Each value doubles as a method return code: setEventError returns (int)err, so
			/// callers get these negatives directly, and Search casts a negative result from
			/// search() back to this enum when it reports the error.
			/// </summary>
			ParameterError					= -1,		//!< ライブラリーコールの引数誤りが発生しました。
			DllNotFound						= -2,		//!< HCNetSDK.dllのロードが失敗しました。
			OpenError						= -3,		//!< ライブラリーとDVRとの通信が切断されました。
			AlreadyOpened					= -4,		//!< ライブラリーがすでに初期化済みです。
			NotOpenedYet					= -5,		//!< ライブラリーが初期化されていないです。
			APIError						= -6,		//!< コアAPIと通信異常
			WindowError						= -7,		//!< ビデオポートが見つからないです。
			LoginFailed						= -8,		//!< DVRへ通信が失敗しました。
			GetDeviceInfoError				= -9,		//!< DVRのデバイス情報取得に失敗しました。
			GetDeviceIDError				= -10,		//!< deviceIDが取得できませんでした。
			GetCameraInfoError				= -11,		//!< DVRのカメラ情報取得に失敗しました。
			GetCameraIDError				= -12,		//!< cameraIDが取得できませんでした。
			/// <summary>
			/// search() reports this code when any per-day query returns null, and
			/// OnServerDisconnect raises it when the live or playback stream is lost.
			/// </summary>
			ServerDisconnect				= -13,		//!< ビデオナビとの通信が切断されました。
			CameraDisconnect				= -14,		//!< カメラとの通信が切断されました。
			ServerStorageAlarm				= -15,		//!< ストレージアラーム
			LiveStartError					= -16,		//!< ライブ開始失敗
			ServerConfigNotification		= -17,		//!< ビデオナビの構成変更
			DirectoryNotExist				= -18,		//!< 指定したフォルダが存在しない
			DownloadError					= -19,		//!< ダウンロードエラー
			GetAudioIDError					= -20,		//!< audioIDが取得できませんでした。
			GetAudioInfoError				= -21,		//!< Audio情報取得に失敗しました
			GetRecvStreamError				= -22,		//!< ストリーム取得に失敗しました。
			GetAudioDataError				= -23,		//!< 音声データ取得に失敗しました。
			SetAudioFrameError				= -24,		//!< 音声フレームの作成に失敗しました。
			Exception						= -100,		//!< Exception
		}

		/// <summary>
        /// 映像長確保モード種別
        /// </summary>
        public enum SyncModeType : int
        {
            /// <summary>
            /// Search compares its mode argument only with Sync; any other value, not just 1, takes
            /// the task-based path.
            /// </summary>
            Sync = 0,                               //!< 同期（映像長を確保するまで呼び出しが返らない）
            Async = 1,                              //!< 非同期（映像長を確保する前に呼び出しが返って来る）
        }

		/// <summary>
		/// パンチルト方向フラグ
		/// </summary>
		public enum PTZControl : int
		{
			/// <summary>
			/// Zoom, PanTilt, Iris and Focus cast their int argument to this enum and each accepts
			/// only its own subset; any other value returns -1 without a server call.
			/// </summary>
			Stop			= 0,								//!< 停止
			PanLeft			= 1,								//!< 左方向
			PanRight		= 2,								//!< 右方向
			TiltDown		= 3,								//!< 下方向
			TiltUp			= 4,								//!< 上方向
			LeftUp			= 5,								//!< 左上方向
			RightUp			= 6,								//!< 右上方向
			LeftDown		= 7,								//!< 左下方向
			RightDown		= 8,								//!< 右下方向
			ZoomOut			= 9,								//!< ズームアウト
			ZoomIn			= 10,								//!< ズームイン
			ShutterOpen		= 11,								//!< 絞り解放
			ShutterClose	= 12,								//!< 絞り閉鎖
			FocusFar		= 13,								//!< フォーカス遠方
			FocusNear		= 14,								//!< フォーカス近方
		};

		/// <summary>
		/// 検索の方向
		/// </summary>
		private enum DirectionType : int
		{
			Normal			= 0,		//!< 通常
			Reverse			= 1,		//!< 逆転(サムネイルのみ)
		};

		/// <summary>
		/// 各種イベントのステータス
		/// </summary>
		private enum EventEnable : int
		{
			/// <summary>
			/// Enable flags are compared for equality with Enable, so any value other than 1, such
			/// as 2 or -1, suppresses the event just as 0 does.
			/// </summary>
			Disable			= 0,		//!< イベントを無効にする
			Enable			= 1,		//!< イベントを有効にする
		};

		/// <summary>
		/// 動画脚の検索条件
		/// </summary>
		[Flags]
		public enum SearchType : uint
		{
			/// <summary>
			/// Filtering tests single bits: VMD keeps spans with RecordingType 1 and SCH keeps
			/// RecordingType 0. MASK is 0x100 | 0x004, the union of both bits, so passing it keeps
			/// both kinds of span.
			/// </summary>
			SCH				= 0x000004,	//!< 録画
			VMD				= 0x000100,	//!< 動体感知
			MASK			= 0x000104,	//!< 指定動画脚(録画＋動体感知)
		};

		/// <summary>
		/// 再生状態
		/// </summary>
		private enum MyStateType : int
		{
			/// <summary>
			/// Only the search and download states raise events in myStateChange; the live and play
			/// states are stored there but fire nothing.
			/// </summary>
			NO_OPERATION			= 0,
			LIVE					= 1,
			SEARCH_SEARCHING		= 2,		//!< 検索中
			SEARCH_COMPLETE			= 3,		//!< 検索完了
			DOWNLOAD_SEARCHING		= 4,		//!< ダウンロード準備中
			DOWNLOAD_DOWNLOADING	= 5,		//!< ダウンロード中
			DOWNLOAD_COMPLETE		= 6,
			PLAY_SEARCHING			= 7,		//!< 再生準備中
			PLAY_GOING				= 8,		//!< 画像再生中
			PLAY_PAUSE				= 9,		//!< 画像一時停止中
			PLAY_END				= 10,		//!< 画像再生データ終了
			PLAY_JUMPSEARCH			= 11,		//!< ジャンプ実行中
			PLAY_NEXTFRAME_READY	= 12,		//!< コマ送り->進む実行中
			PLAY_PREVFRAME_READY	= 13,		//!< コマ送り->戻る実行中
		}

		/// <summary>
		/// Snapshot of the latest Search call. FilteringSearchResult and ConvertResultString read
		/// its startTime, endTime and type, so Search must fill it before searchForSearch runs.
		/// </summary>
		private struct SearchInfo
		{
			//検索情報
			public int cameraID;
			public DateTime startTime;
			public DateTime endTime;
			public uint type;
			public int syncmode;
		}

		/// <summary>
		/// Set by Download just before the transfer starts; the completion timer reads filepath to
		/// find and remove the companion .inx file.
		/// </summary>
		private struct DownloadInfo
		{
			public int camera;
			public DateTime start;
			public DateTime end;
			public string filepath;
		}

		/// <summary>
		/// One recording span. search() fills only CameraID, the two times and RecordingType (0 or
		/// 1) and zeroes the rest; the other fields get real values only in
		/// ConvVideoFilesMetaDataResultToMetaDataList.
		/// </summary>
		private struct MetaData
		{
			public int CameraID;
			public int ServerID;
			public int FileID;
			public int TotalFrames;
			public DateTime StartTime;
			public DateTime EndTime;
			public int RecordingType;
			public bool Flag;
			public int FileManipulationStatus;
		}

		// START を記録する時を 0 、 END を記録する時を 1 として方向を記録する。
		private struct RecordSeparatedTime
		{
			public DateTime dt;
			public bool isStart;
		}

        /// <summary>
        /// A class rather than a struct, so GetDayMinuteRecordInfo can shift the times of each item
        /// in place while enumerating its list.
        /// </summary>
        private class StartEndDateTime
        {
            public DateTime start;
            public DateTime end;
        }
        /// <summary>
        /// A class, so AdjustStartEndTime and MergeInfo edit items in place inside the list.
        /// fAdjustStart and fAdjustEnd mark an edge already moved to a recording-file boundary, so
        /// a later pass leaves that edge alone.
        /// </summary>
        private class StartEndDateTimeAndRecType
        {
            public DateTime start;
            public DateTime end;
            public int rectype;
            public bool fAdjustStart;
            public bool fAdjustEnd;
        }
        /// <summary>
        /// Plain start and end pair used by the ref list parameters of the audio methods.
        /// </summary>
        public struct DataInfo
        {
            public DateTime start;
            public DateTime end;
        }

        /// <summary>
        /// Event gates; each starts at 0, so no event fires until the caller sets the matching
        /// property to 1.
        /// </summary>
        private int _ErrorEnable = 0;
		private int _DownloadStatusEnable = 0;
		private int _RecordStatusEnable = 0;
		private int _AlarmEnable = 0;
		private	int _FrameStatusEnable = 0;
		private int _SearchStatusEnable = 0;
		
		/// <summary>
		/// Read by searchForSearch when a search ends outside SEARCH_SEARCHING; the rule it
		/// controls is applied there.
		/// </summary>
		private int _EnableCancelSearchResult = 0;

		#endregion 変数/定数/構造体/クラス等定義

		#region 公開プロパティ

		/// <summary>
		/// ビデオサーバのIPアドレス
		/// </summary>
		public	string IPAddr
		{
			get { return getIPAddr(); }
			set { setIPAddr(value); }
		}

		/// <summary>
		/// ビデオサーバとのデータ通信ポート
		/// </summary>
		public ushort Port
		{
			get { return getPort(); }
			set { setPort(value); }
		}

		/// <summary>
		/// ビデオサーバへのログインユーザIDとしてに使用する。
		/// </summary>
		public string UserName
		{
			get { return getUserName(); }
			set { setUserName(value); }
		}

		/// <summary>
		/// ビデオサーバへのログインパスワード
		/// </summary>
		public string Password
		{
			get { return getPassword(); }
			set { setPassword(value); }
		}

		/// <summary>
		/// VIApiのタイムアウト
		/// </summary>
		public int HttpTimeout
		{
			get { return getHttpTimeout(); }
			set { setHttpTimeout(value); }
		}

		/// <summary>
		/// エラーイベント有効/無効フラグ。
		/// </summary>
		public int ErrorEnable
		{
			get { return getErrorEnable(); }
			set { setErrorEnable(value); }
		}

		/// <summary>
		/// ダウンロードステータスイベント有効/無効フラグ。
		/// </summary>
		public int DownloadStatusEnable
		{
			get { return getDownloadStatusEnable(); }
			set { setDownloadStatusEnable(value); }
		}

		/// <summary>
		/// 録画ステータスイベント有効/無効フラグ。
		/// </summary>
		public int RecordStatusEnable
		{
			get { return getRecordStatusEnable(); }
			set { setRecordStatusEnable(value); }
		}

		/// <summary>
		/// アラームイベント有効/無効フラグ。
		/// </summary>
		public int AlarmEnable
		{
			get { return getAlarmEnable(); }
			set { setAlarmEnable(value); }
		}

		/// <summary>
		/// フレームステータスイベント有効/無効フラグ。
		/// </summary>
		public int FrameStatusEnable
		{
			get { return getFrameStatusEnable(); }
			set { setFrameStatusEnable(value); }
		}

		/// <summary>
		/// サーチステータスイベント有効/無効フラグ。
		/// </summary>
		public int SearchStatusEnable
		{
			get { return getSearchStatusEnable(); }
			set { setSearchStatusEnable(value); }
		}

		/// <summary>
		/// いつから検索するか(UTCで指定)
		/// </summary>
		public DateTime OldestDate
		{
            // Used by Search only when start and end parse to the same instant: it becomes the
            // lower bound of a whole-history search that runs up to the current UTC time.
            get { return getOldestDate(); }
            set { setOldestDate(value); }
		}

		/// <summary>
		/// Search検索結果(手動のsearch結果を格納)
		/// </summary>
		public string SearchResult
		{
            // Only searchForSearch writes this, once per search, so reading it during an
            // asynchronous search can return the previous result.
            get { return getSearchResult(); }
            private set { setSearchResult(value); }
		}

		/// <summary>
		/// SearchCancelしても検索結果をクリアにしない
		/// </summary>
		public int EnableCancelSearchResult
		{
			get { return getEnableCancelSearchResult(); }
			set { setEnableCancelSearchResult(value); }
		}

		/// <summary>
		/// 検索結果の終了時間から何秒前の検索結果まで採用するか
		/// </summary>
		public int SearchResultFilterEndTime
		{
			// Seconds cut from the end of the last span in FilteringSearchResult; 60 by default.
			get { return getSearchResultFilterEndTime(); }
			set { setSearchResultFilterEndTime(value); }
		}

		#endregion 公開プロパティ

		#region プロパティ　getter / setter

		/// <summary>
		/// IPアドレスの取得
		/// </summary>
		/// <returns>IPアドレス（文字列）</returns>
		private String getIPAddr()
		{
			return this._IPAddr;
		}

		/// <summary>
		/// IPアドレスの設定
		/// </summary>
		/// <param name="value">IPアドレス</param>
		private void setIPAddr( String value )
		{
			// A value longer than 255 characters leaves the old address in place and only raises
			// ParameterError.
			if( value.Length <= 255 )
				this._IPAddr = value;
			else
				setEventError(ErrorType.ParameterError, "Number of characters of IPAddr(Less than or equal to 255). [" + value.Length.ToString() + "]");
		}
		private String _IPAddr = "";

		/// <summary>
		/// ポ－トの取得
		/// </summary>
		/// <returns>ポート</returns>
		private UInt16 getPort()
		{
			return this._Port;
		}

		/// <summary>
		/// ポ－トの設定
		/// </summary>
		/// <param name="value">ポート</param>
		private void setPort( UInt16 value )
		{
			if ( 0 <= value && value <= 65535 )
                this._Port = value;
			else
				setEventError(ErrorType.ParameterError, "Port is out of range(0-65535). [" + value.ToString() + "]");
		}
        private ushort _Port = 4011;

		/// <summary>
		/// ユーザ名の取得
		/// </summary>
		/// <returns>ユーザ名</returns>
		private String getUserName()
		{
			// The field holds the Base64 form produced by b64conv.Encode; the plain name is
			// decoded again on every read.
			return this.b64conv.Decode( this._UserName );
		}

		/// <summary>
		/// ユーザ名の設定
		/// </summary>
		/// <param name="value">ユーザ名</param>
		private void setUserName( String value )
		{
			// Accepts 1 to 20 characters; an empty or longer name raises ParameterError and the
			// previous name stays.
			if( 1 <= value.Length && value.Length <= 20 )
				this._UserName = b64conv.Encode( value );
			else
				setEventError(ErrorType.ParameterError, "Number of characters of UserName(1-20). [" + value.Length.ToString() + "]");
		}
        private String _UserName = "";

		/// <summary>
		/// パスワードの取得
		/// </summary>
		/// <returns>パスワード</returns>
		private String getPassword()
		{
			return this.b64conv.Decode( this._Password );
		}

		/// <summary>
		/// パスワードの設定
		/// </summary>
		/// <param name="value">パスワード</param>
		private void setPassword( String value )
		{
			// Unlike UserName, an empty password is accepted; only lengths over 20 are rejected.
			if( value.Length <= 20 )
				this._Password = b64conv.Encode(value);
			else
				setEventError(ErrorType.ParameterError, "Number of characters of Password(Less than or equal to 20). [" + value.Length.ToString() + "]");
		}
        private String _Password = "";

		/// <summary>
		/// httpタイムアウト値の取得
		/// </summary>
		/// <returns>httpのタイムアウト値</returns>
		private int getHttpTimeout()
		{
			return this._HttpTimeout;
		}

		/// <summary>
		/// httpのタイムアウト値設定
		/// </summary>
		/// <param name="value">httpのタイムアウト値</param>
		private void setHttpTimeout( int value )
		{
			this._HttpTimeout = value;
		}
        /// <summary>
        /// Seconds; Open multiplies by 1000 for both the VISvr constructor and WaitTimeout, so the
        /// default 30 becomes 30000 ms.
        /// </summary>
        private int _HttpTimeout = 30;

        /// <summary>
        /// エラーイベント有効/無効フラグ。
        /// </summary>
        /// <returns>フラグ</returns>
		private int getErrorEnable()
		{
			return this._ErrorEnable;
		}

        /// <summary>
        /// エラーイベント有効/無効フラグ。
        /// </summary>
        /// <param name="value">フラグ</param>
		private void setErrorEnable( int value )
		{
			this._ErrorEnable = value;
		}


        /// <summary>
        /// ダウンロードステータスイベント有効/無効フラグ。
        /// </summary>
        /// <returns>フラグ</returns>
		private int getDownloadStatusEnable()
		{
			return this._DownloadStatusEnable;
		}

        /// <summary>
        /// ダウンロードステータスイベント有効/無効フラグ。
        /// </summary>
        /// <param name="value">フラグ</param>
		private void setDownloadStatusEnable( int value )
		{
			this._DownloadStatusEnable = value;
		}


        /// <summary>
        /// 録画ステータスイベント有効/無効フラグ。
        /// </summary>
        /// <returns>フラグ</returns>
		private int getRecordStatusEnable()
		{
			return this._RecordStatusEnable;
		}

        /// <summary>
        /// 録画ステータスイベント有効/無効フラグ。
        /// </summary>
        /// <param name="value">フラグ</param>
		private void setRecordStatusEnable( int value )
		{
			this._RecordStatusEnable = value;
		}


        /// <summary>
        /// アラームイベント有効/無効フラグ。
        /// </summary>
        /// <returns>フラグ</returns>
		private int getAlarmEnable()
		{
			return this._AlarmEnable;
		}

        /// <summary>
        /// アラームイベント有効/無効フラグ。
        /// </summary>
        /// <param name="value">フラグ</param>
		private void setAlarmEnable( int value )
		{
			this._AlarmEnable = value;
		}

        /// <summary>
        /// フレームステータスイベント有効/無効フラグ。
        /// </summary>
        /// <returns>フラグ</returns>
		private int getFrameStatusEnable()
		{
			return this._FrameStatusEnable;
		}

        /// <summary>
        /// フレームステータスイベント有効/無効フラグ。
        /// </summary>
        /// <param name="value">フラグ</param>
		private void setFrameStatusEnable( int value )
		{
			this._FrameStatusEnable = value;
		}

		/// <summary>
		/// サーチステータスイベント有効/無効フラグ。
		/// </summary>
        /// <returns>フラグ</returns>
		private int getSearchStatusEnable()
		{
			return this._SearchStatusEnable;
		}

		/// <summary>
		/// サーチステータスイベント有効/無効フラグ。
		/// </summary>
        /// <param name="value">フラグ</param>
		private void setSearchStatusEnable(int value)
		{
			this._SearchStatusEnable = value;
		}

        /// <summary>
        /// いつから検索するか(UTCで指定)
        /// </summary>
        /// <returns>日時</returns>
		private DateTime getOldestDate()
		{
			return this._OldestDate;
		}

        /// <summary>
        /// いつから検索するか(UTCで指定)
        /// </summary>
        /// <param name="value">日時</param>
        private void setOldestDate(DateTime value)
		{
			this._OldestDate = value;
		}
		/// <summary>
		/// Default lower bound, in UTC, for whole-history searches.
		/// </summary>
		private DateTime _OldestDate = new DateTime( 2015, 12, 1, 0, 0, 0, DateTimeKind.Utc );

		/// <summary>
		/// Search検索結果(手動のsearch結果を格納)
		/// </summary>
		/// <returns>Search検索結果</returns>
		private string getSearchResult()
		{
			return this._SearchResult;
		}

		/// <summary>
		/// Search検索結果(手動のsearch結果を格納)
		/// </summary>
		/// <param name="value">Search検索結果</param>
		private void setSearchResult(string value)
		{
			this._SearchResult = value;
		}
		string _SearchResult = string.Empty;


		/// <summary>
		/// SearchCancelしても検索結果をクリアにしない
		/// </summary>
		/// <returns>フラグ</returns>
		private int getEnableCancelSearchResult()
		{
			return _EnableCancelSearchResult;
		}

		/// <summary>
		/// SearchCancelしても検索結果をクリアにしない。
		/// </summary>
		/// <param name="value">フラグ</param>
		private void setEnableCancelSearchResult(int value)
		{
			_EnableCancelSearchResult = value;
		}

		/// <summary>
		/// 検索結果の終了時間から何秒前の検索結果まで採用するか
		/// </summary>
		/// <returns>秒数</returns>
		private int getSearchResultFilterEndTime()
		{
			return _SearchResultFilterEndTime;
		}

		/// <summary>
		/// 検索結果の終了時間から何秒前の検索結果まで採用するか
		/// </summary>
		/// <param name="value">秒数</param>
		private void setSearchResultFilterEndTime(int value)
		{
			_SearchResultFilterEndTime = value;
		}

		/// <summary>
		/// 検索結果の終了時間から何秒前の検索結果まで採用するか
		/// </summary>
		private int _SearchResultFilterEndTime = 60;

		#endregion プロパティ　getter / setter

		#region 初期化/終了

		/// <summary>
		/// VIAPIとビデオサーバの接続オープン可
		/// </summary>
		/// <returns>0:成功, -n:エラーコード</returns>
		public int Open()
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Open()");
			int ret = 0;
			// A non-null viServer means an earlier Open succeeded and Close has not run yet;
			// reopening is refused with AlreadyOpened instead of replacing the connection.
			if (this.viServer != null)
			{
				ret = this.setEventError(ErrorType.AlreadyOpened, "");
			}
			else
			{
                try
                {
                    // The timeout property is in seconds and VISvr takes milliseconds, hence the
                    // factor 1000.
                    viServer = new VISvr(IPAddr, (short)Port, UserName, Password, true, this.HttpTimeout * 1000);
                    // A null Metadata is treated as a failed connection: the object is dropped so
                    // IsOpened stays false and a later Open can retry.
                    if (this.viServer != null && this.viServer.Metadata != null)
                    {
                        this.viServer.WaitTimeout = this.HttpTimeout * 1000;
                        // Wires stream loss to OnServerDisconnect, which turns it into a
                        // ServerDisconnect error event.
                        this.viServer.OnServerDisconnect = OnServerDisconnect;
                        // Kept for GetServerTimeZone and GetServerInfo; it may be null, and both
                        // of those methods handle that case.
                        this.viServerInfo = this.viServer.GetServerInformation();

                        viServer.OnlyKeyFrame = true;
                        Trace.WriteLine("Cameras");
                        foreach (Camera cam in this.viServer.Metadata.Cameras)
                        {
                            Trace.WriteLine(cam.CameraID.ToString());
                        }
                        if (this.viServerInfo != null)
                        {
                            Trace.WriteLine("ServerInformation");
                            Trace.WriteLine("TimeZoneInfo : " + this.viServerInfo.TimeZoneInfo);
                        }
                    }
                    else
                    {
                        ret = this.setEventError(ErrorType.OpenError, "[" + this.IPAddr.ToString() + ":" + this.Port.ToString() + "]");
                        this.viServer = null;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while building the connection or reading its first data is
                    // reported as OpenError with host and port, and viServer is reset so Open can
                    // be called again.
                    Trace.WriteLine(ex.ToString());
                    ret = this.setEventError(ErrorType.OpenError, "[" + this.IPAddr.ToString() + ":" + this.Port.ToString() + "]");
                    this.viServer = null;
                }
			}
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Open  return : " + ret.ToString());
			return ret;
		}

		/// <summary>
		/// VIAPIとビデオサーバの接続クローズ
		/// </summary>
		/// <returns>0:成功, -n:エラーコード</returns>
		public int Close()
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Close()");
			if (this.viServer == null)
			{
				return this.setEventError(ErrorType.NotOpenedYet, "[Close]");
			}

			// Frame and metadata callbacks are detached before the live stream is stopped and any
			// download cancelled, so no handler on this object stays attached to the VISvr.
			this.viServer.OnNewFrame = null;
            this.viServer.OnMetadata = null;
            viServer.StopLiveStream();
            viServer.CancelDownload();
			// Forgets the stored target cameras, so GetCurrentID returns UInt32.MaxValue until the
			// next Search or Download.
			EventTargetCameraID.Clear();
			this.viServer = null;
			return 0;
		}

		/// <summary>
		/// VIAPIとビデオサーバの接続確認可
		/// </summary>
		/// <returns>false:未接続, true:接続済</returns>
		public bool IsOpened()
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.IsOpened()");
			return (this.viServer != null);
		}

		/// <summary>
		/// デバイスの数を取得
		/// </summary>
		/// <returns>デバイスの数</returns>
		public int GetNumDevice()
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetNumDevice()");
			// Returns 0 without consulting the server.
			return 0;
		}

		/// <summary>
		/// カメラの数を取得
		/// </summary>
		/// <returns>0～:カメラの数, -n:エラーコード</returns>
		public int GetNumCamera()
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetNumCamera()");
			if (this.viServer == null)
			{
				return this.setEventError(ErrorType.NotOpenedYet, "[GetNumCamera]");
			}

			// The dictionary's enumeration order sets the positions used later by GetCameraInfo
			// and GetDeviceInfo.
			Dictionary<System.Int32, CameraInformation> dict = this.viServer.GeCamerasMetadataEx();
			if (dict != null)
			{
				viServer.GetCamerasMetadataChnl(viServer.ServerInfomation.ID);
				// Both arrays are replaced on every call and sized to the camera count; position i
				// in each describes the same camera.
				this.cameraInfo = new CameraInfo[dict.Count];
				this.deviceInfo = new DeviceInfo[dict.Count];
				int i = 0;
				foreach (var pair in dict)
				{
					// cameraInfoのセット
					CameraInfo cInfo = new CameraInfo();
					cInfo.CameraID = pair.Value.ID;
					cInfo.CameraName = pair.Value.Name;
					cInfo.Ch = (uint)pair.Value.cameraNumber;				// VideoInsightではカメラごとに違う 
					cInfo.DeviceID = pair.Value.ID;
					// Codec names map to a numeric Format: H264 gives 5, DIVX gives 4, and MJPEG
					// or any other name gives 0.
					if (pair.Value.FourCC.Equals("H264"))
					{
						cInfo.Format = 5;
					}
					else if (pair.Value.FourCC.Equals("DIVX"))
					{
						cInfo.Format = 4;
					}
					else if (pair.Value.FourCC.Equals("MJPEG"))
					{
						cInfo.Format = 0;
					}
					else
					{
						cInfo.Format = 0;
					}
					cInfo.Framerate = pair.Value.FrameRate;
					cInfo.HeightResolution = pair.Value.FrameHeight;
					if (pair.Value.Active)
					{
						cInfo.IsCameraEnabled = 1;
					}
					else
					{
						cInfo.IsCameraEnabled = 0;
					}
					if (pair.Value.IsPTZ)
					{
						cInfo.PTZ = 1;
					}
					else
					{
						cInfo.PTZ = 0;
					}
					cInfo.Quality = 0;
					cInfo.WidthResolution = pair.Value.FrameWidth;

					// deviceInfoのセット
					DeviceInfo devInfo = new DeviceInfo();
					devInfo.DeviceID = pair.Value.ID;
					// Description is split at its first space: for "ModelA front door" Type
					// becomes "ModelA" and DeviceName "front door"; with no space Type is
					// "Unknown" and the whole text is the device name.
					int n = pair.Value.Description.IndexOf(' ');
					if (n != -1)
					{
						devInfo.DeviceName = pair.Value.Description.Substring(n+1);
						cInfo.Type = pair.Value.Description.Substring(0, n);
					}
					else
					{
						devInfo.DeviceName = pair.Value.Description;
						cInfo.Type = "Unknown";
					}
					devInfo.Firmware = null;								// VideoInsightでは見つからない
					devInfo.IPA = pair.Value.IPAddress;
					devInfo.Password = pair.Value.Password;
					devInfo.Port = (uint)pair.Value.HTTPPort;
					devInfo.Serial = null;
					devInfo.UserID = pair.Value.UserName;

					//camInfoに格納
					this.cameraInfo[i] = cInfo;
					this.deviceInfo[i] = devInfo;
					++i;
				}
				return dict.Count;
			}
			// A null dictionary from the server is reported with the same NotOpenedYet code used
			// when no connection exists.
			return this.setEventError(ErrorType.NotOpenedYet, "[GetNumCamera]");
		}

		/// <summary>
		/// サーバー情報を取得
		/// </summary>
		/// <returns>サーバー情報</returns>
		/// <remarks>検索範囲の開始日を取得するのに使います</remarks>
		public ServerInfo GetServerInfo()
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetServerInfo()");
			if (this.viServer == null)
			{
				// Returns null without raising an error event when not open, unlike most other
				// calls here.
				return null;
			}
			ServerInfo serverInfo = new ServerInfo();
			serverInfo.ServerName		= this.viServer.Metadata.ServerName;
			// The serial is filled from the registration MAC address found in the camera metadata.
			serverInfo.ServerSerial		= this.viServer.Metadata.Cameras.RegistrationInformation.MACAddress;		// VideoInsightでは何を入れれば良いか不明
			serverInfo.Version			= this.viServer.Metadata.Version;
			// Keeps ServerInfo's own default TimeZone when the server information could not be
			// read during Open.
			serverInfo.TimeZone			= (this.viServerInfo != null) ? this.viServerInfo.TimeZoneInfo : serverInfo.TimeZone;
			return serverInfo;
		}

		/// <summary>
		/// デバイス情報を取得
		/// </summary>
		/// <param name="DeviceIndex">デバイスの挿し口</param>
		/// <returns>デバイス情報</returns>
		public DeviceInfo GetDeviceInfo(UInt32 DeviceIndex)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetDeviceInfo(" + DeviceIndex.ToString() + ")");
			// Indexes the array filled by the last GetNumCamera call; the argument is a position
			// in that array, not a device ID.
			return this.deviceInfo[DeviceIndex];
		}

		/// <summary>
		/// カメラ情報を取得
		/// </summary>
		/// <param name="CameraIndex">カメラの挿し口</param>
		/// <returns>カメラ情報、CameraIndexに該当するカメラが無い場合はnull</returns>
		public CameraInfo GetCameraInfo(UInt32 CameraIndex)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetCameraInfo(" + CameraIndex.ToString() + ")");
			CameraInfo cameraInfo = new CameraInfo();

			if (this.viServer == null)
			{
				this.setEventError(ErrorType.NotOpenedYet, "[GetCameraInfo]");
				return null;
			}
			// The bound comes from the live metadata camera count while the value returned comes
			// from the array built by GetNumCamera, so GetNumCamera must have run first.
			if (CameraIndex >= this.viServer.Metadata.Cameras.Count)
			{
				this.setEventError(ErrorType.ParameterError, "index is out of range. (index:" + CameraIndex.ToString() + ")");
				return null;
			}

			return this.cameraInfo[CameraIndex];
		}


		/// <summary>
		/// 現在対象としているカメラIDを取得
		/// </summary>
		public uint GetCurrentID()
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetCurrentIndex()");
			// The first ID stored by the latest Search or Download; UInt32.MaxValue means none is
			// stored, for example right after Close.
			if (0 < EventTargetCameraID.Count)
			{
                return EventTargetCameraID[0];
			}
			return UInt32.MaxValue;
		}

		/// <summary>
		///  EVAPIへの通知(getMessage用)(Timeoutは利用されていない)
		/// </summary>
		/// <param name="Timeout">未使用</param>
		/// <returns>0：成功、-n:エラーコード(但しエラー発生はない)</returns>
		public int EVAPISelect(UInt32 Timeout)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.EVAPISelect(" + Timeout.ToString() + ")");
			// 関係ないので、常に戻り値0でreturnする
			return 0;
		}

		/// <summary>
		/// 指定したCamIDが存在するか
		/// </summary>
		/// <param name="id">指定カメラID</param>
		/// <returns>常に0</returns>
		public int IsCameraEnabled(UInt32 id)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.IsCameraEnable(" + id.ToString() + ")");
			// Returns 0 for any id without a server lookup.
			return 0;
		}

		#endregion 初期化/終了

		#region 各種機能

		#region 基本機能

		#region 検索

		/// <summary>
		/// 開始から終了までの検索を行う
		/// (検索は排他使用にしてください。)
		/// </summary>
		/// <param name="CameraID">検索対象カメラID</param>
        /// <param name="start">検索開始UTC時刻</param>
        /// <param name="end">検索終了時刻</param>
		/// <param name="type">分類条件(上位２バイトがイベント種類を下位２バイトが検索種類を表す)</param>
		/// <param name="mode">0=同期検索、1=非同期検索</param>
		/// <returns>0：成功、-n:エラーコード</returns>
		public int Search(UInt32[] CameraID, String start, String end, UInt32 type, Int32 mode)
		{
			string tmp = "";
			// Builds a slash-joined ID list for the trace line only, e.g. {3, 7} gives "3/7"; a
			// null array leaves it empty.
			for (int i = 0; CameraID != null && i < CameraID.Length; ++i )
			{
				if (0 < tmp.Length)
				{
					tmp += "/";
				}
				tmp += CameraID[i].ToString();
			}
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Search(" + tmp + ", " + start + ", " + end + ", 0x" + type.ToString("X") + ", " + mode.ToString() + ")");
			int ret = 0;

			if (this.viServer == null)
			{
				return this.setEventError(ErrorType.NotOpenedYet, "[Search]");
			}

			// パラメータチェック
			if (CameraID == null)
			{
				return this.setEventError(ErrorType.ParameterError, "camera index is null.");
			}
			if (CameraID.Length == 0)
			{
				return this.setEventError(ErrorType.ParameterError, "camera index is empty.");
			}
			if (string.IsNullOrEmpty(start))
			{
				return this.setEventError(ErrorType.ParameterError, "start time is empty.");
			}
			if (string.IsNullOrEmpty(end))
			{
				return this.setEventError(ErrorType.ParameterError, "end time is empty");
			}

			// 検索対象のCameraIDを格納する。
			EventTargetCameraID.Clear();
			// Every requested ID is remembered, so error events raised later, including those from
			// ConvertResultString, carry the whole camera list.
			for (int i = 0; i < CameraID.Length; ++i)
			{
				EventTargetCameraID.Add(CameraID[i]);			// Searchのtargetを記憶（以降実行されるStateChange用）
			}
			
			DateTime StartDT = new DateTime();
			DateTime EndDT = new DateTime();

			try
			{
                // A "U" in the text marks it as already UTC; otherwise it is read as machine-local
                // time and converted, so 09:00 on a UTC+9 machine becomes 00:00 UTC.
                StartDT = this.String2DateTimeUTC(start);
                EndDT = this.String2DateTimeUTC(end);
			}
			catch (Exception e)
			{
				// Unparseable text is reported as Exception together with the camera IDs; only the
				// stored target IDs have changed so far.
				return this.setEventError(ErrorType.Exception, e.ToString(), CameraID); 
			}

			// 検索範囲が0のとき
			if (StartDT == EndDT)
			{
				StartDT = this.OldestDate;
				EndDT = DateTime.UtcNow;
			}

			// 検索情報を記憶する。
			MetaDataSearchInfo.cameraID		= (int)CameraID[0];
			MetaDataSearchInfo.startTime	= StartDT;
			MetaDataSearchInfo.endTime		= EndDT;
			MetaDataSearchInfo.type			= type;
			MetaDataSearchInfo.syncmode		= mode;

			// 状態の遷移
			myStateChange(MyStateType.SEARCH_SEARCHING);

			// The state must already be SEARCH_SEARCHING before searchForSearch runs, because its
			// loop stops as soon as the state differs; that is how CancelSearch interrupts a
			// multi-camera search.
			if (mode == (int)SyncModeType.Sync)
			{
				// The synchronous path blocks the caller until every camera is queried; results
				// land in MetaDataList, MetaDataList_NoEndCut and SearchResult before the call
				// returns.
				int setStatus = this.searchForSearch(CameraID, StartDT, EndDT, MetaDataList, MetaDataList_NoEndCut);
				if (setStatus < 0)
				{
					ret = setStatus;
					// A negative code from the search is cast back to ErrorType for the event, and
					// ret hands the same code to the caller.
					this.setEventError((ErrorType)ret, "[" + this.IPAddr.ToString() + ":" + this.Port.ToString() + "]");
				}

				// 状態の遷移
				myStateChange(MyStateType.SEARCH_COMPLETE);
				// SEARCH_COMPLETE raises the completion event only when the state was still
				// SEARCH_SEARCHING, so a cancelled search reports no completion; the state then
				// returns to idle.
				myStateChange(MyStateType.NO_OPERATION);
			}
			else
			{
				// Captured on the calling thread so the continuation, which changes state and
				// raises events, runs back on that context; FromCurrentSynchronizationContext
				// throws when the caller has no synchronization context, as on a plain worker
				// thread.
				TaskScheduler TaskSchedulerMainThread = TaskScheduler.FromCurrentSynchronizationContext();

				// Only the query runs on the thread pool; exceptions are traced and swallowed so
				// the continuation still runs and the state is reset.
				Task.Factory.StartNew(() =>
				{
					try
					{
						int setStatus = searchForSearch(CameraID, StartDT, EndDT, MetaDataList, MetaDataList_NoEndCut);
						if (setStatus < 0)
						{
							// In asynchronous mode Search normally returns ret before this task
							// finishes, so the caller learns about failures through evError rather
							// than the return value.
							ret = setStatus;
							this.setEventError((ErrorType)ret, "[" + this.IPAddr.ToString() + ":" + this.Port.ToString() + "]");
						}
					}
					catch (Exception e)
					{
						Trace.WriteLine(e.ToString());
					}
				}).ContinueWith((t) =>
				{
					// 状態の遷移
					myStateChange(MyStateType.SEARCH_COMPLETE);
					myStateChange(MyStateType.NO_OPERATION);
				}, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskSchedulerMainThread);
			}
			return ret;
		}

		/// <summary>
		/// 検索を中止する
		/// </summary>
		/// <returns>0：成功、-n:エラーコード</returns>
		public int CancelSearch()
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.CancelSearch()");
			int ret = 0;

			if (this.viServer == null)
			{
				return this.setEventError(ErrorType.NotOpenedYet, "[CancelSearch]");
			}

			// Outside an active search this returns 0 and changes nothing.
			if (this.MyState != MyStateType.SEARCH_SEARCHING)
			{
				return ret;
			}

			if (null != viServer)
			{
				// Asks VISvr to abort its metadata query; searchForSearch also stops between
				// cameras once the state below has changed.
				viServer.CancelGetVideoFilesMetadata();
			}
			// Going straight to NO_OPERATION skips SEARCH_COMPLETE, so the later completion step
			// sees a non-searching state and raises no completion event.
			myStateChange(MyStateType.NO_OPERATION);

			return ret;
		}

		#endregion 検索機能

		#region ダウンロード

		/// <summary>
		/// ダウンロードを実行する。
		/// </summary>
		/// <param name="CameraID">保存対象のカメラID</param>
		/// <param name="start">保存開始UTC時刻</param>
		/// <param name="end">保存終了UTC時刻</param>
		/// <param name="flag">保存する動画種類の分類条件</param>
		/// <param name="fileName">保存先フルパスファイル名</param>
		/// <param name="audio">0=音声無し 1=音声あり</param>
		/// <returns>0：成功、-n:エラーコード</returns>
		public int Download(UInt32 CameraID, String start, String end, UInt32 flag, String fileName, int audio = 0)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Download(" + CameraID.ToString() + ", " + start + ", " + end + ", 0x" + flag.ToString("X") + ", " + fileName + ")");
			int ret = 0;

			if (this.viServer == null)
			{
				return this.setEventError(ErrorType.NotOpenedYet, "[Download]");
			}

			// 検索対象のCameraIDを格納する。
			EventTargetCameraID.Clear();
			// The target is stored before the parameter checks, so even a rejected call replaces
			// the previous target.
			EventTargetCameraID.Add(CameraID);				// 記憶（以降実行されるStateChange用）

			// パラメータチェック
			if (string.IsNullOrEmpty(start))
			{
				return this.setEventError(ErrorType.ParameterError, "start time is empty.");
			}
			if (string.IsNullOrEmpty(end))
			{
				return this.setEventError(ErrorType.ParameterError, "end time is empty.");
			}
			if (string.IsNullOrEmpty(fileName))
			{
				return this.setEventError(ErrorType.ParameterError, "fileName is empty.");
			}

			// A one-element array so exception reports carry the camera in the same form as those
			// from Search.
			UInt32[] targetCameraID = new UInt32[1];
			targetCameraID[0] = CameraID;
			DateTime StartDT = new DateTime();
			DateTime EndDT = new DateTime();

			try
			{
                StartDT = this.String2DateTimeUTC(start);
                EndDT = this.String2DateTimeUTC(end);
			}
			catch (Exception e)
			{
				return this.setEventError(ErrorType.Exception, e.ToString(), targetCameraID); 
			}

			// 保存ファイル名フォルダの存在確認
			if (false == Directory.Exists(Path.GetDirectoryName(fileName)))
			{
				// Path.GetDirectoryName of a bare file name is an empty string and
				// Directory.Exists of that is false, so a name without a folder is rejected here
				// too.
				return this.setEventError(ErrorType.DirectoryNotExist, fileName);
			}

			// 拡張子がaviでないならば、拡張子をaviに置き換える。
			if (Path.GetExtension(fileName) != ".avi")
			{
				// Any other extension is replaced, e.g. "clip.mp4" is written as "clip.avi"; the
				// comparison is case-sensitive, so "clip.AVI" also becomes "clip.avi".
				fileName = Path.ChangeExtension(fileName, ".avi");
			}

			// もし、ファイルが存在しているならば削除する。
			if (true == File.Exists(fileName))
			{
				// An existing file at the final path is removed up front, so an empty or failed
				// download cannot leave older content under that name.
				File.Delete(fileName);
			}

			// 状態の遷移
			myStateChange(MyStateType.DOWNLOAD_SEARCHING);

			// Fills MetaDataList, the same list Search uses, with this camera's spans over the
			// requested range; those spans decide below whether anything is downloaded.
			search((int)CameraID, StartDT, EndDT, MetaDataList);

			// GetDownloadSpan narrows the bounds to the matching spans: a 10:00-12:00 request
			// whose only matching recording runs 10:30-11:15 downloads 10:30-11:15.
			if (GetDownloadSpan(MetaDataList, ref StartDT, ref EndDT, flag) == false)
			{
				// ファイルを0バイトで残しておく。
				FileStream fs = null;
				try
				{
					// With nothing to download an empty file is still created at the path,
					// NoDownload is raised and the call returns 0.
					fs = File.Create(fileName);
					if (fs != null)
					{
						fs.Close();
					}
					setEventDownloadStatus(DownloadStatus.statusValue.NoDownload);
					return 0;
				}
				catch( Exception e )
				{
					return this.setEventError(ErrorType.Exception, e.ToString() );
				}
			}
			else
			{
				// Stored for the completion timer, which needs the final .avi path.
				downloadInfo.camera				= (int)CameraID;
				downloadInfo.start				= StartDT;
				downloadInfo.end				= EndDT;
				downloadInfo.filepath			= fileName;

				// 状態の遷移
				myStateChange(MyStateType.DOWNLOAD_DOWNLOADING);
				// download() shifts the UTC bounds to server-local time and raises DownloadError
				// itself if VISvr refuses to start.
				download((int)CameraID, StartDT, EndDT, fileName);

                // Completion is found by polling: the timer handler restarts itself every 500 ms
                // for as long as VISvr reports IsDownloading.
                TimerDownloadCheck.Start();				// ダウンロード完了を検知するタイマ
			}
			return ret;
		}


		/// <summary>
		/// 現在選択中のカメラにおいて、放出中のDownloadデータを中止する
		/// </summary>
		/// <returns>0：成功、-n:エラーコード</returns>
		public int CancelDownload()
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIUAPI.CancelDownload()");
			int ret = 0;

			if (this.viServer == null)
			{
				return this.setEventError(ErrorType.NotOpenedYet, "[CancelDownload]");
			}

			// After the cancel, forcing DOWNLOAD_COMPLETE raises NoDownload only if a download was
			// in progress; the polling timer then finds the state already changed and raises
			// nothing more.
			viServer.CancelDownload();

			// ダウンロードキャンセル時は強制的にダウンロード完了にする。
			myStateChange(MyStateType.DOWNLOAD_COMPLETE);

			return ret;
		}

		#endregion ダウンロード

		#region カメラ制御関連

        /// <summary>
        /// カメラをズームする指令を投げる
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="dir">ズームの方向・種類 9:ズームアウト 10:ズームイン</param>
        /// <returns>0：成功 -n:エラーコード</returns>
		public int Zoom(UInt32 CameraID, Int32 dir)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Zoom(" + CameraID.ToString() + "," + dir.ToString() + ")");
			int ret = 0;
			switch ((PTZControl)dir)
			{
			case PTZControl.ZoomOut:
				// Zoom passes speed 50; dir values other than 9 and 10, including Stop, return -1.
				StartPtzOperation((int)CameraID, "cmdZoomOut", 50);
				break;
            case PTZControl.ZoomIn:
				StartPtzOperation((int)CameraID, "cmdZoomIn", 50);
				break;
			default:
				ret = -1;
				break;
			}
			return ret;
		}

        /// <summary>
        /// カメラをパンチルトする指令を投げる
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="dir">パンチルトの方向・種類 0:Stop 1:PanLeft 2:PanRight 3:TiltDown 4:TiltUp 5:LeftUp 6:RightUp 7.LeftDown 8:RightDown</param>
        /// <param name="speed">スピード</param>
        /// <returns>0：成功 -n:エラーコード</returns>
		public int PanTilt(UInt32 CameraID, Int32 dir,int speed)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PanTilt(" + CameraID.ToString() + ")");
			int ret = 0;
            // The command strings go to VISvr as they are, so each must match a name the server
            // accepts; the down diagonals are named cmdDownLeft and cmdDownRight while the up
            // diagonals end in Up.
            switch ((PTZControl)dir)
            {
                case PTZControl.PanLeft:
				    StartPtzOperation((int)CameraID, "cmdPanLeft", speed);
				    break;
                case PTZControl.PanRight:
				    StartPtzOperation((int)CameraID, "cmdPanRight", speed);
				    break;
                case PTZControl.TiltUp:
				    StartPtzOperation((int)CameraID, "cmdTiltUp", speed);
				    break;
                case PTZControl.TiltDown:
				    StartPtzOperation((int)CameraID, "cmdTiltDown", speed);
				    break;
                case PTZControl.LeftUp:
                    StartPtzOperation((int)CameraID, "cmdLeftUp", speed);
                    break;
                case PTZControl.LeftDown:
                    StartPtzOperation((int)CameraID, "cmdDownLeft", speed);
                    break;
                case PTZControl.RightUp:
                    StartPtzOperation((int)CameraID, "cmdRightUp", speed);
                    break;
                case PTZControl.RightDown:
                    StartPtzOperation((int)CameraID, "cmdDownRight", speed);
                    break;
                case PTZControl.Stop:
                    // Stop sends the stop form of whichever command StartPtzOperation last began,
                    // not a direction-specific stop.
                    StopCurrentPtzOperation((int)CameraID);
                    break;
				default:
					ret = -1;
					break;
			}
			return ret;
		}

        /// <summary>
        /// カメラをアイリスする指令を投げる
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="dir">アイリスの方向・種類  0:停止 11:絞り解放 12:絞り閉鎖</param>
        /// <returns>0：成功 -n:エラーコード</returns>
        public int Iris(UInt32 CameraID, Int32 dir)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Iris(" + CameraID.ToString() + "," + dir.ToString() + ")");
			int ret = 0;
			switch ((PTZControl)dir)
			{
			case PTZControl.ShutterOpen:
				// Iris commands use the same fixed speed 50 as Zoom and Focus; Stop ends whatever
				// PTZ command is running.
				StartPtzOperation((int)CameraID, "cmdShutterOpen", 50);
				break;
			case PTZControl.ShutterClose:
				StartPtzOperation((int)CameraID, "cmdShutterClose", 50);
				break;
			case PTZControl.Stop:
                StopCurrentPtzOperation((int)CameraID);
				break;
			default:
				ret = -1;
				break;
			}
			return ret;
		}

        /// <summary>
        /// カメラをフォーカスする指令を投げる
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="dir">フォーカスの方向・種類  0:停止 13:フォーカス遠方 14:フォーカス近方</param>
        /// <returns>0：成功 -n:エラーコード</returns>
        public int Focus(UInt32 CameraID, Int32 dir)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.Focus(" + CameraID.ToString() + "," + dir.ToString() + ")");
			int ret = 0;
			switch ((PTZControl)dir)
			{
			case PTZControl.FocusFar:
				// FocusFar, FocusNear and Stop are the only accepted values; anything else returns
				// -1 with no server call.
				StartPtzOperation((int)CameraID, "cmdFocusFar", 50);
				break;
			case PTZControl.Stop:
                StopCurrentPtzOperation((int)CameraID);
				break;
			case PTZControl.FocusNear:
				StartPtzOperation((int)CameraID, "cmdFocusNear", 50);
				break;
			default:
				ret = -1;
				break;
			}
			return ret;
		}

        /// <summary>
        /// プリセットを任意のポジションに合わせる指令を投げる
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="presetNo">プリセット番号</param>
        /// <param name="presetName">プリセット名</param>
        /// <returns>0：成功 -n:エラーコード</returns>
        public int PresetSet(UInt32 CameraID, UInt32 presetNo, string presetName)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetSet(" + CameraID.ToString() + ")");
			int ret = 0;
			if (this.viServer == null)
			{
				return this.setEventError(ErrorType.NotOpenedYet, "[PresetSet]");
			}
			// Despite its name this recalls, that is moves to, the stored preset; PresetReg is the
			// call that stores one.
			viServer.RecallPreset((int)CameraID, (int)presetNo, presetName);
			return ret;
		}

        /// <summary>
        /// プリセットを登録する指令を投げる
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="presetNo">プリセット番号</param>
        /// <param name="presetName">プリセット名</param>
        /// <returns>0：成功 -n:エラーコード</returns>
        public int PresetReg(UInt32 CameraID, UInt32 presetNo, string presetName)
		{
			int ret = 0;
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetReg(" + CameraID.ToString() + ", " + presetNo + ", " + presetName + ")");
			if (this.viServer == null)
			{
				return this.setEventError(ErrorType.NotOpenedYet, "[PresetReg]");
			}
            // Stores the camera's current position under the given number and name on the server.
            viServer.SetPreset((int)CameraID, (int)presetNo, presetName);

			return ret;
		}

        /// <summary>
        /// プリセットを削除する指令を投げる
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="presetNo">プリセット番号</param>
        /// <param name="presetName">プリセット名</param>
        /// <returns>0：成功 -n:エラーコード</returns>
		public int PresetDel(UInt32 CameraID, UInt32 presetNo, string presetName)
		{
			int ret = 0;
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetDel(" + CameraID.ToString() + ", " + presetNo + ", " + presetName + ")");
			if (this.viServer == null)
			{
				return this.setEventError(ErrorType.NotOpenedYet, "[PresetDel]");
			}
            viServer.DeletePreset((int)CameraID, (int)presetNo, presetName);

			return ret;
		}

        /// <summary>
        /// DVRへプリセットを取得しにいく指令を投げる
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <returns>プリセット情報のリスト</returns>
		public ArrayList PresetGet(UInt32 CameraID)
		{
			ArrayList arrList2 = new ArrayList();
			arrList2.Clear();

			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetGet(" + CameraID.ToString() + ")");
			if (this.viServer == null)
			{
                setEventError(ErrorType.NotOpenedYet, "[PresetGet]");
				return arrList2;
			}
			// When VISvr returns no list the result is null rather than an empty list, so callers
			// must handle both.
			ArrayList arrList1 = viServer.GetPTZPresets((int)CameraID);
            ArrayList arrList = null;
			if (arrList1 != null)
			{
                arrList = new ArrayList();
				PresetInfo info = null;
				foreach (IPCPreset p in arrList1)
				{
					// Each IPCPreset from the server is wrapped in a PresetInfo.
					info = new PresetInfo(p);
					arrList.Add(info);
				}
			}

			return arrList;
		}
        /// <summary>
        /// プリセットを登録する指令を投げる
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="presetNo">プリセット番号</param>
        /// <returns>0：成功 -n:エラーコード</returns>
		public int PresetReg(UInt32 CameraID, UInt32 presetNo)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PresetSet(" + CameraID.ToString() + ")");
			// Returns 0 without contacting the server; the three-argument overload is the one that
			// registers a preset.
			return 0;
		}

		#endregion カメラ制御関連

		#region Audio関連

        /// <summary>
        /// 指定時間の動画データと音声データが存在するかをチェックする。
        /// </summary>
        /// <param name="CameraIndex">対象カメラID</param>
        /// <param name="start">検索開始時間</param>
        /// <param name="end">検索終了時間</param>
        /// <param name="flag">動画種類の分類条件</param>
        /// <returns>常に0</returns>
        public int IsDownloadVideoAudio(uint CameraIndex, string start, String end, UInt32 flag)
        {
            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.IsDownloadVideoAudio(" + CameraIndex.ToString() + ", " + start + ", " + end + ", 0x" + flag.ToString("X") + ")");
            // Returns 0 for any arguments without querying the server.
            return 0;
        }

        /// <summary>
        /// 分類条件の映像と音声のリストを取得する
        /// </summary>
        /// <param name="CameraIndex">カメラID</param>
        /// <param name="start">検索開始時間</param>
        /// <param name="end">検索終了時間</param>
        /// <param name="flag">動画種類の分類条件</param>
        /// <param name="vList">分類条件の映像リスト</param>
        /// <param name="aList">分類条件の音声リスト</param>
        /// <returns>0：成功 -n:エラーコード</returns>
        public int SearchVideoAudioList(uint CameraIndex, String start, String end, UInt32 flag, 
                                        ref List<DataInfo> vList, ref List<DataInfo> aList)
        {
            int ret = 0;
            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.SearchVideoAudioList(" + CameraIndex.ToString() + ", " + start + ", " + end + ", 0x" + flag.ToString("X") + ", vList, aList)");

            // vList and aList are handed back unchanged.
            return ret;
        }

        /// <summary>
        /// 映像・音声リストから共通のリストを作る。
        /// </summary>
        /// <param name="list1">映像or音声のリスト1</param>
        /// <param name="list2">映像or音声のリスト2</param>
        /// <param name="listnew">作成した共通リスト</param>
        /// <returns>0：成功 -n:エラーコード</returns>
        public int IntersectVideoAudioList(List<DataInfo> list1, List<DataInfo> list2, ref List<DataInfo> listnew)
        {
            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.IntersectVideoAudioList(list1, list2, listnew)");
            // listnew is handed back unchanged and the result is 0.
            return 0;
        }

		#endregion Audio関連

		#endregion 基本機能

		#region 追加機能

		/// <summary>
		/// カメラIDからカメラの挿し口index値を取得する
		/// </summary>
		/// <param name="CameraID">カメラID</param>
		/// <returns>カメラの挿し口index値</returns>
		public int CameraID2Index(UInt32 CameraID)
		{
			// IDs and indexes are treated as the same number, so this and Index2CameraID are plain
			// casts.
			return (int)CameraID;
		}

		/// <summary>
		/// カメラの挿し口index値からカメラIDを取得する
		/// </summary>
		/// <param name="CameraIndex">カメラの挿し口index値</param>
		/// <returns>カメラID</returns>
		public uint Index2CameraID(int CameraIndex)
		{
			Trace.WriteLine("CALRIVEX.Lib.ViApi.UserViAPI.CameraIndex(" + CameraIndex.ToString() + ")");
			return (uint)CameraIndex;
		}

		/// <summary>
		/// 指定したカメラに対して、1分単位で映像の有無を調べる
		/// </summary>
		/// <param name="cam">カメラ</param>
		/// <param name="datetimestring">検索したい日時</param>
		/// <returns>映像の有無の１分単位の配列, 失敗:null</returns>
		public Boolean[] SearchPerMinute(int cam, string datetimestring)
		{
			try
			{
				// DateTime.Parse follows the current culture; only the date part of the result is
				// used.
				DateTime dt = DateTime.Parse(datetimestring);
				// The server takes the day as month.day.year without zero padding, e.g. month 5,
				// day 3 gives "5.3." followed by the four-digit year.
				String ScrambleString = dt.Month.ToString() + "." + dt.Day.ToString() + "." + dt.Year.ToString();
				VISvr.VideoPerMinute vpm = viServer.GetDateTimeTracker(cam, ScrambleString);
                Boolean[] vpmbool=null;
				if (vpm != null)
				{
					// One slot per minute of the day, 24 × 60 = 1440; slot i covers hour i/60 and
					// minute i%60, so slot 615 is 10:15.
					vpmbool = new Boolean[1440];
					try
					{
                        for (int i = 0; i < 1440; ++i)
                        {
                            vpmbool[i] = vpm.DoesVideoExist(i);
                        }
					}
					catch (Exception ex)
					{
						// If a DoesVideoExist call throws, the remaining slots stay false and the
						// partly filled array is still returned.
						ex.ToString();
					}
				}
				else
				{
					// An empty array means the server gave no tracker for that day; null is
					// returned only when an exception occurs, such as unparseable input.
					vpmbool = new Boolean[0];
				}
				Trace.WriteLine("SearchPerMinute return " + vpmbool.Length.ToString() + " items.");
				return vpmbool;
			}
			catch (Exception e)
			{
				this.setEventError(ErrorType.Exception, e.ToString());
				return null;
			}
		}

		/// <summary>
		/// パンチルト操作/ズーム操作開始を指示する。
		/// </summary>
		/// <param name="camid">カメラID</param>
		/// <param name="cmd">パンチルト操作/ズーム操作種類指定文字列</param>
		/// <param name="speed">スピード</param>
        public 	void StartPtzOperation(int camid, string cmd, int speed)
		{
			if (viServer != null)
			{
				// Any running command is stopped first, so only one command name is remembered at
				// a time.
				StopCurrentPtzOperation(camid);
				m_currentPTZOperation = cmd;
				viServer.StartPTZOperation(camid, m_currentPTZOperation, speed);
			}
		}

		/// <summary>
		/// 現在選択されているパンチルト操作/ズーム操作を終了する。
		/// </summary>
		/// <param name="camid">カメラ番号</param>
        public void StopCurrentPtzOperation(int camid)
		{
			if (viServer != null && m_currentPTZOperation != "")
			{
				// The stop command is the running command's name with "Stop" appended, e.g.
				// cmdPanLeft becomes cmdPanLeftStop, sent with speed 0; an empty name means
				// nothing is running and nothing is sent.
				viServer.StartPTZOperation(camid, m_currentPTZOperation + "Stop", 0);
				m_currentPTZOperation = "";
			}
		}
		/// <summary>
		/// Name of the PTZ command last started; empty when none is running.
		/// </summary>
		private String m_currentPTZOperation = "";

		#endregion 追加機能

		#endregion 各種機能

		#region Biz_ViAPI 実装先

		#region Member
		// BASE64
		MyBase64str b64conv = new MyBase64str("utf-8");

		/// <summary>
		/// Null means closed; IsOpened and most public calls test it before talking to the server.
		/// </summary>
		private VISvr viServer = null;
		/// <summary>
		/// Result of GetServerInformation at Open; its TimeZoneInfo text supplies the server
		/// offset.
		/// </summary>
		private ServerInformation viServerInfo = null;

		// 検索対象のIDを格納（先頭が対象）
		List<UInt32> EventTargetCameraID = new List<uint>();

		// デバイス情報
		CameraInfo[] cameraInfo = null;
		/// <summary>
		/// Filled together with cameraInfo by GetNumCamera; both stay null until then.
		/// </summary>
		DeviceInfo[] deviceInfo = null;

		/// <summary>
		/// Current operation; assigned only inside myStateChange so that transition events fire.
		/// </summary>
		MyStateType MyState = MyStateType.NO_OPERATION;

		//検索情報
		SearchInfo MetaDataSearchInfo;

		//ダウンロード情報
		DownloadInfo downloadInfo;

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so the completion handler,
		/// its state change and the download status event run off the caller's thread.
		/// </summary>
		System.Timers.Timer TimerDownloadCheck = new System.Timers.Timer();				// ダウンロード完了を検知するタイマ
		/// <summary>
		/// Shared by Search and Download; each replaces its contents.
		/// </summary>
		List<MetaData> MetaDataList         = new List<MetaData>();								// 検索結果格納用
		/// <summary>
		/// Copy of the type-filtered list taken before the end trimming in FilteringSearchResult.
		/// </summary>
		List<MetaData> MetaDataList_NoEndCut= new List<MetaData>();								// 検索結果格納用(終了を補正していないデータ)

		/// <summary>
		/// The "/" in these formats is the culture's date separator, not a literal; the millisecond
		/// form uses a colon before fff and appears only in trace output.
		/// </summary>
		const string YYYYMMDDHHMMSSFFF = "yyyy/MM/dd HH:mm:ss:fff";
		const string YYYYMMDDHHMMSS = "yyyy/MM/dd HH:mm:ss";

		const int GoToLastSearchBackMin = 5;		// 前検索結果、最後まで採用判定から何分前の検索結果まで採用するか。

		#endregion Member

		#region Constructor / Destructor

		/// <summary>
		/// LibVIAPI コンストラクタ
		/// </summary>
		public LibVIAPILight() 
		{
			// Only hooks up the timer; no connection is made until Open.
			TimerSetup();
		}

		/// <summary>
		/// LibVIAPI デストラクタ
		/// </summary>
		~LibVIAPILight()
		{
		}

        #region --- IDisposable Support ---
        /// <summary>
        /// The bulk of the clean-up code is implemented in Dispose(bool)
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is stopped before disposal so no further polls start.
                TimerDownloadCheck.Stop();
                TimerDownloadCheck.Dispose();
                // An open connection is closed, which also stops the live stream and cancels any
                // download.
                if (this.viServer != null)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer has no work, so suppressing it only keeps the object off the finalizer
            // queue.
            GC.SuppressFinalize(this);
        }
        #endregion --- IDisposable Support ---
		#endregion Constructor / Destructor

		#region Method
		#region 機能関係

		#region 基本機能

        /// <summary>
        /// ダウンロード完了検知タイマーの初期設定
        /// </summary>
        private void TimerSetup()
		{
			// Elapsed is subscribed once here; Download only starts the timer.
			this.TimerDownloadCheck.Elapsed += new ElapsedEventHandler(this.TimerEventDownloadCheck);
			this.TimerDownloadCheck.Interval = 500;							// ダウンロード状況確認タイマ
		}

		/// <summary>
		/// ダウンロード完了検知。提供カメラはダウンロード完了通知がないため、ポーリングで検知
		/// </summary>
		/// <param name="obj">タイマイベントハンドラ引数1</param>
		/// <param name="ea">タイマイベントハンドラ引数2</param>
        /// <remarks>ダウンロード完了検知タイマーのハンドラです</remarks>
		private void TimerEventDownloadCheck(Object obj, EventArgs ea)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.TimerEventDownloadCheck");
			// Stopping first keeps a slow handler from overlapping the next tick; the timer is
			// restarted only while the download is still running.
			this.TimerDownloadCheck.Stop();

			// After Close the handler stops polling without reporting completion.
			if (this.viServer != null)
			{
				if (true == this.viServer.IsDownloading)
				{
					TimerDownloadCheck.Start();
					return;
				}
				else
				{
					try
					{
                        // The companion file is the .avi path with .inx in place of the extension,
                        // e.g. rec\a.avi gives rec\a.inx.
                        if(System.IO.File.Exists(downloadInfo.filepath))
                        {
                            String fileNameInx = String.Empty;
                            fileNameInx += System.IO.Path.GetDirectoryName(downloadInfo.filepath);
                            fileNameInx += System.IO.Path.DirectorySeparatorChar;
                            fileNameInx += System.IO.Path.GetFileNameWithoutExtension(downloadInfo.filepath);
                            fileNameInx += ".inx";

                            // A failed delete is retried after 100 ms, for at most three attempts
                            // in total; the loop ends as soon as the file no longer exists.
                            for (int loop = 0; loop < 3; loop++)
                            {
                                try
                                {
                                    if (true == System.IO.File.Exists(fileNameInx))
                                    {
                                        System.IO.File.Delete(fileNameInx);         // inxファイルを削除する。
                                    }
                                    else
                                    {
                                        Trace.WriteLine("### LibVIAPILight:TimerEventDownloadCheck:Deleted .inx File.");
                                        break;
                                    }
                                }
                                catch (Exception exc)
                                {
                                    Trace.WriteLine("### LibVIAPILight:TimerEventDownloadCheck:DeleteError:" + exc.Message);
                                    Thread.Sleep(100);
                                }
                            }
                        }
					}
					catch
					{ }
					finally
					{
						// 状態の遷移
						if (this.MyState == MyStateType.DOWNLOAD_DOWNLOADING)
						{
							// finally makes sure completion is reported even if the cleanup
							// throws; the state check keeps a download already ended by
							// CancelDownload from being reported twice.
							myStateChange(MyStateType.DOWNLOAD_COMPLETE);
						}
					}
				}
			}
		}

        /// <summary>
        /// コネクションエラー時に呼ばれるコールバック。
        /// </summary>
        /// <remarks>EVAPIに、ビデオサーバとの通信が切断されたことを通知</remarks>
        /// <param name="ds">切断されるに至った処理を示すオブジェクト</param>
        public void OnServerDisconnect(VISvr.DisconnectSituation ds)
        {
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.OnServerDisconnect[" + ds.ToString() + "]");
            // Only loss of the live or playback stream is reported; other situations are traced
            // and ignored.
            switch (ds)
            {
                case VISvr.DisconnectSituation.GetServerLiveStream:
                    this.setEventError(ErrorType.ServerDisconnect, "[" + this.IPAddr.ToString() + ":" + this.Port.ToString() + "]");
                    break;
                case VISvr.DisconnectSituation.GetServerPlaybackStreamCmd:
                    this.setEventError(ErrorType.ServerDisconnect, "[" + this.IPAddr.ToString() + ":" + this.Port.ToString() + "]");
                    break;
            }
        }

		/// <summary>
		/// エラーイベント発生させる
		/// </summary>
		/// <param name="err">ErrorCode</param>
		/// <param name="str">ErrorMessage</param>
		/// <param name="CameraIDs">対象カメラID配列</param>
		/// <returns>
		/// 指定された引数errを返します。
		/// </returns>
		private int setEventError(ErrorType err, String str, UInt32[] CameraIDs = null)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventError");

			// The code is returned even when no event fires, so callers can write "return
			// setEventError(...)" whether or not anyone listens.
			if (this.evError == null)		{ return (int)err; }
			if (this.ErrorEnable != (int)EventEnable.Enable)	{ return (int)err; }

			// The message is the enum name plus the detail, e.g. ParameterError with "start time
			// is empty." becomes "ParameterError start time is empty.".
			String errStr = err.ToString();
			if (str.Length > 0)
			{ errStr += " " + str; }
			
			try
			{
				// An exception thrown by a subscriber is traced and does not reach the caller.
				this.evError(this, new ErrorArgs((int)err, errStr, this.IPAddr, CameraIDs));
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
			
			CameraIDs = null;

			return (int)err;
		}

		/// <summary>
		/// 録画ステータスイベント発生させる
		/// </summary>
		/// <param name="st">録画ステータス</param>
		/// <param name="recDT">録画時刻</param>
		/// <param name="nextRecDT">次回録画時刻</param>
		private void setEventRecordStatus(RecordStatus.recTypeValue st, DateTime recDT, System.DateTime nextRecDT)
		{
			String recTime = "";
			String nextTime = "";
			// DateTime.MinValue stands for no time and becomes an empty string.
			if (recDT != DateTime.MinValue)
			{
				try
				{
					recTime = recDT.ToString(YYYYMMDDHHMMSS);
				}
				catch (Exception ex)
				{
					Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventRecordStatus  Exception caught. [" + ex.ToString() + "] ");
					recTime = recDT.ToString();
				}
			}
			if (nextRecDT != DateTime.MinValue)
			{
				try
				{
					nextTime = nextRecDT.ToString(YYYYMMDDHHMMSS);
				}
				catch (Exception ex)
				{
					Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventRecordStatus  Exception caught. [" + ex.ToString() + "] ");
					nextTime = nextRecDT.ToString();
				}
			}
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventRecordStatus  [" + st.ToString() + "," + recTime + "," + nextTime + "]");

			// Times are formatted and traced before the gate, so the trace appears even when the
			// event is off.
			if (this.evRecordStatus == null)					{ return; }
			if (this.RecordStatusEnable != (int)EventEnable.Enable)	{ return; }

			try
			{
				this.evRecordStatus(this, new RecordStatus((long)st, recTime, 0, nextTime, 0));
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// ダウンロード状態取得イベント発生させる
		/// </summary>
		/// <param name="st">ステータス</param>
		/// <param name="audio">0=音声無し 1=音声あり</param>
		private void setEventDownloadStatus(DownloadStatus.statusValue st, int audio = 0 )
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventDownloadStatus");
			if (this.evDownloadStatus == null)							{ return; }
			if (this.DownloadStatusEnable != (int)EventEnable.Enable)	{ return; }

			try
			{
				this.evDownloadStatus(this, new DownloadStatus((int)st, audio));
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// アラームステータスイベント発生させる
		/// </summary>
		/// <param name="param">アラーム事象対象デバイスパラメータ</param>
		/// <param name="value">アラーム事象内容</param>
		/// <param name="camera">アラーム事象対象デバイスに関わるカメラID配列</param>
		private void setEventAlarm(Int32 param, Int32 value, UInt32 length, UInt32[] camera, Int32 time, UInt16 ms, Byte type, Byte flags, UInt32 trigger, Int32 time_end, UInt16 ms_end)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventAlarm");
			if (this.evAlarm == null)							{ return; }
			if (this.AlarmEnable != (int)EventEnable.Enable)	{ return; }

			// A zero-filled array as long as camera is passed to AlarmType alongside it.
			Int32[] triggerCamera = new Int32[camera.Length];

			AlarmType alarmType = new AlarmType(param, value, length, camera, time, ms, type, flags, trigger,
												time_end, ms_end, triggerCamera);

			try
			{
				this.evAlarm(this, alarmType);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
			triggerCamera = null;
			alarmType = null;
		}

        /// <summary>
        /// 検索ステータスイベント発生させる
        /// </summary>
        /// <param name="st">検索ステータス</param>
		private void setEventSearchStatus(SearchStatus.SearchStatusType st)
		{
			Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventSearchStatus");

			if (this.evSearchStatus == null)						{ return; }
			if (this.SearchStatusEnable != (int)EventEnable.Enable)	{ return; }

			try
			{
				this.evSearchStatus(this, new SearchStatus((int)st));
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
		}

		private int HIWORD(int w)
		{
			// Upper 16 bits as a non-negative value, e.g. 0x00050003 gives 5 here and 3 from
			// LOWORD.
			return (w >> 16) & 0xFFFF;
		}

		private int LOWORD(int w)
		{
			return w & 0xFFFF;
		}

		#region 時刻変換系
		/// <summary>
		/// yyyy/MM/dd HH:mm:ss の形式のStringからDateTimeへ変換(ローカルタイム表記)
		/// </summary>
		/// <param name="datetimestring">yyyy/MM/dd HH:mm:ss の形式のDateTimeのString</param>
		/// <returns>ローカル時刻</returns>
		private DateTime String2DateTimeLocal(string datetimestring)
		{
			bool bUTC = false;
			// Any "U" in the text marks UTC, not only a trailing one; it is replaced by a space so
			// DateTime.Parse still accepts the string.
			if (datetimestring.IndexOf("U") >= 0)			//末尾にUがある-->UTC時刻
			{
				bUTC = true;
				datetimestring = datetimestring.Replace("U", " ");
			}
			DateTime dt = DateTime.Parse(datetimestring);
			if (true == bUTC)
			{
				// UTC text is converted to local time; text without "U" is returned as parsed.
				return dt.ToLocalTime();
			}
			else
			{
				return dt;
			}
		}

		/// <summary>
		/// yyyy/MM/dd HH:mm:ss の形式のStringからDateTimeへ変換(UTC時間表記)
		/// </summary>
		/// <param name="datetimestring">yyyy/MM/dd HH:mm:ss(.fff) の形式のDateTimeのString</param>
		/// <returns>UTC時刻</returns>
		private DateTime String2DateTimeUTC(string datetimestring)
		{
			bool bUTC = false;
			if (datetimestring.IndexOf("U") >= 0)		//末尾にUがある-->UTC時刻
			{
				bUTC = true;
				datetimestring = datetimestring.Replace("U", " ");
			}
			DateTime dt = DateTime.Parse(datetimestring);
			if (false == bUTC)
			{
				// Text without "U" is taken as machine-local time: DateTime.Parse gives Kind
				// Unspecified here, which ToUniversalTime treats as local.
				return dt.ToUniversalTime();
			}
			else
			{
				// With "U" the parsed value is returned as is, still with Kind Unspecified
				// although it holds UTC.
				return dt;
			}
		}

		/// <summary>
		/// サーバータイムゾーン取得
		/// </summary>
		/// <returns>UTCからのオフセット値(分単位で格納)</returns>
		private Double GetServerTimeZone()
		{
			// The fallback is the machine's base offset in minutes, e.g. 540 for UTC+9;
			// BaseUtcOffset leaves out daylight saving.
			Double offset = TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes;
			try
			{
				if (this.viServerInfo != null)
				{
					// The server's text is split on ";" and its second field, when it parses as a
					// number, replaces the fallback; callers add this value to UTC to get
					// server-local time, so it is minutes ahead of UTC.
					String[] stinfo = this.viServerInfo.TimeZoneInfo.Split(new String[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
					if (stinfo != null && 2 <= stinfo.Length)
					{
						Double temp = 0;
						if (Double.TryParse(stinfo[1], out temp))
						{
							offset = temp;
						}
					}
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
			return offset;
		}
		#endregion 時刻変換系

		/// <summary>
		/// 指定した時刻範囲のメタ情報を取得してMetaDataリストに格納する
		/// </summary>
		/// <param name="CameraID">カメラID</param>
		/// <param name="StartDT">検索開始UTC時刻</param>
		/// <param name="EndDT">検索終了UTC時刻</param>
		/// <param name="ResultList">検索結果を詰める結果List</param>
		/// <returns>検索結果数(-n:エラーコード)</returns>
		private int search(int CameraID, DateTime StartDT, DateTime EndDT, List<MetaData> ResultList)
		{
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.search(" + CameraID.ToString() + "," + StartDT.ToString() + "," + EndDT.ToString() + ",List)");
			int ret = 0;					// 検索結果データ件数
			int retSearchError = 0;

			// Per-day queries work on server calendar days, so the UTC bounds move to server-local
			// time first, e.g. 23:30 UTC with offset 540 becomes 08:30 on the next day.
			double offset = this.GetServerTimeZone();
			StartDT = StartDT.AddMinutes(offset);
			EndDT = EndDT.AddMinutes(offset);

			DateTime workDt = StartDT;
			// The first day is fetched before the loop; null means the server failed, and the
			// search then reports ServerDisconnect with an empty result.
			List<StartEndDateTimeAndRecType> rlist = GetRecordingInfoPerDay(CameraID, workDt);
			if (rlist != null)
			{
				// Steps one day at a time until workDt reaches EndDT's calendar day, so a range
				// touching three days fetches three days; the date test stops the loop even though
				// workDt keeps its time of day.
				while (workDt < EndDT && ! (workDt.Year == EndDT.Year &&
											workDt.Month == EndDT.Month &&
											workDt.Day == EndDT.Day ) )
				{
					workDt = workDt.AddDays(1);
					List<StartEndDateTimeAndRecType> appendList = GetRecordingInfoPerDay(CameraID, workDt);
					if (appendList != null)
					{
						rlist.AddRange(appendList);
					}
					else
					{
						// A failed later day keeps the days gathered so far but marks the whole
						// search as ServerDisconnect.
						retSearchError = (int)ErrorType.ServerDisconnect;
						break;
					}
				}
			}
			else
			{
				rlist = new List<StartEndDateTimeAndRecType>(); 
				retSearchError = (int)ErrorType.ServerDisconnect;
			}
			// Joins spans that touch across midnight: a day's last run can end at 23:59:59.999, so
			// when the next span starts exactly 1 ms later the two become one, and continue keeps
			// the merged span current so a chain over several days collapses into one.
			List<StartEndDateTimeAndRecType> rlist2 = rlist;
			rlist = new List<StartEndDateTimeAndRecType>();
			StartEndDateTimeAndRecType workStartEndDateTime = null;
			foreach (StartEndDateTimeAndRecType itemStartEndDateTime in rlist2)
			{
				if (workStartEndDateTime != null)
				{
					if (workStartEndDateTime.end.AddMilliseconds(1) == itemStartEndDateTime.start)
					{
						workStartEndDateTime.end = itemStartEndDateTime.end;
						continue;
					}
					else
					{
						rlist.Add(itemStartEndDateTime);
					}
				}
				else
				{
					rlist.Add(itemStartEndDateTime);
				}
				workStartEndDateTime = itemStartEndDateTime;
			}
			// ResultList is cleared only after all days are fetched, so after a failure it holds
			// the merged spans of the days that did succeed.
			ResultList.Clear();
			foreach (StartEndDateTimeAndRecType res in rlist)
			{
				MetaData md;
				md.CameraID	= CameraID;
				md.StartTime = res.start;
				md.EndTime = res.end;
				md.RecordingType = res.rectype;
				// Fields the per-day data cannot supply are zeroed.
				md.ServerID = 0;
				md.FileID = 0;
				md.TotalFrames = 0;
				md.Flag = false;
				md.FileManipulationStatus = 0;
				ResultList.Add(md);
			}

			// Success returns the span count, which may be 0; failure returns the negative code
			// even though ResultList is filled.
			if (retSearchError == 0)
			{
				ret = ResultList.Count;
			}
			else
			{
				ret = retSearchError;
			}

			Trace.WriteLine("Lib_VIAPI.UserVIAPI.search  return : " + ret.ToString());

			return ret;
		}

		/// <summary>
		/// 指定した時刻範囲のサーチを実行し、結果の加工を行う
		/// </summary>
		/// <param name="CameraIDs">検索対象カメラID配列</param>
		/// <param name="SearchStartDT">検索開始UTC時刻</param>
		/// <param name="SearchEndDT">検索終了UTC時刻</param>
		/// <param name="list">検索結果格納用カメラ動画脚情報リスト</param>
		/// <param name="list_noendcut">検索結果格納用カメラ動画脚情報リスト(終了を補正していないデータ)</param>
		/// <returns>検索結果数(-n:エラーコード)</returns>
		private int searchForSearch(UInt32[] CameraIDs, DateTime SearchStartDT, DateTime SearchEndDT, List<MetaData> list, List<MetaData> list_noendcut)
		{
			int ret = 0;
			// list is cleared once and then gathers spans camera by camera in the order of
			// CameraIDs.
			list.Clear();

			foreach (UInt32 camID in CameraIDs)
			{
				// Checked before each camera, so CancelSearch takes effect at the next camera
				// boundary; a camera already being queried finishes first.
				if (MyStateType.SEARCH_SEARCHING != MyState)
				{
					break;
				}

				List<MetaData> curList = new List<MetaData>();
				ret = search((int)camID, SearchStartDT, SearchEndDT, curList);
				// A failing camera ends the loop; spans from earlier cameras are kept and still
				// filtered and published.
				if (ret < 0) 
				{
					break;
				}
				list.AddRange(curList);
			}

			// Filtering runs even after a cancel or error, using the range and type stored by
			// Search.
			FilteringSearchResult(list, list_noendcut);

			// A finished search publishes its text; after a cancel, EnableCancelSearchResult at 1
			// blanks SearchResult and any other value publishes the partial result.
			if (MyStateType.SEARCH_SEARCHING == MyState)
			{
				this.SearchResult = ConvertResultString(list);
			}
			else
			{
				if (EnableCancelSearchResult == (int)EventEnable.Enable)
				{
					SearchResult = string.Empty;
				}
				else
				{
					SearchResult = ConvertResultString(list);
				}
			}

			// Returns the last camera's code, not a total: a span count on success or a negative
			// code.
			return ret;
		}


		/// <summary>
		/// 単純なサーチ結果をUPに合致する動画脚情報リストに変換する
		/// </summary>
		/// <param name="result">VIAPIから取得したサーチ結果</param>
		/// <param name="list">変換した動画脚情報リスト</param>
		/// <returns>0：成功 -n:エラーコード</returns>
		private int ConvVideoFilesMetaDataResultToMetaDataList(DataTable result, List<MetaData> list)
		{
			int ret = 0;
			list.Clear();

			if (result != null)
			{
				foreach (DataRow row in result.Rows)
				{
					try
					{
						MetaData cameraMedia = new MetaData();
						object item = null;

						// An empty cell comes back as DBNull, whose cast throws, so a row with an
						// empty or missing field is skipped by the catch below.
						item = row["CameraID"];
						if (item != null)
						{
							cameraMedia.CameraID = (int)item;
						}

						item = row["ServerID"];
						if (item != null)
						{
							cameraMedia.ServerID = (int)item;
						}

						item = row["FileID"];
						if (item != null)
						{
							cameraMedia.FileID = (int)item;
						}

						item = row["TotalFrames"];
						if (item != null)
						{
							cameraMedia.TotalFrames = (int)item;
						}

						item = row["StartTime"];
						if (item != null)
						{
							cameraMedia.StartTime = (DateTime)item;
						}

						item = row["EndTime"];
						if (item != null)
						{
							cameraMedia.EndTime = (DateTime)item;
						}

						item = row["RecordingType"];
						if (item != null)
						{
							cameraMedia.RecordingType = (int)item;
						}

						item = row["Flag"];
						if (item != null)
						{
							cameraMedia.Flag = (bool)item;
						}

						item = row["FileManipulationStatus"];
						if (item != null)
						{
							cameraMedia.FileManipulationStatus = (int)item;
						}

						list.Add(cameraMedia);
					}
					catch (Exception e)
					{
						Trace.WriteLine(e.ToString());
					}
				}
			}
			// Server rows are in server-local time; subtracting the offset turns them into UTC,
			// the inverse of the shift made in search().
			double offset = this.GetServerTimeZone();
			for (int i = 0; i < list.Count; ++i)
			{
				MetaData md = list[i];
				md.StartTime = md.StartTime.AddMinutes(-offset);
				md.EndTime = md.EndTime.AddMinutes(-offset);
				list[i] = md;
				Trace.WriteLine("MetaData : " + md.CameraID + "," + md.StartTime.ToString(YYYYMMDDHHMMSSFFF) + "," + md.EndTime.ToString(YYYYMMDDHHMMSSFFF) + "," + md.RecordingType.ToString());
			}

			return ret;
		}

        /// <summary>
        /// LibViAPIで取得した検索結果から重複データを削除した結果に編集する。
        /// </summary>
        /// <param name="list">編集対象の検索結果</param>
        /// <param name="listBeforeCuttingEnd">終了を補正する前の編集対象の検索結果</param>
        /// <returns>0：成功 -n:エラーコード</returns>
		private int FilteringSearchResult(List<MetaData> list, List<MetaData> listBeforeCuttingEnd = null)
		{
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.FilteringSearchResult (before count:" + list.Count.ToString() + ")");

			DateTime dtStart = MetaDataSearchInfo.startTime;
			DateTime dtEnd = MetaDataSearchInfo.endTime;
			DateTime sTime = DateTime.MinValue;
			DateTime eTime = DateTime.MinValue;

			// First pass drops spans lying wholly before the start or wholly after the end of the
			// searched range; spans that overlap it are kept untrimmed.
			for (int i = list.Count - 1; 0 <= i; --i)
			{
				sTime = list[i].StartTime;
				eTime = list[i].EndTime;

				if (sTime < dtStart && eTime < dtStart)
				{
					list.Remove(list[i]);
				}
				else if (dtEnd < sTime && dtEnd < eTime)
				{
					list.Remove(list[i]);
				}
			}

			// Second pass keeps a span only if its RecordingType matches a requested bit: SCH
			// keeps 0, VMD keeps 1, MASK keeps both, and a type with neither bit empties the list.
			for (int i = list.Count - 1; 0 <= i; --i)
			{
				Boolean flag = false;
				if ((MetaDataSearchInfo.type & (uint)SearchType.VMD) > 0)
				{
					if (list[i].RecordingType == 1)
					{
						flag = true;
					}
				}
				if ((MetaDataSearchInfo.type & (uint)SearchType.SCH) > 0)
				{
					if (list[i].RecordingType == 0)
					{
						flag = true;
					}
				}
				if (flag == false)
				{
					list.Remove(list[i]);
				}
			}

			// The snapshot taken here, before end trimming, is what MetaDataList_NoEndCut holds.
			if (listBeforeCuttingEnd != null)
			{
				listBeforeCuttingEnd.Clear();
				listBeforeCuttingEnd.AddRange(list);
			}

			// Third pass trims the tail. With the default 60 and a last span ending 10:05:00 the
			// cut-off is 10:04:00: spans starting later are removed, one that overlaps now ends at
			// 10:04:00, and the scan stops at the first span already ending by the cut-off.
			if (0 < list.Count)
			{
				DateTime endLastDt = list[list.Count - 1].EndTime;
				int lastTime = _SearchResultFilterEndTime * -1;
				endLastDt = endLastDt.AddSeconds(lastTime);

				for (int i = list.Count - 1; 0 <= i; --i)
				{
					if (endLastDt < list[i].StartTime)
					{
						list.RemoveAt(i);
						continue;
					}

					if (endLastDt < list[i].EndTime)
					{
						MetaData tempMeta = list[i];
						tempMeta.EndTime = endLastDt;
						list[i] = tempMeta;

						// A trimmed span is checked against the range again, since trimming can
						// move it wholly before the search start.
						if (tempMeta.StartTime < dtStart && tempMeta.EndTime < dtStart)
						{
							list.RemoveAt(i);
						}
						else if (dtEnd < tempMeta.StartTime && dtEnd < tempMeta.EndTime)
						{
							list.RemoveAt(i);
						}
					}
					else
					{
						break;
					}
				}
			}

            foreach (var md in list)
            {
                Trace.WriteLine("Lib_VIAPI.UserVIAPI.FilteringSearchResult [camera:" + md.CameraID
                               + ", start:" + md.StartTime.ToString(YYYYMMDDHHMMSSFFF)
                               + ", end:" + md.EndTime.ToString(YYYYMMDDHHMMSSFFF) + "]");
            }
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.FilteringSearchResult (after result count:" + list.Count.ToString() + ")");

			// Returns 0 in every case; the lists are changed in place.
			return 0;
		}

		/// <summary>
		/// 取得したサーチ結果のListからユーザが扱える動画脚の形式に編集する
		/// </summary>
		/// <param name="list">結果動画脚リスト</param>
		/// <returns>検索結果文字列, 失敗:null</returns>
        private string ConvertResultString(List<MetaData> list)
        {
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.ConvertResultString");

			string ret;
			try
			{
				string tempRet = string.Empty;

				// One line per span: camera, start, end, VMD or SCH, 0, signed server offset as
				// hh:mm, 0, then CRLF; e.g. camera 3 on a server with offset 540 gives
				// "3,<start>,<end>,SCH,0,09:00,0".
				foreach (var md in list)
				{
					tempRet += md.CameraID;
					tempRet += ",";
					tempRet += md.StartTime.ToString(YYYYMMDDHHMMSS);
					tempRet += ",";
					tempRet += md.EndTime.ToString(YYYYMMDDHHMMSS);
					tempRet += ",";

					if (md.RecordingType == 1
						&& (MetaDataSearchInfo.type & (uint)SearchType.VMD) > 0)
					{// vmdは指定した条件にvmdが含まれている時だけVMDとする。
						tempRet += "VMD";
					}
					else
					{
						tempRet += "SCH";
					}
					tempRet += ",";
					tempRet += "0";
					tempRet += ",";
					try
					{
						// The offset in minutes becomes a TimeSpan; for -300 it is negative, the
						// custom hh:mm format prints its magnitude 05:00, and the sign is added by
						// hand to give -05:00.
						var ts = new TimeSpan(0, Convert.ToInt32(GetServerTimeZone()), 0);
						tempRet += (ts < TimeSpan.Zero ? "-" : "") + ts.ToString(@"hh\:mm");
					}
					catch (Exception e)
					{
						Trace.WriteLine(e.ToString());
						tempRet += "00:00";
					}
					tempRet += ",";
					tempRet += "0";
					tempRet += "\r\n";
				}
				ret = tempRet;
			}
			catch (Exception ex)
			{
				// Any failure discards the whole text: SearchResult becomes null and an Exception
				// error carries the target cameras.
				this.setEventError(ErrorType.Exception, ex.ToString(), this.EventTargetCameraID.ToArray());
				ret = null;
			}

            return ret;
        }
		
        #region 1日単位取得系

        /// <summary>
        /// 指定日の分単位の録画期間リストを返す
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="dt">取りたい日付</param>
        /// <returns>分単位の録画期間リスト</returns>
		private List<StartEndDateTime> GetDayMinuteRecordInfo(int CameraID, DateTime dt)
		{
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetDayMinuteRecordInfo(" + CameraID.ToString() + "," + dt.ToString("yyyy/MM/dd") + ")");
            List<StartEndDateTime> ret = new List<StartEndDateTime>();

			try
			{
				String ScrambleString = dt.Month.ToString() + "." + dt.Day.ToString() + "." + dt.Year.ToString();
				VISvr.VideoPerMinute vpm = viServer.GetDateTimeTracker(CameraID, ScrambleString);
				if (vpm != null)
				{
					try
					{
                        StartEndDateTime startEndDateTime = null;
                        bool beforeItem = false;

						// Turns each run of present minutes into one span from the run's first
						// minute at :00 to its last minute at :59, e.g. minutes 600-602 give
						// 10:00:00-10:02:59; a run still open at minute 1439 is not closed here.
						for (int i = 0; i < 1440; ++i)
						{
							bool item = vpm.DoesVideoExist(i);
                            if (false == beforeItem)
                            {
                                if (true == item)
                                {
                                    startEndDateTime = new StartEndDateTime();
                                    startEndDateTime.start = new DateTime(dt.Year, dt.Month, dt.Day, i / 60, i % 60, 0);
                                }
                            }
                            else
                            {
                                if (false == item)
                                {
                                    startEndDateTime.end = new DateTime(dt.Year, dt.Month, dt.Day, (i - 1) / 60, (i - 1) % 60, 59);
                                    ret.Add(startEndDateTime);
                                    startEndDateTime = null;
                                }
                            }
                            beforeItem = item;
						}
					}
					catch (Exception ex)
					{
						ex.ToString();
					}
				}
			}
			catch (Exception e)
			{
				e.ToString();
			}
			// Shifts server-local times back to UTC in place, which works because StartEndDateTime
			// is a class.
			double offset = this.GetServerTimeZone();
			foreach (StartEndDateTime item in ret)
			{
                item.start = item.start.AddMinutes(-offset);
                item.end = item.end.AddMinutes(-offset);
                Trace.WriteLine("DayMinuteRecordData : " + CameraID + "," + item.start.ToString(YYYYMMDDHHMMSSFFF) + "," + item.end.ToString(YYYYMMDDHHMMSSFFF));
			}

			Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetDayMinuteRecordInfo  return[" + ret.Count + " items]");
            return ret;
		}

        /// <summary>
        /// 指定日の録画期間リストを返す
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="dt">取りたい日付</param>
        /// <returns>録画期間リスト, 失敗:null</returns>
		private List<StartEndDateTimeAndRecType> GetRecordingInfoPerDay(int CameraID, DateTime dt)
		{
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay(" + CameraID.ToString() + "," + dt.ToString("yyyy/MM/dd") + ")");
            // Returns null on any server failure so search() can tell a failed day from a day with
            // no recordings, which yields an empty list.
            List<StartEndDateTimeAndRecType> ret = new List<StartEndDateTimeAndRecType>();

            // まずは分単位の録画データを取ってくる
            List<StartEndDateTimeAndRecType> minuteRecInfoList = new List<StartEndDateTimeAndRecType>();

			try
			{
				String ScrambleString = dt.Month.ToString() + "." + dt.Day.ToString() + "." + dt.Year.ToString();
				VISvr.VideoPerMinute vpm = viServer.GetDateTimeTracker(CameraID, ScrambleString);

                if (null == vpm)
                {
                    Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay  return[null]  GetDateTimeTracker is error.");
                    return null;
                }

				if (vpm != null)
				{
					try
					{
                        StartEndDateTimeAndRecType startEndDateTime = null;
                        bool beforeItem = false;

						// Same run detection as GetDayMinuteRecordInfo but ending each run at
						// :59.999, so adjacent days can be joined by the 1 ms test in search();
						// every run starts as rectype 0.
						for (int i = 0; i < 1440; ++i)
						{
							bool item = vpm.DoesVideoExist(i);
                            if (false == beforeItem)
                            {
                                if (true == item)
                                {
                                    startEndDateTime = new StartEndDateTimeAndRecType();
                                    startEndDateTime.start = new DateTime(dt.Year, dt.Month, dt.Day, i / 60, i % 60, 0, 0);
                                    startEndDateTime.rectype = 0;
                                }
                            }
                            else
                            {
                                if (false == item)
                                {
                                    startEndDateTime.end = new DateTime(dt.Year, dt.Month, dt.Day, (i - 1) / 60, (i - 1) % 60, 59, 999);
                                    minuteRecInfoList.Add(startEndDateTime);
                                    startEndDateTime = null;
                                }
                            }
                            beforeItem = item;
						}

                        // A run still present at minute 1439 is closed at 23:59:59.999.
                        if (true == beforeItem && null != startEndDateTime)
                        {
                            startEndDateTime.end = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59, 999);
                            minuteRecInfoList.Add(startEndDateTime);
                            startEndDateTime = null;
                        }
					}
					catch (Exception ex)
					{
						ex.ToString();
					}
				}

                // 別途録画ファイル情報・モーションディテクト情報を取ってくる
                DateTime start = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, 0);
                // The file and motion queries cover the whole server-local day, midnight to the
                // next midnight, passed as DateTime.ToString text in the current culture.
                DateTime end = start.AddDays(1);
                String strStart = start.ToString();
                String strEnd = end.ToString();

                // A null DataSet from either query fails the whole day.
                System.Data.DataSet dsRecInfo = viServer.GetRecordingInfo(CameraID, strStart, strEnd);
                if (null == dsRecInfo)
                {
                    Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay  return[null]  GetRecordingInfo is error.");
                    return null;
                }

                System.Data.DataSet dsMotionInfo = viServer.GetMotionDetectInfo(CameraID, strStart, strEnd);
                if (null == dsMotionInfo)
                {
                    Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay  return[null]  GetMotionDetectInfo is error.");
                    return null;
                }

                // MergeInfo writes into ret; an empty minute list leaves ret empty whatever the
                // other two sets contain.
                MergeInfo(ref minuteRecInfoList, ref dsRecInfo, ref dsMotionInfo, ref ret);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
				return null;
			}
			// Results are in server-local time up to here and are shifted back to UTC in place.
			double offset = this.GetServerTimeZone();
			foreach (StartEndDateTimeAndRecType item in ret)
			{
                item.start = item.start.AddMinutes(-offset);
                item.end = item.end.AddMinutes(-offset);
                Trace.WriteLine("DayRecordData : " + CameraID 
                                + " utc[" + item.start.ToString(YYYYMMDDHHMMSSFFF) 
                                + "][" + item.end.ToString(YYYYMMDDHHMMSSFFF) + "]");
			}

			Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay  return[" + ret.Count + " items]");
            return ret;
		}

        /// <summary>
        /// Builds one day's final spans in stages: minute runs are snapped to the exact start and
        /// end times of recording files, runs lying between files are dropped, and motion periods
        /// then become type-1 pieces while runs they do not touch are kept as they are. Every edit
        /// to minuteList happens in place on shared objects.
        /// </summary>
        private void MergeInfo(ref List<StartEndDateTimeAndRecType> minuteList, ref System.Data.DataSet dsRecInfo, ref System.Data.DataSet dsMotionInfo, 
                                     ref List<StartEndDateTimeAndRecType> resultList)
        {
            // Without minute data nothing is produced, even if recording files or motion periods
            // exist.
            if (0 >= minuteList.Count)
            {
                return;
            }

            List<StartEndDateTimeAndRecType> recInfoList = new List<StartEndDateTimeAndRecType>();
            List<StartEndDateTimeAndRecType> motionInfoList = new List<StartEndDateTimeAndRecType>();
            // Only rows with both StartTime and EndTime set become file spans; Field<DateTime?>
            // maps DBNull to null.
            if (null != dsRecInfo && 0 < dsRecInfo.Tables.Count)
            {
                foreach (System.Data.DataRow item in dsRecInfo.Tables[0].Rows)
                {
                    DateTime? start = item.Field<DateTime?>("StartTime");
                    DateTime? end = item.Field<DateTime?>("EndTime");

                    if (true == start.HasValue && true == end.HasValue)
                    {
                        try
                        {
                            StartEndDateTimeAndRecType recInfo = new StartEndDateTimeAndRecType();
                            recInfo.start = start.Value;
                            recInfo.end = end.Value;
                            recInfoList.Add(recInfo);
                            recInfo = null;
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // rectype を 2 にしたいけど、rectype には 0 or 1 しか入らないので、しかたないので、モーションディテクト
            // 情報だけを別途保存しておきます。
            motionInfoList = new List<StartEndDateTimeAndRecType>();
            if (null != dsMotionInfo && 0 < dsMotionInfo.Tables.Count)
            {
                foreach (System.Data.DataRow item in dsMotionInfo.Tables[0].Rows)
                {
                    DateTime? start = item.Field<DateTime?>("StartTime");
                    DateTime? end = item.Field<DateTime?>("EndTime");

                    if (true == start.HasValue && true == end.HasValue)
                    {
                        try
                        {
                            StartEndDateTimeAndRecType moInfo = new StartEndDateTimeAndRecType();
                            moInfo.start = start.Value;
                            moInfo.end = end.Value;
                            motionInfoList.Add(moInfo);
                            moInfo = null;
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // DebugOutputForRecInfo has an empty body, so these blocks only build strings.
            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("分単位録画情報");
            foreach (var item in minuteList)
            {
                DebugOutputForRecInfo(item.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + item.end.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            DebugOutputForRecInfo("-------------------------------------------------------");

            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("録画ファイル情報");
            foreach (var item in recInfoList)
            {
                DebugOutputForRecInfo(item.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + item.end.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            DebugOutputForRecInfo("-------------------------------------------------------");

            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("モーションディテクト情報");
            foreach (var item in motionInfoList)
            {
                DebugOutputForRecInfo(item.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + item.end.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            DebugOutputForRecInfo("-------------------------------------------------------");

            // Start snapping: a file starting more than 1 s after the previous file's end begins a
            // new segment and its start is moved onto the run that holds it. A file starting 0.5 s
            // after the previous end gives a gap of 1 from GetDiffSec, which is not more than 1,
            // so the two count as one recording.
            DateTime? before = null;
            foreach (var item in recInfoList)
            {
                // 次の日付
                if ((null == before) ||
                    (null != before && 1 < GetDiffSec(item.start, before)))
                {
                    AdjustStartEndTime(item.start, ref minuteList, 0);
                }
                before = item.end;
            }

            DateTime? beforeStart = null;
            // End snapping runs newest first over the same files, so beforeStart is the start of
            // the following file; an end is snapped only where the following file starts more than
            // 1 s later.
            recInfoList.Reverse();
            foreach (var item in recInfoList)
            {
                // Equal start and end triggers the in-progress case; UtcNow plus the offset keeps
                // the new end in server-local time like the rest of minuteList, and fAdjustEnd
                // stops later end snapping from moving it back.
                if (item.start == item.end)
                {
                    // 録画中なので、分単位情報の終了を現在時刻に置き換える。
                    minuteList[minuteList.Count - 1].end = DateTime.UtcNow.AddMinutes(this.GetServerTimeZone());
                    minuteList[minuteList.Count - 1].fAdjustEnd = true;
                }
                else
                {
                    // 次の日付
                    if ((null == beforeStart) ||
                        (null != beforeStart && 1 < GetDiffSec(beforeStart, item.end)))
                    {
                        AdjustStartEndTime(item.end, ref minuteList, 1);
                    }
                }
                beforeStart = item.start;
            }
            // Reversing again restores time order for the gap pass.
            recInfoList.Reverse();

            before = null;
            // Gap pass: any run lying wholly between one file's end and the next file's start is
            // removed, so between files only runs covered by recording files remain.
            foreach (var item in recInfoList)
            {
                // 続きの日付の場合は、録画ファイル情報にある情報だけ採用する。
                if (null != before && 0 < minuteList.Count)
                {
                    // リストを後ろから参照して、削除していきます。
                    for (int loop = minuteList.Count - 1; 0 <= loop; --loop)
                    {
                        if (before <= minuteList[loop].start &&
                            minuteList[loop].end <= item.start)
                        {
                            DebugOutputForRecInfo("分単位情報削除 " + minuteList[loop].start.ToString() + " - " + minuteList[loop].end.ToString());
                            minuteList.Remove(minuteList[loop]);
                        }
                    }
                }
                before = item.end;
            }

            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("録画ファイル情報で補正後の分単位録画情報");
            foreach (var item in minuteList)
            {
                DebugOutputForRecInfo(item.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + item.end.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            DebugOutputForRecInfo("-------------------------------------------------------");

            // ここから、モーションディテクト情報(録画しすぎ対応)
            bool breal = false;
            // 録画ファイル情報まで削ってしまった可能性があるので、後で足す必要がないかを確認するため
            int iLastIdx = 0;

            // Motion pass: for each motion period, runs not yet emitted before the run it falls in
            // are copied as they are, then the period becomes one or more type-1 spans; iLastIdx
            // marks the first run not yet emitted.
            if (0 < motionInfoList.Count)
            {
                foreach (var item in motionInfoList)
                {
                	int iStart = -1;
                	int iEnd = -1;

                    // 対応する分単位録画情報
                    iStart = GetIncludedIndex(item.start, ref minuteList);
                    iEnd = GetIncludedIndex(item.end, ref minuteList);

                    // 開始時刻は該当なし、終了時刻はありの場合は、開始時刻でも終了時刻でも取れる値と同じ値を入れる必要がある。
                    if (0 > iStart && 0 <= iEnd)
                    {
                        // When only one end of the period lies inside a run, both indexes use that
                        // run, so the period is clipped to it below; a period touching no run is
                        // skipped.
                        iStart = iEnd;
                    }
                    // 開始時刻は該当あり、終了時刻はなしの場合は、開始時刻でも終了時刻でも取れる値と同じ値を入れる必要がある。
                    else if (0 <= iStart && 0 > iEnd)
                    {
                        iEnd = iStart;
                    }

                    // 該当する録画ファイル情報があり
                    if (0 <= iStart && 0 <= iEnd)
                    {
                        // Copies runs from iLastIdx up to, but not including, iStart, keeping
                        // their type and adjust flags.
                        for (int i = 0; i < minuteList.Count; ++i)
                        {
                            if (iStart == i)
                            {
                                break;
                            }

                            // 飛ばした時刻の後から残っている時刻まで情報を戻す。
                            if (iLastIdx <= i && i < iStart)
                            {
                                breal = true;

                                StartEndDateTimeAndRecType res = new StartEndDateTimeAndRecType();
                                res.start = minuteList[i].start;
                                res.end = minuteList[i].end;
                                res.rectype = minuteList[i].rectype;
                                res.fAdjustStart = minuteList[i].fAdjustStart;
                                res.fAdjustEnd = minuteList[i].fAdjustEnd;
                                resultList.Add(res);
                                res = null;
                            }
                        }

                        // Single-run case: the period is clipped to the run, but because of the
                        // else-if the end is clipped only when the start needed no clipping.
                        if (iStart == iEnd)
                        {
                            // 開始のみ・終了のみ補正する場合を考慮しています。
                            // 録画しすぎ情報の開始と終了がMIN情報の範囲内に無い場合があります。
                            // 開始よりround現象が発生するとズレがあるので、MIN情報にあわせる。
                            breal = true;
                            StartEndDateTimeAndRecType res = new StartEndDateTimeAndRecType();
                            res.fAdjustStart = false;
                            res.fAdjustEnd = false;
                            DateTime sDttVal = item.start;
                            DateTime eDttVal = item.end;
                            if (item.start < minuteList[iStart].start)
                            {
                                sDttVal = minuteList[iStart].start;
                                res.fAdjustStart = true;
                            }
                            else if (item.end > minuteList[iStart].end)
                            {
                                eDttVal = minuteList[iStart].end;
                                res.fAdjustEnd = true;
                            }
                            res.start = sDttVal;
                            res.end = eDttVal;
                            res.rectype = 1;
                            resultList.Add(res);
                            res = null;
                        }
                        else
                        {
                            // 開始取得状態
                            for (int i = iStart; i <= iEnd; i++)
                            {
                                // Multi-run case: the first piece runs from the motion start to
                                // that run's end, the last from the run's start to the motion end,
                                // and runs between are copied whole, all as type 1. Motion
                                // 10:00:30-10:20:10 over runs 10:00-10:05:59.999 and
                                // 10:15-10:25:59.999 gives 10:00:30-10:05:59.999 and
                                // 10:15:00-10:20:10.
                                breal = true;
                            	StartEndDateTimeAndRecType res = new StartEndDateTimeAndRecType();

                                // 開始
                                if (i == iStart)
                                {
                                	res.start = item.start;
                                	res.end = minuteList[i].end;
                                }
                                // 終了
                                else if (i == iEnd)
                                {
                                	res.start = minuteList[i].start;
                                	res.end = item.end;
                                }
                                // どちらも関係なし
                                else
                                {
                                	res.start = minuteList[i].start;
                                	res.end = minuteList[i].end;
                                }
                            	res.rectype = 1;
                            	res.fAdjustStart = false;
                            	res.fAdjustEnd = false;

                            	resultList.Add(res);
                            	res = null;
                            }
                        }
                    }
                    // iLastIdx moves past the run holding the period's end; Math.Max keeps it from
                    // moving back when iEnd is -1.
                    iLastIdx = Math.Max(iLastIdx, iEnd + 1);
                }

                // 飛ばしたが、残っている分単位情報がないかの検索
                if (breal == true && iLastIdx <= minuteList.Count - 1)
                {
                    // Runs after the last one reached by a motion period are appended with their
                    // type and cleared adjust flags.
                    for (int i = iLastIdx; i < minuteList.Count; ++i)
                    {
                        StartEndDateTimeAndRecType res = new StartEndDateTimeAndRecType();
                        res.start = minuteList[i].start;
                        res.end = minuteList[i].end;
                        res.rectype = minuteList[i].rectype;
                        res.fAdjustStart = false;
                        res.fAdjustEnd = false;
                        resultList.Add(res);
                        res = null;
                    }
                }
            }
           
            // ここまでモーションディテクト情報
            if (breal == false)
            {
                // When no motion period fell inside any run, every run is copied as it is, so all
                // of the day's spans keep rectype 0.
                for (int i = 0; i < minuteList.Count; i++)
                {
                    StartEndDateTimeAndRecType res = new StartEndDateTimeAndRecType();
                    res.start = minuteList[i].start;
                    res.end = minuteList[i].end;
                    res.rectype = minuteList[i].rectype;
                    res.fAdjustStart = false;
                    res.fAdjustEnd = false;
                    resultList.Add(res);
                    res = null;
                }
            }

            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("最終結果");
            foreach (var item in resultList)
            {
                DebugOutputForRecInfo(item.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + item.end.ToString("yyyy-MM-dd HH:mm:ss.fff") + " type=" + item.rectype.ToString());
            }
            DebugOutputForRecInfo("-------------------------------------------------------");
        }

        /// <summary>
        /// Has an empty body, so calls to it produce no output.
        /// </summary>
        private void DebugOutputForRecInfo(string debugMes)
        {
        }

		private int GetIncludedIndex(DateTime sDttm, ref List<StartEndDateTimeAndRecType> minuteList)
		{
			// Index of the first run whose interval holds the time, with both boundaries counting
			// as inside, or -1 when none does.
			int ret = -1;

			for (int i = 0; i < minuteList.Count; ++i)
			{
				if (minuteList[i].start <= sDttm &&
					sDttm <= minuteList[i].end)
				{
					ret = i;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// kind 0 moves a start and any other kind moves an end. The run holding adjustDttm is
		/// trimmed to it unless that edge is already adjusted, e.g. a file starting 10:00:12.345
		/// inside run 10:00:00-10:04:59.999 makes the run start at 10:00:12.345. If no run holds
		/// it, only a start before the first run or an end after the last run is applied, to that
		/// run.
		/// </summary>
		private void AdjustStartEndTime(DateTime adjustDttm, ref List<StartEndDateTimeAndRecType> minuteList, int kind)
		{
			bool fAdjust = false;

			// 分単位情報がないくらい、録画ファイル/MDのみの動画脚はあり得る
            if (0 >= minuteList.Count)
            {
                return;
            }

			foreach (var item in minuteList)
			{
            	// Inside a matching run an already adjusted edge is left alone, but the search
            	// still stops at that run.
            	if (kind == 0)
            	{
                    if (item.start <= adjustDttm &&
                        item.end >= adjustDttm)
            		{
            			if (false == item.fAdjustStart)
            			{
            				item.start = adjustDttm;
            				item.fAdjustStart = true;
            			}

            			fAdjust = true;
            			break;
            		}
            	}
            	else
            	{
                    if (item.start <= adjustDttm &&
                        item.end >= adjustDttm)
            		{
						if(!item.fAdjustEnd)
						{
	            			item.end = adjustDttm;
	            			item.fAdjustEnd = true;
						}

	            		fAdjust = true;
	            		break;
	            	}
            	}
			}
			if (false == fAdjust)
			{
                if (kind == 0)
                {
				    StartEndDateTimeAndRecType item = minuteList[0];
				    if (item.start > adjustDttm && false == item.fAdjustStart)
				    {
					    item.start = adjustDttm;
					    item.fAdjustStart = true;
				    }
                }
                else
                {
				    StartEndDateTimeAndRecType item = minuteList[minuteList.Count - 1];
				    if (item.end < adjustDttm && false == item.fAdjustEnd)
				    {
					    item.end = adjustDttm;
					    item.fAdjustEnd = true;
				    }
                }
			}
		}

        /// <summary>
        /// Whole seconds of dtLarge minus dtSmall, truncated toward zero; a positive gap under one
        /// second counts as 1, a negative gap under one second gives 0, and a missing value gives
        /// 0.
        /// </summary>
        private int GetDiffSec(DateTime? dtLarge, DateTime? dtSmall)
        {
            int dif = 0;

            try
            {
                if (false == dtLarge.HasValue || false == dtSmall.HasValue)
                {
                    return 0;
                }

                TimeSpan ts = dtLarge.Value - dtSmall.Value;

                dif = (int)ts.TotalSeconds;
                if (dif == 0 && ts.Milliseconds > 0)
                {
                    dif = 1;
                }
            }
            catch
            {
            }

            return dif;
        }

		#endregion 1日単位取得系

		/// <summary>
		/// ダウンロードを開始する
		/// </summary>
		/// <param name="camera">カメラID</param>
		/// <param name="start">開始UTC時間</param>
		/// <param name="end">終了UTC時間</param>
		/// <param name="filepath">保存先ファイルパス</param>
        /// <returns>0：成功　-n:エラーコード</returns>
		private int download(int camera, DateTime start, DateTime end, string filepath)
		{
			Trace.WriteLine("Lib_VIAPI.UserVIAPI.download(" + camera.ToString() + "," + start.ToString() + "," + end.ToString() + "," + filepath + ")");
			int ret = 0;

			double offset = this.GetServerTimeZone();
			// VISvr expects server-local times, so the UTC bounds get the same offset as in
			// search().
			start = start.AddMinutes(offset);
			end = end.AddMinutes(offset);

			// This object's decoded credentials, address and port are handed over again for the
			// transfer; a false result from VISvr becomes DownloadError.
			if (false == viServer.StartDownload(camera, UserName, Password, IPAddr, Port, start, end, filepath, 0, false, false))
			{
				ret = this.setEventError(ErrorType.DownloadError, "[VISvr.StartDownload]");
			}

			Trace.WriteLine("Lib_VIAPI.UserVIAPI.download  retrun : " + ret.ToString());
			return ret;
		}

		/// <summary>
		/// 指定した動画脚から、ダウンロード開始終了時刻に書き換え
		/// </summary>
		/// <param name="list">検索した動画脚</param>
		/// <param name="StartTime">提案する開始時刻</param>
		/// <param name="EndTime">提案する終了時刻</param>
		/// <param name="flag">保存する動画種類の分類条件</param>
		/// <returns>true：ダウンロード対象あり false:ダウンロード対象なし</returns>
		private bool GetDownloadSpan(List<MetaData> list, ref DateTime StartTime, ref DateTime EndTime, uint flag)
		{
			// Walks spans in list order. Non-matching types are skipped until a match is found;
			// after that the first non-matching span ends the walk, so only the first unbroken
			// stretch of matching spans counts.
			if (list.Count > 0)
			{
				DateTime dtStart = DateTime.MinValue;
				DateTime dtEnd = DateTime.MinValue;
                foreach (MetaData md in list)
				{
					bool Conflag = false;
					if ((flag & (uint)SearchType.VMD) > 0)
					{
						if (md.RecordingType == 1)
						{
							Conflag = true;
						}
					}
					if ((flag & (uint)SearchType.SCH) > 0)
					{
						if (md.RecordingType == 0)
						{
							Conflag = true;
						}
					}

					if (Conflag == false)
					{
						if (dtStart != DateTime.MinValue && dtEnd != DateTime.MinValue)
						{
							break;
						}
						continue;
					}

					// Spans wholly outside the requested range are skipped without ending the
					// walk.
					if (md.StartTime < StartTime &&
						md.EndTime < StartTime)
					{
						continue;
					}
					if (EndTime < md.StartTime &&
						EndTime < md.EndTime)
					{
						continue;
					}

					if (dtStart == DateTime.MinValue)
					{
						dtStart = md.StartTime;
					}

					// dtEnd follows the last matching span seen, so it is the latest end only
					// while the list is in time order.
					dtEnd = md.EndTime;
				}


				if (dtStart == DateTime.MinValue || dtEnd == DateTime.MinValue)
				{
					return false;
				}

				// The request is only narrowed, never widened: a span starting before StartTime
				// leaves StartTime as given, and one ending after EndTime leaves EndTime as given.
				if (dtStart > StartTime)
				{
					StartTime = dtStart;
				}
				if (dtEnd < EndTime)
				{
					EndTime = dtEnd;
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 状態を遷移させ、必要に応じてステータスイベントを発生させる。
		/// </summary>
		/// <param name="nextSt">遷移先の状態</param>
		private void myStateChange(MyStateType nextSt)
		{
			try
			{
				// The new state is stored before any event, so handlers already see it; events
				// fire only on real transitions, e.g. SearchComplete only when coming from
				// SEARCH_SEARCHING.
				MyStateType lastState = this.MyState;
				this.MyState = nextSt;

				switch (nextSt)
				{
				case MyStateType.SEARCH_SEARCHING:			//!< 検索中
					if (lastState != MyStateType.SEARCH_SEARCHING)
					{
						this.setEventSearchStatus(SearchStatus.SearchStatusType.Searching);
					}
					break;

				case MyStateType.SEARCH_COMPLETE:			//!< 検索完了
					if (lastState == MyStateType.SEARCH_SEARCHING)
					{
						this.setEventSearchStatus(SearchStatus.SearchStatusType.SearchComplete);
					}
					break;

				case MyStateType.DOWNLOAD_DOWNLOADING:		//!< ダウンロード中
					if (lastState != MyStateType.DOWNLOAD_DOWNLOADING)
					{
						this.setEventDownloadStatus(DownloadStatus.statusValue.Downloading);
					}
					break;

				case MyStateType.DOWNLOAD_COMPLETE:			//!< ダウンロード完了
					// Completion is reported with the NoDownload status, the same status used when
					// nothing matched the request.
					if (lastState == MyStateType.DOWNLOAD_DOWNLOADING)
					{
						setEventDownloadStatus(DownloadStatus.statusValue.NoDownload);
					}
					break;

				// This and the following states, and states without a case such as
				// DOWNLOAD_SEARCHING, are stored without any event.
				case MyStateType.NO_OPERATION:				//!< 何もなし
					break;

				case MyStateType.LIVE:						//!< ライブ中
					break;

				case MyStateType.PLAY_SEARCHING:			//!< 再生準備中
					break;

				case MyStateType.PLAY_GOING:				//!< 再生中
					break;

				case MyStateType.PLAY_PAUSE:				//!< 一時停止中
					break;

				case MyStateType.PLAY_END:					//!< 再生終了
					break;
				}
			}
			catch (Exception e)
			{
				// An exception from the status path becomes an Exception error event instead of
				// reaching the caller.
				this.setEventError(ErrorType.Exception, e.ToString());
			}
		}

		#endregion 基本機能

		#endregion 機能関係

		#region InterfaceMethod
		#endregion InterfaceMethod

		#endregion Method
		#endregion Biz_ViAPI 実装先
	}
}
