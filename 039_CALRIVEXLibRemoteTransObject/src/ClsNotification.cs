using System;
using System.Collections.Generic;

namespace CALRIVEX.Lib.RemoteTransObject
{
    /// <summary>Start-up notice (controller → monitor)</summary>
    [Serializable]
    public class clsStartNotification
    {
        public int PortNo;
        public string LocalIPAddress;
        public string ASC970ServerIPAddress;
        public int UserID;
    }

    /// <summary>Multicast auto start setting</summary>
    [Serializable]
    public class clsMultiCastAutoStart
    {
        /// <summary>stream bits (1 &lt;&lt; (stream number - 1))</summary>
        public int MultiCastAS;
        /// <summary>stream bits per supported model</summary>
        public Dictionary<string, int> IPROSUPPORT;
    }

    /// <summary>Recorder redundancy information (XML texts of one unit)</summary>
    [Serializable]
    public class clsRecRddNotification
    {
        public short xml_unitNumber;
        public string xmlStr_MainRecorder;
        public string xmlStr_RecRddStatus;
        public string xmlStr_RecRddHistory;
        public string xmlStr_BackupRecorder;
    }

    /// <summary>Error notice</summary>
    [Serializable]
    public class clsErrorNotification
    {
        public int MonitorNo;
        public string IPAddress;
        public byte OccurredError;
        public int ErrorCode;
        public int ErrorCodeFull;
        public string ErrorMes;
    }

    /// <summary>Screen division notice</summary>
    [Serializable]
    public class clsMonitorDivNotification
    {
        public short MonitorDivID;
        public short MonitorDispPattern;
    }

    /// <summary>Screen select notice</summary>
    [Serializable]
    public class clsMonSelectNotification
    {
        /// <summary>
        /// Select state of a view (the values of UserView.SelectState that the code tests together: 1 and 3)
        /// </summary>
        public enum SelectStatus
        {
            Selected = 1,
            FisheyeSelected = 3,
        }

        public int MonitorCh;
        public int MonitorSelectState;
    }

    /// <summary>Monitor state notice</summary>
    [Serializable]
    public class clsMonitorStateNotification
    {
        public int chNo;
        public string MonitorState;
    }

    /// <summary>Selected position notice</summary>
    [Serializable]
    public class clsSelectPosNotification
    {
        public short PosX;
        public short PosY;
    }

    /// <summary>Time information</summary>
    [Serializable]
    public class clsTimeNotification
    {
        // play modes (numbered in declared order: no caller shows the values)
        public const int PLAY_LIVE = 0;
        public const int PLAY_PLAYBACK = 1;
        public const int PLAY_SYNC = 2;

        public int PlayMode;
        public DateTime PlayDateTime;
        public int SyncMode;
        public int chNo;
    }

    /// <summary>Synchronous play setting of one view</summary>
    [Serializable]
    public class clsSyncPlaySetNotification
    {
        public int ChNo;
        public string IPAddress;
        public int PortNum;
        public int DispCH;
        public int DeviceType;
        public string UserName;
        public string PassWD;
        public string PlayDateTime;
    }

    /// <summary>Synchronous play command</summary>
    [Serializable]
    public class clsSyncPlayCmdNotification
    {
        public string PlayCmd;
        public string PlayDateTime;
        public int STEP;
    }

    /// <summary>Camera control (zoom, pan, tilt)</summary>
    [Serializable]
    public class clsCameraControlInfo
    {
        public int Zoom;
        public int Pan;
        public int Tilt;
    }

    /// <summary>Health state of one recorder (IP address:port)</summary>
    [Serializable]
    public class ClsHealthStatus
    {
        public string IPAPort;
        public int HlsState;
    }

    /// <summary>Health state request</summary>
    [Serializable]
    public class ClsGetHealthStatus
    {
        public List<string> IPAPortList;
    }

    /// <summary>Captured image of a view</summary>
    [Serializable]
    public class ClsMonitorImageSnapShot
    {
        public int MonitorPos;
        public int SnapShotMode;
        public byte[] SnapShotImage;
        public int ImageWidth;
        public int ImageHeight;
        public string CameraIPA;
        public int CameraCh;
    }

    /// <summary>Selected face</summary>
    [Serializable]
    public class ClsSelectedFaceNotify
    {
        public byte[] SelectedFaceImage;
        public int OperateNo;
        public int FacePosX;
        public int FacePosY;
        public int FacePosW;
        public int FacePosH;
    }

    /// <summary>Position (also a width and height pair)</summary>
    [Serializable]
    public class Position
    {
        public int PosX;
        public int PosY;
    }

    /// <summary>Drag zoom area</summary>
    [Serializable]
    public class ClsDragZoom
    {
        public Position StartPosition;
        public Position EndPosition;
    }

    /// <summary>Image information of a camera channel</summary>
    [Serializable]
    public class ClsImageInfo
    {
        public string IPAddress;
        public int Channel;
        public string Title;
        public string Model;
        public int ImageMode;
        public int ImageType;
        public int InstallationMethod;
        public int MaxStreamNum;
    }

    /// <summary>Privacy mask of a camera channel</summary>
    [Serializable]
    public class ClsPrivacyMask
    {
        public string IPAddress;
        public int Channel;
        /// <summary>base size the mask positions refer to</summary>
        public Position AspectRate;
        public List<MaskingData> MaskingDataList;
    }

    /// <summary>One mask area</summary>
    [Serializable]
    public class MaskingData
    {
        public int MaskID;
        public Position MaskTop;
        public Position MaskBottom;
        public int Color;
    }
}
