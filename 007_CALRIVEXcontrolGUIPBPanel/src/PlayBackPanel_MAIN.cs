/*
 * Completes the PlayBackPanel partial class with the IDisposable interface and the clock-timer
 * interval constant.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using Sec = System.Windows.Controls;
using CALRIVEX.Lib.ClsPostgreSQL;


namespace CALRIVEX.control.GUI.PBPanel
{
    /// <summary>
    /// 再生操作コントロールパネルの属性制御クラス機能
    /// </summary>
    public partial class PlayBackPanel : System.Windows.Controls.UserControl, IDisposable
    {
    #region 定数
        /// <summary>
        /// Milliseconds between timeline clock polls once a tick rearms the timer.
        /// </summary>
        const int DEFINE_INTERVAL_TLCLOCK = 5000;
    #endregion
    }
}
