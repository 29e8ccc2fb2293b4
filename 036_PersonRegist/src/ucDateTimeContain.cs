/*
 * Converts between DateTime values and display strings for a WPF user control, using a date-time
 * pattern chosen by day and time type codes and a culture chosen by a language code. Until
 * SetDayFormat is called, the pattern is "dd/MMM/yyyy HH:mm:ss". Each conversion maps LangType to
 * a culture name and, for summer time, swaps the space before the hour for an asterisk. Because
 * the pattern treats that asterisk as a literal character, formatting and parsing agree on the
 * marker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace PersonRegist
{
	/// <summary>
	/// 独自の表示年月の生成を踏まえたユーザーコントロールクラス
	/// </summary>
	public class ucDateTimeContain : UserControl, IDateTimeContain
	{
		/// <summary>
		/// 言語タイプ
		/// </summary>
		protected int m_intLangtype;
		/// <summary>
		/// 言語タイプ LanguageClass.LangTypeで指定。
		/// </summary>
		public int LangType {
			get { return m_intLangtype; }
			set { m_intLangtype = value; }
		}
		/// <summary>
		/// 言語タイプ LanguageClass.LangTypeで指定。
		/// </summary>
		/// <param name="langType"></param>
		public void SetCulture(int langType)
		{
			m_intLangtype = langType;
		}
		/// <summary>
		/// 年月日時分秒の表示書式
		/// </summary>
		protected string m_strDayFormat = "dd/MMM/yyyy HH:mm:ss";
		/// <summary>
		/// 年月日の表示書式
		/// </summary>
		protected int m_intDayType;
		/// <summary>
		/// 時分秒の表示書式
		/// </summary>
		protected int m_intTimeType;

		/// <summary>
		/// 独自の表示年月の生成を踏まえたユーザーコントロールクラスのデフォルトコンストラクタ
		/// </summary>
		public ucDateTimeContain()
			: base()
		{
		}

		/// <summary>
		/// 独自の表示年月日時分秒文字列→DateTime型に変換する。
		/// </summary>
		/// <param name="dttm"></param>
		/// <param name="summertime"></param>
		/// <returns></returns>
		protected DateTime GetFormatedDateString(string dttm, int summertime)
		{
			string inFormat = m_strDayFormat;
			string cultureInfoName = null;
			// Unlisted language codes fall back to "en", and 100 selects "en-GB". The culture
			// supplies the MMM month names, the tt AM/PM text and the separators that "/" and ":"
			// stand for in the pattern.
			switch (LangType) {
				//CommonUIMessageクラスのもの
				case 0: //英語
					cultureInfoName = "en-US";
					break;
				case 1: //中国語
					cultureInfoName = "zh-cn";
					break;
				case 2: //日本語
					cultureInfoName = "ja-JP";
					break;
				case 3: //ドイツ語
					cultureInfoName = "de";
					break;
				case 4: //スペイン語
					cultureInfoName = "es";
					break;
				case 5: //フランス語
					cultureInfoName = "fr";
					break;
				case 6: //イタリア語
					cultureInfoName = "it";
					break;
				case 7: //ロシア語
					cultureInfoName = "ru";
					break;
				//特殊
				case 100://100
					cultureInfoName = "en-GB";
					break;

				//LanguageClassのもの
				default:
					cultureInfoName = "en";
					break;
			}

			//サマータイムだったらAMPMを調整。MapDateTImeからコピペ。
			if (summertime == 1) {
				if (inFormat.Contains("*") == false) {
					if (inFormat.EndsWith("tt")) {
						inFormat = inFormat.Replace(" hh", "*hh");
					} else {
						inFormat = inFormat.Replace(" HH", "*HH");
					}
				}

			} else {
				if (inFormat.Contains("*")) {
					inFormat = inFormat.Replace("*", " ");
				}
			}

			//DateTime型へ変換
			return DateTime.ParseExact(dttm, inFormat, new CultureInfo(cultureInfoName));
		}

		/// <summary>
		/// 独自の表示年月日文字列→DateTime型に変換する。
		/// </summary>
		/// <param name="dttm"></param>
		/// <param name="summertime"></param>
		/// <returns></returns>
		protected DateTime GetFormatedDayString(string dttm, int summertime)
		{
			// A date-only pattern has no hour field, so the summer-time replacement below leaves
			// it unchanged and the input must hold just the date.
			string inFormat = GetDateFormat();
			string cultureInfoName = null;
			switch (LangType) {
				//CommonUIMessageクラスのもの
				case 0: //英語
					cultureInfoName = "en-US";
					break;
				case 1: //中国語
					cultureInfoName = "zh-cn";
					break;
				case 2: //日本語
					cultureInfoName = "ja-JP";
					break;
				case 3: //ドイツ語
					cultureInfoName = "de";
					break;
				case 4: //スペイン語
					cultureInfoName = "es";
					break;
				case 5: //フランス語
					cultureInfoName = "fr";
					break;
				case 6: //イタリア語
					cultureInfoName = "it";
					break;
				case 7: //ロシア語
					cultureInfoName = "ru";
					break;
				//特殊
				case 100://100
					cultureInfoName = "en-GB";
					break;

				//LanguageClassのもの
				default:
					cultureInfoName = "en";
					break;
			}

			//サマータイムだったらAMPMを調整。MapDateTImeからコピペ。
			if (summertime == 1) {
				if (inFormat.Contains("*") == false) {
					if (inFormat.EndsWith("tt")) {
						inFormat = inFormat.Replace(" hh", "*hh");
					} else {
						inFormat = inFormat.Replace(" HH", "*HH");
					}
				}

			} else {
				if (inFormat.Contains("*")) {
					inFormat = inFormat.Replace("*", " ");
				}
			}

			//DateTimeへ変換
			return DateTime.ParseExact(dttm, inFormat, new CultureInfo(cultureInfoName));
		}

		/// <summary>
		/// 独自の表示年月日時分秒文字列を作る
		/// </summary>
		/// <param name="dttm"></param>
		/// <param name="summertime"></param>
		/// <returns></returns>
		protected string GetFormatedDate(DateTime dttm, int summertime)
		{
			string inFormat = m_strDayFormat;
			string cultureInfoName = null;
			switch (LangType) {
				//CommonUIMessageクラスのもの
				case 0: //英語
					cultureInfoName = "en-US";
					break;
				case 1: //中国語
					cultureInfoName = "zh-cn";
					break;
				case 2: //日本語
					cultureInfoName = "ja-JP";
					break;
				case 3: //ドイツ語
					cultureInfoName = "de";
					break;
				case 4: //スペイン語
					cultureInfoName = "es";
					break;
				case 5: //フランス語
					cultureInfoName = "fr";
					break;
				case 6: //イタリア語
					cultureInfoName = "it";
					break;
				case 7: //ロシア語
					cultureInfoName = "ru";
					break;
				//特殊
				case 100://100
					cultureInfoName = "en-GB";
					break;

				//LanguageClassのもの
				default:
					cultureInfoName = "en";
					break;
			}

			//サマータイムだったらAMPMを調整。MapDateTImeからコピペ。
			if (summertime == 1) {
				if (inFormat.Contains("*") == false) {
					if (inFormat.EndsWith("tt")) {
						inFormat = inFormat.Replace(" hh", "*hh");
					} else {
						inFormat = inFormat.Replace(" HH", "*HH");
					}
				}

			} else {
				if (inFormat.Contains("*")) {
					inFormat = inFormat.Replace("*", " ");
				}
			}

			// With time type 1, culture en-US and summer time 0, 14:30:05 is written as "02:30:05
			// PM" after the date. With summer time 1, the space before "02" becomes an asterisk.
			return dttm.ToString(inFormat, new CultureInfo(cultureInfoName));
		}

		/// <summary>
		/// 年月日および時分秒表示データフォーマットを設定する
		/// </summary>
		/// <param name="dayType"></param>
		/// <param name="timeType"></param>
		public void SetDayFormat(int dayType, int timeType)
		{
			this.m_intDayType = dayType;
			this.m_intTimeType = timeType;
			string dayFormat = GetDateFormat();
			string timeFormat = GetTimeFormat();
			// Day type 1 with time type 1 gives "dd/MMM/yyyy hh:mm:ss tt". An unknown day type
			// contributes an empty string, leaving " HH:mm:ss" for time type 0.
			this.m_strDayFormat = dayFormat + " " + timeFormat;
		}

		/// <summary>
		/// 画面表示時の年月日のデータフォーマットを取得
		/// </summary>
		/// <returns></returns>
		protected string GetDateFormat()
		{
			string format = "";
			// Codes outside 0 to 4 return an empty string, and a date-only parse with that empty
			// pattern throws FormatException.
			switch (this.m_intDayType) { //年月日データフォーマット
				case 0: //dd/mm/yyyy
					format = "dd/MM/yyyy";
					break;
				case 1: //dd/Mon/yyyy
					format = "dd/MMM/yyyy";
					break;
				case 2: //mm/dd/yyyy
					format = "MM/dd/yyyy";
					break;
				case 3: //Mon/dd/yyyy
					format = "MMM/dd/yyyy";
					break;
				case 4: //yyyy/mm/dd
					format = "yyyy/MM/dd";
					break;
			}
			return format;
		}

		/// <summary>
		/// 画面表示時の時分秒のデータフォーマットを取得
		/// </summary>
		/// <returns></returns>
		protected string GetTimeFormat()
		{
			string format = "";
			// Codes other than 0 and 1 return an empty string, leaving the combined pattern ending
			// in a space.
			switch (this.m_intTimeType) { //時分秒データフォーマット
				case 0: //24時間表記
					format = "HH:mm:ss";
					break;
				case 1: //12時間表記
					format = "hh:mm:ss tt";
					break;
			}
			return format;
		}

	}
}
