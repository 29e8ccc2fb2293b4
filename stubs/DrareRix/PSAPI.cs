// Stand-in for the constants of the camera SDK's PS-API viewer library (namespace
// lorvolin.imaging.prochalle.mdasapi), which is not here: only the members the monitor (029) names.
// The values are the ones the monitor's own code compares them with: a call that succeeds answers 0
// (GetImageResolution, GetFCropPos); stream format 0 is JPEG and 1 MPEG-4, as in this stand-in of
// the control, so H.264 is 2, as in the monitor's StreamEnum; the crop style for PTZ on the cropped
// image is 2 and 0 is off (SetFCropStyle); QSV 0 is off (software decoding); display mode 1 is the GPU.
namespace lorvolin.imaging.prochalle.mdasapi
{
    public enum MDAS_Result
    {
        RESULT_SUCCESS = 0,
    }

    public static class PSAPI
    {
        public enum CropSettingNo
        {
            Crop_OFF = 0,
            Crop_ImagePTZ = 2,
        }

        public enum DispMode
        {
            CPU = 0,
        }

        public enum H264DecType
        {
            SOFTWARE = 0,
        }

        public enum StreamFormat
        {
            H264 = 2,
        }
    }
}
