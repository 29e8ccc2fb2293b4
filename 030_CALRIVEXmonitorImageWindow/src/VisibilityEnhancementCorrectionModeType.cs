/*
 * Correction modes numbered implicitly from None = 0, so reordering members changes their values.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 補正モード
    /// </summary>
    public enum VisibilityEnhancementCorrectionModeType
    {
        None
        , SnowRain
        , FogMist
        , Backlight
        , DarkArea
        , User1
        , User2
        , User3
        , User4
    }
}
