/*
 * Names the face thumbnail operation numbers with fixed int values starting at 1, so no member
 * maps to 0.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 顔サムネイルの操作（StartFaceTrackのモード、顔画像の操作番号）
    /// </summary>
    public enum EnumSearch : int
    {
        emFaceRecognition = 1,
        emRegistForSearch = 2,
        emFaceFilter1 = 3,
        emFaceFilter2 = 4,
        emFind = 5,
        emFind_Filter1 = 6,
        emFind_Filter2 = 7,
    }
}
