/*
 * A check box that serves as one camera entry in a list. It carries the recorder's address, port,
 * user name, password and channel, a device type, unit and camera number, and a start and end
 * time. All of these are plain settable properties with no logic of their own.
 */
using System;
using System.Windows.Controls;

namespace CALRIVEX.Lib.Common
{
	/// <summary>
	/// カメラ一覧の1項目: 表示文字(Content)と論理ID(Tag)に、録画機の接続先とカメラ番号を持つ
	/// チェックボックス。027 のダウンロード一覧が並べ、031 のカメラ制御がプリセット取得に使う。
	/// </summary>
	public class CamListItem : CheckBox
	{
		/// <summary>録画機のアドレス</summary>
		public string IPA { get; set; }
		/// <summary>録画機のポート</summary>
		public string Port { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		/// <summary>録画機上のチャンネル</summary>
		public string Chnl { get; set; }
		/// <summary>機種の番号(一致しなければ -1)</summary>
		public int DeviceType { get; set; }
		public int UnitID { get; set; }
		public int CameraNo { get; set; }
		/// <summary>冗長録画の区間(開始)</summary>
		public DateTime startTime { get; set; }
		/// <summary>冗長録画の区間(終了)</summary>
		public DateTime endTime { get; set; }
	}
}
