/*
 * Shows a monitor group heading with a fold button and a list of MonitorItem rows, relaying item
 * clicks, double-clicks and title clicks through its own events. Folding saves the current
 * ActualHeight and fixes the control at the 23-pixel header row, and unfolding restores the saved
 * height, with m_lToggle recording which state is current. The preview mouse handlers form a drag
 * gesture: a press records the origin, a move past the distance check starts a copy drag carrying
 * the first item's monitor ID and an area number, and QueryContinueDrag keeps a floating title
 * window beside the cursor until the drop. MonitorControlCustomizeSetting, when set, supplies that
 * window's opacity and width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

using System.Diagnostics;       // Trace

namespace CALRIVEX.control.GUI.LPanel
{
    public partial class MonitorGroup : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Drag state shared by the mouse handlers and QueryContinueDrag: press origin, armed flag,
        /// dragging flag and the floating window.
        /// </summary>
        private DragStart _DragStart = new DragStart();

        /// <summary>
        /// 1 means unfolded and 0 means folded; starting at 1 makes the first click fold, so
        /// m_copyHeight is always saved before it is read.
        /// </summary>
        private long m_lToggle;

        private double m_copyHeight;

        private const string btn_open_img = @"..\Resources\screen\asm970_tree_open.png";
        private const string btn_close_img = @"..\Resources\screen\asm970_tree_close.png"; 

        public string monitorTitle;
        public delegate int            GetAreaNumberDelegate();
        /// <summary>
        /// Asked for the area number when a drag starts; GetAreaNumber returns 0 while it is unset.
        /// </summary>
        public GetAreaNumberDelegate   GetAreaNumberCall;

        /// <summary>
        /// For item clicks and double-clicks the sender is the MonitorItem, not this group, so
        /// subscribers can tell which monitor was hit.
        /// </summary>
        public event RoutedEventHandler onGroupClicked;                 // monitor clicked
        public event MouseButtonEventHandler onGroupDClicked;
        public event RoutedEventHandler onTitleClicked;

        public MonitorGroup()
        {
            InitializeComponent();

            m_lToggle = 1;
        }

        public String TitleString
        {
            get { return TitlePanel.Text; }
            set
            {
                TitlePanel.Text = value;
            }
        }

        public String strDevType { get; set; }

        /// <summary>
        /// Appends to the end of stkPanel, so rows keep insertion order and the first item added is
        /// the one a drag sends; chnelVisible shows or hides the row's PhysicalNo.
        /// </summary>
        public void addItem(String chnlID, String logicalID, string title, string model, Visibility chnelVisible)
        {
            MonitorItem newis = new MonitorItem();
            newis.onItemClicked += new RoutedEventHandler(item_ItemClicked);
            newis.onItemDClicked += new MouseButtonEventHandler(item_ItemDClicked);
            
            newis.ChnlID = chnlID;
            newis.LogicalID = logicalID;
            newis.Title = title;
            newis.PhysicalNo.Visibility = chnelVisible;

            newis.Model = model;

            stkPanel.Children.Add(newis);
            newis = null;
        }                     

        private void item_ItemClicked(object sender, RoutedEventArgs e)
        {
            if (this.onGroupClicked != null)
            {
                this.onGroupClicked(sender, e);
            }
        }

        private void item_ItemDClicked(object sender, MouseButtonEventArgs e)
        {
            if (this.onGroupDClicked != null)
            {
                this.onGroupDClicked(sender, e);
            }
        }

        /// <summary>
        /// btnTitlePanel 을 누를 경우..(DIO Monitor checkBox 만 사용)
        /// </summary>
        private void btnTitlePanel_Click(object sender, RoutedEventArgs e)
        {
            if (this.onTitleClicked != null)
            {
                // Unlike the item events, the sender here is the group itself.
                this.onTitleClicked(this, e);
            }
        }
        /// <summary>
        /// Tree 를 펼치고 접을 수 있는 Button을 누를 경우..
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // For example, with ActualHeight 83 a click sets Height to 23 and the next click sets
            // it back to 83; stkPanel is Hidden rather than Collapsed, so the fixed height is what
            // trims the control to its header.
            if (m_lToggle == 1)
            {
                // scroll close                
                m_copyHeight = this.ActualHeight;
                this.Height = 23;
               
                btn_img.BeginInit();
                btn_img.Source = new BitmapImage(new Uri(btn_open_img, UriKind.RelativeOrAbsolute));
                btn_img.EndInit();

                btn_img.Visibility = Visibility.Visible;
                stkPanel.Visibility = Visibility.Hidden;

                m_lToggle = 0;
            }
            else
            {
                // scroll open
                stkPanel.Visibility = Visibility.Visible;
                // The saved height is applied as a fixed Height, so the control does not go back
                // to automatic sizing.
                this.Height = m_copyHeight;

                btn_img.BeginInit();
                btn_img.Source = new BitmapImage(new Uri(btn_close_img, UriKind.RelativeOrAbsolute));
                btn_img.EndInit();

                btn_img.Visibility = Visibility.Visible;
 
                m_lToggle = 1;
            }
        
        }

        /// <summary>
        /// Any press inside the control, including on the buttons, records the origin relative to
        /// this control and arms the drag; PreviewMouseUp disarms it.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _DragStart.origin = e.GetPosition(this);
            _DragStart.isButtonDown = true;
        }

        private void UserControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only with the left button held, an armed press and a true
            // CheckDistance; isDragging keeps a second drag from starting.
            if (e.LeftButton == MouseButtonState.Pressed && _DragStart.isButtonDown)
            {
                System.Windows.Point currentPosition = e.GetPosition(this);
                if (_DragStart.CheckDistance(currentPosition, _DragStart.origin))
                {
                    if (!this._DragStart.isDragging)
                    {
                        _DragStart.isDragging = true;

                        // If there is no item, the first child is not a MonitorItem, or LogicalID
                        // is not a valid Int16 (for example "70000"), MonID and Area keep their
                        // initial values.
                        MonitorControlLayoutDataDragInfo senddata = new MonitorControlLayoutDataDragInfo();

                        // create MonitorControlLayoutData
                        senddata.data = new MonitorControlLayoutData();

                        // First child is first monitor item.
                        if (this.stkPanel.Children.Count > 0)
                        {
                            MonitorItem item = this.stkPanel.Children[0] as MonitorItem;
                            if (item != null)
                            {
                                // monitor id
                                string strLogicalID = item.LogicalID;
                                try
                                {
                                    // Area is only queried after the parse succeeds, because both
                                    // steps share one try block.
                                    senddata.data.MonID = Int16.Parse(strLogicalID);

                                    // area
                                    senddata.data.Area = this.GetAreaNumber();
                                }
                                catch (Exception ex)
                                {
                                    Trace.WriteLine(ex.ToString());
                                }
                            }
                        }

                        _DragStart.draggingWindow = new TransparentWindow();
                        // The width defaults to 160 without a setting; with one, DragWndOpacity is
                        // divided by 100 to give the window opacity.
                        double width = 160;
                        if (this.MonitorControlCustomizeSetting != null)
                        {
                            double opacityValue = this.MonitorControlCustomizeSetting.DragWndOpacity / 100.0;
                            _DragStart.draggingWindow.Opacity = opacityValue;
                            width = this.MonitorControlCustomizeSetting.DragWndWid_MonGrp;
                        }
                        _DragStart.draggingWindow.SetString(TitleString, width);
                        // Placed 10 pixels right of and below the cursor, in screen coordinates
                        // from Windows Forms.
                        _DragStart.draggingWindow.Left = System.Windows.Forms.Cursor.Position.X + 10;
                        _DragStart.draggingWindow.Top = System.Windows.Forms.Cursor.Position.Y + 10;
                        _DragStart.draggingWindow.Show();

                        try
                        {
                            // DoDragDrop blocks until drop or cancel, with QueryContinueDrag
                            // moving the window meanwhile; exceptions are only traced, so the
                            // cleanup below always runs and the next press starts fresh.
                            DragDrop.DoDragDrop(this, senddata, DragDropEffects.Copy);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex.ToString());
                        }

                        if (_DragStart.draggingWindow != null)
                        {
                            _DragStart.draggingWindow.Close();
                            _DragStart.draggingWindow = null;
                        }

                        _DragStart.isButtonDown = false;
                        _DragStart.isDragging = false;

                        senddata = null;
                        // Marks the move handled once the drag has finished.
                        e.Handled = true;
                    }
                }
            }
        }

        private void UserControl_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _DragStart.isButtonDown = false;
        }

        private void UserControl_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (_DragStart.draggingWindow != null)
            {
                // Repositions the floating window on each query with the same 10-pixel offset used
                // at drag start.
                System.Windows.Point mousePos = CursorInfo.GetNowScreenPos();

                PointFromScreen(mousePos);   // mousePos is screen         

                _DragStart.draggingWindow.Left = mousePos.X + 10;
                _DragStart.draggingWindow.Top = mousePos.Y + 10;
            }
        }


        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting
        {
            get;
            set;
        }

        private int GetAreaNumber()
        {
            if (this.GetAreaNumberCall != null)
            {
                return this.GetAreaNumberCall();
            }

            return 0;
        }
    }
}
