/*
 * A modal message box. The caller chooses an icon, up to three button texts and a message, and a
 * button whose text is null is hidden. Pressing any button stores that button's text in
 * isPushButton and closes the window, so the caller compares isPushButton with the texts it
 * passed.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace CALRIVEX.Lib.Common
{
	/// <summary>
	/// メッセージダイアログのアイコン(呼び出し側の表記はそれぞれの別名で持つ)
	/// </summary>
	public enum iconSelect
	{
		/// <summary>
		/// The four base values below are the only distinct ones; each later name is an alias
		/// sharing one of these values.
		/// </summary>
		Information = 0,
		warning = 1,
		Error = 2,
		BALLOON_QUESTION = 3,

		// 呼び出し側で使われている別名
		Success = Information,
		ICON_INFORMATION = Information,
		icon_Information = Information,
		iconInfomation = Information,
		BALLOON_WARNING = warning,
		icoWarning = warning,
		iconWarning = warning,
		error = Error,
		ERROR = Error,
		iconError = Error,
		EXECUTE = Error
	}

	/// <summary>
	/// msgDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class msgDialog : Window
	{
		/// <summary>
		/// 押されたボタンの文言(ボタンを押さずに閉じた場合は空文字)
		/// </summary>
		public string isPushButton { get; private set; } = string.Empty;

		/// <summary>
		/// 文言がnullのボタンは表示しない
		/// </summary>
		/// <param name="icon">アイコン</param>
		/// <param name="okText">左ボタン(OK/はい)の文言</param>
		/// <param name="centerText">ボタンが一つのときの文言</param>
		/// <param name="cancelText">右ボタン(キャンセル/いいえ)の文言</param>
		/// <param name="message">メッセージ</param>
		public msgDialog(iconSelect icon, string okText, string centerText, string cancelText, string message)
		{
			InitializeComponent();
			SetButton(btnOK, okText);
			SetButton(btnCenter, centerText);
			SetButton(btnCancel, cancelText);
			txtMessage.Text = message;
			// The system icon is turned into a WPF image through its handle.
			imgIcon.Source = Imaging.CreateBitmapSourceFromHIcon(GetIcon(icon).Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
		}

		private static void SetButton(Button button, string text)
		{
			button.Content = text;
			// Collapsed, so a hidden button takes no space in the layout.
			button.Visibility = (text == null) ? Visibility.Collapsed : Visibility.Visible;
		}

		private static Icon GetIcon(iconSelect icon)
		{
			switch (icon) {
				case iconSelect.warning:
					return SystemIcons.Warning;
				case iconSelect.Error:
					return SystemIcons.Error;
				case iconSelect.BALLOON_QUESTION:
					return SystemIcons.Question;
				// Information, and every alias equal to it, shows the information icon.
				default:
					return SystemIcons.Information;
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// Content is the text given to SetButton, so two buttons with the same text cannot be
			// told apart.
			isPushButton = (string)((Button)sender).Content;
			Close();
		}
	}
}
