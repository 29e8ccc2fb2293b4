using System;
using System.Collections;
using System.Collections.Generic;

namespace CALRIVEX.control.GUI.PBPanel {
	/// <summary>
	/// TLAlarmDate
	/// </summary>
	class TLAlarmDate {
		/// <summary>
		/// DEF
		/// </summary>
		public ArrayList AlarmDateList;
		/// <summary>
		/// mode
		/// </summary>
		public int mode;
		/// <summary>
		/// host
		/// </summary>
		public string host;
		/// <summary>
		/// 録画データ
		/// </summary>
		public List<TLRecRddDate> RecRddDateList;
	}

	/// <summary>
	/// TLRecRddDate
	/// </summary>
	class TLRecRddDate {
		/// <summary>
		/// dttm
		/// </summary>
		public DateTime dttm;
		/// <summary>
		/// camLID
		/// </summary>
		public int camLID;
	}
}
