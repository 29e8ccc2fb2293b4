/*
 * Multi-frame NR shooting modes numbered implicitly, Fix = 0 through Free = 4.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// マルチフレームNR撮影モード指定(VISVR専用)
    /// </summary>
    public enum VisibilityEnhancementMultiFrameNRType
    {
        Fix
        , Pan
        , PanTilt
        , PanTiltZoom
        , Free
    }
}
