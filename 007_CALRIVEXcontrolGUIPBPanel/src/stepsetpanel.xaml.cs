/*
 * Popup offering playback speeds x2 to x7 for either fast-forward or rewind. The owner calls
 * setButtonVisible to show one set. A click raises StepSetEvent with control code 3 for
 * fast-forward or 4 for rewind and the chosen step, then hides the window so it can be shown
 * again. Losing activation closes the window instead, while Escape only hides it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CALRIVEX.control.GUI.PBPanel {
	/// <summary>
	/// stepSetPanel.xaml の相互作用ロジック
	/// </summary>
	public partial class stepSetPanel : Window {
		public stepSetPanel() {
			InitializeComponent();
			// List order must match the x2 to x7 button order, because the click handlers derive
			// the step from a button's position.
			FF = new List<Button>();
			FF.Add(btn_FFx2);
			FF.Add(btn_FFx3);
			FF.Add(btn_FFx4);
			FF.Add(btn_FFx5);
			FF.Add(btn_FFx6);
			FF.Add(btn_FFx7);
			RWD = new List<Button>();
			RWD.Add(btn_RWDx2);
			RWD.Add(btn_RWDx3);
			RWD.Add(btn_RWDx4);
			RWD.Add(btn_RWDx5);
			RWD.Add(btn_RWDx6);
			RWD.Add(btn_RWDx7);
		}

		public event EventHandler<STEPSETArgs> StepSetEvent;

		private List<Button> FF;
		private List<Button> RWD;
		private bool blnClosing = false;
		
		/// <summary>
		/// blnClosing stops a second Close call when the window loses activation after closing has
		/// begun.
		/// </summary>
		private void Window_Deactivated(object sender, EventArgs e) {
			if (!blnClosing) {
				Close();
			}
		}
		/// <summary>
		/// 表示するボタンを選択
		/// </summary>
		/// <param name="Command">int</param>
		public void setButtonVisible(int Command) {
			foreach(Button bn in FF){
				bn.Visibility = Visibility.Hidden;
			}
			foreach(Button bn in RWD){
				bn.Visibility = Visibility.Hidden;
			}
			
			// 0 shows the fast-forward buttons and 1 the rewind buttons; any other value leaves
			// every button hidden.
			switch(Command){
				case 0://FF
					foreach(Button bn in FF){
						bn.Visibility = Visibility.Visible;
					}
					break;
				case 1://RWD
					foreach(Button bn in RWD){
						bn.Visibility = Visibility.Visible;
					}
					break;
			}
		}
		/// <summary>
		/// FFボタンイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btn_FF_Click(object sender, RoutedEventArgs e) {
			Button bn = sender as Button;
			if (bn != null) {
				// Step starts at 2 and grows by one for each button before the clicked one, so
				// btn_FFx4 at index 2 gives Step 4.
				int st = 2;
				foreach (Button b in FF) {
					if (bn.Equals(b)) {
						break;
					}
					st++;
				}
				if (StepSetEvent != null) {
					StepSetEvent(sender, new STEPSETArgs {
						controlCode = 3,	Step = st
					});
				}
			}
			this.Hide();
		}
		/// <summary>
		/// RWDボタンイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btn_RWD_Click(object sender, RoutedEventArgs e) {
			Button bn = sender as Button;
			if (bn != null) {
				int st = 2;
				foreach (Button b in RWD) {
					if (bn.Equals(b)) {
						break;
					}
					st++;
				}
				if (StepSetEvent != null) {
					StepSetEvent(sender, new STEPSETArgs {
						controlCode = 4,
						Step = st
					});
				}
			}
			this.Hide();
		}

		private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
			if (e.Key == System.Windows.Input.Key.Escape) {
				this.Hide();
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			blnClosing = true;
		}
	}
}
