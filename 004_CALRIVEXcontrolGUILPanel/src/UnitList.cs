/*
 * Distinguishes home units (zero) from satellite units (one) for internal use.
 */
namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// ユニットの種類
    /// </summary>
    internal enum unitList : int
    {
        HOME_UNIT = 0,
        SATELLITE_UNIT = 1,
    }
}
