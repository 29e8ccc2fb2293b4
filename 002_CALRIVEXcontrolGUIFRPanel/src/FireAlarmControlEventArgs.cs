using System;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// 火警コントロールイベント引数クラス
    /// </summary>
    public class FireAlarmControlEventArgs : EventArgs
    {
        /// <summary>
        /// ユニットＩＤ
        /// </summary>
        public int unitId;
        /// <summary>
        /// 地区
        /// </summary>
        public int zone;
        /// <summary>
        /// 感知器アドレス
        /// </summary>
        public int addr;
        /// <summary>
        /// 火警制御種別
        /// </summary>
        public eFireAlarmControls control;
    }

    /// <summary>
    /// 火警制御種別
    /// </summary>
    public enum eFireAlarmControls
    {
        Ack,        // 確認
        Reset,      // 復旧
    }
}
