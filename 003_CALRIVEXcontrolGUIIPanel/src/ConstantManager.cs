/*
 * The controller's constants that the information bar compares and passes on: the selection modes
 * of onMoniSelect, onCameraSelect and onRecSelect (as MSelectModeList numbers them), the states the
 * host pushes into ServerStatus (numbered in declared order; nothing shows their values) and the
 * recorder connection state of DVRConnectState (ready is 1, as the MPU library's ASDVRState.READY).
 */
namespace CALRIVEX.control
{
    public static class ConstantManager
    {
        public static class MoniSelectType
        {
            public const short Number = 0;
            public const short Next = 1;
            public const short Prev = 2;
        }

        public static class StatusMonitor
        {
            public const int Ready = 0;
            public const int Busy = 1;
            public const int Monitoring = 2;
            public const int Invalid = 3;
            public const int InvalidFocus = 4;
        }

        public static class SysStateDVRCon
        {
            public const short Ready = 1;
        }
    }
}
