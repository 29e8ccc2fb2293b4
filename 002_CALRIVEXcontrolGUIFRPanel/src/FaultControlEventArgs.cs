/*
 * Event data that carries a unit id, the fault control requested for it, and the related
 * deviation.
 */
using System;
using System.Timers;
using PEW.FSTE.IMsgDev;
using PEW.FSTE.Deviation;

namespace CALRIVEX.control.GUI.FRPanel
{
    public class FaultControlEventArgs : EventArgs
    {
        public int unitId;
        public eFaultControls control;
        public PEW.FSTE.IMsgDev.IDeviation iDev;
    }

    /// <summary>
    /// 障害制御種別
    /// </summary>
    public enum eFaultControls
    {
        /// <summary>
        /// The only fault control kind defined.
        /// </summary>
        Ack,        // 確認
    }
}
