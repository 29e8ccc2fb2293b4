/*
 * Event data that adds a camera logical index to the area ID and monitor index; the constructor
 * fills all three in argument order, and they remain public writable fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// モニタコントロールのカメラ選択イベントを通知する為のEventArgsです。
    /// </summary>
    public class MonitorControlCamSelEventArgs : System.EventArgs
    {
        /// <summary>コンストラクタ</summary>
        public MonitorControlCamSelEventArgs(int area, int mon, int cam)
        {
            AreaID = area;
            MonID = mon;
            CameraLogicalID = cam;
        }

        /// <summary>
        /// Area identifier taken from the first constructor argument.
        /// </summary>
        public int AreaID;
        /// <summary>画面モニタインデックス</summary>
        public int MonID;
        /// <summary>カメラロジックインデックス</summary>
        public int CameraLogicalID;
    }
}
