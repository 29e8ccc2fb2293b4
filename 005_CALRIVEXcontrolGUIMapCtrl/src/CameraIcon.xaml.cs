/*
 * A map icon control for one camera. It shows an image, draws a black or orange border from an
 * alarm state, reports clicks, and starts a drag of its camera ID. Mouse-down records the start
 * point. Mouse-move with the left button held starts the drag once the pointer has moved far
 * enough, and mouse-up cancels a drag that has not started. During a drag a floating window
 * follows the cursor, RequireGetImage lets a handler supply its picture through SetDraggingImage,
 * and all drag state is cleared when DoDragDrop returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;

using CALRIVEX.control.GUI.LPanel;

using Point = System.Windows.Point;
using Image = System.Drawing.Image;
using Brushes = System.Windows.Media.Brushes;


namespace CALRIVEX.control.GUI.MapCtrl
{
	/// <summary>
	/// Handlers receive the raw sender and the icon's IconID.
	/// </summary>
	public delegate void ClickEventDGT(object sender, int ID);

	public class RecvCamIDArg : EventArgs
	{
		private int _myIconID;
		private string _myIconType;
		private short _UnitID;
		private int   _AlmCamID;

		/// <summary>
		/// Fills only the icon ID and type; the unit and alarm camera fields stay 0, and ea is not
		/// kept.
		/// </summary>
		public RecvCamIDArg(EventArgs ea, int IconID, string IconType)
		{
			_myIconID = IconID;
			_myIconType = IconType;
		}

		/// <summary>
		/// Fills only the unit and alarm camera IDs; MyIconID stays 0 and MyIconType stays null.
		/// </summary>
		public RecvCamIDArg(EventArgs ea, short UnitID, int AlmCamID)
		{
			_UnitID     = UnitID;
			_AlmCamID = AlmCamID;
		}

		public int MyIconID
		{
			get
			{
				return _myIconID;
			}
		}

		public string MyIconType
		{
			get
			{
				return _myIconType;
			}
		}

		public short myUnitID
		{
			get
			{
				return _UnitID;
			}
		}

		public int myAlmCamID
		{
			get 
			{
				return _AlmCamID;
			}
		}

	}

	
	/// <summary>
	/// アラーム発生カメラの表示状態
	/// </summary>
	public enum CamIconSta
	{
		Normal,   //通常表示
		Alarm,    //アラーム発生カメラアイコンを点滅表示（赤色or黄色）
		Error,    //カメラアイコンを赤枠
	}

	/// <summary>
	/// カメラアイコン　アラーム点滅用
	/// </summary>
	public enum CamIconAlarmStatus
	{
		/// <summary>
		/// The numeric values match the cases SetAlartLine switches on.
		/// </summary>
		OFF        = 0,
		Ack        = 1,
		AlarmActive= 2
	}

	/// <summary>
	/// Interaction logic for CameraIcon.xaml
	/// </summary>
	public partial class CameraIcon : UserControl
	{
		public event ClickEventDGT ClickEvent;

    public event EventHandler RequireGetImage;

		public const string STR_ICON_TYPE_CAM = "CAM";
		public const string STR_ICON_TYPE_MAP = "MAP";
    public const string STR_ICON_TYPE_ALM = "ALM";
    public const string STR_ICON_TYPE_FAL = "FAL";

		private string  _IconType;
		private int     _IconState;
		public int Pic { get; set; }

    public int AlarmState { get; set; }
    public int m_AlmIconID { get; set; }
    public int HealthState { get; set; }
    public int m_FireAlarmID { get; set; }
		private int    m_IconID;
    private int    m_CamIconID;
    private int    m_MapIconID;
		public  int CamIconIDSub { get; set; }
		public List<int> OccueredAlmID = new List<int>();

		private DragStart _DragStart = new DragStart();

		public string IconType
		{
			get { return _IconType; }
			set { _IconType = value; }
		}

		public int IconState
		{
			get { return _IconState; }
			set { _IconState = value; }
		}

		public int IconID
		{
			get { return m_IconID; }
			set { m_IconID = value; }
		}

		public int CamIconID
		{
			get { return m_CamIconID; }
			set { m_CamIconID = value; }
		}

		public int MapIconID
		{
			get { return m_MapIconID; }
			set { m_MapIconID = value; }
		}

		/// <summary>
		/// CameraIcon　コンストラクタ
		/// </summary>
		/// <param name="width">アイコンの幅</param>
		/// <param name="height">アイコンの高さ</param>
		public CameraIcon(int width, int height)
		{
			InitializeComponent();

			//コントロールサイズ設定
			this.Height = height + 6;
			// The control is 6 units larger than the image in each dimension, which leaves room
			// around the image.
			this.Width  = width + 6;

			IconImage.Height = height;
			IconImage.Width  = width ;

			IconState = 0;
			SetAlartLine(0);
		HealthState = 0;

      
		}

		/// <summary>
		/// アイコンに画像を貼り付ける
		/// </summary>
		/// <param name="IconBitmapImage">貼り付けるbitmap</param>
		public void SetImage(ImageSource IconBitmapImage)
		{
			IconImage.Source = IconBitmapImage;
		}


		/// <summary>
		/// アラート状態を変更する
		/// </summary>
		/// <param name="State">アラート状態</param>
		public void SetAlartLine(int State)
		{
			// Any value is stored, but only 0 (black) and 1 or 2 (orange) change the border; other
			// values leave the previous brush.
			AlarmState = State;
			switch (State)
			{
				case 0: //通常
					this.AlartLine.BorderBrush = Brushes.Black;
					break;
				case 1: //resetまち
				case 2: //AlarmActive
				this.AlartLine.BorderBrush = Brushes.Orange;
					break;
			}
		}

		#region イベントをMapCtrlに渡す

		private void Rectangle_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (ClickEvent != null)
			{
				ClickEvent(sender, m_IconID);
			}
		}

		#endregion イベントをMapCtrlに渡す

		private void UserControl_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Position is relative to this control, as is the point compared in the move handler.
			_DragStart.origin = e.GetPosition(this);
			_DragStart.isButtonDown = true;
		}

		private void UserControl_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
			{
				return;
			}

			if (!_DragStart.isButtonDown)
			{
				return;
			}

			Point pos = e.GetPosition(this);

			// A drag starts only when CheckDistance is true for the current and recorded points;
			// isDragging then stops a nested move event from starting a second drag.
			if (_DragStart.CheckDistance(pos, _DragStart.origin))
			{
				if (_DragStart.isDragging)
				{
					return;
				}

				_DragStart.isDragging = true;

				MonitorControlItemDataDragInfo dragData = new MonitorControlItemDataDragInfo();
				dragData.data = new MonitorControlItemData();
				dragData.data.CamID = this.CamIconIDSub;
				_DragStart.draggingWindow = new TransparentWindow();

				double dragWndWid = 320.0;	// デフォルト値

				if (MonitorControlCustomizeSetting != null)
				{
					// The setting is a percentage, so 80 gives an opacity of 0.8.
					double opacity = (double)(MonitorControlCustomizeSetting.DragWndOpacity / 100.0);
					_DragStart.draggingWindow.Opacity = opacity; 
					dragWndWid = MonitorControlCustomizeSetting.DragWndWid_Cam;
				}

				// The camera ID is zero-padded to seven digits, so 42 shows as 0000042.
				_DragStart.draggingWindow.SetString(this.CamIconIDSub.ToString("D7"),dragWndWid);
				// Placed 10 pixels right of and below the screen cursor so it does not sit under
				// the pointer.
				_DragStart.draggingWindow.Left = System.Windows.Forms.Cursor.Position.X + 10;
				_DragStart.draggingWindow.Top = System.Windows.Forms.Cursor.Position.Y + 10;
				_DragStart.draggingWindow.Show();
				
				_DragStart.dragData = dragData;

				// Raised before DoDragDrop while draggingWindow is set, so a handler calling
				// SetDraggingImage can still attach the picture.
				if (RequireGetImage != null)
					RequireGetImage(this, new EventArgs());

				try
				{
					// Blocks until the drop completes or is cancelled; failures are only traced so
					// the cleanup below still runs.
					DragDrop.DoDragDrop(this, dragData, DragDropEffects.Move);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.ToString());
				}

				//多重起動しないように掃除です。
				if (_DragStart.draggingWindow != null)
				{
					_DragStart.draggingWindow.Close();
					_DragStart.draggingWindow = null;
				}

				// Resetting both flags lets the next press begin a fresh drag.
				_DragStart.isButtonDown = false;
				_DragStart.isDragging = false;

				dragData = null;
				_DragStart.dragData = null;

				e.Handled = true;

			}
		}

		private void UserControl_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Releasing before the distance check passes cancels the pending drag.
			_DragStart.isButtonDown = false;
		}

		private void UserControl_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			if (_DragStart.draggingWindow != null)
			{
				// Moves the floating window to follow the cursor while the drag runs.
				Point pos = CursorInfo.GetNowScreenPos();
				this.PointFromScreen(pos);
				_DragStart.draggingWindow.Left = pos.X + 10;
				_DragStart.draggingWindow.Top = pos.Y + 10;
			}
		}

		/// <summary>
		/// ドラッグウィンドウ用、画像の設定
		/// </summary>
		/// <param name="img"></param>
		public void SetDraggingImage(Image img)
		{
			// Does nothing outside a drag or without an image. The picture is scaled to the drag
			// window width and also stored in the drag data, so it travels with the drop.
			if (_DragStart.draggingWindow != null && img != null)
			{
				double dragWndWid = 320.0;		// デフォルト値

				if (MonitorControlCustomizeSetting != null)
				{
					dragWndWid = MonitorControlCustomizeSetting.DragWndWid_Cam;
				}

				Image img2 = this.ResizeImage(img, (int)dragWndWid);

				_DragStart.draggingWindow.SetImage(img2, double.NaN);

				MonitorControlItemDataDragInfo dragData = _DragStart.dragData as MonitorControlItemDataDragInfo;
				if (dragData != null)
				{
					dragData.img = img2;
				}
			}
		}

		private Image ResizeImage(Image src, int width)
		{
			if (src == null)
				return null;

			try
			{
				int wid = width;
				// Height keeps the aspect ratio: a 640x480 source at width 320 gives 480 * 0.5 =
				// 240.
				int hei = (int)(src.Height * (width / (double)src.Width));

				Image dst = new Bitmap(wid, hei);

				using (Graphics g = Graphics.FromImage(dst))
				{
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

					g.DrawImage(src,0,0,wid,hei);
				}

				return dst;
			}
			catch (Exception ex)
			{
				// Any failure while creating or drawing the bitmap is traced and yields null.
				Trace.WriteLine(ex.ToString());

				return null;
			}
		}

		/// <summary>
		/// When null, a 320 width is used and the drag window opacity is left unchanged.
		/// </summary>
		public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting { get; set; }
	}
}
