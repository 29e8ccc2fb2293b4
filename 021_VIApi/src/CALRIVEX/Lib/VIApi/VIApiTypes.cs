/*
 * The small enums that UserVIAPI names and no file declared. Their values follow LibVIAPILight's
 * own (PTZControl, SearchType, SyncModeType and the camera format numbers of GetNumCamera),
 * PlayControl's 0 = stop and 030's PictureFitMode 1 = whole area.
 * RelayCode and VMS_DLL_07 are namespaces that UserVIAPI opens; only VIApiBase.StatusType is
 * used from them.
 */
namespace CALRIVEX.Lib.VIApi
{
    internal enum PTZDir : int
    {
        PTZ_IRIS_STOP = 0,
        PTZ_PAN_LEFT = 1,
        PTZ_PAN_RIGHT = 2,
        PTZ_TILT_DOWN = 3,
        PTZ_TILT_UP = 4,
        PTZ_PAN_LEFT_UP = 5,
        PTZ_PAN_RIGHT_UP = 6,
        PTZ_PAN_LEFT_DOWN = 7,
        PTZ_PAN_RIGHT_DOWN = 8,
        PTZ_ZOOM_OUT = 9,
        PTZ_ZOOM_IN = 10,
        PTZ_IRIS_IN = 11,
        PTZ_IRIS_OUT = 12,
        PTZ_FOCUS_FAR = 13,
        PTZ_FOCUS_NEAR = 14,
    }

    internal enum CamFormat : int
    {
        VIAPI_CAM_FMT_MJPEG = 0,
        VIAPI_CAM_FMT_DIVX = 4,
        VIAPI_CAM_FMT_H264 = 5,
    }

    internal enum CamEnableFlag : int
    {
        VIAPI_CAM_DISABLED = 0,
        VIAPI_CAM_ENABLED = 1,
    }

    internal enum CamPTZFlag : int
    {
        VIAPI_CAM_FIXED = 0,
        VIAPI_CAM_PTZ = 1,
    }

    internal enum ControlType : int
    {
        PLAY_STOP = 0,
    }

    internal enum MetadataType : uint
    {
        TYPE_RECORD = 0x000004,
    }

    internal enum SRCH_MODE : int
    {
        SYNC = 0,
    }

    internal enum PictureFitModeType : int
    {
        FitKeepRatio = 0,
    }

    public partial class UserVIAPI
    {
        /// <summary>Values of the Speed property.</summary>
        public enum PlaySpeedType : int
        {
            x1 = 1,
            x2 = 2,
            x4 = 4,
            x8 = 8,
            x16 = 16,
        }
    }
}

namespace RelayCode
{
    public class VIApiBase
    {
        public enum StatusType : int
        {
            NORMALTERMINATION = 0,
        }
    }
}

namespace VMS_DLL_07
{
}
