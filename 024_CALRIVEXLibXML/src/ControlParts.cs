/*
 * Numbers the control parts (left, right, under, controller style) from 0 to 3.
 */
namespace CALRIVEX.Lib.XML
{
    /// <summary>
    /// コントロール部位
    /// </summary>
    public enum ControlParts
    {
        Left            = 0,
        Right           = 1,
        Under           = 2,
        ControllerStyle = 3,
    }
}
