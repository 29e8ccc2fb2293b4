using System;

namespace CALRIVEX.Lib.RemoteTransObject
{
    /// <summary>
    /// One rectangle of a cropping setting, in the coordinates of a base size.
    /// </summary>
    [Serializable]
    public class ClsCroppingBaseInfo
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public int BaseWidth;
        public int BaseHeight;

        /// <summary>"X,Y,Width,Height,BaseWidth,BaseHeight"</summary>
        public string GetString()
        {
            return GetLayoutString() + "," + BaseWidth + "," + BaseHeight;
        }

        /// <summary>Reads the text that GetString makes.</summary>
        public void SetString(string str)
        {
            string[] val = str.Split(',');
            SetLayoutString(str, int.Parse(val[4]), int.Parse(val[5]));
        }

        /// <summary>"X,Y,Width,Height" (the base size is that of its cropping area)</summary>
        public string GetLayoutString()
        {
            return X + "," + Y + "," + Width + "," + Height;
        }

        /// <summary>Reads the text that GetLayoutString makes, with the base size of its cropping area.</summary>
        public void SetLayoutString(string str, int baseWidth, int baseHeight)
        {
            string[] val = str.Split(',');
            X = int.Parse(val[0]);
            Y = int.Parse(val[1]);
            Width = int.Parse(val[2]);
            Height = int.Parse(val[3]);
            BaseWidth = baseWidth;
            BaseHeight = baseHeight;
        }
    }

    /// <summary>
    /// Cropping setting of one camera channel (key "IP address channel"):
    /// per crop mode five cropping areas (ID1-5) of the image, and the layout of the
    /// whole image (ID0) and of the five areas (ID1-5) on the view.
    /// </summary>
    [Serializable]
    public class ClsCroppingInfo
    {
        /// <summary>Crop mode (CropMode values)</summary>
        public enum CropModeType
        {
            Cropping5A = 1,
            Cropping5B = 2,
            Cropping5C = 3,
            Cropping5D = 4,
            Cropping1 = 5,
        }

        public bool CropFlag;
        public int CropMode;
        /// <summary>default width of a cropping area (0: a third of the image)</summary>
        public int defaultWidth;

        public ClsCroppingBaseInfo Crop5A_ID1, Crop5A_ID2, Crop5A_ID3, Crop5A_ID4, Crop5A_ID5;
        public ClsCroppingBaseInfo Crop5B_ID1, Crop5B_ID2, Crop5B_ID3, Crop5B_ID4, Crop5B_ID5;
        public ClsCroppingBaseInfo Crop5C_ID1, Crop5C_ID2, Crop5C_ID3, Crop5C_ID4, Crop5C_ID5;
        public ClsCroppingBaseInfo Crop5D_ID1, Crop5D_ID2, Crop5D_ID3, Crop5D_ID4, Crop5D_ID5;
        public ClsCroppingBaseInfo Crop1_ID1, Crop1_ID2, Crop1_ID3, Crop1_ID4, Crop1_ID5;
        public ClsCroppingBaseInfo Layout5A_ID0, Layout5A_ID1, Layout5A_ID2, Layout5A_ID3, Layout5A_ID4, Layout5A_ID5;
        public ClsCroppingBaseInfo Layout5B_ID0, Layout5B_ID1, Layout5B_ID2, Layout5B_ID3, Layout5B_ID4, Layout5B_ID5;
        public ClsCroppingBaseInfo Layout5C_ID0, Layout5C_ID1, Layout5C_ID2, Layout5C_ID3, Layout5C_ID4, Layout5C_ID5;
        public ClsCroppingBaseInfo Layout5D_ID0, Layout5D_ID1, Layout5D_ID2, Layout5D_ID3, Layout5D_ID4, Layout5D_ID5;
        public ClsCroppingBaseInfo Layout1_ID0, Layout1_ID1, Layout1_ID2, Layout1_ID3, Layout1_ID4, Layout1_ID5;

        /// <summary>field name part of each crop mode</summary>
        private static readonly string[] ModeNames = { "", "5A", "5B", "5C", "5D", "1" };

        /// <summary>
        /// Default layout per crop mode and ID (0-5) in thirds of the view: X, Y, Width, Height.
        /// 5A-5D: the whole image on 2x2 thirds (top left, top right, bottom left, bottom right),
        /// the five areas on the other thirds; 1: every area on the whole view.
        /// </summary>
        private static readonly int[][,] LayoutThirds =
        {
            new int[,] { { 0, 0, 2, 2 }, { 2, 0, 1, 1 }, { 2, 1, 1, 1 }, { 0, 2, 1, 1 }, { 1, 2, 1, 1 }, { 2, 2, 1, 1 } },
            new int[,] { { 1, 0, 2, 2 }, { 0, 0, 1, 1 }, { 0, 1, 1, 1 }, { 0, 2, 1, 1 }, { 1, 2, 1, 1 }, { 2, 2, 1, 1 } },
            new int[,] { { 0, 1, 2, 2 }, { 0, 0, 1, 1 }, { 1, 0, 1, 1 }, { 2, 0, 1, 1 }, { 2, 1, 1, 1 }, { 2, 2, 1, 1 } },
            new int[,] { { 1, 1, 2, 2 }, { 0, 0, 1, 1 }, { 1, 0, 1, 1 }, { 2, 0, 1, 1 }, { 0, 1, 1, 1 }, { 0, 2, 1, 1 } },
            new int[,] { { 0, 0, 3, 3 }, { 0, 0, 3, 3 }, { 0, 0, 3, 3 }, { 0, 0, 3, 3 }, { 0, 0, 3, 3 }, { 0, 0, 3, 3 } },
        };

        /// <summary>
        /// Sets every cropping area and layout of every mode to its default for an image of the given size:
        /// area n of defaultWidth (the shape of its layout) in the middle height, spread from left to right.
        /// </summary>
        public void CroppingInfoInitialize(int width, int height)
        {
            for (int mode = 1; mode < ModeNames.Length; mode++)
            {
                for (int id = 0; id <= 5; id++)
                {
                    ClsCroppingBaseInfo layout = CroppingInfoInitialize_Layout((CropModeType)mode, id, new ClsCroppingBaseInfo(), width, height);
                    GetType().GetField("Layout" + ModeNames[mode] + "_ID" + id).SetValue(this, layout);
                    if (id == 0)
                    {
                        continue;
                    }
                    ClsCroppingBaseInfo crop = new ClsCroppingBaseInfo();
                    crop.BaseWidth = width;
                    crop.BaseHeight = height;
                    crop.Width = (0 < defaultWidth && defaultWidth < width) ? defaultWidth : width / 3;
                    crop.Height = Math.Min(height, crop.Width * layout.Height / Math.Max(1, layout.Width));
                    crop.X = (width - crop.Width) * (id - 1) / 4;
                    crop.Y = (height - crop.Height) / 2;
                    GetType().GetField("Crop" + ModeNames[mode] + "_ID" + id).SetValue(this, crop);
                }
            }
        }

        /// <summary>
        /// Sets the default layout of an ID (0: whole image, 1-5: area) of a crop mode on a view of the given size.
        /// </summary>
        /// <returns>layout</returns>
        public ClsCroppingBaseInfo CroppingInfoInitialize_Layout(CropModeType mode, int id, ClsCroppingBaseInfo layout, int baseWidth, int baseHeight)
        {
            int[,] thirds = LayoutThirds[(int)mode - 1];
            layout.X = baseWidth * thirds[id, 0] / 3;
            layout.Y = baseHeight * thirds[id, 1] / 3;
            layout.Width = baseWidth * thirds[id, 2] / 3;
            layout.Height = baseHeight * thirds[id, 3] / 3;
            layout.BaseWidth = baseWidth;
            layout.BaseHeight = baseHeight;
            return layout;
        }
    }

    /// <summary>
    /// Cropping settings common to all cameras (INI section [Cropping]); the values are the defaults.
    /// </summary>
    [Serializable]
    public class ClsCroppingCommonSettingBase
    {
        public int ResizeStyle = 0;
        public int ResizeHandleSize = 8;
        /// <summary>colour "AARRGGBB"</summary>
        public string ResizeHandleBackground = "FFFFFFFF";
        public string ResizeHandleBorderBrush = "FF000000";
        public int ResizeHandleBorderThickness = 1;
        public string CropBorderBrush = "FFFF0000";
        public int CropBorderThickness = 2;
        public int WheelRate = 10;
        public int DefaultWidth = 480;
        public int MinWidth = 64;
        public int MaxWidth = 1920;
        /// <summary>width of a captured image sent to the controller</summary>
        public int ImageDispWidth = 640;
        /// <summary>image update interval (seconds)</summary>
        public int ImageUpdateInterval = 1;
        /// <summary>1: cropping only for the supported camera models</summary>
        public int IsCheckSupportModel = 1;
        /// <summary>lowest image resolution for cropping</summary>
        public int SuportResolutionWidth = 1920;
        public int SuportResolutionHeight = 1080;
    }
}
