/*
 * Turns the face server's UTC timestamps into local DateTime values.
 */
using System;
using System.Globalization;

namespace PersonRegist
{
	/// <summary>
	/// 顔認証サーバーの日時(UTC)の変換
	/// </summary>
	public static class DateTimeUtil
	{
		/// <summary>サーバーの日時書式(UTC)</summary>
		public const string SERVER_FORMAT = "yyyy-MM-ddTHH:mm:ss.fff";

		/// <summary>
		/// サーバーのUTC日時文字列をローカル日時に変換する
		/// </summary>
		/// <param name="utc">UTC日時 yyyy-MM-ddTHH:mm:ss.fff</param>
		/// <returns>ローカル日時</returns>
		public static DateTime LocalDateTime(string utc)
		{
			// Both styles give a Utc-kind value, which ToLocalTime then shifts, e.g. 00:30 UTC
			// reads 09:30 at UTC+9; any other layout throws FormatException.
			return DateTime.ParseExact(utc, SERVER_FORMAT, CultureInfo.InvariantCulture,
				DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToLocalTime();
		}
	}
}
