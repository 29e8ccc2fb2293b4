using System;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// 映像コントロールイベント引数クラス
    /// </summary>
    public class VideoControlEventArgs : EventArgs
    {
        /// <summary>
        /// 映像制御種別
        /// </summary>
        public eVideoControls control;
        /// <summary>
        /// カメラＩＤ
        /// </summary>
        public string cameraId;
        /// <summary>
        /// 映像表示日時
        /// </summary>
        public DateTime startDate;
    }

    /// <summary>
    /// 映像制御種別
    /// </summary>
    public enum eVideoControls
    {
        SelLive,    // ライブ
        PlayRec,    // 再生
    }
}
