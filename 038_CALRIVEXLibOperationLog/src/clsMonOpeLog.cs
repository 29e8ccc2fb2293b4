/*
 * Writes monitor-screen operation-log records through the shared clsOperateLogWriter instance,
 * using ProcID "2" and the monitor log file name. Unlike the controller and converter classes, it
 * can send a parameter string, such as a zoom rate, for the writer to put into the message.
 */
using System;

namespace CALRIVEX.Lib.OperationLog
{
	/// <summary>
	/// モニタのオペレーションログクラス
	/// </summary>
	/// <remarks>識別子と操作種別の番号は宣言順に振ったもの</remarks>
	public static class clsMonOpeLog
	{
		#region operation object identifier
		private const string ProcID = "2";
		#endregion

		/// <summary>
		/// オペレーションログ初期化
		/// </summary>
		/// <remarks>パラメータはコントローラから渡されるもの(オペレータID,オペレータ名,クライアントID,クライアント名,ASC970Unit)</remarks>
		public static void Init(string ope, string opeName, string client, string clientName, string unit)
		{
			clsOperateLogWriter.Instance.Init(ope, opeName, client, clientName, unit, clsOperateLogWriter.OPRLOG_FILENAME_MONITOR);
		}

		/// <summary>
		/// 操作ログ格納先を設定する
		/// </summary>
		public static void SetOpeLogFolderPath(string path)
		{
			clsOperateLogWriter.Instance.OpeLogFolderPath = path;
		}

		/// <summary>
		/// モニタ画面
		/// </summary>
		public static class Mon
		{
			private const string ControlID = "01";
			/// <summary>
			/// Continues the OperationType numbering after the controller's "5".
			/// </summary>
			private const string OperationType = "6";

			/// <summary>
			/// 右メニュー
			/// </summary>
			public static class Menu
			{
				private const string GuiID = "01";

				public enum OpeType
				{
					/// <summary>
					/// Numbered from 1 in declaration order through SnapShot = 16.
					/// </summary>
					輝度補正 = 1,
					輝度補正解除,
					残忙光補正,
					残忙光補正解除,
					DNR,
					DNR解除,
					音声入力ON,
					音声入力OFF,
					ズーム,
					V4画面,
					PinP,
					ﾀﾞｲﾚｸﾄｽﾞｰﾑ解除,
					SignOut,
					ﾌﾟﾚｲﾊﾞｯｸ,
					Split,
					SnapShot
				}

				public static void Write(OpeType ope, bool byProgram)
				{
					// No parameter is sent as an empty string.
					Write(ope, byProgram, string.Empty);
				}

				/// <param name="prm">パラメータ,messageの置き換えしたいパラメータ(ズーム倍率,分割スタイル名)</param>
				public static void Write(OpeType ope, bool byProgram, string prm)
				{
					// prm goes into the parameter slot; the camera and the two arguments after it
					// are always 0.
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, prm, 0, 0, 0, byProgram);
				}
			}
		}
	}
}
