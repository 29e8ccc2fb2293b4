/*
 * Passes a message id, the monitor, camera and recorder numbers and a parameter string to
 * clsOperateLogWriter.GetMessage, and returns the text it builds.
 */
using System;

namespace CALRIVEX.Lib.OperationLog
{
	/// <summary>
	/// オペレーションログの参照(操作ログ検索結果の文言表示用)
	/// </summary>
	public static class clsOpeLogRef
	{
		/// <summary>
		/// messageIDより、パラメータを置き換えた文言を返す
		/// </summary>
		public static string GetMessage(string msgId, int mon, int cam, int rec, string prm)
		{
			return clsOperateLogWriter.GetMessage(msgId, mon, cam, rec, prm);
		}
	}
}
