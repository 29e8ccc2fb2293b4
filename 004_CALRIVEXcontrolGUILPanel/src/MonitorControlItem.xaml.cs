/*
 * One pane of a monitor layout: shows its monitor and camera numbers, the camera's title from the
 * global camera table, the last snapshot, and the alarm (red frame) and selection (orange frame)
 * states. A click selects the monitor; a camera dragged from the camera tree or the map and dropped
 * on a pane that has a monitor posts the dragged snapshot and asks for that camera on the monitor.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.LPanel
{
    public partial class MonitorControlItem : UserControl
    {
        private MonitorControlItemData _ItemData = new MonitorControlItemData();
        private bool _IsAlarm;
        private bool _IsSelected;

        public event EventHandler<MonitorControlMonSelEventArgs> OnMonitorSelect;
        public event EventHandler<MonitorControlCamSelEventArgs> OnCameraSelect;
        public event EventHandler<MonitorControlPostDroppedImageEventArgs> PostDroppedImage;

        public MonitorControlItem()
        {
            InitializeComponent();
        }

        /// <summary>Pane number in the layout, from 1.</summary>
        public int MonitorIndex { get; set; }
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting { get; set; }
        public XMLServerInfo XML_INFO { get; set; }
        public DataTable GlobalCamTable { get; set; }

        public bool IsAlarm
        {
            get { return _IsAlarm; }
            set { _IsAlarm = value; UpdateFrame(); }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; UpdateFrame(); }
        }

        /// <summary>A copy: change it and hand it back through SetItemData.</summary>
        public MonitorControlItemData GetItemData()
        {
            return new MonitorControlItemData { Area = _ItemData.Area, MonID = _ItemData.MonID, CamID = _ItemData.CamID };
        }

        /// <summary>Shows the numbers; another camera (or none) clears the snapshot of the one before.</summary>
        public void SetItemData(MonitorControlItemData data)
        {
            if (data.CamID != _ItemData.CamID || data.MonID < 0)
            {
                img_Disp.Source = null;
            }
            _ItemData = new MonitorControlItemData { Area = data.Area, MonID = data.MonID, CamID = data.CamID };
            txt_Mon.Text = data.MonID >= 0 ? data.MonID.ToString("D4") : string.Empty;
            txt_Cam.Text = (data.MonID >= 0 && data.CamID > 0) ? data.CamID.ToString("D7") + " " + CameraTitle(data.CamID) : string.Empty;
        }

        /// <summary>Copies the image at once (the caller may dispose it after); null clears it.</summary>
        public void SetDispImage(System.Drawing.Image img)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => SetDispImage(img)));
                return;
            }
            if (img == null)
            {
                img_Disp.Source = null;
                return;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                stream.Seek(0, SeekOrigin.Begin);
                img_Disp.Source = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        public void WindowClosing()
        {
            img_Disp.Source = null;
            XML_INFO = null;
            GlobalCamTable = null;
            MonitorControlCustomizeSetting = null;
        }

        /// <summary>Title of a camera: by global ID, or unit*100000+ID where cameras are numbered per unit.</summary>
        private string CameraTitle(int camId)
        {
            if (GlobalCamTable == null || XML_INFO == null)
            {
                return string.Empty;
            }
            string filter = XML_INFO.isGlobal ? "LogicalID = " + camId : "UnitID = " + (camId / 100000) + " AND LogicalID = " + (camId % 100000);
            DataRow[] rows = GlobalCamTable.Select(filter);
            return rows.Length > 0 ? rows[0]["Title"].ToString() : string.Empty;
        }

        private void UpdateFrame()
        {
            bdr_Item.BorderBrush = _IsAlarm ? Brushes.Red : (_IsSelected ? new SolidColorBrush(Color.FromRgb(255, 192, 0)) : Brushes.Gray);
            bdr_Item.BorderThickness = new Thickness(_IsAlarm || _IsSelected ? 2 : 1);
        }

        private void item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_ItemData.MonID >= 0 && OnMonitorSelect != null)
            {
                OnMonitorSelect(this, new MonitorControlMonSelEventArgs(_ItemData.Area, _ItemData.MonID));
                e.Handled = true;
            }
        }

        private void item_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(MonitorControlItemDataDragInfo)))
            {
                e.Effects = _ItemData.MonID >= 0 ? DragDropEffects.Move : DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void item_Drop(object sender, DragEventArgs e)
        {
            MonitorControlItemDataDragInfo dropData = e.Data.GetData(typeof(MonitorControlItemDataDragInfo)) as MonitorControlItemDataDragInfo;
            if (dropData == null || dropData.data == null || _ItemData.MonID < 0)
            {
                return;
            }
            e.Handled = true;
            if (PostDroppedImage != null)
            {
                PostDroppedImage(this, new MonitorControlPostDroppedImageEventArgs { AreaID = _ItemData.Area, MonID = _ItemData.MonID, CamID = dropData.data.CamID, Img = dropData.img });
            }
            if (OnCameraSelect != null)
            {
                OnCameraSelect(this, new MonitorControlCamSelEventArgs(_ItemData.Area, _ItemData.MonID, dropData.data.CamID));
            }
        }
    }
}
