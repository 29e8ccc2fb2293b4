// Stand-in for the face-tracking library (multi-camera face tracking) that the monitor's tile
// (030 UserView) calls: the library is not here and no package does its work. It keeps the
// image it is given, finds no faces and tracks none, so that the tile's face paths run.
using System;
using System.Drawing;

namespace Lib_FaceTracking
{
    /// <summary>Face detection and tracking over the images of a camera.</summary>
    public class CMultiCameraTrackingAsm : IDisposable
    {
        public bool Init()
        {
            return true;
        }

        /// <summary>
        /// Puts the image into the container and the faces found into results (none here);
        /// false when there is no image.
        /// </summary>
        public bool ExecDetectWrap(Image image, int resolutionId, ref CMCTImageContainerAsm container, ref DetectResultAsm[] results, ref int detectNumber)
        {
            detectNumber = 0;
            if (image == null)
            {
                return false;
            }
            container.Image = image;
            return true;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>An image taken for detection, or a face's thumbnail.</summary>
    public class CMCTImageContainerAsm : IDisposable
    {
        internal Image Image;

        public int GetWidth()
        {
            return Image == null ? 0 : Image.Width;
        }

        public int GetHeight()
        {
            return Image == null ? 0 : Image.Height;
        }

        public Image GetData()
        {
            return Image;
        }

        public void Dispose()
        {
            Image = null;
        }
    }

    /// <summary>A face found: its tracking ID, its rectangle (x, y, width, height), thumbnail and score.</summary>
    public class DetectResultAsm : IDisposable
    {
        public int trackingID;
        public int[] dispRect = new int[4];
        public CMCTImageContainerAsm dispThumb = new CMCTImageContainerAsm();

        public int GetFacePosX() { return dispRect[0]; }
        public int GetFacePosY() { return dispRect[1]; }
        public int GetFacePosW() { return dispRect[2]; }
        public int GetFacePosH() { return dispRect[3]; }

        public static float GetDetectScore(DetectResultAsm result)
        {
            return 0f;
        }

        public void Dispose()
        {
            dispThumb.Dispose();
        }
    }
}
