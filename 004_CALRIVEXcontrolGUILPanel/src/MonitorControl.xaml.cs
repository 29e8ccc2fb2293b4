/*
 * Event data holding an area ID and a screen monitor index, filled by the constructor in argument
 * order and left as public writable fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.LPanel
{
    public class MonitorControlMonSelEventArgs : EventArgs
    {
        public MonitorControlMonSelEventArgs(int area, int mon)
        {
            AreaID = area;
            MonID = mon;
        }
        public int AreaID;
        /// <summary>画面モニタインデックス</summary>
        public int MonID;
    }
}
