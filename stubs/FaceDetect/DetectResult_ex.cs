/*
 * Stand-in for the face detector library Lib_CFaceDetect, which can't be had: only its result
 * type, the one member 036 reads (FaceDataList): a face's rectangle x, y, width, height.
 */
namespace Lib_CFaceDetect
{
    public class DetectResult_ex
    {
        /// <summary>x, y, width, height of the face</summary>
        public int[] rect = new int[4];
    }
}
