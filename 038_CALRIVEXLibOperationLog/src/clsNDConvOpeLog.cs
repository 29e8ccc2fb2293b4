/*
 * Writes operation-log records for the MP4 conversion screen through the shared
 * clsOperateLogWriter instance, using ProcID "3", OperationType "7" and the converter log file
 * name. Only start and stop clicks are logged, with no camera or parameter.
 */
using System;

namespace CALRIVEX.Lib.OperationLog
{
	/// <summary>
	/// コンバータのオペレーションログクラス
	/// </summary>
	/// <remarks>識別子と操作種別の番号は宣言順に振ったもの</remarks>
	public static class clsNDConvOpeLog
	{
		#region operation object identifier
		/// <summary>
		/// Process id of the converter; the controller uses "1" and the monitor "2".
		/// </summary>
		private const string ProcID = "3";
		#endregion

		/// <summary>
		/// オペレーションログ初期化
		/// </summary>
		/// <remarks>パラメータは起動引数で渡されるもの(オペレータID,オペレータ名,クライアントID,クライアント名,ASC970Unit)</remarks>
		public static void Init(string ope, string opeName, string client, string clientName, string unit)
		{
			clsOperateLogWriter.Instance.Init(ope, opeName, client, clientName, unit, clsOperateLogWriter.OPRLOG_FILENAME_NDCONV);
		}

		/// <summary>
		/// 操作ログ格納先を設定する
		/// </summary>
		public static void SetOpeLogFolderPath(string path)
		{
			clsOperateLogWriter.Instance.OpeLogFolderPath = path;
		}

		/// <summary>
		/// MP4変換画面
		/// </summary>
		public static class Mp4Convert
		{
			private const string ControlID = "01";
			private const string OperationType = "7";

			public static class Other
			{
				private const string GuiID = "01";

				public enum OpeType
				{
					/// <summary>
					/// clickStop takes the next number, 2.
					/// </summary>
					clickStart = 1,
					clickStop
				}

				public static void Write(OpeType ope, bool byProgram)
				{
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, string.Empty, 0, 0, 0, byProgram);
				}
			}
		}
	}
}
