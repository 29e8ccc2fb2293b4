/*
 * Shared enums and delegates for the playback panel. scaleobj uses the HourScale values 0 to 5 as
 * indices into its window-length table, so their order must stay from 24 hours down to 30 minutes.
 */
using System;
namespace CALRIVEX.control.GUI.PBPanel {
	/// <summary>
	/// 24時間/8時間の切り替え
	/// </summary>
	public enum HourScale {
		/// <summary>
		/// 24時間
		/// </summary>
		MODE_24H,
		/// <summary>
		/// 8時間
		/// </summary>
		MODE_08H,
		/// <summary>
		/// 4時間
		/// </summary>
		MODE_04H,
		/// <summary>
		/// 2時間
		/// </summary>
		MODE_02H,
		/// <summary>
		/// 1時間
		/// </summary>
		MODE_01H,
		/// <summary>
		/// 30分
		/// </summary>
		MODE__5H
	};
	/// <summary>
	/// 再生コントロールステータス
	/// </summary>
	public enum PlayStatus : int {
		/// <summary>
		/// Values follow on from STOP = 0, so LIVE is 11; inserting a member renumbers every later
		/// one.
		/// </summary>
		STOP = 0,
		GOTODATE  ,
		GOTOLAST  ,
		PLAY      ,
		REVERSE    ,
		FF        ,
		REW       ,
		PREV_IMAGE ,
		NEXT_IMAGE ,
		PAUSE      ,
		SYNC       ,
		LIVE       ,
	};

	/// <summary>
	/// 時刻デリゲート登録用
	/// </summary>
	/// <param name="mode">mode</param>
	/// <param name="targetDay">DateTime</param>
	public delegate void onTLDLG(int mode, DateTime targetDay);

	/// <summary>
	/// GetTime Command用
	/// </summary>
	/// <param name="mode">int</param>
	public delegate void onTLGetTimeDLG(int mode);

	/// <summary>
	/// Control codes of the playback buttons, sent in PlayCtlElemEventArg.controlCode.
	/// Play = 2 (027's alarm item), FF = 3 and Rew = 4 (stepSetPanel) are the codes the other
	/// senders use; the host's table is not here, so the others take the free values in the order
	/// the panel's handlers use them.
	/// </summary>
	public enum ElemNameToCodeMap : short {
		GoToDate = 0,
		PrevImage = 1,
		Play = 2,
		FF = 3,
		Rew = 4,
		NextImage,
		Reverse,
		Stop,
		Pause,
		ManualRecStart,
		ManualRecStop
	};

	/// <summary>
	/// DVR setup menu codes (onDVRMenuElemEvent), numbered in declared order: the recorder's own
	/// codes are not known here.
	/// </summary>
	public enum DVRMenuCode : short {
		OFF, ON, UP, DOWN, LEFT, RIGHT, SET, ESC, INC, DEC, DEL
	};

	/// <summary>
	/// DVR search pad codes (onDVRSearchElemEvent), numbered in declared order.
	/// </summary>
	public enum DVRSearchCode : short {
		OFF, TIME, RECORDLIST, RECORDTHUMB, VMDLIST, VMDTHUMB, MARKLIST, MARKTHUMB,
		CUR_UP, CUR_DOWN, CUR_LEFT, CUR_RIGHT, SET, ESC, NEXT_SCREEN, PREV_SCREEN, INC_VAL, DEC_VAL
	};

	/// <summary>
	/// DVR multi-screen selection (onDVRMultiScreenElemEvent), numbered in declared order.
	/// </summary>
	public enum DVRMultiScreenCode : short {
		NEXT, PREV
	};

	/// <summary>
	/// DVR channel selection (onDVRChannelElemEvent), numbered in declared order.
	/// </summary>
	public enum DVRChannelCode : short {
		NEXT, PREV
	};

	/// <summary>
	/// Field index in the third dimension of the host's monitor/camera cache handed to
	/// setPlayTimeUpdate: [window, slot, field].
	/// </summary>
	public enum CamCacheStateIndex {
		MonitorId, DvrNo, CamId
	};

}
