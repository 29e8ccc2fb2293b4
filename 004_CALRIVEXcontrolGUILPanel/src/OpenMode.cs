/*
 * Numbers the four left-panel opening modes from zero through three.
 */
namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// 左パネルの開き方
    /// </summary>
    public enum openmode : int
    {
        MonCamOpen = 0,
        MonitorOpen = 1,
        CameraOpen = 2,
        AreaOpen = 3,
    }
}
