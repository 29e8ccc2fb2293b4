/*
 * Stand-in for the state enums of the MPU communication library CALRIVEX.Lib.pcComm64, which is
 * not here. Only the members that the CU950 driver (022) compares with Cu950MpuStatus fields.
 * READY takes 1, as the driver's own ALM_CONNECT_READY does for the alarm's connect state; the
 * other values are numbered in declared order, as nothing shows the library's own.
 */
namespace CALRIVEX.Lib.pcComm64
{
    /// <summary>Connect state of a camera.</summary>
    public enum ASCameraState
    {
        READY = 1
    }

    /// <summary>Connect state of a recorder.</summary>
    public enum ASDVRState
    {
        READY = 1
    }

    /// <summary>State of a monitor.</summary>
    public enum ASMonitorState
    {
        READY = 1
    }

    /// <summary>State of a tour or group sequence.</summary>
    public enum ASSessionSequenceState
    {
        DONE,
        PAUSING,
        PLAYING
    }

    /// <summary>Play state of a recorder.</summary>
    public enum ASVcrPlayState
    {
        PLAY_STATE
    }
}
