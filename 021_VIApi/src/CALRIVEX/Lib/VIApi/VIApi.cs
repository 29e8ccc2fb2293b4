/*
 * Declares the types that carry data between the UserVIAPI control and its callers; no methods run
 * any logic beyond copying values, apart from the Base64 helper. Inside the control sit private
 * and public enumerations for PTZ commands, playback commands, speeds, search flags and sync mode,
 * plus two private structs for search and recording time points. Event-argument classes take every
 * value in their constructor and expose it through get-only properties, so they cannot change
 * after they are raised. Most status fields are plain ints that handlers compare against the
 * nested enum of the same class. Info records instead use public mutable fields, with a default
 * constructor that fills in safe values and a copy constructor that clones field by field.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Videoinsight.LIB;

namespace CALRIVEX.Lib.VIApi
{
    public partial class UserVIAPI : UserControl
    {
        #region CONSTANTS
        /// <summary>
        /// Members take the values 0 to 14 in declared order, so inserting a member shifts the int
        /// value of every member after it.
        /// </summary>
        public enum PTZControl
        {
            /// <summary>
            /// Stop is 0, so a default or zero-initialized PTZControl already means Stop.
            /// </summary>
            Stop,
            PanLeft,
            PanRight,
            TiltDown,
            TiltUp,
            LeftUp,
            RightUp,
            LeftDown,
            RightDown,
            ZoomOut,
            ZoomIn,
            ShutterOpen,
            ShutterClose,
            FocusFar,
            FocusNear
        };

        /// <summary>
        /// Private, so only code inside UserVIAPI can use it; members count up from StopPlay = 0 to
        /// PRecord = 11.
        /// </summary>
        private enum PlayControlType
        {
            StopPlay,
            StopLive,
            StopFilePlay,
            Pause,
            Play,
            RevPlay,
            NFrame,
            PFrame,
            HiSpeed,
            HiSpeedRev,
            NRecord,
            PRecord
        };

        /// <summary>
        /// Each step doubles the one before, so Step n equals 2^(n-1): Step4 is 8, matching its 8x
        /// comment.
        /// </summary>
        private enum PlaySpeedState
        {
            Step1 = 1, //1x
            Step2 = 2, //2x
            Step3 = 4, //4x
            Step4 = 8, //8x
            Step5 = 16 //16x
        };

        /// <summary>
        /// Flags lets values be OR-ed; MASK is 4 | 256 = 260, so value &amp; MASK keeps exactly the
        /// SCH and VMD bits and drops any others.
        /// </summary>
        [Flags]
        public enum SearchType : uint
        {
            SCH = 4,
            VMD = 256,
            MASK = 260
        };

        /// <summary>
        /// Explicit 0 and 1 let the int held in SearchInfo.syncmode be cast straight to and from
        /// this enum.
        /// </summary>
        public enum SyncModeType
        {
            Sync = 0,
            Async = 1
        };
        #endregion

        #region Struct
        /// <summary>
        /// A default instance has dt equal to DateTime.MinValue and both flags false, so isValid
        /// must be checked before dt is trusted.
        /// </summary>
        private struct RecordSeparatedTime
        {
            public DateTime dt;
            public bool isStart;
            public bool isValid;
        };

        /// <summary>
        /// type is a uint like SearchType, so SearchType flags fit in it without conversion;
        /// syncmode is an int like the values of SyncModeType.
        /// </summary>
        private struct SearchInfo
        {
            public int cameraID;
            public DateTime startTime;
            public DateTime endTime;
            public uint type;
            public int syncmode;
        };
        #endregion
    }

    #region Class

    /// <summary>
    /// All values are fixed when the object is built; only the Detail object it returns has
    /// writable fields.
    /// </summary>
    public class ErrorArgs : EventArgs
    {
        private int _ErrorCode;
        private string _Description;
        /// <summary>
        /// No access modifier, so the field is private and reachable only through the Detail
        /// property.
        /// </summary>
        DetailCls _Detail;

        /// <summary>
        /// A new DetailCls is always built here; the id array is stored by reference, so later
        /// changes to it by the caller show in Detail.CameraID.
        /// </summary>
        public ErrorArgs(int errorCode, string description, string ipa, uint[] id)
        {
            _ErrorCode = errorCode;
            _Description = description;
            _Detail = new DetailCls(ipa, id);
        }

        public Int32 ErrorCode { get { return _ErrorCode; } }
        public String Description { get { return _Description; } }
        public DetailCls Detail { get { return _Detail; } }

        /// <summary>
        /// Unlike its enclosing class, this class exposes public writable fields, so any handler
        /// holding it can change ServerIPA or CameraID.
        /// </summary>
        public class DetailCls
        {
            public String ServerIPA;
            public UInt32[] CameraID;

            /// <summary>
            /// Chains to the two-argument constructor with an empty address and a one-element array
            /// whose only entry is 0, so CameraID is never null here.
            /// </summary>
            public DetailCls()
                : this("", new UInt32[1])
            {
            }

            public DetailCls(string ipa, UInt32[] id)
            {
                ServerIPA = ipa;
                CameraID = id;
            }
        }
    }


    /// <summary>
    /// All five values are raw ints; Button and Shift are meant to be read by casting to the nested
    /// buttonVal and shiftVal enums.
    /// </summary>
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

        /// <summary>
        /// Values are NONE 0, L 1, R 2, LR 3, M 4; LR equals L + R numerically even though the enum
        /// has no Flags attribute.
        /// </summary>
        public enum buttonVal : short { NONE, L, R, LR, M }
        /// <summary>
        /// Values are NONE 0, SHIFT 1, CTRL 2, SHIFT_CTRL 3, so SHIFT_CTRL equals SHIFT | CTRL.
        /// </summary>
        public enum shiftVal : short { NONE, SHIFT, CTRL, SHIFT_CTRL }
    }

    /// <summary>
    /// Status is a raw int; cast it to statusValue, where Stop is 0 and the later members count up
    /// to Pause = 5.
    /// </summary>
    public class PlayStatusArgs : EventArgs
    {
        private int _Status;

        public PlayStatusArgs(int status)
        {
            _Status = status;
        }
        public int Status { get { return _Status; } }

        public enum statusValue
        {
            Stop = 0, // player is in stop
            Play, // player is in playing
            PlayRev, // player is playing backwards
            HiSpeedPlay, // player is playing high speed (4x or 6x)
            HiSpeedPlayRev, // player is playing backwards high speed (4x or 6x)
            Pause // player is in paused
        }
    }

    /// <summary>
    /// Its StatusValue numbering differs from PlayStatusArgs.statusValue: Play is 2 here but 1
    /// there, so the two status ints must not be mixed.
    /// </summary>
    public class PSAPIPlayStatusArgs : EventArgs
    {
        uint _CameraIndex;
        /// <summary>
        /// The -1 initializer matches StatusValue.Invalid, but the constructor always overwrites
        /// it.
        /// </summary>
        int _Status = -1;
        /// <summary>
        /// The cameraid argument is stored and exposed as CameraIndex.
        /// </summary>
        public PSAPIPlayStatusArgs(int status, uint cameraid)
        {
            _Status = status;
            _CameraIndex = cameraid;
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
    /// <summary>
    /// Both times are kept as strings without parsing, each paired with its own DST flag, so a
    /// caller must parse them itself and apply the right flag.
    /// </summary>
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

        /// <summary>
        /// Backed by long so RecType, an Int64, can be compared after a single cast: a RecType of 1
        /// means start and 2 means end.
        /// </summary>
        public enum recTypeValue : long
        {
            start = 1,
            end = 2
        }


    }

    /// <summary>
    /// Status is compared against statusValue, where 0 means nothing is downloading; Audio is
    /// passed through unchanged.
    /// </summary>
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

    /// <summary>
    /// Both camera arrays are stored as passed, not copied, so the caller and every handler share
    /// the same array instances.
    /// </summary>
    public class AlarmType : EventArgs
    {
        private int _Param;
        private int _Value;
        private UInt32 _Length;
        private uint[] _Camera;
        private int _Time;
        private ushort _Ms;
        private Byte _Type;
        private Byte _Flags;
        private UInt32 _Trigger;
        private int _TimeEnd;
        private ushort _MsEnd;
        private int[] _CameraIndex;

        /// <summary>
        /// Arguments are stored one to one in declared order; none are checked or converted, so
        /// null arrays stay null.
        /// </summary>
        public AlarmType(int Param,
            int Value,
            UInt32 Length,
            uint[] Camera,
            int Time,
            ushort Ms,
            Byte Type,
            Byte Flags,
            UInt32 Trigger,
            int TimeEnd,
            ushort MsEnd,
            int[] CameraIndex)
        {
            _Param = Param;
            _Value = Value;
            _Length = Length;
            _Camera = Camera;
            _Time = Time;
            _Ms = Ms;
            _Type = Type;
            _Flags = Flags;
            _Trigger = Trigger;
            _TimeEnd = TimeEnd;
            _MsEnd = MsEnd;
            _CameraIndex = CameraIndex;
        }

        public int Param { get { return _Param; } }
        public int Value { get { return _Value; } }
        public UInt32 Length { get { return _Length; } }
        public uint[] Camera { get { return _Camera; } }
        public int Time { get { return _Time; } }
        public ushort Ms { get { return _Ms; } }
        public Byte Type { get { return _Type; } }
        public Byte Flags { get { return _Flags; } }
        public UInt32 Trigger { get { return _Trigger; } }
        public int TimeEnd { get { return _TimeEnd; } }
        public ushort MsEnd { get { return _MsEnd; } }
        public int[] CameraIndex { get { return _CameraIndex; } }

        /// <summary>
        /// Codes 1000 to 1049 form one contiguous block and 2000 to 2003 a separate one; Param is
        /// an int, so cast it to UserAlarm before comparing.
        /// </summary>
        public enum UserAlarm
        {
            Invalid = 1000,                        /* not valid */
            Discover = 1001,                       /* 1001  Peer discovered - see wide area network config */
            Login = 1002,                          /* 1002  Client has connected - see login, named pipe event */
            Config = 1003,                         /* 1003  Configuration change (parameter index = VI_EVENT_PARM_GROUP) */
            Status = 1004,                         /* 1004  Status has changed (parameter index = VI_EVENT_PARM_STATUS) */
            VideoLoss = 1005,                      /* 1005  Video loss */
            Motion = 1006,                         /* 1006  Motion has occurred */
            Connected = 1007,                      /* 1007  Event generated when a client connects to the server */
            LiveVideo = 1008,                      /* 1008  live video has arrived from a camera */
            StoredVideo = 1009,                    /* 1009  stored video has been sent to a camera - used for search response */
            SoftTrigger = 1010,                    /* 1010  Soft trigger input has changed */
            InputTrigger = 1011,                   /* 1011  Hard trigger input has changed */
            Display = 1012,                        /* 1012  Display change event (option) */
            SearchComplete = 1013,                 /* 1013  Search is complete event (option) */
            Temperature = 1014,                    /* 1014  Device temperature change (technical in nature) */
            License = 1015,                        /* 1015  Device license change (technical in nature) */
            DeviceFail = 1016,                     /* 1016  Device failure (technical in nature) */
            StorageAlarm = 1017,                   /* 1017  Storage alarm has triggered - relates to storage management */
            DeviceButton = 1018,                   /* 1018  Device button pressed (used by digital IO devices). */
            LicensePacket = 1019,                  /* 1019  License packet */
            CoreThrottling = 1020,                 /* 1020  Core throttling - indicates the core is not keeping up and no images are being processed for a damp out time */
            DeviceFanFail = 1021,                  /* 1021  Device fan failure.  Parameter indicates fan fail or fan in overdrive */
            SysMgmt = 1022,                        /* 1022  System Management */
            UpdateStatus = 1023,                   /* 1023  Device Update Status */
            MetaDataSearch = 1024,                 /* 1024  Metadata search start/end event */
            SoftTriggerSearch = 1025,              /* 1025  Soft trigger search start/end event */
            InputTriggerSearch = 1026,             /* 1026  Input trigger search start/end event */
            ArchiveAlarm = 1027,                   /* 1027  Archive alarm has triggered - relates to archive management */
            SensorAlarm = 1028,                    /* 1028  Sensor alarm has triggered - relates to meta data events / meta triggers. */
            SensorChange = 1029,                   /* 1029  Sensor Change has triggered - relates to meta data events / meta triggers. */
            ArchiveChange = 1030,                  /* 1030  Archive name has changed - relates to metadata, email, and HTTP tagging */
            ArchiveTaskAlarm = 1031,               /* 1031  Archive task alarm has triggered - relates to metadata, email, and HTTP tagging */
            LiveAudio = 1032,                      /* 1032  live audio has arrived from a camera */
            SearchResponse = 1033,                 /* 1033  event returned for each camera that searches data */
            StoredAudio = 1034,                    /* 1034  stored audio has been sent to a camera - used for search response */
            LiveSerial = 1035,                     /* 1035    live serial data has arrived from a camera */
            SerialKeyword = 1036,                  /* 1036  serial keyword match - relates to serial metadata */
            ContentAgeAlarm = 1037,                /* 1037  content age alarm has triggered - relates to archive management */
            StoredSerial = 1038,                   /* 1038    stored serial data has been sent to a camera - used for search response */
            SoftTriggerCreated = 1039,             /* 1039  Soft Trigger Created / Deleted / Updated */
            BinaryData = 1040,                     /* 1040  Binary Data Event - used for firewise alarms */
            AuditData = 1041,                      /* 1041  Audit events are used for interoperation between applications.  Will show a message with data if enabled. */
            TimeTrigger = 1042,                    /* 1042  Time triggers generate an event with every record start (not the first record start since the trigger was enabled). */
            TimeTriggerCreated = 1043,             /* 1043  Time Trigger Created (parameter index = group id containing the trigger, value = trigger id, camera list = cameras that are triggered) */
            TimeTriggerUpdated = 1044,             /* 1044  Time Trigger Updated (parameter index = group id containing the trigger, value = trigger id, camera list = cameras that are triggered) */
            TimeTriggerDeleted = 1045,             /* 1045  Time Trigger Deleted (parameter index = group id containing the trigger, value = trigger id, camera list = cameras that are triggered) */
            SettingsExport = 1046,                 /* 1046  Save the server settings (uses the option "settings export"). */
            SpaceLimitReached = 1047,              /* 1047  Event generated when the storage space limit has been reached on the camera. */
            StorageAge = 1048,                     /* 1048  The age of archived data has exceeded the storage age limit. */
            EventLink = 1049,                      /* 1049  Event Link Change.  Indicates a disconnect or Failure on a configured event link input. */
            StartSearch = 2000,                    /* This is actually a statement, local connect to server.  No parameter - tells clients the server is about to send search results. */
            EndSearch = 2001,                      /* This is actually a statement, local connect to server.  camera ID is in index (unless it's zero)- skip if not watched. */
            StartCache = 2002,                     /* Camera cache data being sent from device to the server.  camera ID is in index (not all cameras). */
            EndCache = 2003                        /* Camera cache end event, camera ID is in index (not all cameras). */
        }
    }

    /// <summary>
    /// The -1 initializer equals SearchStatusType.NotSearching, but the constructor always replaces
    /// it with the value passed in.
    /// </summary>
    public class SearchStatus : EventArgs
    {
        private int _Status = -1;
        public SearchStatus(int st)
        {
            _Status = st;
        }
        public int Status { get { return _Status; } }
        public enum SearchStatusType
        {
            NotSearching = -1,           // status is undefined
            Searching = 0,               // Perform the search
            SearchComplete = 1           // The search is complte 
        }
    }

    /// <summary>
    /// Status is compared against StatusType, where Oldest is 0 and Newest is 1.
    /// </summary>
    public class FrameStatus : EventArgs
    {
        private int _Status;
        /// <summary>
        /// The empty-string initializer is always overwritten by the constructor, so passing null
        /// makes FrameTime null.
        /// </summary>
        private string _FrameTime = "";

        public FrameStatus(int st, string time)
        {
            _Status = st;
            _FrameTime = time;
        }

        public int Status { get { return _Status; } }
        public string FrameTime { get { return _FrameTime; } }
        public enum StatusType : int
        {
            Oldest = 0,               // Status is on LimitTop     
            Newest = 1                // Status is on limitTail 
        }
    }

    /// <summary>
    /// Converts text to and from Base64 through one chosen character encoding; the same encoding
    /// must be used on both sides for a value to round-trip.
    /// </summary>
    public class MyBase64str
    {
        Encoding enc;

        /// <summary>
        /// Encoding.GetEncoding throws for an unknown or null name, and the catch-all then falls
        /// back to UTF-8 instead of letting construction fail.
        /// </summary>
        public MyBase64str(string encStr)
        {
            try
            {
                enc = Encoding.GetEncoding(encStr);
            }
            catch
            {
                enc = Encoding.UTF8;
            }
        }

        /// <summary>
        /// With UTF-8, "AB" becomes the bytes 0x41 0x42 and then "QUI="; a null input makes
        /// GetBytes throw, which is traced and returns an empty string.
        /// </summary>
        public string Encode(string str)
        {
            try
            {
                return System.Convert.ToBase64String(enc.GetBytes(str));
            }
            catch (Exception e)
            {
                Trace.WriteLine("Lib_VIAPI.MyBase64str.Encode  Exception caught. [" + e.ToString() + "] ");
                return "";
            }
        }

        /// <summary>
        /// Decoding "QUI=" with UTF-8 gives "AB"; input that is not valid Base64 makes
        /// FromBase64String throw, which is traced and returns an empty string, the same result as
        /// decoding empty input.
        /// </summary>
        public string Decode(string str)
        {
            try
            {
                return enc.GetString(System.Convert.FromBase64String(str));
            }
            catch (Exception e)
            {
                Trace.WriteLine("Lib_VIAPI.MyBase64str.Decode  Exception caught. [" + e.ToString() + "] ");
                return "";
            }
        }
    }
    /// <summary>
    /// Plain record of server properties; the Is* members are ints used as 0/1 flags rather than
    /// bools.
    /// </summary>
    public class ServerInfo
    {
        public string ServerName;
        public string ServerSerial;
        public string TimeZone;
        public int IsServerDST;
        public string Version;
        public string Model;
        public string PackageType;
        public int MemoryThrottle;
        public int IsEnterpriseEx;
        public int IsEnterprise;
        public int IsRestricted;
        public int LicenseExpiration;
        public string LicensedMac;

        /// <summary>
        /// Every string starts empty and every number at 0, so a fresh instance never holds null
        /// strings.
        /// </summary>
        public ServerInfo()
        {
            ServerName = "";
            ServerSerial = "";
            TimeZone = "";
            IsServerDST = 0;
            Version = "";
            Model = "";
            PackageType = "";
            MemoryThrottle = 0;
            IsEnterpriseEx = 0;
            IsEnterprise = 0;
            IsRestricted = 0;
            LicenseExpiration = 0;
            LicensedMac = "";
        }

        /// <summary>
        /// Builds an independent copy; strings are immutable, so sharing them is harmless, and a
        /// null info throws NullReferenceException on the first field read.
        /// </summary>
        public ServerInfo(ServerInfo info)
        {
            ServerName = info.ServerName;
            ServerSerial = info.ServerSerial;
            TimeZone = info.TimeZone;
            IsServerDST = info.IsServerDST;
            Version = info.Version;
            Model = info.Model;
            PackageType = info.PackageType;
            MemoryThrottle = info.MemoryThrottle;
            IsEnterpriseEx = info.IsEnterpriseEx;
            IsEnterprise = info.IsEnterprise;
            IsRestricted = info.IsRestricted;
            LicenseExpiration = info.LicenseExpiration;
            LicensedMac = info.LicensedMac;
        }
    }

    /// <summary>
    /// Plain record of a device's connection data; the default constructor leaves no null strings.
    /// </summary>
    public class DeviceInfo
    {
        public string DeviceName;
        public int DeviceID;
        public string IPA;
        public uint Port;
        public string Serial;
        public string UserID;
        public string Password;
        public string Firmware;

        public DeviceInfo()
        {
            DeviceName = "";
            DeviceID = 0;
            IPA = "";
            // Defaults to port 80 rather than 0, so an instance with no port set still holds a
            // usable port number.
            Port = 80;
            Serial = "";
            UserID = "";
            Password = "";
            Firmware = "";
        }

        /// <summary>
        /// Copies all eight fields; a null info throws NullReferenceException on the first read.
        /// </summary>
        public DeviceInfo(DeviceInfo info)
        {
            DeviceName = info.DeviceName;
            DeviceID = info.DeviceID;
            IPA = info.IPA;
            Port = info.Port;
            Serial = info.Serial;
            UserID = info.UserID;
            Password = info.Password;
            Firmware = info.Firmware;
        }
    }

    /// <summary>
    /// Format is stored as an int, not as FormatType, so values are cast when read or written.
    /// </summary>
    public class CameraInfo
    {
        public string CameraName;
        public int CameraID;
        public int DeviceID;
        public int Format;
        public int WidthResolution;
        public int HeightResolution;
        public int Quality;
        public int PTZ;
        public int Framerate;
        public String Type;
        public int IsCameraEnabled;
        public UInt32 Ch;

        /// <summary>
        /// Members count from JPEG = 0 to H264 = 5; the Format field holds these values as ints.
        /// </summary>
        public enum FormatType
        {
            JPEG,
            MPEG1,
            MPEG2,
            H263,
            MPEG4,
            H264
        }

        public CameraInfo()
        {
            CameraName = "";
            CameraID = 0;
            DeviceID = 0;
            // JPEG is 0, so this is the same value a zeroed int would give, written out for
            // clarity.
            Format = (int)FormatType.JPEG;
            WidthResolution = 0;
            HeightResolution = 0;
            Quality = 0;
            PTZ = 0;
            Framerate = 0;
            Type = "";
            IsCameraEnabled = 0;
            Ch = 0;
        }

        public CameraInfo(CameraInfo info)
        {
            CameraName = info.CameraName;
            CameraID = info.CameraID;
            DeviceID = info.DeviceID;
            Format = info.Format;
            WidthResolution = info.WidthResolution;
            HeightResolution = info.HeightResolution;
            Quality = info.Quality;
            PTZ = info.PTZ;
            Framerate = info.Framerate;
            Type = info.Type;
            IsCameraEnabled = info.IsCameraEnabled;
            Ch = info.Ch;
        }
    }

    /// <summary>
    /// Holds a camera stream together with its parent camera ID; IsPrimary and IsCropped are ints
    /// used as 0/1 flags.
    /// </summary>
    public class MultiStreamCameraInfo
    {
        public UInt32 CameraID;
        public UInt32 ParentCameraID;
        public int IsPrimary;
        public int IsCropped;
        public string CameraName;
        public UInt32 DeviceID;
        public int Format;
        public int WidthResolution;
        public int HeightResolution;
        public int Quality;
        public int PTZ;
        public int Framerate;
        public String Type;
        public int IsCameraEnabled;
        public UInt32 Ch;

        /// <summary>
        /// Only four fields are set here; the rest keep their type defaults, so CameraName and Type
        /// start as null and every number as 0.
        /// </summary>
        public MultiStreamCameraInfo()
        {
            CameraID = 0;
            IsPrimary = 0;
            ParentCameraID = 0;
            IsCropped = 0;
        }

        public MultiStreamCameraInfo(MultiStreamCameraInfo info)
        {
            CameraID = info.CameraID;
            IsPrimary = info.IsPrimary;
            ParentCameraID = info.ParentCameraID;
            IsCropped = info.IsCropped;
            CameraName = info.CameraName;
            DeviceID = info.DeviceID;
            Format = info.Format;
            WidthResolution = info.WidthResolution;
            HeightResolution = info.HeightResolution;
            Quality = info.Quality;
            PTZ = info.PTZ;
            Framerate = info.Framerate;
            Type = info.Type;
            IsCameraEnabled = info.IsCameraEnabled;
            Ch = info.Ch;
        }
    }

    /// <summary>
    /// Type holds AudioType flags as an int and Format holds an AudioFormat value as an int.
    /// </summary>
    public class AudioInfo
    {
        /// <summary>
        /// Flags combine by OR: an enabled input-only source is 1 | 2 = 3, and enabled with both
        /// directions is 1 | 2 | 4 = 7.
        /// </summary>
        [Flags]
        public enum AudioType
        {
            AudioTypeEnabled = 1,
            AudioTypeIN = 2,
            AudioTypeOUT = 4
        }
        /// <summary>
        /// AudioFormatNone is -1, so real formats start at 0 with PCM.
        /// </summary>
        public enum AudioFormat
        {
            AudioFormatNone = -1,
            AudioFormatPCM = 0,
            AudioFormatADPCM = 1,
            AudioFormatMP2 = 2,
            AudioFormatMP3 = 3,
            AudioFormatAAC = 4,
            AudioFormatG726 = 5,
        }

        public int DeviceID;
        public int AudioID;
        public String Name;
        public int Type;
        public int Format;
        public int SamplesPerSecond;
        public int BitsPerSecond;
        public int SamplesPerBuffer;

        public AudioInfo()
        {
            DeviceID = 0;
            AudioID = 0;
            Name = String.Empty;
            Type = 0;
            // A default Format of 0 means AudioFormatPCM, not AudioFormatNone, which is -1.
            Format = 0;
            SamplesPerSecond = 0;
            BitsPerSecond = 0;
            SamplesPerBuffer = 0;
        }

        public AudioInfo(AudioInfo info)
        {
            DeviceID = info.DeviceID;
            AudioID = info.AudioID;
            Name = info.Name;
            Type = info.Type;
            Format = info.Format;
            SamplesPerSecond = info.SamplesPerSecond;
            BitsPerSecond = info.BitsPerSecond;
            SamplesPerBuffer = info.SamplesPerBuffer;
        }
    }

    /// <summary>
    /// Keeps the name and ID of an IPCPreset so that a preset can be listed or chosen by its name.
    /// </summary>
    public class PresetInfo
    {
        public String PresetName;
        public Int32 PresetID;

        /// <summary>
        /// Only PresetName and PresetID are copied from info; a null info throws
        /// NullReferenceException.
        /// </summary>
        public PresetInfo(IPCPreset info)
        {
            PresetName = info.PresetName;
            PresetID = info.PresetID;
        }
        /// <summary>
        /// Returns the name with surrounding whitespace removed, so list controls show a trimmed
        /// name; a null PresetName throws NullReferenceException here.
        /// </summary>
        public override string ToString()
        {
            return PresetName.Trim();
        }
    }

    #endregion Class
}
