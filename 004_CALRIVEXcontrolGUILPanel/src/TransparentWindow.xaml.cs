/*
 * A window that shows one thing at a time: a text block, an image or a rectangle painted with a
 * live copy of another element. Each setter fills in its own child of the grid and then calls
 * switchVisibility, which shows that child and hides every other child of the grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Interop;
using System.Drawing.Imaging;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// TransparentWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class TransparentWindow : Window
    {
        public TransparentWindow()
        {
            InitializeComponent();
        }

        public void SetString(string str, double width = 160)
        {
            txt.Width = width;
            txt.Text = str;
            switchVisibility(txt);
        }

        public void SetImage(System.Drawing.Image image, double width = Double.NaN)
        {
            img.Width = width;
            // NaN width leaves the image at its natural size; any other width scales it uniformly
            // to fit.
            if (Double.IsNaN(width))
            {
                img.Stretch = Stretch.None;
            }
            else
            {
                img.Stretch = Stretch.Uniform;
            }
            using (var stream = new MemoryStream())
            {
                if (image != null)
                {
                    image.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                    // The stream must be rewound after saving, and OnLoad decodes it fully before
                    // the using block disposes it.
                    stream.Seek(0, SeekOrigin.Begin);
                    img.Source = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
                else
                {
                    img.Source = null;
                }
            }
            switchVisibility(img);
        }

        public void SetVisualBrush(UIElement elm)
        {

            VisualBrush brush = new VisualBrush(elm);
            // Sizing the rectangle to the element's bounds lets the brush draw it at its own size.
            var rect = VisualTreeHelper.GetDescendantBounds(elm);
            rct.Width = rect.Width;
            rct.Height = rect.Height;
            rct.Fill = brush;
            switchVisibility(rct);
        }

        private bool switchVisibility(UIElement target)
        {
            bool find = false;
            foreach (UIElement elm in grd.Children)
            {
                if (elm == target)
                {
                    elm.Visibility = Visibility.Visible;
                    find = true;
                }
                else
                {
                    // Hidden keeps each child's layout space; if the target is not in the grid,
                    // every child ends up hidden and false is returned.
                    elm.Visibility = Visibility.Hidden;
                }
	        }
            return find;
        }
    }
}
