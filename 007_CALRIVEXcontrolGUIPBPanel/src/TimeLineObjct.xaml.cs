/*
 * Draws one 360-pixel row of recording history for a monitor and camera, one vertical line per
 * pixel column. Callers fill a 360-cell byte buffer through AddLine and AddArea, and each cell
 * keeps the OR of every RECCOLOR flag written to it. ShowLine then redraws the canvas from the
 * buffer. Clear empties only the buffer, so the usual order is Clear, the Add calls, then
 * ShowLine. ShowText replaces the row with a message instead of lines.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CALRIVEX.control.GUI.PBPanel {
    /// <summary>
    /// TimeLineObjct.xaml の相互作用ロジック
    /// </summary>
    public partial class TimeLineObjct : System.Windows.Controls.UserControl {
        /// <summary>
        /// One buffer cell per pixel column of the 360-wide canvas.
        /// </summary>
        private const int DEF_MaxLine = 360;
        private byte[] m_TimeList;
        private string m_ToolTipText = null;
        private int m_monID;
        private int m_camID;
        private int m_recID;
        private string m_MsgTxt = string.Empty;

		public TimeLineObjct() {
			InitializeComponent();
			m_TimeList = new byte[DEF_MaxLine];
			Clear();
		}
        /// <summary>
        /// ツールチップ
        /// </summary>
        public string ToolTipText {
            get {
                return m_ToolTipText;
            }
            set {
                m_ToolTipText = value;
                MonitorIDText.ToolTip = m_ToolTipText;
            }
        }
        /// <summary>
        /// モニグループID
        /// </summary>
        public int MonitorID {
            get {
                return m_monID;
            }
            set {
                // Values outside 0 to 9999 are ignored, keeping the previous ID and label. The
                // label joins a four-digit monitor ID and a seven-digit camera ID, so monitor 12
                // and camera 345 show M0012 C0000345.
                if (value > 9999 || value< 0) {
                    return;
				}
                m_monID = value;
                MonitorIDText.Text = "M" + m_monID.ToString("0000") + " C" + m_camID.ToString("0000000");
            }
        }
        /// <summary>
        /// カメラID
        /// </summary>
        public int CameraID {
            get {
                return m_camID;
            }
            set {
                if (value > 9999999 || value < 0) {
                    return;
                }
                m_camID = value;	
                MonitorIDText.Text = "M" + this.MonitorID.ToString("0000") + " C" + this.CameraID.ToString("0000000");
            }
        }
        /// <summary>
        /// 録画ID
        /// </summary>
        public int RecID{
            get {
                return m_recID;
            }
            set {
                if (value > 9999999 || value < 0) {
                    return;
                }
                m_recID = value;	
                // Setting the recording ID replaces the camera part of the label with R and the
                // recording ID; a later CameraID set switches it back.
                MonitorIDText.Text = "M" + this.MonitorID.ToString("0000") + " R" + this.RecID.ToString("0000000");
            }
        }
        /// <summary>
        /// データ追加
        /// </summary>
        /// <param name="tm">360区画</param>
        /// <param name="state">色情報</param>
        public void AddLine(int tm, RECCOLOR state) {
			if(0 > tm || tm >= DEF_MaxLine){
				return;
			}
            // Out-of-range columns are ignored. The flag value is converted to a byte and ORed in,
            // so types already in the cell are kept; all defined flags together total 0x3F, which
            // fits a byte.
            m_TimeList[tm] |= byte.Parse(((Int32)state).ToString());
        }
		/// <summary>
		/// Fills columns start to stop inclusive after clamping to 0..359, so -5 to 400 covers the
		/// whole row. A range lying fully outside the row ends with start above stop and changes
		/// nothing.
		/// </summary>
		public void AddArea(int start, int stop, RECCOLOR state) {
			if (start < 0) {
				start = 0;
			}
			if (stop >= DEF_MaxLine) {
				stop = DEF_MaxLine - 1;
			}
			if (start > stop) {
				return;
			}
			for (int ix = start; ix <= stop; ix++) {
				m_TimeList[ix] |= byte.Parse(((Int32)state).ToString());
			}
		}
        /// <summary>
        /// 設定データの表示
        /// </summary>
        public void ShowLine() {
            // The clearing and the drawing loop run through the control's Dispatcher, which
            // executes them on the UI thread before ShowLine returns.
            Action act = () => {
                this.Lines.Children.Clear();
                for (int ix = 0; ix < DEF_MaxLine; ix++) {
                    this.WriteLine(ix, m_TimeList[ix]);
                }
            };
            this.Dispatcher.Invoke(act);
        }
		/// <summary>
		/// メッセージ出力
		/// </summary>
		/// <param name="msg">message</param>
        public void ShowText(string msg) {
            this.Lines.Children.Clear();
			TextBlock tb = new TextBlock();
			tb.Foreground = Brushes.White;
			tb.Text = msg;
            // The message is kept for getTextMessage and stays there after ShowLine draws lines
            // again.
            m_MsgTxt = msg;
            this.Lines.Children.Add(tb);
        }
        /// <summary>
        /// メッセージ(ToolTipCommand用)
        /// </summary>
        public string getTextMessage {
            get {
                return m_MsgTxt;
            }
        }
        /// <summary>
        /// 360ライン分のバッファをクリア
        /// </summary>
        public void Clear() {
            // Swaps in a fresh zeroed buffer; lines already on the canvas stay until the next
            // ShowLine or ShowText.
            m_TimeList = Enumerable.Repeat((byte)0, DEF_MaxLine).ToArray();
        }

        private void WriteLine(int ix, int bls) {
            Line li = new Line();
			// One colour per column, chosen by priority when several flags are set: ALM, then RDD,
			// EVT, MAN, SCH, EVL, and black when none is set; 0x09 (SCH and ALM) is drawn red.
			if ((RECCOLOR.ALM & (RECCOLOR)bls) == RECCOLOR.ALM) {
                li.Stroke = Brushes.Red;
            } else if ((RECCOLOR.RDD & (RECCOLOR)bls) == RECCOLOR.RDD) {
                li.Stroke = Brushes.Aqua;
            } else if ((RECCOLOR.EVT & (RECCOLOR)bls) == RECCOLOR.EVT) {
                li.Stroke = Brushes.Blue;
            } else if ((RECCOLOR.MAN & (RECCOLOR)bls) == RECCOLOR.MAN) {
                SolidColorBrush redBrush = new SolidColorBrush();
                redBrush.Color = Color.FromRgb(0, 105, 50);
                li.Stroke = redBrush;
            } else if ((RECCOLOR.SCH & (RECCOLOR)bls) == RECCOLOR.SCH) {
                SolidColorBrush redBrush = new SolidColorBrush();
                redBrush.Color = Color.FromRgb(181, 146, 150);//暗い紫
                li.Stroke = redBrush;
            } else if ((RECCOLOR.EVL & (RECCOLOR)bls) == RECCOLOR.EVL) {
                li.Stroke = Brushes.LightBlue;
            } else {
                li.Stroke = Brushes.Black;
            }
            // Each line spans the full 16-pixel canvas height at x equal to its column.
            li.X1 = ix;
            li.X2 = ix;
            li.Y1 = 0;
            li.Y2 = 16;
            li.StrokeThickness = 1;
            this.Lines.Children.Add(li);
        }
    }
    /// <summary>
    /// RECCOLOR
    /// </summary>
    [Flags]
    public enum RECCOLOR : int {
        /// <summary>
        /// Each type takes its own bit, so one buffer cell can hold several types at once.
        /// </summary>
        None = 0x00,
        SCH = 0x01,
        MAN = 0x02,
        EVT = 0x04,
        ALM = 0x08,
        RDD = 0x10,
        EVL = 0x20,
    }
}
