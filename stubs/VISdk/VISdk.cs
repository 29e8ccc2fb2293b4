/*
 * Stand-in for the video server vendor's SDK (namespaces Videoinsight.LIB and Elvivex.LIB, one
 * library), which can't be had. It holds only the members that 021_VIApi calls, written from
 * those callers, and talks to the stand-in server of stubs/VIServer.
 * A request is framed as VISvr.SetRequestHeaderObjSOAP frames its SOAP requests: one byte of
 * client type, a 32-bit little-endian length (body + 4), then the body, here a
 * ClientRequestHeader in binary serialization. Replies are serialized objects, the connection
 * closed after them. Enum values nobody names are numbered in declared order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;

namespace Videoinsight.LIB
{
    public class VITypes
    {
        public enum ClientType : byte { VI_USER, VI_DBXML }
        /// <summary>324, the day minute ticker, is sent as a number by the code.</summary>
        public enum CommandCodes
        {
            VI_CMD_HELLO, VI_CMD_CONNECT_SVR, VI_CMD_SETTING, VI_CMD_PLAYBACK_START,
            VI_CMD_LIVE_INPUT_FILENAME_LIST_BY_CAMID, VI_CMD_GET_SEARCH_FILE_ID, VI_CMD_SYSTEM_INFORMATION,
            VI_CMD_GET_CAMERA_INFO, VI_CMD_LIVE_MOTION_RECTANGLE_PER_DAY, VI_CMD_LIVE_MOTION_DETECT_PER_DAY
        }
        /// <summary>Codec of a frame; 255 asks for every stream.</summary>
        public enum StreamingMode : byte { }
    }

    /// <summary>Body of every request; the field names are those of the SOAP requests.</summary>
    [Serializable]
    public class ClientRequestHeader
    {
        public VITypes.CommandCodes CommandCode;
        public string UID;
        public string PWD;
        public int CookieID;
        public object m_obj;
    }

    public static class VI
    {
        public static byte[] SetRequestHeaderObj(VITypes.ClientType cltype, VITypes.CommandCodes cmdcode, string user, string pass, int connToken, object obj)
        {
            ClientRequestHeader header = new ClientRequestHeader { CommandCode = cmdcode, UID = user, PWD = pass, CookieID = connToken, m_obj = obj };
            byte[] body = VISerialization.SerializeToArray(header);
            byte[] pkt = new byte[body.Length + 5];
            pkt[0] = (byte)cltype;
            BitConverter.GetBytes(body.Length + 4).CopyTo(pkt, 1);
            body.CopyTo(pkt, 5);
            return pkt;
        }

        public static IPAddress GetFirstIPv4(IPAddress[] addresses)
        {
            foreach (IPAddress ip in addresses)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    return ip;
            }
            return null;
        }

        /// <summary>Key frames only when playing backwards or faster than real time.</summary>
        public static bool SPKeyFrameOnly(int cameraCount, float speed)
        {
            return speed < 0 || speed > 1;
        }
    }

    public static class VISerialization
    {
        public static byte[] SerializeToArray(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static object DeserializeObject(byte[] data, int offset, int length)
        {
            using (MemoryStream ms = new MemoryStream(data, offset, length))
            {
                return new BinaryFormatter().Deserialize(ms);
            }
        }
    }

    /// <summary>Frames a command of the playback connection: a 32-bit length, then the data.</summary>
    public class GeneralPacker
    {
        public void PackData(byte[] data, int offset, int length, ref byte[] pkt, ref int headerLength, ref int totalLength)
        {
            headerLength = 4;
            totalLength = length + headerLength;
            pkt = new byte[totalLength];
            BitConverter.GetBytes(length).CopyTo(pkt, 0);
            Array.Copy(data, offset, pkt, headerLength, length);
        }
    }

    /// <summary>Answer to a playback request, sent zero-padded to TOTAL_LENGTH bytes.</summary>
    [Serializable]
    public class GeneralResponse
    {
        public const int TOTAL_LENGTH = 256;
        public int ResponseCode;
    }

    public enum PacketInfoType : short
    {
        VI_PACKETINFO_NONE, VI_PACKETINFO_PLAYBACK_SVR_TRANSFER_DATA, VI_PACKETINFO_DATA_CONNECTION_ERROR_MSG,
        VI_PACKETINFO_COMMAND_CONNECTION_ERROR_MSG, VI_PACKETINFO_ERROR_GENERAL_MSG, VI_PACKETINFO_END,
        VI_PACKETINFO_CONTINUE, VI_PACKETINFO_FATAL_ERROR
    }

    [Serializable]
    public class Camera
    {
        public int CameraID;
    }

    [Serializable]
    public class RegistrationInformation
    {
        public string MACAddress;
    }

    [Serializable]
    public class CameraCollection : List<Camera>
    {
        public RegistrationInformation RegistrationInformation = new RegistrationInformation();

        /// <summary>The camera of that ID, or null when the server has none.</summary>
        public object GetCameraID(int cameraID)
        {
            return Find(c => c.CameraID == cameraID);
        }
    }

    /// <summary>What the server answers to VI_CMD_HELLO.</summary>
    [Serializable]
    public class Server
    {
        public CameraCollection Cameras = new CameraCollection();
        public int DefaultPort;
        public string ServerName;
        public string Version;
    }

    /// <summary>TimeZoneInfo is "name;offset in minutes;...".</summary>
    public class ServerInformation
    {
        public long ID;
        public string TimeZoneInfo;
    }

    public class CameraInformation
    {
        public int ID;
        public string Name;
        public int cameraNumber;
        public string FourCC;
        public bool Active;
        public bool IsPTZ;
        public string Description;
        public int FrameWidth;
        public int FrameHeight;
        public int FrameRate;
        public int HTTPPort;
        public string IPAddress;
        public string UserName;
        public string Password;
    }

    [Serializable]
    public class CommonCMDHeader
    {
        public int IntParameter1;
        public int IntParameter2;
        public int IntParameter3;
        public string StrParameter1;
        public string StrParameter2;
        public string StrParameter3;
    }

    [Serializable]
    public class DataRequestHeader
    {
        public VITypes.StreamingMode StreamingMode;
        public int[] CameraList;
        public bool Use2ndStream;
    }

    [Serializable]
    public class IPCPreset
    {
        public int PresetID;
        public string PresetName;
    }

    public class CommandChannel
    {
        public class VideoSpan
        {
            public string StartingFile;
            public string EndingFile;
        }
    }

    public class VISPlayer
    {
        /// <summary>Header of a playback frame; its layout is the wire format.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SPHeader_Video
        {
            public int CameraID;
            public int FrameWidth;
            public int FrameHeight;
            public DateTime FrameTime;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsKey;
            public float RawFrameRate;
            public byte StreamingMode;
        }

        public enum SPCommandRequestCode
        {
            VI_REQUEST_START_CHANGE_SPEED, VI_REQUEST_BLOCK_PLAY, VI_REQUEST_START_REVERSE,
            VI_REQUEST_START_PLAY, VI_REQUEST_START_SOCK_DATA, VI_REQUEST_SC_MODE
        }

        [Serializable]
        public class SPCommandRequest
        {
            public SPCommandRequestCode CommandRequestCode;
            public float PlaySpeed;
            public object RequestObject;
        }

        [Serializable]
        public class SPCommandRequest_ServerControl
        {
            public DateTime StartTime;
            public bool KeyOnly;
            public List<int> CameraList;
        }
    }

    public static class MediaShare
    {
        public enum FourCCValue { UNKNOWN }
        public enum ScalableQuality { full }

        public static FourCCValue StreamingMode2Fourcc(VITypes.StreamingMode mode)
        {
            return FourCCValue.UNKNOWN;
        }

        public static VI_Decoder GetDecoder(int width, int height, int inBits, int outBits, FourCCValue fourcc, FourCCValue outFourcc,
            int frameRate, int threads, VI_Decoder.CodecsType codecs, bool flip, bool useHW)
        {
            return new VI_Decoder();
        }
    }

    /// <summary>
    /// No codec is here: the frames of the stand-in server are raw 24-bit pixels, so a frame is
    /// decoded by copying it to the unmanaged image buffer that the caller draws from.
    /// </summary>
    public class VI_Decoder
    {
        public enum CodecsType { openH264 }

        private IntPtr m_image = IntPtr.Zero;
        private int m_size;

        public void DecodingOneFrm(byte[] frame, int length, ref IntPtr image, ref bool isKey, ref int imageLength,
            ref int width, ref int height, bool flip, MediaShare.ScalableQuality quality)
        {
            if (m_size < length)
            {
                Close();
                m_image = Marshal.AllocHGlobal(length);
                m_size = length;
            }
            Marshal.Copy(frame, 0, m_image, length);
            image = m_image;
            imageLength = length;
        }

        public void Close()
        {
            if (m_image != IntPtr.Zero)
                Marshal.FreeHGlobal(m_image);
            m_image = IntPtr.Zero;
            m_size = 0;
        }
    }
}

namespace Elvivex.LIB
{
    public static class DayMinuteTicker
    {
        /// <summary>One bit a minute of the day, the lowest bit of each byte first.</summary>
        public static bool[] ParseDayMinuteTickerToBooleanAry(byte[] ticker)
        {
            bool[] minutes = new bool[1440];
            for (int i = 0; i < minutes.Length && i / 8 < ticker.Length; i++)
                minutes[i] = (ticker[i / 8] & (1 << (i % 8))) != 0;
            return minutes;
        }
    }
}
