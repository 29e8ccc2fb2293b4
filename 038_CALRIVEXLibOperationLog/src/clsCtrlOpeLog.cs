/*
 * Writes controller operation-log records through the one shared clsOperateLogWriter instance.
 * Init passes the login details and the controller's log file name, and SetOpeLogFolderPath sets
 * the folder. Nested classes group operations by control and then by screen. Each Write sends the
 * fixed ProcID "1", its control's ControlID and OperationType, its screen's GuiID, the enum number
 * of the operation, a camera number and the byProgram flag. The parameter string is always empty
 * here.
 */
using System;

namespace CALRIVEX.Lib.OperationLog
{
	/// <summary>
	/// コントローラのオペレーションログクラス
	/// </summary>
	/// <remarks>識別子と操作種別の番号は宣言順に振ったもの</remarks>
	public static class clsCtrlOpeLog
	{
		#region operation object identifier
		/// <summary>
		/// The process id written by this class; clsMonOpeLog uses "2" and clsNDConvOpeLog uses
		/// "3".
		/// </summary>
		private const string ProcID = "1";
		#endregion

		/// <summary>
		/// オペレーションログ初期化
		/// </summary>
		/// <remarks>パラメータはLogin時に渡されるもの(オペレータID,オペレータ名,クライアントID,クライアント名,ASC970Unit)</remarks>
		public static void Init(string ope, string opeName, string client, string clientName, string unit)
		{
			// Init works on the same shared writer instance that the monitor and converter log
			// classes use, but with the controller file name.
			clsOperateLogWriter.Instance.Init(ope, opeName, client, clientName, unit, clsOperateLogWriter.OPRLOG_FILENAME_CONTROL);
		}

		/// <summary>
		/// 操作ログ格納先を設定する
		/// </summary>
		public static void SetOpeLogFolderPath(string path)
		{
			clsOperateLogWriter.Instance.OpeLogFolderPath = path;
		}

		/// <summary>
		/// カメラ制御パネル
		/// </summary>
		public static class CamCtl
		{
			/// <summary>
			/// The OperationType values in this class run from "1" to "5", one per control; the
			/// monitor class continues with "6" and the converter with "7".
			/// </summary>
			private const string ControlID = "01";
			private const string OperationType = "1";

			public static class CamCtlPanel
			{
				private const string GuiID = "01";

				/// <summary>
				/// Numbered from 1 in declaration order; for example OPE_CAMERACTL_ZOOM is 2 and
				/// OPE_CAMERACTL_SUPERDYMANIC is 34. Inserting or reordering members changes the
				/// numbers written to the log.
				/// </summary>
				public enum OpeType
				{
					Click = 1,
					OPE_CAMERACTL_ZOOM,
					OPE_CAMERACTL_FOCUS,
					OPE_CAMERACTL_IRIS,
					OPE_CAMERACTL_AUX1_ON,
					OPE_CAMERACTL_AUX1_OFF,
					OPE_CAMERACTL_AUX2_ON,
					OPE_CAMERACTL_AUX2_OFF,
					OPE_CAMERACTL_AUX3_ON,
					OPE_CAMERACTL_AUX3_OFF,
					OPE_CAMERACTL_AUTOFOCUS,
					OPE_CAMERACTL_TRACING,
					OPE_CAMERACTL_PATROL,
					OPE_CAMERACTL_PATTERN,
					OPE_CAMERACTL_PATTERNHOME,
					OPE_CAMERACTL_PATTERNPLAY,
					OPE_CAMERACTL_PATTERNSTOP,
					OPE_CAMERACTL_AUTOWIPER,
					OPE_CAMERACTL_PRESETREGISTER,
					OPE_CAMERACTL_PRESETCALL,
					OPE_CAMERACTL_PRESETDELETE,
					OPE_CAMERACTL_WIPER,
					OPE_CAMERACTL_DEFROSTER,
					OPE_CAMERACTL_BW,
					OPE_CAMERACTL_BW_AUTO1,
					OPE_CAMERACTL_BW_AUTO2,
					OPE_CAMERACTL_FOGCOMP_OFF,
					OPE_CAMERACTL_FOGCOMP_ON,
					OPE_CAMERACTL_LEVEL_RESET,
					OPE_CAMERACTL_LEVEL,
					OPE_CAMERACTL_BACKFOCUS_AUTO,
					OPE_CAMERACTL_BACKFOCUS_ADJUSTINGMETHOD,
					OPE_CAMERACTL_BACKFOCUS_RESET,
					OPE_CAMERACTL_SUPERDYMANIC
				}

				public static void Write(OpeType ope, int cam, bool byProgram)
				{
					// Only the operation, the camera number and byProgram vary; the two arguments
					// after the camera are always 0.
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, string.Empty, cam, 0, 0, byProgram);
				}
			}
		}

		/// <summary>
		/// カメラツリー
		/// </summary>
		public static class CamTree
		{
			private const string ControlID = "02";
			private const string OperationType = "2";

			public static class CamPanel
			{
				private const string GuiID = "01";

				public enum OpeType
				{
					/// <summary>
					/// RECORDER_OPEN takes the next number, 2.
					/// </summary>
					COMMON_DBLCLK = 1,
					RECORDER_OPEN
				}

				public static void Write(OpeType ope, int cam, bool byProgram)
				{
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, string.Empty, cam, 0, 0, byProgram);
				}
			}
		}

		/// <summary>
		/// 検索結果
		/// </summary>
		public static class Srh
		{
			private const string ControlID = "03";
			private const string OperationType = "3";

			public static class DVREvent
			{
				private const string GuiID = "01";

				public enum OpeType
				{
					PLAYBACK = 1,
					RECORD_DL_CD
				}

				public static void Write(OpeType ope, bool byProgram)
				{
					// The overload without a camera writes camera 0.
					Write(ope, 0, byProgram);
				}

				public static void Write(OpeType ope, int cam, bool byProgram)
				{
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, string.Empty, cam, 0, 0, byProgram);
				}
			}
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		public static class Setup
		{
			private const string ControlID = "04";
			private const string OperationType = "4";

			public static class Monitor
			{
				private const string GuiID = "01";

				public enum OpeType
				{
					IMAGE_SIZE = 1,
					BORDER_COLOR,
					FIT_MODE,
					PRIVACY_MASK,
					SMOOTH_FAST_PLAY,
					USE_AS_DECORDER
				}

				public static void Write(OpeType ope, bool byProgram)
				{
					// Setup screens write no camera number (0).
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, string.Empty, 0, 0, 0, byProgram);
				}
			}

			public static class Performance
			{
				private const string GuiID = "02";

				public enum OpeType
				{
					ChgSetH264StreamNo = 1,
					ChgSetDelivery
				}

				public static void Write(OpeType ope, bool byProgram)
				{
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, string.Empty, 0, 0, 0, byProgram);
				}
			}

			public static class Disarmed
			{
				private const string GuiID = "03";

				public enum OpeType
				{
					/// <summary>
					/// The only member, with value 1.
					/// </summary>
					SuspendRegist = 1	// サスペンド登録(呼び出し側は番号で指定する)
				}

				public static void Write(OpeType ope, bool byProgram)
				{
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, string.Empty, 0, 0, 0, byProgram);
				}
			}

			public static class System
			{
				private const string GuiID = "04";

				public enum OpeType
				{
					/// <summary>
					/// Numbered 1 to 7 in declaration order, ending with DownloadFormat = 7.
					/// </summary>
					ChangeTree = 1,
					DayFormat,
					TimeFormat,
					Language,
					Monitor,
					Download,
					DownloadFormat
				}

				public static void Write(OpeType ope, bool byProgram)
				{
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, string.Empty, 0, 0, 0, byProgram);
				}
			}
		}

		/// <summary>
		/// ダウンロード
		/// </summary>
		public static class Download
		{
			private const string ControlID = "05";
			private const string OperationType = "5";

			public static class DlPanel
			{
				private const string GuiID = "01";

				public enum OpeType
				{
					DownloadBtn = 1,
					FdBurn
				}

				public static void Write(OpeType ope, bool byProgram)
				{
					// The overload without a camera writes camera 0.
					Write(ope, 0, byProgram);
				}

				public static void Write(OpeType ope, int cam, bool byProgram)
				{
					clsOperateLogWriter.Instance.Write(ProcID, ControlID, GuiID, (int)ope, OperationType, string.Empty, cam, 0, 0, byProgram);
				}
			}
		}
	}
}
