/*
 * The crop editor of the Cropping tab: Mon's snapshot with its five crop rectangles, which the user
 * moves (drag), resizes (corner handles, in the shape of the rectangle's layout pane) and scales
 * (wheel). The snapshot is shown ImageDispWidth wide in the shape of the original image;
 * SetCrop/GetCrop convert a rectangle between the image's base size and the display.
 * CropAreaChagned is raised after the user changed a rectangle; RequireSetCrop asks the host to
 * place the rectangles again when the display size changed.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CALRIVEX.Lib.RemoteTransObject;

namespace CALRIVEX.control.GUI.LPanel
{
    public class MonCropping : Mon
    {
        private ClsCroppingCommonSettingBase _CroppingCommonInfo = new ClsCroppingCommonSettingBase();
        private readonly Border[] _Crops;
        private readonly Size[] _LayoutSizes = new Size[5];

        public event EventHandler<EventArgs> CropAreaChagned;
        public event EventHandler<EventArgs> RequireSetCrop;

        public MonCropping()
        {
            _Crops = new Border[] { bdr_Crop1, bdr_Crop2, bdr_Crop3, bdr_Crop4, bdr_Crop5 };
            foreach (Border crop in _Crops)
            {
                crop.MouseUp += Crop_MouseUp;
                crop.MouseWheel += Crop_MouseWheel;
            }
            grd_Mon.SizeChanged += (s, e) => { if (RequireSetCrop != null) RequireSetCrop(this, EventArgs.Empty); };
            SetDispSize();
        }

        public ClsCroppingCommonSettingBase CroppingCommonInfo
        {
            set
            {
                _CroppingCommonInfo = value;
                foreach (Border crop in _Crops)
                {
                    crop.BorderThickness = new Thickness(value.CropBorderThickness);
                }
                SetDispSize();
            }
        }

        public bool IsImageExist { get; private set; }
        public int OriginalImageWidth { get; set; }
        public int OriginalImageHeight { get; set; }

        /// <summary>Shows a snapshot (an encoded image); null or undecodable leaves no image.</summary>
        public void SetImage(byte[] buf)
        {
            BitmapImage image = null;
            if (buf != null)
            {
                try
                {
                    image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = new MemoryStream(buf);
                    image.EndInit();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                    image = null;
                }
            }
            img_Disp.Source = image;
            IsImageExist = image != null;
            SetDispSize();
        }

        /// <summary>Places rectangle idx (1-5) given in the coordinates of baseW x baseH, or hides it.</summary>
        public void SetCrop(int idx, bool show, int x, int y, int w, int h, int baseW, int baseH, int layoutW, int layoutH)
        {
            Border crop = _Crops[idx - 1];
            if (!show || baseW <= 0 || baseH <= 0)
            {
                crop.Visibility = Visibility.Hidden;
                return;
            }
            double rateX = img_Disp.Width / baseW;
            double rateY = img_Disp.Height / baseH;
            crop.MinWidth = _CroppingCommonInfo.MinWidth * rateX;
            crop.MaxWidth = _CroppingCommonInfo.MaxWidth * rateX;
            crop.Margin = new Thickness(x * rateX, y * rateY, 0, 0);
            crop.Width = w * rateX;
            crop.Height = h * rateY;
            _LayoutSizes[idx - 1] = (layoutW > 0 && layoutH > 0) ? new Size(layoutW, layoutH) : new Size(w, h);
            crop.Visibility = Visibility.Visible;
        }

        /// <summary>Rectangle idx (1-5) in the coordinates of baseW x baseH; 0 when shown, -1 when not.</summary>
        public int GetCrop(int idx, out int x, out int y, out int w, out int h, int baseW, int baseH)
        {
            Border crop = _Crops[idx - 1];
            x = y = w = h = 0;
            if (crop.Visibility != Visibility.Visible || img_Disp.Width <= 0 || img_Disp.Height <= 0)
            {
                return -1;
            }
            double rateX = baseW / img_Disp.Width;
            double rateY = baseH / img_Disp.Height;
            x = (int)Math.Round(crop.Margin.Left * rateX);
            y = (int)Math.Round(crop.Margin.Top * rateY);
            w = (int)Math.Round(crop.Width * rateX);
            h = (int)Math.Round(crop.Height * rateY);
            return 0;
        }

        private void SetDispSize()
        {
            double width = _CroppingCommonInfo.ImageDispWidth > 0 ? _CroppingCommonInfo.ImageDispWidth : 640;
            img_Disp.Width = width;
            img_Disp.Height = (OriginalImageWidth > 0 && OriginalImageHeight > 0) ? width * OriginalImageHeight / OriginalImageWidth : width * 9 / 16;
        }

        // Mon's own handlers of the rectangle run after these, so the change is reported afterwards.
        private void Crop_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Border crop = (Border)sender;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(crop);
            Adorner[] adorners = layer != null ? layer.GetAdorners(crop) : null;
            if (adorners != null)
            {
                foreach (ResizingAdorner adorner in adorners)
                {
                    adorner.ScaleSize = _LayoutSizes[Array.IndexOf(_Crops, crop)];
                    adorner.HandleStyle = _CroppingCommonInfo.ResizeStyle;
                    adorner.SizeChangeFinish -= Adorner_SizeChangeFinish;
                    adorner.SizeChangeFinish += Adorner_SizeChangeFinish;
                }
            }
            NotifyCropAreaChanged();
        }

        private void Crop_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            NotifyCropAreaChanged();
        }

        private void Adorner_SizeChangeFinish(object sender, EventArgs e)
        {
            NotifyCropAreaChanged();
        }

        private void NotifyCropAreaChanged()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (CropAreaChagned != null)
                {
                    CropAreaChagned(this, EventArgs.Empty);
                }
            }));
        }
    }
}
