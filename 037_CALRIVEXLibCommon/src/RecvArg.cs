/*
 * Argument objects passed through delegates, built on myLogRecvArg. RecvArg adds a list of
 * messages collected with AddMessage. XmlAnalyzeArgs always carries its message at ERROR level.
 */
using System;
using System.Collections.Generic;
using CALRIVEX.Lib.WriteLog;

namespace CALRIVEX.Lib.Common
{
	/// <summary>
	/// デリゲート用　メッセージ引数渡しクラス(ログ引数渡しクラスにメッセージ一覧を加えたもの)
	/// </summary>
	public class RecvArg : myLogRecvArg
	{
		/// <summary>
		/// Created empty for each instance. MyMesList returns this same list, so later AddMessage
		/// calls are seen through it.
		/// </summary>
		private List<string> _mymeslist = new List<string>();

		/// <summary>
		/// Carries no message and log level NONE; messages are added later with AddMessage.
		/// </summary>
		public RecvArg()
			: base(null, LogLevel.NONE)
		{
		}

		/// <summary>
		/// 画面の操作を通知する(ログ非出力)
		/// </summary>
		public RecvArg(EventArgs e, string mymes)
			: base(mymes, LogLevel.NONE)
		{
		}

		/// <summary>
		/// ログメッセージを通知する
		/// </summary>
		public RecvArg(string mymes, LogLevel loglevel)
			: base(mymes, loglevel)
		{
		}

		/// <summary>
		/// AddMessageで溜めたメッセージ一覧
		/// </summary>
		public List<string> MyMesList
		{
			get
			{
				return _mymeslist;
			}
		}

		public void AddMessage(string mymes)
		{
			_mymeslist.Add(mymes);
		}
	}

	/// <summary>
	/// XML解析エラー通知の引数渡しクラス
	/// </summary>
	public class XmlAnalyzeArgs : myLogRecvArg
	{
		public XmlAnalyzeArgs(string mymes)
			: base(mymes, LogLevel.ERROR)
		{
		}
	}
}
