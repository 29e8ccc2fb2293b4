/*
 * Data types for search-result rows and their downloads: SDownload adds the row's recorder and
 * time range to DownloadArgs, SearchResultEventArgs carries the row the user picked with its click
 * type and selection state, and three internal enums report the outcome of one segment, of the
 * whole download and of one recorder.
 */
using System;
using CALRIVEX.control.GUI.RPanel;

namespace CALRIVEX.control.GUI.SRPanel
{
    /// <summary>
    /// 検索結果1行のダウンロード情報: 027 の DownloadArgs に、行の録画機(名前解決前のアドレス、
    /// HTTPポート、ユーザ)と録画期間を加えたもの
    /// </summary>
    public class SDownload : DownloadArgs
    {
        /// <summary>録画機のアドレス(名前解決前)。解決したアドレスは IPA に入る</summary>
        public string IPAddress { get; set; }
        public int HttpPort { get; set; }
        public string UserName { get; set; }
        /// <summary>ダウンロード開始時刻</summary>
        public DateTime StartTime { get; set; }
        /// <summary>ダウンロード終了時刻</summary>
        public DateTime EndTime { get; set; }
    }

    /// <summary>
    /// onSelectedSearchResult の引数: 選択された検索結果の行
    /// </summary>
    public class SearchResultEventArgs : EventArgs
    {
        public string cameraId { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public string eventType { get; set; }
        /// <summary>音声</summary>
        public int audio { get; set; }
        /// <summary>移行フラグ</summary>
        public int dst { get; set; }
        /// <summary>0:シングルクリック 1:ダブルクリック</summary>
        public int clickType { get; set; }
        /// <summary>1:選択状態 2:選択状態を解除</summary>
        public int status { get; set; }
    }

    /// <summary>セグメント1つのダウンロード結果</summary>
    internal enum result
    {
        /// <summary>
        /// OK is the first member, so it is the default value 0 of any unassigned result variable.
        /// </summary>
        OK,
        MORE,
        RETRY,
        NODATA,
        FAIL
    }

    /// <summary>ダウンロード全体の通知</summary>
    internal enum allResult
    {
        START,
        STOP,
        FAIL
    }

    /// <summary>1台分のダウンロード結果: 全部、一部、なし(NextDownload が 2 と比べる)、結果数超過</summary>
    internal enum location
    {
        /// <summary>
        /// The numbers are written out because the value is compared as a number, so reordering the
        /// members would change that test.
        /// </summary>
        FULL = 0,
        PART = 1,
        NONE = 2,
        OVER = 3
    }
}
