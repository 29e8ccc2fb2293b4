/*
 * Hosts one monitor tile: it shows a monitor item's logical ID and a camera title, switches its
 * border colour when selected, and reports clicks through OnClicked. Up to five crop borders can
 * be shown over the tile; pressing one selects it, gives it a ResizingAdorner, and lets the user
 * drag it or zoom it with the wheel. The selected border and its adorner layer are shared between
 * the mouse handlers and ClearSelectedObjectAdorner. CameraID must be set before CameraTitle,
 * because the title setter blanks the text whenever the ID is 0.
 */
using CALRIVEX.Lib.Common;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// Mon.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Mon : UserControl
    {
        /// <summary>
        /// Raised on a mouse press anywhere on the tile, with the current MonItem (possibly null)
        /// as the sender instead of this control.
        /// </summary>
        public event MouseButtonEventHandler OnClicked;
        private bool _isSelected;
        private MonitorItem _objMonitorItem;
        private int _intCamera;
        private string _strCamTitle = string.Empty;

        /// <summary>
        /// Setting null blanks both text fields; otherwise only the logical ID text changes, and
        /// the camera text keeps whatever CameraTitle last wrote.
        /// </summary>
        public MonitorItem MonItem{ get { return _objMonitorItem; }
            set { _objMonitorItem = value; 
                    if (null == _objMonitorItem)
                    {
                        txt_Cam.Text = string.Empty;
                        txt_Logical.Text = string.Empty;
                        return;
                    }
                    txt_Logical.Text = _objMonitorItem.LogicalID; 
              }
        }

        public int CameraID
        {
            get { return _intCamera; }
            set {  _intCamera = value;}
        }
        /// <summary>
        /// A null or empty value keeps the previous title rather than clearing it, unless the
        /// camera ID is 0 or no monitor item is set.
        /// </summary>
        public string CameraTitle { get { return _strCamTitle; }
            set { 
                  
                   if (0 == _intCamera)
                   { _strCamTitle = string.Empty;
                       txt_Cam.Text = string.Empty;
                       return; }                   
                                         
                   if (!string.IsNullOrEmpty(value))
                     _strCamTitle = value;

                   if (null == _objMonitorItem)
                   {
                       txt_Cam.Text = string.Empty;
                       txt_Logical.Text = string.Empty;
                       return;
                   }
                  
                   txt_Cam.Text = _strCamTitle; 
                }
        }

        /// <summary>
        /// Orange when selected, gray otherwise; deselecting also drops the camera ID and title, so
        /// a later CameraTitle set is ignored until CameraID is set again.
        /// </summary>
        public bool IsSelected { get { return _isSelected;}
            set {
                 _isSelected = value;
                 bdr.Background = _isSelected ? Brushes.Orange : Brushes.Gray;
                 if (false == _isSelected)
                 {
                     _intCamera = 0;
                     _strCamTitle = string.Empty;
                     txt_Cam.Text = string.Empty;
                 }
                }
        }

        /// <summary>
        /// Gives callers direct access to the display image so they can assign its source.
        /// </summary>
        public Image SnapImage { get { return img_Disp; } }

        public Mon()
        {
            InitializeComponent();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (OnClicked != null)
                OnClicked(MonItem, e);
        }

        /// <summary>
        /// The crop border currently carrying a ResizingAdorner, and the drag state recorded at
        /// mouse-down for MouseMove to offset from.
        /// </summary>
        UIElement selectedElement;
        private bool _dragging; //is draging?
        private Point _dragstartpos;
        private Thickness _dragstartmargin;
        /// <summary>
        /// Layer holding the adorner of selectedElement; ClearSelectedObjectAdorner relies on it
        /// being set whenever selectedElement is non-null.
        /// </summary>
        AdornerLayer aLayer;
        /// <summary>
        /// One bit per crop border, so several borders can be targeted at once; All sets every bit
        /// and so matches all five.
        /// </summary>
        [Flags]
        enum CropRectSelection : uint { None = 0, Crop1 = 1, Crop2 = 2, Crop3 = 4, Crop4 = 8, Crop5 = 16, All = 0xFFFFFFFF };
        private void bdr_Crop1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender == null)
                return;
            var border = sender as Border;
            
            // Choosing a different border first strips the adorner from the old one, so at most
            // one border shows resize handles.
            if (selectedElement == null || selectedElement != border)
            {
                ClearSelectedObjectAdorner();
                selectedElement = border;
                aLayer = AdornerLayer.GetAdornerLayer(selectedElement);
                aLayer.Add(new ResizingAdorner(selectedElement));
            }
            else
            {
                // check if adorner has been removed, just add again for continous edit
                Adorner[] adorners = aLayer.GetAdorners(selectedElement);
                // The same border can lose its adorner from outside, so it is added again here to
                // keep editing possible.
                if (null == adorners || adorners.Length == 0)
                {
                    aLayer = AdornerLayer.GetAdornerLayer(selectedElement);
                    aLayer.Add(new ResizingAdorner(selectedElement));
                }
            }

            //start dragging the border
            if (border.CaptureMouse())
            {
                // Drag state is only recorded when capture succeeds, so MouseMove keeps receiving
                // events even if the pointer leaves the border.
                _dragging = true;
                _dragstartpos = e.GetPosition(this); //current mause positon
                _dragstartmargin = border.Margin; //border original position
            }
        }

        private void bdr_Crop1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender == null)
                return;

            var border = sender as Border;
            _dragging = false; //stop dragging the crop rect
            border.ReleaseMouseCapture();//release focus from the crop rect
        }

        private void bdr_Crop1_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender == null)
                return;

            var border = sender as Border;
            if (_dragging == true) //draging
            {
                Point pos = e.GetPosition(this); //now position
                Thickness margin = border.Margin;

                // The new margin is the start margin plus the pointer offset, e.g. start left 50
                // and pointer moved +30 gives 80; if the border is 100 wide in a 160-wide grid,
                // 180 > 160 clamps left to 60.
                margin.Left = _dragstartmargin.Left + (pos.X - _dragstartpos.X);
                margin.Top = _dragstartmargin.Top + (pos.Y - _dragstartpos.Y);
               
                if ((margin.Left + border.ActualWidth) > grd_Mon.ActualWidth)
                {
                    margin.Left = grd_Mon.ActualWidth - border.ActualWidth;
                }

                if ((margin.Top + border.ActualHeight) > grd_Mon.ActualHeight)
                {
                    margin.Top = grd_Mon.ActualHeight - border.ActualHeight;
                }

                // Left and top are clamped after right and bottom, so a border larger than the
                // grid ends up pinned at 0.
                if (0 > margin.Left)
                {
                    margin.Left = 0;
                }
                if (0 > margin.Top)
                {
                    margin.Top = 0;
                }

                border.Margin = margin;
            }
        }

        /// <summary>
        /// Zooms the selected border by 10% per wheel notch around its centre, keeping it inside
        /// grd_Mon and at least 1/16 of its size.
        /// </summary>
        private void bdr_Crop1_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender == null)
                return;

            var border = sender as Border;
            if (selectedElement == null || border != selectedElement)
                return;

            Thickness thickness = border.Margin;
            double oldWidth = border.Width;
            double oldHeight = border.Height;
            // Only the sign of the wheel delta is used, so every notch scales by the same step
            // regardless of the delta's size.
            double delta = e.Delta;
            if (e.Delta > 0)
                delta = 1;
            else
                delta = -1;

            // Example: width 100 with a positive notch gives increase 10, width 110, and left
            // moves back by 5 so the centre stays put.
            double increase = delta * oldWidth * 0.1;
            double increaseY = delta * oldHeight * 0.1;
            oldWidth += increase;
            oldHeight += increaseY;


            thickness.Left -= increase / 2;
            thickness.Top -= increaseY / 2;
            double boundaryWidth = grd_Mon.ActualWidth;
            double boundaryHeight = grd_Mon.ActualHeight;
            // With a 640-wide grid the border can never shrink below 40 wide.
            double minWidth = grd_Mon.ActualWidth / 16;
            double minHeight = grd_Mon.ActualHeight / 16;

            if (0 > thickness.Left)
            {
                thickness.Left = 0;
            }
            if (0 > thickness.Top)
            {
                thickness.Top = 0;
            }
            // Edge clamping trims the size rather than moving the border, so zooming near an edge
            // can change the aspect ratio.
            if ((thickness.Left + oldWidth) > boundaryWidth)
            {
                oldWidth = boundaryWidth - thickness.Left;
            }
            if ((thickness.Top + oldHeight) > boundaryHeight)
            {
                oldHeight = boundaryHeight - thickness.Top;
            }

            // Growing to the minimum moves left back by half the shortfall, keeping the border
            // centred.
            if (oldWidth < minWidth)
            {
                thickness.Left += (oldWidth - minWidth) /2;
                oldWidth = minWidth;
            }

            if (oldHeight < minHeight)
            {
                thickness.Top += (oldHeight - minHeight) / 2;
                oldHeight = minHeight;
            }

            border.Width = oldWidth;
            border.Height = oldHeight;
            border.Margin = thickness;
        }

        /// <summary>
        /// Refreshes the text fields from the monitor item in the same way as the MonItem setter.
        /// </summary>
        private void DataSet()
        {
            if (null == _objMonitorItem)
            {
                txt_Cam.Text = string.Empty;
                txt_Logical.Text = string.Empty;
                return;
            }
            txt_Logical.Text = _objMonitorItem.LogicalID;
        }

        /// <summary>
        /// Scales a rectangle from one image size to another, e.g. X 100 from 640x480 to 320x240
        /// becomes 50; a zero or negative source size returns the rectangle unchanged.
        /// </summary>
        private Rect ConvRectangle(Rect TargetArea, Size srcImageSize, Size dstImageSize)
        {
            Rect resultStretch = new Rect();

            if (srcImageSize.Width > 0 && srcImageSize.Height > 0)
            {
                resultStretch.X = TargetArea.X * dstImageSize.Width / srcImageSize.Width;
                resultStretch.Y = TargetArea.Y * dstImageSize.Height / srcImageSize.Height;
                resultStretch.Width = TargetArea.Width * dstImageSize.Width / srcImageSize.Width;
                resultStretch.Height = TargetArea.Height * dstImageSize.Height / srcImageSize.Height;
            }
            else
            {
                resultStretch = TargetArea;
            }
        
            return resultStretch;
        }
        /// <summary>
        /// Shows or hides all five crop borders together.
        /// </summary>
        public bool UseCroppingRect { set { _UseCroppingRect = value; if (_UseCroppingRect) ShowCroppingRect(true); else ShowCroppingRect(false); } get { return _UseCroppingRect; } }
#region private UI

        private bool _UseCroppingRect = false;

        /// <summary>
        /// Hidden keeps each border's layout space, unlike Collapsed; target lets callers pick
        /// individual borders.
        /// </summary>
        private void ShowCroppingRect(bool show, CropRectSelection target = CropRectSelection.All)
        {
            if (target.HasFlag(CropRectSelection.Crop1))
            {
                if (show)
                    bdr_Crop1.Visibility = Visibility.Visible;
                else
                    bdr_Crop1.Visibility = Visibility.Hidden;
            }

            if (target.HasFlag(CropRectSelection.Crop2))
            {
                if (show)
                    bdr_Crop2.Visibility = Visibility.Visible;
                else
                    bdr_Crop2.Visibility = Visibility.Hidden;
            }
            if (target.HasFlag(CropRectSelection.Crop3))
            {
                if (show)
                    bdr_Crop3.Visibility = Visibility.Visible;
                else
                    bdr_Crop3.Visibility = Visibility.Hidden;
            }
            if (target.HasFlag(CropRectSelection.Crop4))
            {
                if (show)
                    bdr_Crop4.Visibility = Visibility.Visible;
                else
                    bdr_Crop4.Visibility = Visibility.Hidden;
            }
            if (target.HasFlag(CropRectSelection.Crop5))
            {
                if (show)
                    bdr_Crop5.Visibility = Visibility.Visible;
                else
                    bdr_Crop5.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Removes only the first adorner on the selected border and forgets the selection, so the
        /// next mouse-down attaches a fresh adorner.
        /// </summary>
        public void ClearSelectedObjectAdorner()
        {
            if (null != selectedElement)
            {
                Adorner[] adorners = aLayer.GetAdorners(selectedElement);
                if (null != adorners && adorners.Length > 0)
                    aLayer.Remove(adorners[0]);
                selectedElement = null;
            }
        }
#endregion
    }
}
