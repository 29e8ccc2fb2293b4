/*
 * Data and event arguments of the Simple Operation window's monitor control: what one pane shows
 * (area, monitor and camera, -1 meaning none), what one layout shows (a monitor device from its
 * head monitor), what a drag carries, and the image posted by a camera drop until the camera
 * switch comes back.
 */
using System;
using Image = System.Drawing.Image;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>One pane of a layout.</summary>
    public class MonitorControlItemData
    {
        public int Area = -1;
        public int MonID = -1;
        public int CamID = -1;
    }

    /// <summary>A camera dragged from the camera tree or the map, with its snapshot once it came.</summary>
    public class MonitorControlItemDataDragInfo
    {
        public MonitorControlItemData data;
        public Image img;
    }

    /// <summary>
    /// One layout: the monitor device whose head monitor is MonID, with MonNum monitors shown split
    /// DivNum ways in pattern SelectNum. A new one is an empty slot (MonID -1).
    /// </summary>
    public class MonitorControlLayoutData
    {
        public int Area = -1;
        public int MonID = -1;
        public int MonNum = 1;
        public int DivNum = 1;
        public int SelectNum = 0;
        public string Model = string.Empty;
        public string Title = string.Empty;

        public MonitorControlLayoutData()
        {
        }

        public MonitorControlLayoutData(MonitorControlLayoutData src)
        {
            CopyFrom(src);
        }

        public void CopyFrom(MonitorControlLayoutData src)
        {
            Area = src.Area;
            MonID = src.MonID;
            MonNum = src.MonNum;
            DivNum = src.DivNum;
            SelectNum = src.SelectNum;
            Model = src.Model ?? string.Empty;
            Title = src.Title;
        }
    }

    /// <summary>A layout dragged: source is the layout moved, or null for a monitor group of the tree.</summary>
    public class MonitorControlLayoutDataDragInfo
    {
        public MonitorControlLayoutData data;
        public MonitorControlLayout source;
    }

    public class MonitorControlLayoutSwapEventArgs : EventArgs
    {
        public MonitorControlLayout Source;
        public MonitorControlLayout Target;
    }

    public class MonitorControlAddLayoutEventArgs : EventArgs
    {
        public int AreaID;
        public int MonID;
    }

    public class MonitorControlPostDroppedImageEventArgs : EventArgs
    {
        public int AreaID;
        public int MonID;
        public int CamID;
        public Image Img;
    }

    /// <summary>The snapshot of the last camera dropped on a pane, kept until that camera is shown there.</summary>
    public class MonitorControlPostedDragDropImage
    {
        public int Area = -1;
        public int MonID = -1;
        public int CamID = -1;
        public Image Img;

        public void CleanUp()
        {
            if (Img != null)
            {
                Img.Dispose();
                Img = null;
            }
            Area = -1;
            MonID = -1;
            CamID = -1;
        }
    }
}
