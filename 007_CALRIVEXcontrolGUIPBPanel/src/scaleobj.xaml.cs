/*
 * Draws the hour labels of the timeline scale and tracks which window of the day is shown. Time is
 * held as a position in 5-second units since midnight. The visible window is that position divided
 * by the window length for the current scale. The owner sets the scale and position through
 * setHourScale, setViewPoint or setViewPointFromTime, then calls reflesh to rebuild the labels;
 * none of the setters redraw on their own. The arrow buttons only raise onPrevTimeEvent and
 * onNextTimeEvent, leaving the actual step to the handler.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace CALRIVEX.control.GUI.PBPanel {
	/// <summary>
	/// scaleobj.xaml の相互作用ロジック
	/// </summary>
	public partial class scaleobj : UserControl {
		/// <summary>
		/// Starts at the 24-hour scale with window 0 and time position 0, so the whole day is shown
		/// until a scale is set.
		/// </summary>
		public scaleobj() {
			InitializeComponent();
			m_ViewPoint = 0;
			m_HourScale = (int)HourScale.MODE_24H;//1=8H, 2=4H, 3=2H, 4=1H, 5=0.5H
		}
		/// <summary>
		/// 時間設定
		/// </summary>
		/// <param name="hs">HourScale</param>
		public void setHourScale(HourScale hs) {
			// Recomputes the window from the stored time position so the same moment stays in view
			// after a zoom change; position 9600 (13:20) gives window 1 (08:00 to 16:00) at 8
			// hours and window 26 (13:00 to 13:30) at 30 minutes.
			m_HourScale = (int)hs;
			m_ViewPoint = m_TimePosition / tmmax[m_HourScale];
		}
		/// <summary>
		/// 時間スケール
		/// </summary>
		public CALRIVEX.control.GUI.PBPanel.HourScale getHourScale {
			get {
				// Any stored value outside 1 to 5 falls back to the 24-hour scale, the same as the
				// constructor's default.
				switch (m_HourScale) {
					case 1: return HourScale.MODE_08H;
					case 2: return HourScale.MODE_04H;
					case 3: return HourScale.MODE_02H;
					case 4: return HourScale.MODE_01H;
					case 5: return HourScale.MODE__5H;
					default: return HourScale.MODE_24H;
				}
			}
		}
		/// <summary>
		/// 表示/非表示の時間設定
		/// </summary>
		/// <param name="vp">DateTime</param>
		/// <returns>true:位置変更</returns>
		public bool setViewPointFromTime(DateTime vp) {
			// Seconds since midnight divided by 5, so 13:20:00 becomes 48000 / 5 = 9600; the date
			// part of vp is ignored.
			m_TimePosition = (vp.Hour * 3600 + vp.Minute * 60 + vp.Second) / 5;
			int start = m_TimePosition / tmmax[m_HourScale];
			// Returns true only when the window index changes, which tells the caller reflesh is
			// needed; a move inside the current window returns false but still updates the time
			// position.
			if (m_ViewPoint != start) {
				m_ViewPoint = start;
				return true;
			}
			return false;
		}
		/// <summary>
		/// 表示/非表示の時間設定
		/// </summary>
		/// <param name="tp">Int:base=5(0~86400/5-1)</param>
		public void setViewPoint(int tp) {
			// Expects a position from 0 to 17279 as given in the parameter description; the window
			// index follows by integer division, as in setHourScale.
			m_TimePosition = tp;
			m_ViewPoint = m_TimePosition / tmmax[m_HourScale];
		}
		/// <summary>
		/// 表示/非表示の時間位置
		/// </summary>
		public int getViewPoint {
			get {
				return m_ViewPoint;
			}
		}
		/// <summary>
		/// リフレッシュ
		/// </summary>
		public void reflesh() {
			// Each label keeps its text in column 0 and its left offset in pixels in column 1;
			// offsets run from 0 to 360, the width of the timeline canvas.
			const int DEF_MAXSLOT = 10;
			int maxrec = 2;
			string[,] TextTimeHM = new string[DEF_MAXSLOT, maxrec];
			int maxslot = 0;
			// Font size 9 applies to every scale except 24 and 8 hours, whose loops set 11.
			int bx = 9;
			GridLength wide = ADJUST_WIDTH_24H8H;

			ScaleStack.Children.Clear();
			switch (m_HourScale) {	//1=8H, 2=4H, 3=2H, 4=1H, 5=0.5H
				case (int)HourScale.MODE_24H:
					// The window index is not used here, because for positions in range it is
					// always 0 at this scale; labels run 00, 03 … 24.
					for (maxslot = 0; maxslot < 9; maxslot++) {//24時間/9slot
						TextTimeHM[maxslot, 0] = (maxslot * 3).ToString("00");
						TextTimeHM[maxslot, 1] = (maxslot * 45).ToString();
						bx = 11;
					}
					wide = ADJUST_WIDTH_24H8H;
					break;
				case (int)HourScale.MODE_08H:
					for (maxslot = 0; maxslot < 9; maxslot++) {//8時間/9slot
						// Hourly labels start at the window's first hour, so window 1 gives 08 to
						// 16.
						TextTimeHM[maxslot, 0] = (maxslot + (m_ViewPoint * 8)).ToString("00");
						TextTimeHM[maxslot, 1] = (maxslot * 45).ToString();
						bx = 11;
					}
					wide = ADJUST_WIDTH_24H8H;
					break;
				case (int)HourScale.MODE_04H:
					for (maxslot = 0; maxslot < 9; maxslot++) {//4時間/9slot
						// Even slots fall on the hour and odd slots at :30, so window 0 yields
						// 00:00, 00:30 … 04:00 at the ninth slot.
						int vvh = m_ViewPoint * 4 + maxslot / 2;
						int vvm;
						if (maxslot % 2 == 1) {
							vvm = 30;
						} else {
							vvm = 0;
						}
						TextTimeHM[maxslot, 0] = vvh.ToString("00") + ":" + vvm.ToString("00");
						TextTimeHM[maxslot, 1] = (maxslot * 45).ToString();
					}
					wide = ADJUST_WIDTH_OTHER;
					break;
				case (int)HourScale.MODE_02H:
					// Five labels 90 pixels apart at half-hour steps, so window 1 gives 02:00 to
					// 04:00.
					for (maxslot = 0; maxslot < 5; maxslot++) {// 2時間/5slot
						int vvh = m_ViewPoint * 2 + maxslot / 2;
						int vvm;
						if (maxslot % 2 == 1) {
							vvm = 30;
						} else {
							vvm = 0;
						}
						TextTimeHM[maxslot, 0] = vvh.ToString("00") + ":" + vvm.ToString("00");
						TextTimeHM[maxslot, 1] = (maxslot * 90).ToString();
					}
					wide = ADJUST_WIDTH_OTHER;
					break;
				case (int)HourScale.MODE_01H:
					for (maxslot = 0; maxslot < 7; maxslot++) {//1時間/7slot
						// The last slot would read :60, so it is written as the next hour at :00
						// instead; window 13 gives 13:00, 13:10 … 14:00.
						if (maxslot == 6) {
							TextTimeHM[maxslot, 0] = (1 + m_ViewPoint).ToString("00") + ":00";
						} else {
							TextTimeHM[maxslot, 0] = m_ViewPoint.ToString("00") + ":" + (maxslot * 10).ToString("00");
						}
						TextTimeHM[maxslot, 1] = (maxslot * 60).ToString();
					}
					wide = ADJUST_WIDTH_OTHER;
					break;
				case (int)HourScale.MODE__5H:
					for (maxslot = 0; maxslot < 7; maxslot++) {//0.5時間/7slot
						// Two 30-minute windows share one hour. Even windows label :00 to :30,
						// while odd windows add 30 minutes and roll the seventh label into the
						// next hour, so window 27 gives 13:30 … 13:55, 14:00.
						int vvh = m_ViewPoint / 2;
						int vvm = maxslot * 5;
						if (m_ViewPoint % 2 == 1) {
							if (maxslot == 6) {
								vvh++;
								vvm = 0;
							} else {
								vvm += 30;
							}
						}
						TextTimeHM[maxslot, 0] = vvh.ToString("00") + ":" + vvm.ToString("00");
						TextTimeHM[maxslot, 1] = (maxslot * 60).ToString();
					}
					wide = ADJUST_WIDTH_OTHER;
					break;
			}

			// The spacer column is 8 pixels for the hour-only formats and 14 for the hh:mm
			// formats; UpdateLayout applies the new width before the labels are added.
			ColDefWidthAdjust.Width = wide;
			UpdateLayout();
			// The loop that ran leaves maxslot equal to its label count, so only filled rows are
			// drawn; every label sits in the same grid cell, placed by its left margin and 15
			// pixels from the top.
			for (int ix = 0; ix < maxslot; ix++) {
				TextBlock t = new TextBlock();
				SolidColorBrush redBrush = new SolidColorBrush(Color.FromArgb(255, 182, 182, 182));//#FFB6B6B6
				t.Foreground = redBrush;
				Thickness m = new Thickness(double.Parse(TextTimeHM[ix, 1]), 15, 0, 0);
				t.Margin = m;
				t.FontSize = bx;
				t.Text = TextTimeHM[ix, 0];
				ScaleStack.Children.Add(t);
			}
			TextTimeHM = null;
		}
		/// <summary>
		/// 前ボタン(左針)
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">RoutedEventArgs</param>
		private void button2_Click(object sender, RoutedEventArgs e) {
			// The handler is called only when one is attached; the control's own window index is
			// left unchanged.
			if(onPrevTimeEvent!=null){
				onPrevTimeEvent(sender, e);
			}
		}
		/// <summary>
		/// 次ボタン(右針)
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">RoutedEventArgs</param>
		private void button1_Click(object sender, RoutedEventArgs e) {
			if (onNextTimeEvent != null) {
				onNextTimeEvent(sender, e);
			}
		}
		/// <summary>
		/// onNextTimeEvent
		/// </summary>
		public event RoutedEventHandler onNextTimeEvent;	//次ボタン（右針)
		/// <summary>
		/// onPrevTimeEvent
		/// </summary>
		public event RoutedEventHandler onPrevTimeEvent;	//前ボタン（左針)
		/// <summary>
		/// Index into tmmax, using the HourScale values 0 to 5.
		/// </summary>
		private int m_HourScale;		//0=24H, 1=8H, 2=4H, 3=2H, 4=1H, 5=0.5H
		/// <summary>
		/// Which window of the day is shown, counted from midnight in units of the current scale's
		/// length.
		/// </summary>
		private int m_ViewPoint;
		/// <summary>
		/// Last time position set, 0 to 17279 in 5-second units; it is kept across scale changes.
		/// </summary>
		private int m_TimePosition;	// 86400/(base=5) = 17280
		/// <summary>
		/// Window length in 5-second units for each scale: 24 h, 8 h, 4 h, 2 h, 1 h and 30 minutes.
		/// </summary>
		private int[] tmmax = { 17280, 5760, 2880, 1440, 720, 360 };
		private GridLength ADJUST_WIDTH_24H8H = new GridLength(8, GridUnitType.Pixel);
		private GridLength ADJUST_WIDTH_OTHER = new GridLength(14, GridUnitType.Pixel);
	}
}
