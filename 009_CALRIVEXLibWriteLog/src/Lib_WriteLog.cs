//ファイルへのログの書き出し機能を提供するライブラリ
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Deployment.Application;
using System.Windows.Forms;
using System.Globalization;

namespace CALRIVEX.Lib.WriteLog
{
	/// <summary>
	/// Holds only string constants for log file name prefixes; the private constructor stops anyone
	/// creating an instance.
	/// </summary>
	public class LogFileName
	{
		// モニタログファイル名
		public const string STR_MONITOR_LOG_FILE_NAME_1 = "monitor1_log";	// モニタログ1（モニタ専用）
		public const string STR_MONITOR_LOG_FILE_NSME_2 = "monitor2_log";	// モニタログ2（コントローラ通信用）
		public const string STR_MONITOR_LOG_FILE_NSME_3 = "monitor3_log";	// モニタログ3（コントローラ自動想定用）
		public const string STR_MONITOR_LOG_FILE_NSME_4 = "monitor4_log";	// モニタログ4（コントローラ自動確認用）

		// コントローラログファイル名
		public const string STR_CONTROL_LOG_FILE_NAME = "controller_log";

		/// <summary>
		/// このクラスではコンストラクタを使わせない
		/// </summary>
		private LogFileName( ){ }
	}

	/// <summary>
	//Ｌｏｇ出力クラス
	/// </summary>
	public class LogWriteClass : IDisposable
	{
		/*--Field--*/
		private bool flgOutPutLog;
		private string _logFileName = "";
		private LogLevel _logLevel = LogLevel.NONE;
		private string logDirectory = "";
		private string logDate;
		private string logFileFullName;
		private string tool_logDirectory = "";
		private Mutex objMutex;

		/// <summary>
		/// Its six-character length is the shortest first line of logstart.dat that the constructor
		/// accepts, and it matches the six characters the constructor strips before parsing.
		/// </summary>
		private const string LogStartDatFormat = "Level:";
		private const string LogTimeFormat = "yyyy/MM/dd HH:mm:ss.fffff";
		private const string LogStart = "LogStart";
		private const string LogDeleteBecauseError = "The file was deleted because of the error.";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="logFileName"></param>
		/// logstart.datを読み、ファイル名を決める
		public LogWriteClass(string logFileName)
		{
			_logFileName = logFileName;
			string filePath;

			//フォルダ取得
			string deploymentDataDirectory = GetDeploymentDataDirectory();
			if (deploymentDataDirectory != null)
			{
				filePath = deploymentDataDirectory;
				filePath += @"\";
				logDirectory = deploymentDataDirectory;
				logDirectory += @"\";
			}
			else
			{
				filePath = Application.UserAppDataPath;
				filePath = filePath.Remove(filePath.IndexOf(Application.ProductVersion));
				logDirectory = Application.UserAppDataPath;
				logDirectory = logDirectory.Remove(logDirectory.IndexOf(Application.ProductVersion));
			}

			// GetToolLogDir()がログフォルダを返却できるよう準備しておく
			tool_logDirectory = logDirectory;

			//logstart.dat
			filePath += "logstart.dat";
			if (File.Exists(filePath))
			{
				using (StreamReader sr = new StreamReader(filePath))
				{
					string buf = sr.ReadLine();
					sr.Close();
					//格納されている情報
					//0:NONE　出力しない
					//1:LogLevel.NOMAL　通常ログを出力する
					//2:LogLevel.DETAIL　詳細ログを出力する
					//3:LogLevel.DEVELOPER　開発用ログを出力する
					if (buf != null && buf.Length >= LogStartDatFormat.Length)
					{
						// Drops the six-character prefix, so a first line of "Level:2" leaves "2",
						// which parses to DETAIL. If the text does not parse, or its value is
						// outside 1 to 3, file output stays off.
						buf = buf.Remove(0, 6);
						//ログレベルを取得
						int recv;
						if (int.TryParse(buf, out recv))
						{
							switch (recv)
							{
								case (int)LogLevel.NOMAL:
								case (int)LogLevel.DETAIL:
								case (int)LogLevel.DEVELOPER:
									//出力する設定時のみ対象フォルダ/ファイルを作成
									_logLevel = (LogLevel)recv;
									flgOutPutLog = true;
									break;
								default:
									flgOutPutLog = false;
									break;
							}
						}
                    }
				}
			}
			else
			{
				flgOutPutLog = false;
			}

			if (flgOutPutLog)
			{
				logDirectory += @"logs\";
				// Uses the day of the month, so there are at most 31 files per name, for example
				// "monitor1_log07.log". The same file is used again each month; opeOutputLog_File
				// clears it when the month changes.
				logDate = DateTime.Now.Day.ToString("00");//ログのファイル名用。01-31までを作成。日にち単位でファイルを分ける。
				logFileFullName = logDirectory + _logFileName + logDate + ".log";
			}
		}

		/// <summary>
		/// ClickOnce配置時のデータフォルダ。配置されていない場合、ApplicationDeploymentの無い実行環境(Mono)ではnull
		/// </summary>
		public static string GetDeploymentDataDirectory()
		{
			try
			{
				// The call sits in its own non-inlined method so that a missing
				// ApplicationDeployment type fails when that method is compiled on this call. The
				// TypeLoadException is then raised here, inside this try.
				return GetNetworkDeployedDataDirectory();
			}
			catch (TypeLoadException)
			{
				return null;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string GetNetworkDeployedDataDirectory()
		{
			return ApplicationDeployment.IsNetworkDeployed ? ApplicationDeployment.CurrentDeployment.DataDirectory : null;
		}

		/// <summary>
		/// ログ出力メソッド。OutputLog(ログ書き出し)メソッドを呼び出して、それぞれのメソッドにあったログの書き出し処理を実行する
		/// </summary>
		/// <param name="strLog"></param>
		/// <param name="logLevel"></param>
		/// ビルド種別・ログレベルに関係なく常時Traceに出力
		public void OutputLog(string strLog, LogLevel logLevel)
		{
			// Nervisionで捕捉できるように、あるいは開発中のログにおいてビルドによる差異を抑えるために、
			// Debug/Releaseの区別なくTraceレベルで出力する。
			// この機能により、実機動作時はローカルファイルと異なる記載でTraceログが出力されるが、 
			// Nervision捕捉用のログを別名で出力する目的で現状のロジック（短時間かつ大容量の書き込みで
			// ローカルファイルの書き込みが追いつかない）でも必要であり、制限事項は許容とする。
			// Nervisionは実機運転時のログの分析に役立てられる。
			System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString(LogTimeFormat) + " " + strLog);

			// 以下は、ローカルファイルへのログ書き出し機能のオリジナル動作。
			if (flgOutPutLog && logLevel <= _logLevel)
			{
				// A line is written only when its level is at or below the level configured in the
				// file; for example, with DETAIL (2) configured, NOMAL and DETAIL lines are
				// written and DEVELOPER lines are skipped. The named mutex, keyed by the file name
				// prefix, keeps apart writers in other threads or processes that use the same
				// name. A new mutex is made for each call and closed afterwards.
				objMutex = new Mutex(false, _logFileName);

				string wlog = DateTime.Now.ToString(LogTimeFormat, CultureInfo.InvariantCulture) + " " + strLog;
				//Logを入力
				opeOutputLog_File(wlog);
				wlog = null;
				objMutex.Close();
				objMutex = null;
			}
		}
	
		/// <summary>
		/// ログ書き出しメソッド。Mutexによる排他制御によって、ログをそれぞれのファイルへ書き出しを行う
		/// </summary>
		/// <param name="strLog"></param>
		private void opeOutputLog_File(string strLog)
		{
			bool acquired = false;
			try
			{
				// Waits at most 10 seconds; on timeout the line is dropped without any error.
				acquired = objMutex.WaitOne(10000, false);
				if (acquired)
				{
					// A new file always starts with a timestamped LogStart line, so the first-line
					// check below can parse it on later calls.
					if (!File.Exists(logFileFullName))
					{
						Directory.CreateDirectory(logDirectory);
						using (StreamWriter sw = new StreamWriter(logFileFullName, false, Encoding.Default))
						{
							sw.WriteLine(DateTime.Now.ToString(LogTimeFormat) + " " + LogStart);
							sw.WriteLine(strLog);
							sw.Close();
						}
						
					}
					else
					{
						using (StreamReader sr = new StreamReader(logFileFullName))
						{
							string buf = sr.ReadLine();
							sr.Close();
							DateTime logtimestamp;
							// Parses the first 25 characters of the first line, the length of the
							// time format, as the file's start time.
							if (buf != null && buf.Length >= LogTimeFormat.Length && DateTime.TryParse(buf.Remove(LogTimeFormat.Length), out logtimestamp))
							{
								// A different month means the file is left over from an earlier
								// month with the same day number, so it is overwritten. For
								// example, a file started on March 7 is cleared by the first write
								// on April 7.
								if (logtimestamp.Month != DateTime.Now.Month)//1ヶ月位古いログは余裕で残ると判断
								{
									using (StreamWriter sw = new StreamWriter(logFileFullName, false, Encoding.Default))
									{
										sw.WriteLine(DateTime.Now.ToString(LogTimeFormat) + " " + LogStart);
										sw.WriteLine(strLog);
										sw.Close();
									}
								}
								else
								{
									using (StreamWriter sw = new StreamWriter(logFileFullName, true, Encoding.Default))//追記
									{
										sw.WriteLine(strLog);
										sw.Close();
									}
								}
							}
							else//ファイル壊れてる判定したら消してファイル新たに作る。壊すとサービス力落とすので…
							{
								using (StreamWriter sw = new StreamWriter(logFileFullName, false, Encoding.Default))
								{
									sw.WriteLine(DateTime.Now.ToString(LogTimeFormat) + " " + LogStart);
									sw.WriteLine(DateTime.Now.ToString(LogTimeFormat) + " " + LogDeleteBecauseError);
									sw.WriteLine(strLog);
									sw.Close();
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				// Releases the mutex only when it was acquired, because releasing a mutex this
				// thread does not own throws.
				if (acquired)
				{
					objMutex.ReleaseMutex();
				}
				strLog = null;
			}
		}
		
		/*--インタフェース--*/
		protected virtual void Dispose(bool disposing)
		{
			
		}

		/*--インタフェース--*/
		public void Dispose()
		{
			// Dispose(bool) does nothing, so this call only suppresses finalization.
			Dispose( true );
			GC.SuppressFinalize(this);
		}

		// データ処理用スレッドに、モニタログファイルのパスを伝搬させる手段として追加
		// ログフォルダ名を返却する
		/// <summary>
		///	ログフォルダ取得
		/// </summary>
		/// <returns>ログフォルダのパス文字列</returns>
		public string getToolLogDir()
		{
			// Returns the base folder from before "logs\" is appended. It is set even when file
			// output is off.
			return tool_logDirectory;
		}
	}

	/// <summary>
	/// デリゲート用　ログ引数渡しクラス
	/// </summary>
	public class myLogRecvArg : EventArgs
	{
		/// <summary>
		/// Carries one message and its level from a sender to a handler, and exposes them as
		/// read-only values.
		/// </summary>
		public myLogRecvArg(string mymes, LogLevel loglevel)
		{
			_mymes = mymes;
			_loglevel = loglevel;
		}

		private string _mymes;
		public string MyMes
		{
			get
			{
				return _mymes;
			}
		}

		private LogLevel _loglevel;
		public LogLevel LogLevel
		{
			get
			{
				return _loglevel;
			}
		}
	}

	/// <summary>
	/// ログレベル列挙
	/// </summary>
	public enum LogLevel : int
	{
		/// <summary>
		/// Levels are compared by number in OutputLog, so a NONE message still passes the check and
		/// is written whenever file output is enabled.
		/// </summary>
		NONE	= 0,				// ログ非出力
		NOMAL	= 1,				// 通常ログ
		DETAIL	= 2,				// 詳細ログ
		DEVELOPER = 3,				// 開発用ログ

		// 呼び出し側で使われている別名（ファイル出力レベルへの対応付け）
		ERROR	= NOMAL,			// エラー
		/// <summary>
		/// Aliases share the numbers of the main levels, so an alias filters exactly like the level
		/// it equals.
		/// </summary>
		Error	= NOMAL,
		Assert	= NOMAL,
		NOTICE	= NOMAL,			// 通知
		INFO	= NOMAL,			// 情報
		Info	= NOMAL,
		Normal	= NOMAL,
		DEBUG	= DETAIL,			// デバッグ
		Debug	= DETAIL,
		Detail	= DETAIL,
		LogLevel_Middle = DETAIL,
		TRACE	= DEVELOPER,		// トレース
		Trace	= DEVELOPER,
		LOG_ALL	= DEVELOPER
	}
}
