using System;
using System.Collections.Generic;
using System.Data;

namespace CALRIVEX.Lib.RemoteTransObject
{
    /// <summary>
    /// Reason of a monitor's end notice.
    /// (numbered in declared order: no caller shows the values)
    /// </summary>
    public enum EndReason
    {
        EndMyself,
        Other,
    }

    /// <summary>
    /// Message between the monitor and the controller.
    /// FunctionNo selects the process; only the payload members of that process are set.
    /// </summary>
    [Serializable]
    public class EventObj
    {
        #region - event / function number define -
        /// <summary>Event received (the monitor sends EventNo 0 for the peer to receive)</summary>
        public const int EVENT_RECV = 0;

        /// <summary>[000] start-up</summary>
        public const int FNC_STARTUP_RESPONSE = 0;
        /// <summary>[001] process end</summary>
        public const int FNC_FINISH_NOTIFICATION = 1;
        /// <summary>[004] reflection of a changed registry name</summary>
        public const int FNC_REFLECTION_OF_CHANGE_REGISTRY_NAME_RESPONSE = 4;
        /// <summary>[006] change to the start screen</summary>
        public const int FNC_CHANGE_TO_START_SCREEN_RESPONSE = 6;
        /// <summary>[007] recorder select notice</summary>
        public const int FNC_REC_SELECT_NOTIFICATION = 7;
        /// <summary>[014] synchronous play state notice</summary>
        public const int FNC_INTERLOCK_OPERATION_NOTIFICATION = 14;
        /// <summary>[015] time information request</summary>
        public const int FNC_TIME_INFORMATION_REQUEST_NOTIFICATION = 15;
        /// <summary>[016] synchronous play command</summary>
        public const int FNC_INTERLOCK_OPERATION_REQUEST_NOTIFICATION = 16;
        /// <summary>[017] screen division information request</summary>
        public const int FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE = 17;
        /// <summary>[024] health state notice</summary>
        public const int FNC_HEALTH_CHECK_RESPONSE = 24;
        /// <summary>[025] health states at once</summary>
        public const int FNC_HEALTH_CHECK_COMP_RESPONSE = 25;
        /// <summary>[026] server IP address change</summary>
        public const int FNC_IP_ADRESS_CHG_RESPONSE = 26;
        /// <summary>[027] recorder redundancy information update</summary>
        public const int FNC_SETUP_RECORD_CLIENT_UPDATE_NOTICE_MM = 27;
        /// <summary>[029] ASR-500 camera ID update</summary>
        public const int FNC_MONITOR_ASR500_CAMERAID_CHG_RESPONSE = 29;
        /// <summary>[030] VISVR camera ID update</summary>
        public const int FNC_MONITOR_VISVR_CAMERAID_CHG_RESPONSE = 30;
        /// <summary>[042] zoom request from the server</summary>
        public const int FNC_ZOOM_RESPONSE = 42;
        /// <summary>[044] capture image request</summary>
        public const int FNC_CAPTURE_RESPONSE = 44;
        /// <summary>[045] cropping information control</summary>
        public const int FNC_CROPPING_INFO_CONTROL = 45;
        /// <summary>[046] cropping information request</summary>
        public const int FNC_BEFORECREATE_CROPPING_INFO = 46;
        /// <summary>monitor window number notice (no caller shows its number: next in declared order)</summary>
        public const int FNC_MONITOR_NO_INFORMATION = 47;
        #endregion

        #region - common -
        public int EventNo;
        public int FunctionNo;
        public int MonitorWindowNumber;
        public bool OnOff;
        #endregion

        #region - start-up -
        public clsStartNotification StartNotice;
        public string IniFileDirPath;
        public clsMultiCastAutoStart MultiCastAutoStart;
        public Dictionary<string, string> AudioRecep;
        public Dictionary<string, string> AudioTrans;
        public List<ClsPrivacyMask> PrivacyMask = new List<ClsPrivacyMask>();
        public List<string> IproForDragzoom;
        public bool IsFace;
        public bool IsFaceSearch;
        public bool IsFaceReg;
        public bool IsFaceKnowWho;
        public bool IsFisheyeCamera;
        public bool IsVisibilityEnhancementLicense;
        public bool IsVisibilityEnhancementAuthority;
        public string OperationLogParam;
        public string OpeLogFolderPath;
        public DataTable ASR500CamID;
        public DataTable VISVRCamID;
        public List<ClsImageInfo> ImageInfoList;
        public List<string> FisheyeSupportModelList;
        public string RegistryName;
        public List<string> RegistryNameList;
        public string ServerIPA;
        public clsRecRddNotification RecRddNotify;
        #endregion

        #region - screen / play -
        public clsMonitorDivNotification MonDivNotice;
        public clsMonSelectNotification MonSelectNotice;
        public clsMonitorStateNotification MonitorStateNotice;
        public clsSelectPosNotification SelectPosNotice;
        public clsTimeNotification PlayTimeNotice;
        public List<clsSyncPlaySetNotification> SyncPlayNoticeList = new List<clsSyncPlaySetNotification>();
        public clsSyncPlayCmdNotification SyncPlayCmdNotice;
        public List<int> SyncTargetMonList;
        public int MonViewNum;
        public short ScreenPosition;
        public int Zoom;
        public ClsDragZoom DragZoomData;
        public clsCameraControlInfo CameraControlInfo;
        public EndReason EndFromMonitor;
        public clsErrorNotification ErrorNotice;
        #endregion

        #region - health check -
        public ClsHealthStatus HealthStatusNotice;
        public List<ClsHealthStatus> HealthStatusNoticeList;
        public ClsGetHealthStatus GetHealthStatusReq;
        #endregion

        #region - image / cropping / face -
        public ClsMonitorImageSnapShot MonitorImageSnapShot;
        public ClsSelectedFaceNotify SelectedFace;
        public Dictionary<string, ClsCroppingInfo> CroppingInfos;
        public ClsCroppingCommonSettingBase CroppingCommonInfo;
        public bool IsDisplayableCroppingSetup;
        #endregion
    }
}
