namespace PersonRegist
{
	/// <summary>
	/// 言語と年月日時分秒の表示書式を持つ画面
	/// </summary>
	public interface IDateTimeContain
	{
		/// <summary>言語タイプ</summary>
		int LangType { get; set; }

		/// <summary>言語タイプを設定する</summary>
		void SetCulture(int langType);

		/// <summary>年月日および時分秒表示データフォーマットを設定する</summary>
		void SetDayFormat(int dayType, int timeType);
	}
}
