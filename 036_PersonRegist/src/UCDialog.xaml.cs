/*
 * Shows a message window whose text grows with each AddMessage call and which offers either a
 * single close button or an OK/Cancel pair. The opeOKClick flag and the two events tell the caller
 * which button ended the dialog.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PersonRegist
{
	/// <summary>
	/// UCDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class UCDialog : Window
	{
		//true:「OK」ボタンが押された
		//false:「キャンセル」ボタンが押されたまたは「OK」が押される前にもう一度UCが呼ばれた
		public bool opeOKClick { get; set; }
		private StringBuilder dialogMsg = new StringBuilder();

		public UCDialog()
		{
			InitializeComponent();
			opeOKClick = false;
		}
		//キャンセルデリゲートを宣言
		public delegate void CancelOKClick();
		//このイベントは「OK」ボタンを押した時のメソッドを呼んでいる
		public event CancelOKClick SearchCancelClick;

		//キャンセルデリゲートを宣言
		public delegate void CancelCancelClick();
		//このイベントは「キャンセル」ボタンを押した時のメソッドを呼んでいる
		public event CancelCancelClick SearchCancelCancel;

		//DialogMessage 追加メッセージ
		public void AddMessage(string msg, bool IsOkCancel = false)
		{
			try {
				// The first message is appended as is, and each later one is preceded by a line
				// break, so the text block shows one message per line.
				if (string.Empty.Equals(dialogMsg.ToString())) {
					dialogMsg.Append(msg);
				} else {
					dialogMsg.Append(System.Environment.NewLine + msg);
				}
				// Visibility follows the flag of the latest call, so one OK/Cancel message
				// switches the whole dialog to the two-button layout until a later plain call
				// switches it back.
				if (IsOkCancel) {
					buttonOK.Visibility = Visibility.Visible;
					buttonCancel.Visibility = Visibility.Visible;
					button1.Visibility = Visibility.Hidden;
				} else {
					button1.Visibility = Visibility.Visible;
					buttonOK.Visibility = Visibility.Hidden;
					buttonCancel.Visibility = Visibility.Hidden;
				}
				textBlock1.Text = dialogMsg.ToString();
			} catch (Exception e) {
				throw new FaceMatchingException(e);
			}

		}

		//button[閉じる
		public void SetBtnName(string msg)
		{
			button1.Content = msg;
		}

		//icon img表示フラグ
		public void ExcIconVisibility(Visibility v)
		{
			imgExcIcon.Visibility = v;
		}

		private void BtnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}



		//Cancel処理
		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{


			if (this.SearchCancelCancel != null) {
				this.SearchCancelCancel();

			}
			Close();
		}

		//OK処理
		private void BtnOK_Click(object sender, RoutedEventArgs e)
		{
			// The flag is set before Close, so code that checks it after the window closes sees
			// true. The OK event is raised only after the window has closed, whereas Cancel raises
			// its event before closing.
			opeOKClick = true;
			Close();

			if (this.SearchCancelClick != null) {
				this.SearchCancelClick();
			}
			
		}



	}
}
