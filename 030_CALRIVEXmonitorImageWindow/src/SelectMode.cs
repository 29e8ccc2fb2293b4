/*
 * Selection states: nonSelect and Select, plus Alm variants at 2 and 3.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 選択状態
    /// </summary>
    public enum SelectMode : int
    {
        nonSelect = 0,
        Select = 1,
        AlmNonSelect = 2,
        AlmSelect = 3,
    }
}
