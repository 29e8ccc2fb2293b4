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

}
