/*
 * Two int-backed enums with explicit numbers: one lists the image modes of a fisheye camera, the
 * other the type of JPEG image it delivers.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 魚眼カメラの画像モード
    /// </summary>
    public enum FISHEYEIMAGEMODE : int
    {
        /// <summary>
        /// NONE is 0, so a default or unset field reads as no mode.
        /// </summary>
        NONE = 0,
        WPANORAMA_2M = 1,
        WPANORAMA_1M = 2,
        QUADPTZ_1_3M = 3,
        SINGLEPTZ_1_3M = 4,
        WPANO_QPTZ = 5,
        WPANO_SPTZ = 6,
        PANORAMA_2M = 7,
        PANORAMA_1M = 8,
        PANO_QPTZ = 9,
        PANO_SPTZ = 10,
        FISHEYE_3M = 11,
        FISHEYE_1_3M = 12,
        QUADSTREAM = 13,
        WPANO2M_FISH = 14,
        WPANO1M_FISH = 15,
        FISH_QPTZ = 16,
        PANO2M_FISH = 17,
        PANO1M_FISH = 18,
        /// <summary>
        /// OTHER sits at 19 in the middle of the list, and later modes continue from 20; since
        /// every value is written out, reordering members keeps their numbers.
        /// </summary>
        OTHER = 19,
        FISHEYE_4M = 20,
        FISHEYE_9M = 21,
        WPANORAMA = 22,
        QUADPTZ = 23,
        SINGLEPTZ = 24,
        FISH4M_WPANO = 25,
        FISH4M_QPTZ = 26,
        FISH4M_PANO = 27,
        FISH8M_WPANO = 28,
        FISH8M_QPTZ = 29,
        FISH8M_PANO = 30,
        PANORAMA = 31,
    }

    /// <summary>
    /// 魚眼カメラのJPEG画像種別
    /// </summary>
    public enum FISHEYEJPEGIMAGETYPE : int
    {
        NONE = 0,
        PANORAMA = 1,
        PTZ = 2,
        FISHEYE = 3,
        OTHER = 4,
    }
}
