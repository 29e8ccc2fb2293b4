using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;


namespace CALRIVEX.control.GUI.FRPanel
{
    public class FRDownLoadListItem
    {
        public UInt32 camId { get; set; }
        public DateTime startTime { get; set; }
    }

    public class FRDownloadParamEventArgs : EventArgs
    {
        public List<FRDownLoadListItem> downloadList;
        public bool viewerDownload { get; set; }
        public bool burnToCDDVD { get; set; }
        public bool audioDownload { get; set; }
        public int downloadDurationMin { get; set; }
        public int logkind { get; set; }
    }
}
