#pragma warning disable 1591

namespace SX850Lib
{
    using System.Runtime.InteropServices;
    
    
    [StructLayoutAttribute(LayoutKind.Sequential, Pack=4)]
    public struct tagSYS
    {
        
        /// <summary>
        /// Request FIELD_REQ
        /// </summary>
        public SX850Lib.tagFLD_REQ Request;
        
        /// <summary>
        /// AreaNumber FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AreaNumber;
        
        /// <summary>
        /// AlarmID FIELD_32
        /// </summary>
        public SX850Lib.tagFLD_32 AlarmID;
        
        /// <summary>
        /// AlarmConnectState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmConnectState;
        
        /// <summary>
        /// AlarmTriggerState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmTriggerState;
        
        /// <summary>
        /// AlarmControlState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmControlState;
        
        /// <summary>
        /// AlarmActionID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmActionID;
        
        /// <summary>
        /// ActiveAlarmState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL ActiveAlarmState;
        
        /// <summary>
        /// CameraType FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 CameraType;
        
        /// <summary>
        /// CameraID FIELD_32
        /// </summary>
        public SX850Lib.tagFLD_32 CameraID;
        
        /// <summary>
        /// CameraConnectState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 CameraConnectState;
        
        /// <summary>
        /// CameraMenuState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL CameraMenuState;
        
        /// <summary>
        /// GroupSequenceID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 GroupSequenceID;
        
        /// <summary>
        /// GroupSequenceState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 GroupSequenceState;
        
        /// <summary>
        /// OperatorID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 OperatorID;
        
        /// <summary>
        /// OperatorState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 OperatorState;
        
        /// <summary>
        /// ServiceType FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 ServiceType;
        
        /// <summary>
        /// OperatorLevel FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 OperatorLevel;
        
        /// <summary>
        /// MonitorID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 MonitorID;
        
        /// <summary>
        /// MonitorState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 MonitorState;
        
        /// <summary>
        /// MonitorLockState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL MonitorLockState;
        
        /// <summary>
        /// TourSequenceID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 TourSequenceID;
        
        /// <summary>
        /// TourSequenceState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 TourSequenceState;
        
        /// <summary>
        /// OSDCamera FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDCamera;
        
        /// <summary>
        /// OSDGeneral FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDGeneral;
        
        /// <summary>
        /// OSDMonitor FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDMonitor;
        
        /// <summary>
        /// OSDDateTime FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDDateTime;
        
        /// <summary>
        /// VCRID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 VCRID;
        
        /// <summary>
        /// VCRStatus FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 VCRStatus;
        
        /// <summary>
        /// VCRConnectState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 VCRConnectState;
        
        /// <summary>
        /// WiperState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL WiperState;
        
        /// <summary>
        /// DefrosterState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL DefrosterState;
        
        /// <summary>
        /// Aux1State FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL Aux1State;
        
        /// <summary>
        /// Aux2State FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL Aux2State;
        
        /// <summary>
        /// NDRFlag FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL NDRFlag;
    }
    
    [StructLayoutAttribute(LayoutKind.Sequential, Pack=4)]
    public struct tagSYS2
    {
        
        /// <summary>
        /// Request FIELD_REQ
        /// </summary>
        public SX850Lib.tagFLD_REQ Request;
        
        /// <summary>
        /// AreaNumber FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AreaNumber;
        
        /// <summary>
        /// UnitID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 UnitID;
        
        /// <summary>
        /// AlarmID FIELD_32
        /// </summary>
        public SX850Lib.tagFLD_32 AlarmID;
        
        /// <summary>
        /// AlarmConnectState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmConnectState;
        
        /// <summary>
        /// AlarmTriggerState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmTriggerState;
        
        /// <summary>
        /// AlarmControlState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmControlState;
        
        /// <summary>
        /// AlarmActionID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmActionID;
        
        /// <summary>
        /// ActiveAlarmState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL ActiveAlarmState;
        
        /// <summary>
        /// CameraType FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 CameraType;
        
        /// <summary>
        /// Camera FIELD_GLB_32
        /// </summary>
        public SX850Lib.tagFLD_GLB_32 Camera;
        
        /// <summary>
        /// CameraConnectState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 CameraConnectState;
        
        /// <summary>
        /// CameraMenuState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL CameraMenuState;
        
        /// <summary>
        /// GroupSequenceID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 GroupSequenceID;
        
        /// <summary>
        /// GroupSequenceState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 GroupSequenceState;
        
        /// <summary>
        /// OperatorID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 OperatorID;
        
        /// <summary>
        /// OperatorState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 OperatorState;
        
        /// <summary>
        /// ServiceType FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 ServiceType;
        
        /// <summary>
        /// OperatorLevel FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 OperatorLevel;
        
        /// <summary>
        /// MonitorID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 MonitorID;
        
        /// <summary>
        /// MonitorState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 MonitorState;
        
        /// <summary>
        /// MonitorLockState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL MonitorLockState;
        
        /// <summary>
        /// TourSequence FIELD_GLB_16
        /// </summary>
        public SX850Lib.tagFLD_GLB_16 TourSequence;
        
        /// <summary>
        /// TourSequenceState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 TourSequenceState;
        
        /// <summary>
        /// OSDCamera FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDCamera;
        
        /// <summary>
        /// OSDGeneral FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDGeneral;
        
        /// <summary>
        /// OSDMonitor FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDMonitor;
        
        /// <summary>
        /// OSDDateTime FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDDateTime;
        
        /// <summary>
        /// VCRID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 VCRID;
        
        /// <summary>
        /// VCRStatus FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 VCRStatus;
        
        /// <summary>
        /// VCRConnectState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 VCRConnectState;
        
        /// <summary>
        /// WiperState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL WiperState;
        
        /// <summary>
        /// DefrosterState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL DefrosterState;
        
        /// <summary>
        /// Aux1State FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL Aux1State;
        
        /// <summary>
        /// Aux2State FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL Aux2State;
        
        /// <summary>
        /// NDRFlag FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL NDRFlag;
    }
    
    [StructLayoutAttribute(LayoutKind.Sequential, Pack=4)]
    public struct tagSYS3
    {
        
        /// <summary>
        /// Request FIELD_REQ
        /// </summary>
        public SX850Lib.tagFLD_REQ Request;
        
        /// <summary>
        /// AreaNumber FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AreaNumber;
        
        /// <summary>
        /// UnitID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 UnitID;
        
        /// <summary>
        /// AlarmID FIELD_32
        /// </summary>
        public SX850Lib.tagFLD_32 AlarmID;
        
        /// <summary>
        /// AlarmConnectState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmConnectState;
        
        /// <summary>
        /// AlarmTriggerState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmTriggerState;
        
        /// <summary>
        /// AlarmControlState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmControlState;
        
        /// <summary>
        /// AlarmActionID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 AlarmActionID;
        
        /// <summary>
        /// ActiveAlarmState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL ActiveAlarmState;
        
        /// <summary>
        /// CameraType FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 CameraType;
        
        /// <summary>
        /// Camera FIELD_GLB_32
        /// </summary>
        public SX850Lib.tagFLD_GLB_32 Camera;
        
        /// <summary>
        /// CameraConnectState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 CameraConnectState;
        
        /// <summary>
        /// CameraMenuState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL CameraMenuState;
        
        /// <summary>
        /// GroupSequenceID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 GroupSequenceID;
        
        /// <summary>
        /// GroupSequenceState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 GroupSequenceState;
        
        /// <summary>
        /// OperatorID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 OperatorID;
        
        /// <summary>
        /// OperatorState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 OperatorState;
        
        /// <summary>
        /// ServiceType FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 ServiceType;
        
        /// <summary>
        /// OperatorLevel FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 OperatorLevel;
        
        /// <summary>
        /// MonitorID FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 MonitorID;
        
        /// <summary>
        /// MonitorState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 MonitorState;
        
        /// <summary>
        /// MonitorLockState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL MonitorLockState;
        
        /// <summary>
        /// TourSequence FIELD_GLB_16
        /// </summary>
        public SX850Lib.tagFLD_GLB_16 TourSequence;
        
        /// <summary>
        /// TourSequenceState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 TourSequenceState;
        
        /// <summary>
        /// OSDCamera FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDCamera;
        
        /// <summary>
        /// OSDGeneral FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDGeneral;
        
        /// <summary>
        /// OSDMonitor FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDMonitor;
        
        /// <summary>
        /// OSDDateTime FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL OSDDateTime;
        
        /// <summary>
        /// DVR FIELD_GLB_32
        /// </summary>
        public SX850Lib.tagFLD_GLB_32 DVR;
        
        /// <summary>
        /// DVRConnectState FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 DVRConnectState;
        
        /// <summary>
        /// DVRAlarmStatus FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 DVRAlarmStatus;
        
        /// <summary>
        /// DVRListedState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL DVRListedState;
        
        /// <summary>
        /// DVRPlayStatus FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 DVRPlayStatus;
        
        /// <summary>
        /// DVRRecordState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL DVRRecordState;
        
        /// <summary>
        /// DVRSearchStatus FIELD_16
        /// </summary>
        public SX850Lib.tagFLD_16 DVRSearchStatus;
        
        /// <summary>
        /// DVRSetupState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL DVRSetupState;
        
        /// <summary>
        /// WiperState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL WiperState;
        
        /// <summary>
        /// DefrosterState FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL DefrosterState;
        
        /// <summary>
        /// Aux1State FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL Aux1State;
        
        /// <summary>
        /// Aux2State FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL Aux2State;
        
        /// <summary>
        /// NDRFlag FIELD_BOOL
        /// </summary>
        public SX850Lib.tagFLD_BOOL NDRFlag;
    }
    
    [StructLayoutAttribute(LayoutKind.Sequential, Pack=4)]
    public struct tagVL
    {
        
        /// <summary>
        /// ulDeviceID FIELD_32
        /// </summary>
        public uint ulDeviceID;
        
        /// <summary>
        /// byDeviceType FIELD_8
        /// </summary>
        public byte byDeviceType;
        
        /// <summary>
        /// byDeviceState FIELD_8
        /// </summary>
        public byte byDeviceState;
    }
}
#pragma warning restore 1591
