/*
 * Plain result holders pair an error code with either XML text or a map image, which is kept as a
 * GDI+ Bitmap and a WPF BitmapImage, plus format and size.
 */
#region

using System;
using System.Drawing;
using System.Windows.Media.Imaging;

#endregion

namespace CALRIVEX.Lib.XML
{
    public class ResultDat : Object
    {
        public int ErrorCode { set; get; }
        public string XmlData { set; get; }
    }

    public class ResMap : Object
    {
        public ResMap()
        {
            // biMap starts as an empty BitmapImage, so it is non-null on a new instance, while
            // MapData stays null until assigned.
            this.biMap = new BitmapImage();
        }
        public int ErrorCode { set; get; }
        public Bitmap MapData { set; get; }
        public ImgDataFormat MapDataFormat { set; get; }
        public int MapDataSize { set; get; }
        public BitmapImage biMap { set; get; }
    }
}
