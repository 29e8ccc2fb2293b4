/*
 * Internal device type codes with explicit, non-contiguous numbers, ASR500 being 500.
 */
using CALRIVEX.Lib.RemoteTransObject;

namespace CALRIVEX.monitor.ImageWindow
{
    enum PsapiDeviceType : int
    {
        HD3XX = 0, NWDR = 1, CAMERA = 2, ENCODER = 3, HD6XX = 4, ASR500 = 500, VISVR = 6,
    };

}
