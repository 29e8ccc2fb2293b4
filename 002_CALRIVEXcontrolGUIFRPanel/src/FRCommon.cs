/*
 * Holds shared panel types: a camera ID with start time for downloads, event args carrying a list
 * of these plus download options, and the language numbering.
 */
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

    /// <summary>
    /// 言語タイプ（SetCultureの値）
    /// </summary>
    public enum eLangType
    {
        /// <summary>
        /// These values match the LangType cases 0 to 3 in the interlock log control's date
        /// formatting.
        /// </summary>
        ET_ENGLISH = 0,
        ET_CHINESE = 1,
        ET_JAPANESE = 2,
        ET_ENGLISH_UK = 3,
    }
}
