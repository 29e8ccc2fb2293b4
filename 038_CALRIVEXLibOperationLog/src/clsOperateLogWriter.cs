/*
 * Turns operation events into SQL INSERT statements for a topelog table and appends them to
 * timestamped .sql files in a per-client folder. A lazily created singleton holds the login
 * context, which Init or the property setters fill in. Each Write call formats the statement on
 * the caller's thread and hands it to a new background thread. That thread waits on a machine-wide
 * named mutex and picks the newest file with the current prefix. It appends to that file while the
 * file is under 1,000,000 bytes and renames it to the current timestamp; otherwise it starts a new
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

namespace CALRIVEX.Lib.OperationLog
{
	/// <summary>
	/// OperationLogWriter
	/// </summary>
	public class clsOperateLogWriter : IDisposable
	{
		private string OPELOG_EXTENSION = ".sql";
		/// <summary>
		/// Has sixteen placeholders. Quoted text columns take the values in quotes, while unit,
		/// operation type, operator ID, client ID, byprogram and the monitor, camera and recorder
		/// numbers are inserted without quotes.
		/// </summary>
		const string WRITE_SQL = @"INSERT INTO topelog(dttm ,tzn ,dst ,asc970_unit ,opetype ,operator_id ,operator_name ,controller_id ,controller_name ,byprogram ,monitor ,camera ,recorder ,param ,msg_id ,msg_desc )" +
								 @"VALUES ('{0}', '{1}', '{2}', {3}, {4}, {5}, '{6}', {7}, '{8}', {9}, {10}, {11}, {12}, '{13}', '{14}', '{15}');";
		/// <summary>
		/// The {0} is filled with the client ID padded to four digits when Client is set; for
		/// example, "7" gives "opelog\CL0007\".
		/// </summary>
		const string OPELOG_PATH = @"opelog\CL{0}\";

		public const string OPRLOG_FILENAME_PERSONREG = @"ope_psnreg_";	//Face registration
		public const string OPRLOG_FILENAME_CONTROL = @"ope_ctrl_";		//Controller
		public const string OPRLOG_FILENAME_MONITOR = @"ope_mon_";		//Monitor
		public const string OPRLOG_FILENAME_NDCONV = @"ope_ndconv_";		//Converter

		#region Message ID
		const string MSG_ID_4010101 = "msg4010101";     //顔登録
		const string MSG_ID_4010102 = "msg4010102";     //顔画像保存
		#endregion Message ID

		#region Message Content
		const string MSG_CONTENT_4010101 = "Face registration.";														//Face registration.
		const string MSG_CONTENT_4010102 = "Save the face image(ID={0})";												//Save the face image(ID={0})
		#endregion Message Content

		/// <summary>
		/// Returns an instance of the object with which to record the operation log.
		/// </summary>
		public static clsOperateLogWriter Instance
		{
			get
			{
				// The mutex is opened only together with the first instance. A named mutex is
				// shared with every process on the machine that opens the same name, so log writes
				// from different programs are serialized.
				if (m_objThis == null) {
					m_objThis = new clsOperateLogWriter();
					
					// Add Mutex for Log Write
					m_objMutex_LogWrite = new Mutex(false, H_OPELOGWRITE_MUTEX_NAME);
				}
				return m_objThis;
			}
		}
		private static clsOperateLogWriter m_objThis;
		
		/// <summary>
		/// OpeLogmutex
		/// </summary>
		private static Mutex m_objMutex_LogWrite;
		private const string H_OPELOGWRITE_MUTEX_NAME = "OpeLogWriterMutex";
		
		/// <summary>
		/// オペレーションログファイル名を設定する
		/// </summary>
		public string OpeLogFileName
		{
			get { return m_strOpeLogFileName; }
			set { m_strOpeLogFileName = value; }
		}

		/// <summary>
		/// オペレータIDを設定する
		/// </summary>
		public string Operator
		{
			get { return m_strOperator; }
			set { m_strOperator = value; }
		}
		
		/// <summary>
		/// オペレータ名を設定する
		/// </summary>
		public string OperatorName
		{
			get { return m_strOperatorName; }
			set { m_strOperatorName = value; }
		}

		/// <summary>
		/// クライアントIDを設定する
		/// </summary>
		public string Client
		{
			get { return m_strClient; }
			set
			{
				m_strClient = value;
				// The directory holds the constructor's {0} placeholder only until the first
				// assignment. After that, Format finds no placeholder, and later client IDs leave
				// the path unchanged.
				m_strOpeLogDir = String.Format(m_strOpeLogDir, m_strClient.PadLeft(4, '0'));
				// フォルダが存在しない場合は作成する
				try {
					// Creation failures are swallowed; a missing folder then makes the write
					// thread's file open throw, and that error is only traced.
					if (! Directory.Exists(m_strOpeLogDir)) {
						Directory.CreateDirectory(m_strOpeLogDir);
					}

				} catch {
				}
			}
		}

		/// <summary>
		/// クライアント名を設定する
		/// </summary>
		public string ClientName
		{
			get { return m_strClientName; }
			set { m_strClientName = value; }
		}

		/// <summary>
		/// Runtime変数：ASC970Unit(自サーバのASC970)
		/// </summary>
		public string ASC970Unit
		{
			get { return m_strAsc970Unit; }
			set { m_strAsc970Unit = value; }
		}

		/// <summary>
		/// TimeZoneName設定
		/// ex.+0900
		/// </summary>
		public string TZN
		{
			get { return m_strTzn; }
			set { m_strTzn = value; }
		}

		/// <summary>
		/// サマータイムかを設定する
		/// </summary>
		/// <value>サマータイム＝True トータータイム＝False</value>
		public bool Summer
		{
			get
			{
				// Only "S" counts as summer time, so the initial empty string reads as false.
				if (m_strDst == "S") {
					return true;
				} else {
					return false;
				}
			}
			set
			{
				if (value) {
					m_strDst = "S";
				} else {
					m_strDst = " ";
				}
			}
		}
		
		/// <summary>
		///  operationログ保存先を設定する
		/// </summary>
		public string OpeLogFolderPath
		{
			get { return m_strOpeLogDir; }
			set { m_strOpeLogDir = value; }
		}

		/// <summary>
		/// リソース識別のため
		/// </summary>
		private string m_strOperator = string.Empty;
		private string m_strOperatorName = string.Empty;
		private string m_strClient = string.Empty;
		private string m_strClientName = string.Empty;
		private string m_strAsc970Unit = string.Empty;
		private string m_strTzn = string.Empty;

		/// <summary>
		/// サマータイムの場合は"S"に固定になる
		/// 通常は半角スペースになる
		/// </summary>
		private string m_strDst = string.Empty;
		private string m_strOpeLogDir = "";
		private string m_strOpeLogFileName = "";
		/// <remarks>オペレーションログのPathをプログラムのインストール先に固定。</remarks>
		private clsOperateLogWriter()
		{
			// Prefers the deployment data directory. Otherwise, the user app data path is cut just
			// before the product version segment, so the folder does not include the version.
			string deploymentDataDirectory = CALRIVEX.Lib.WriteLog.LogWriteClass.GetDeploymentDataDirectory();
			if (deploymentDataDirectory != null) {
				m_strOpeLogDir = deploymentDataDirectory;
                m_strOpeLogDir += @"\";
			} else {
				m_strOpeLogDir = System.Windows.Forms.Application.UserAppDataPath;
				m_strOpeLogDir = m_strOpeLogDir.Remove(m_strOpeLogDir.IndexOf(System.Windows.Forms.Application.ProductVersion));
			}
			m_strOpeLogDir += OPELOG_PATH;
		}

		/// <summary>
		/// 操作ログを出力する
		/// </summary>
		/// <param name="msgId"></param>
		/// <param name="prm">パラメータ,messageの置き換えしたいパラメータを連結して渡す</param>
		/// <param name="cam"></param>
		/// <param name="rec"></param>
		/// <param name="mon"></param>
		/// <param name="ope"></param>
		/// <param name="byProgram">オペレータによる操作か、プログラムの処理の副作用による操作か</param>
		public void Write(string msgId, string prm, int cam, int rec, int mon, string ope, bool byProgram)
		{
			if (m_strOperator == string.Empty) {
				//ログインしていないユーザーは何もしない
				return;
			}

			DateTime dtNow = DateTime.Now;
			TimeZoneInfo zoneInf = TimeZoneInfo.Local;
			// Built from the standard offset, so a +9 hour zone gives "+0900" and -3:30 gives
			// "-0330" regardless of daylight saving, which Summer records separately.
			this.TZN = string.Format("{0}{1}{2}",
									 (zoneInf.BaseUtcOffset >= TimeSpan.Zero ? "+" : "-"),
									 zoneInf.BaseUtcOffset.Duration().Hours.ToString().PadLeft(2, '0'),
									 zoneInf.BaseUtcOffset.Duration().Minutes.ToString().PadLeft(2, '0')
									);
			// Daylight saving is judged for the same moment that is logged. The timestamp pattern
			// below uses "/" and ":", which stand for the current culture's separators.
			this.Summer = zoneInf.IsDaylightSavingTime(dtNow);

            // SQL Text Make
            string strSql = string.Format(WRITE_SQL, 
								dtNow.ToString("yyyy/MM/dd HH:mm:ss"),
								this.TZN,
								this.Summer ? "S" : " ",
								this.ASC970Unit,
								ope,
								this.Operator, 
								EscapeSql(this.OperatorName),
								this.Client,
								EscapeSql(this.ClientName),
								byProgram ? "1" : "0",
								mon.ToString(),
								cam.ToString(),
								rec.ToString(),
								EscapeSql(prm),
								msgId,
								EscapeSql(GetMessage(msgId, mon, cam, rec, prm))
							);
			// Each call starts its own thread and returns at once with the SQL text already
			// complete. The mutex decides the order in which concurrent entries reach the file.
			System.Threading.Thread aThread = new System.Threading.Thread(new ParameterizedThreadStart(Work_AddQue));
			aThread.Start(strSql);
		}

		/// <summary>
		/// Login時に渡されるパラメータ(オペレータID,オペレータ名,クライアントID,クライアント名,ASC970Unit)と操作ログファイル名を設定する
		/// </summary>
		public void Init(string ope, string opeName, string client, string clientName, string unit, string fileName)
		{
			this.Operator = ope;
			this.OperatorName = opeName;
			// Assigning Client fills the directory placeholder and creates the folder.
			this.Client = client;
			this.ClientName = clientName;
			this.ASC970Unit = unit;
			this.OpeLogFileName = fileName;
		}

		/// <summary>
		/// 操作ログを出力する。msgIDは操作対象・コントロール・GUI機能の識別子と操作種別の番号から作る
		/// </summary>
		public void Write(string procId, string controlId, string guiId, int ope, string operationType, string prm, int cam, int rec, int mon, bool byProgram)
		{
			// For example, procId "4", controlId "01", guiId "01" and ope 2 give "msg4010102".
			Write("msg" + procId + controlId + guiId + ope.ToString().PadLeft(2, '0'), prm, cam, rec, mon, operationType, byProgram);
		}

		/// <summary>
		/// SQL文字列リテラル用に単一引用符をエスケープする
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string EscapeSql(string value)
		{
			// Doubles each single quote, so it's becomes it''s inside a quoted SQL literal. A null
			// value passes through and formats as an empty string.
			return (value == null) ? value : value.Replace("'", "''");
		}

		/// <summary>
		/// messageIDリソースより、文言を引っ張ってくる
		/// </summary>
		/// <param name="msgId"></param>
		/// <param name="mon"></param>
		/// <param name="cam"></param>
		/// <param name="rec"></param>
		/// <param name="pram"></param>
		/// <returns></returns>
		public static string GetMessage(string msgId, int mon, int cam, int rec, string pram)
		{
			string strRet = "";
			try {
				string strReplaceParam = "";
				//-------------------------------------
				//複数指定された場合上書き
				//-------------------------------------
				if (mon != 0) {
					strReplaceParam = mon.ToString();
				}
				if (cam != 0) {
					strReplaceParam = cam.ToString();
				}
				if (rec != 0) {
					strReplaceParam = rec.ToString();
				}
				//---------------------------------
				//パラメタが文字列だったらそっちを採用
				//---------------------------------
				if (!string.IsNullOrEmpty(pram)) {
					strReplaceParam = pram.Trim();
				}
				
				string msg = "";
				// A null msgId throws here, and the catch returns an empty string. An unknown ID
				// leaves msg empty.
				switch (msgId.Trim()) {
					case MSG_ID_4010101:
						msg = MSG_CONTENT_4010101;
						break;
					case MSG_ID_4010102:
						msg = MSG_CONTENT_4010102;
						break;
				}
				
				// The parameter is substituted only if the template has {0} and a parameter
				// exists. Otherwise "Save the face image(ID={0})" is returned with the placeholder
				// intact.
				if (msg.Contains("{0}") && !string.IsNullOrEmpty(strReplaceParam)) {
					msg = string.Format(msg, strReplaceParam);
				}
				
				strRet = msg;

			} catch {
			}
			
			return strRet;

		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public void Terminate()
		{
			try {
				// Only the instance reference is cleared. The next Instance access builds a new
				// object with default fields and opens a new mutex into the static field.
				if (m_objThis != null) {
					m_objThis = null;
				}
			} catch {
			}
		}

		#region "Dispose"

		/// <summary>
		/// ディストラクタ
		/// </summary>
		void IDisposable.Dispose()
		{
			try {
				// The mutex is static, so closing it affects every instance. A later Work_AddQue
				// then calls WaitOne on null, throws, and the outer catch only traces the error.
				if ((m_objMutex_LogWrite != null)) {
					m_objMutex_LogWrite.Close();
					m_objMutex_LogWrite = null;
				}

			} catch {
			}
		}

		#endregion

		/// <summary>
		/// Write
		/// </summary>
		/// <param name="prm"></param>
		private void Work_AddQue(object prm)
		{
			string logTxt = (string)prm;
			try {
				// Waits at most 10 seconds. On timeout, the entry is traced and dropped without a
				// retry.
				if (m_objMutex_LogWrite.WaitOne(10000, false)){
				
					try {
						try {

							// The target name is the prefix, the current time as yyyyMMddHHmmss,
							// and .sql.
							string currFName = GetNewestFile();

							//generate new file name
							string strfname = m_strOpeLogDir + m_strOpeLogFileName + System.DateTime.Now.ToString("yyyyMMddHHmmss") + OPELOG_EXTENSION;

							if (String.IsNullOrEmpty(currFName)) { //no file exist
								using (StreamWriter writer = new StreamWriter(strfname, true, System.Text.Encoding.Default)) {
									writer.WriteLine(logTxt);
									writer.Close();
								}
							} else {
								System.IO.FileInfo fi = new FileInfo(currFName);
								// At 1,000,000 bytes or more, a new file is started and the old
								// one is left as it is.
								if (fi.Length >= 1000000) {	//if file size is greater than 1MB
									using (StreamWriter writer = new StreamWriter(strfname, true, System.Text.Encoding.Default)) {
										writer.WriteLine(logTxt);
										writer.Close();
									}
								} else {	//if file is not full write to the file
									using (StreamWriter writer = new StreamWriter(currFName, true, System.Text.Encoding.Default)) {
										writer.WriteLine(logTxt);
										writer.Close();
									}
									// After appending, the file is renamed to the current
									// timestamp, so its name shows the time of its last entry and
									// it stays the newest for the next call.
									System.IO.File.Move(currFName, strfname);
								}
							}
						} catch (Exception e) {
							System.Diagnostics.Trace.WriteLine("clsOperateLogWriter:Work_AddQue:Error:" + e.Message);
						}
					} finally {
						// Released in finally, so a failed write still frees the mutex for other
						// threads and processes.
						if (m_objMutex_LogWrite != null) {
							m_objMutex_LogWrite.ReleaseMutex();
						}
					}
				}else{
					System.Diagnostics.Trace.WriteLine("clsOperateLogWriter:Work_AddQue:Could not wait mutex");
				}
			} catch (Exception e) {
				System.Diagnostics.Trace.WriteLine("clsOperateLogWriter:Work_AddQue:Error=" + e.Message);
			}
		}

		/// <summary>
		/// Retrives the latest log file from the configured log file path(Title)
		/// </summary>
		/// <returns>the string with full path if the file exist else empty</returns>

		private string GetNewestFile()
		{
			string currFName = "";

			try {
				// Every file whose name starts with the prefix counts, whatever its extension.
				// FirstOrDefault gives null when none match and a missing folder gives an empty
				// string; the caller treats both as no file.
				currFName = Directory
					 .GetFiles(m_strOpeLogDir, m_strOpeLogFileName + "*")
					 .OrderByDescending(p => File.GetLastWriteTime(p)).FirstOrDefault();
			} catch (Exception) { // file in view or doesn't exist.
			}

			return currFName;
		}
	}
}
