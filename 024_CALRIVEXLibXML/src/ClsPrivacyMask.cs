using System.Collections.Generic;

namespace CALRIVEX.Lib.XML
{
    /// <summary>
    /// カメラ1台分のプライバシーマスク設定
    /// </summary>
    public class ClsPrivacyMask
    {
        /// <summary> カメラのIPアドレス </summary>
        public string IPAddress { get; set; }

        /// <summary> チャンネル番号 </summary>
        public int Channel { get; set; }

        /// <summary> マスク座標の基準となる縦横のサイズ </summary>
        public MaskPosition AspectRate { get; set; }

        /// <summary> マスク領域の一覧 </summary>
        public List<MaskingData> MaskingDataList { get; set; }
    }

    /// <summary>
    /// マスク領域1つ分(左上と右下の座標、色)
    /// </summary>
    public class MaskingData
    {
        public MaskPosition MaskTop { get; set; }
        public MaskPosition MaskBottom { get; set; }
        public int Color { get; set; }
    }

    /// <summary>
    /// マスクの座標
    /// </summary>
    public class MaskPosition
    {
        public int PosX { get; set; }
        public int PosY { get; set; }
    }
}
