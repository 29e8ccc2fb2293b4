using System;

namespace CALRIVEX.Lib.EvApi
{
    // Event and data types of UserEvAPI. They have the shape of CALRIVEX.Lib.VIApi's types of the
    // same names, with the members that UserEvAPI and its callers use.

    public class ErrorArgs : EventArgs
    {
        private int _ErrorCode;
        private string _Description;
        DetailCls _Detail;

        public ErrorArgs(int errorCode, string description, string ipa, uint[] id, int[] index)
        {
            _ErrorCode = errorCode;
            _Description = description;
            _Detail = new DetailCls(ipa, id, index);
        }

        public Int32 ErrorCode { get { return _ErrorCode; } }
        public String Description { get { return _Description; } }
        public DetailCls Detail { get { return _Detail; } }

        public class DetailCls
        {
            public String ServerIPA;
            public UInt32[] CameraID;      // an empty array, or { 0 }: every camera of the recorder
            public Int32[] CameraIndex;

            public DetailCls(string ipa, UInt32[] id, Int32[] index)
            {
                ServerIPA = ipa;
                CameraID = id;
                CameraIndex = index;
            }
        }
    }

    public class MouseArgs : EventArgs
    {
        private int _Button;
        private int _Shift;
        private int _Wheel;
        private int _X;
        private int _Y;

        public MouseArgs(int button, int shift, int wheel, int x, int y)
        {
            _Button = button;
            _Shift = shift;
            _Wheel = wheel;
            _X = x;
            _Y = y;
        }

        public int Button { get { return _Button; } }
        public int Shift { get { return _Shift; } }
        public int Wheel { get { return _Wheel; } }
        public int X { get { return _X; } }
        public int Y { get { return _Y; } }

        public enum btnTypeValue : short { btnLeft = 1, btnRight = 2, btnCenter = 4 }
    }

    // Raised by nothing yet.
    public class PlayStatusArgs : EventArgs
    {
    }

    public class PSAPIPlayStatusArgs : EventArgs
    {
        uint _CameraIndex;
        int _Status = -1;

        public PSAPIPlayStatusArgs(int status, uint cameraIndex)
        {
            _Status = status;
            _CameraIndex = cameraIndex;
        }
        public int Status { get { return _Status; } }
        public uint CameraIndex { get { return _CameraIndex; } }
        public enum StatusValue
        {
            Invalid = -1,
            Live = 0,
            Pause = 1,
            Play = 2
        }
    }

    public class RecordStatus : EventArgs
    {
        private Int64 _RecType;
        private String _RecTime;
        private Int64 _IsDst;
        private String _NextRecTime;
        private Int64 _IsDstNext;

        public RecordStatus(Int64 recType, String recTime, Int64 isDst, String nextRecTime, Int64 isDstNext)
        {
            _RecType = recType;
            _RecTime = recTime;
            _IsDst = isDst;
            _NextRecTime = nextRecTime;
            _IsDstNext = isDstNext;
        }
        public Int64 RecType { get { return _RecType; } }
        public String RecTime { get { return _RecTime; } }
        public Int64 IsDst { get { return _IsDst; } }
        public String NextRecTime { get { return _NextRecTime; } }
        public Int64 IsDstNext { get { return _IsDstNext; } }

        public enum recTypeValue : long
        {
            start = 1,
            end = 2
        }
    }

    public class DownloadStatus : EventArgs
    {
        private int _Status;
        private int _Audio;

        public DownloadStatus(int status, int audio)
        {
            _Status = status;
            _Audio = audio;
        }
        public int Status { get { return _Status; } }
        public int Audio { get { return _Audio; } }

        public enum statusValue
        {
            NoDownload = 0,       // Downloading no data. This is default mode.
            Downloading = 1       // Downloading data
        }
    }

    // Raised by nothing yet: the recorder's alarms come as window messages that UserEvAPI does not handle.
    public class AlarmType : EventArgs
    {
    }

    // Raised by nothing yet: the callers read the search's result, not its progress.
    public class SearchStatus : EventArgs
    {
    }

    // Raised by nothing yet: the frame limits are reached only in playback.
    public class FrameStatus : EventArgs
    {
    }

    public class AudioInfo
    {
        [Flags]
        public enum AudioType
        {
            AudioTypeEnabled = 1,
            AudioTypeIN = 2,
            AudioTypeOUT = 4
        }

        public int DeviceID;
        public int AudioID;
        public String Name;
        public int Type;
        public int Format;
        public int SamplesPerSecond;
        public int BitsPerSecond;
        public int SamplesPerBuffer;
    }

    // A recorded period, in seconds since 1970-01-01 UTC.
    public struct DataInfo
    {
        public int start;
        public int end;
    }
}
