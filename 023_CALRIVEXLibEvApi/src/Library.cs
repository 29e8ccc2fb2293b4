using System;
using System.Runtime.InteropServices;

namespace CALRIVEX.Lib.EvApi
{
    // The recorder's native EvAPI library (EvAPI.dll; under Mono the stand-in libEvAPI.so of stubs/EvApi).
    // Times are seconds since 1970-01-01 UTC.
    internal static class Library
    {
        private const string DLL = "EvAPI";

        // Connects to the recorder; IntPtr.Zero when it can't be reached or refuses the login.
        [DllImport(DLL, CharSet = CharSet.Ansi)]
        public static extern IntPtr EVAPI_Open(string host, ushort port, string user, string password, int timeoutSeconds);
        [DllImport(DLL)]
        public static extern void EVAPI_Close(IntPtr h);
        // The library posts its notices to hwnd as message + 0 (search or export done), + 1 (frame
        // shown, LParam an EVAPI_Payload), + 2 (configuration changed), + 3 (storage alarm),
        // + 6 (export complete) and + 7 (live frame).
        [DllImport(DLL)]
        public static extern int EVAPI_SetMessage(IntPtr h, IntPtr hwnd, uint message);
        // 0: EVAPI_Search and EVAPI_Export return when done; 1: they return at once and post.
        [DllImport(DLL)]
        public static extern int EVAPI_SetNonBlocking(IntPtr h, int nonBlocking);
        [DllImport(DLL)]
        public static extern int EVAPI_Select(IntPtr h, int timeout);

        [DllImport(DLL)]
        public static extern uint EVAPI_NumDevices(IntPtr h);
        [DllImport(DLL)]
        public static extern uint EVAPI_GetDeviceId(IntPtr h, uint index);
        [DllImport(DLL)]
        public static extern uint EVAPI_NumCameras(IntPtr h);
        [DllImport(DLL)]
        public static extern uint EVAPI_GetCameraId(IntPtr h, uint index);
        [DllImport(DLL)]
        public static extern int EVAPI_NumAudios(IntPtr h, int deviceId);
        [DllImport(DLL)]
        public static extern uint EVAPI_GetAudioId(IntPtr h, int deviceId, uint index);
        [DllImport(DLL)]
        public static extern int EVAPI_GetAudioInfo(IntPtr h, uint audioId, ref EVAPI_AudioStream info);

        // Starts (on = 1) or stops (0) receiving a camera's or an audio input's live stream.
        [DllImport(DLL)]
        public static extern int EVAPI_RecvStream(IntPtr h, uint id, int on);
        // The current image as a 24-bit DIB (a negative height: top-down). With too small a buffer
        // the size it needs; 0 when copied.
        [DllImport(DLL)]
        public static extern int EVAPI_GetDib(IntPtr h, IntPtr buffer, uint size, ref dib_header_t header);
        [DllImport(DLL)]
        public static extern int EVAPI_GetDibEx(IntPtr h, uint camera, IntPtr buffer, uint size, ref dib_header_t header);
        [DllImport(DLL)]
        public static extern int EVAPI_GetDibSized(IntPtr h, IntPtr buffer, uint size, ref dib_header_t header, int width, int height);
        [DllImport(DLL)]
        public static extern int EVAPI_GetDibSizedEx(IntPtr h, uint camera, IntPtr buffer, uint size, ref dib_header_t header, int width, int height);
        // 0 when saved as a .bmp, 1 on failure.
        [DllImport(DLL, CharSet = CharSet.Ansi)]
        public static extern int EVAPI_SaveDib(IntPtr h, string fileName);

        // Searches the recordings and events of the cameras and audio inputs; the number found.
        [DllImport(DLL)]
        public static extern int EVAPI_Search(IntPtr h, uint[] ids, int count, int start, int end, uint flags);
        // The index-th result of the last search: 0, or -1 past the last.
        [DllImport(DLL)]
        public static extern int EVAPI_GetMetaData(IntPtr h, int index, ref EVAPI_MetaData data);
        // Writes the recording of ids[0] (and of the audio input ids[1]) from start to end to a file.
        [DllImport(DLL, CharSet = CharSet.Ansi)]
        public static extern int EVAPI_Export(IntPtr h, string fileName, uint[] ids, int count, int start, int end);
        [DllImport(DLL)]
        public static extern int EVAPI_EndExport(IntPtr h);
        // Shows the frame-th frame of the playback.
        [DllImport(DLL)]
        public static extern int EVAPI_SetFrame(IntPtr h, uint frame);

        [DllImport(DLL)]
        public static extern int EVAPI_PTZPan(IntPtr h, uint camera, int dir);
        [DllImport(DLL)]
        public static extern int EVAPI_PTZTilt(IntPtr h, uint camera, int dir);
        [DllImport(DLL)]
        public static extern int EVAPI_PTZZoom(IntPtr h, uint camera, int dir);
        [DllImport(DLL)]
        public static extern int EVAPI_PTZSetPanSpeed(IntPtr h, uint camera, int speed);
        [DllImport(DLL)]
        public static extern int EVAPI_PTZSetTiltSpeed(IntPtr h, uint camera, int speed);
        [DllImport(DLL)]
        public static extern int EVAPI_PTZSetZoomSpeed(IntPtr h, uint camera, int speed);
        [DllImport(DLL)]
        public static extern int EVAPI_PTZGotoPreset(IntPtr h, uint camera, uint preset);
        [DllImport(DLL)]
        public static extern int EVAPI_PTZSetPreset(IntPtr h, uint camera, int preset);
        [DllImport(DLL, CharSet = CharSet.Ansi)]
        public static extern int EVAPI_PTZRenamePreset(IntPtr h, uint camera, int preset, string name);
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct dib_header_t
    {
        public int width;
        public int height;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct EVAPI_Payload
    {
        public uint camera;
        public int time;
        public ushort ms;
    }

    // One result of EVAPI_Search: a recording (type 0 by schedule, 1 by motion) or an event
    // (2 alarm, 3 video loss) of a camera or an audio input.
    [StructLayout(LayoutKind.Sequential)]
    internal struct EVAPI_MetaData
    {
        public uint camera;
        public int time;
        public ushort ms;
        public byte type;
        public int time_end;
        public ushort ms_end;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct EVAPI_AudioStream
    {
        public uint cb;
        public IntPtr name;
        public uint cbName;
        public uint type;
        public uint format;
        public uint hz;
        public uint bps;
        public uint samplesPerBuffer;
    }

    internal enum EVAPI_PTZControl
    {
        Stop = 0,
        PanLeft = -1,
        PanRight = 1
    }
}
