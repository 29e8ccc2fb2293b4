/*
 * Names the integer values of QuadPTZSelectArea. UserView's drag zoom compares that field with the
 * literals 0 to 3, in the same quadrant order as OperationAreaQuad.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// クアッド表示の選択エリア（QuadPTZSelectAreaの値）
    /// </summary>
    public enum OperationAreaQuad : int
    {
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3,
    }

    /// <summary>
    /// 切り出し表示の選択エリア（QuadPTZSelectAreaの値）
    /// </summary>
    public enum CropSelectArea : int
    {
        Selectarea = 0,
        SelectZoom1 = 1,
        SelectZoom2 = 2,
        SelectZoom3 = 3,
    }
}
