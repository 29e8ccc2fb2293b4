/*
 * Configures the shared operation log writer from the login parameter string and writes person
 * registration entries through it, building each message ID from a fixed prefix and a two-digit
 * operation number.
 */
using System;
using CALRIVEX.Lib.OperationLog;

namespace PersonRegist
{
	public static class clsPersonRegistOpeLog
	{
		#region operation object identifier
		private const string ProcID = "4";
		#endregion

		/// <summary>
		/// オペレーションログ初期化
		/// </summary>
		/// <param name="prm"></param>
		/// <remarks>prmはLogin時に渡されるパラメータ</remarks>
		public static void Init(string prm)
		{
			try {
				// Expects "operator,name,client,clientName,unit:::folder": the first part is split
				// on commas into five fields and the second part is the log folder. Too few parts
				// or fields throw IndexOutOfRangeException, which the catch below only traces, so
				// the writer keeps whatever was assigned before the failure.
				string[] strPrm = prm.Split(new string[] { ":::" }, StringSplitOptions.None);
				string[] param = strPrm[0].Split(',');
				// Quotes are stripped from this folder and a backslash is appended. Assigning it
				// replaces the directory that the Client setter has just prepared.
				string opelogDir = strPrm[1];

				//オペレータID
				clsOperateLogWriter.Instance.Operator = param[0];
				//オペレータ名
				clsOperateLogWriter.Instance.OperatorName = param[1];
				//クライアントID
				clsOperateLogWriter.Instance.Client = param[2];
				//クライアント名
				clsOperateLogWriter.Instance.ClientName = param[3];
				//ASC970Unit
				clsOperateLogWriter.Instance.ASC970Unit = param[4];

				//操作ログ格納先(UCFMServerGuide.SetFileNameで指定した場所が格納先)
				clsOperateLogWriter.Instance.OpeLogFolderPath = opelogDir.Replace("\"", string.Empty) + @"\";
				//操作ログファイル名
                clsOperateLogWriter.Instance.OpeLogFileName = clsOperateLogWriter.OPRLOG_FILENAME_PERSONREG;
			} 
            catch (Exception e) 
            {
				//無接続で開いているパターンの時にこのエラーになるので捨てておく(catchしたチェックをしていないから)
				System.Diagnostics.Trace.WriteLine("clsPersonRegistOpeLog:Init:Error=" + e.Message);
			}
		}

		/// <summary>
		/// 人物登録画面のオペレーションログクラス
		/// </summary>
		public static class PersonRegist
		{
			#region control identifier

			private const string ControlID = "01";
			#endregion

			#region operation type
			private const string OperationType = "13";
			#endregion

			/// <summary>
			/// PsnRegボタン
			/// </summary>
			public static class PsnReg
			{
				#region GUI function identifier

				private const string GuiID = "01";
				#endregion

				public enum OpeType
				{
					Regist = 1, 
					SaveImage = 2
				}

				public static void Write(OpeType ope, string prm)
				{
					// The public overload logs an operator action with camera, recorder and
					// monitor set to 0 and byProgram set to false.
					Write(ope, prm, 0, 0, 0, false);
				}

				private static void Write(OpeType ope, string prm, int cam, int rec, int mon, bool byProgram)
				{
					// Regist (1) becomes "01" and SaveImage (2) becomes "02", giving "msg4010101"
					// and "msg4010102", the two IDs the writer's message lookup recognizes.
					string strOpe = ((int)ope).ToString().PadLeft(2, '0');
					//msgIDの取り扱いは人によってまちまちだからここで作っておく
					string strMsgID = "msg40101" + strOpe;
					clsOperateLogWriter.Instance.Write(strMsgID, prm, cam, rec, mon, OperationType, byProgram);
				}
			}
		}
	}
}
