/*
 * Device kinds of the recorders and encoders that UCSelectableMonitor sorts camera models into,
 * numbered as ClsOneShotCameraImage's DEVICE_TYPE constants number the same kinds.
 */
namespace CALRIVEX.control.GUI.LPanel
{
    public static class ASM970DeviceInfo
    {
        public enum DiviceType
        {
            GXDAnlg = 0,
            ASM200 = 1,
            ASM85 = 3,
            ASM9000 = 4,
            ASM9000NX = 6,
        }
    }
}
