#pragma warning disable CS1591

namespace SX850Lib
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ISX850Event2a_DInputStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event2a_DInputStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagDI2 DIStatus);
    
    /// <summary>
    /// ISX850Event2a_ErrorStateEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event2a_ErrorStateEventHandler([In] tagFLD_16 ErrorInfo, [In] tagFLD_REQ RequestFailed);
    
    /// <summary>
    /// ISX850Event2a_NumberOfPFWEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event2a_NumberOfPFWEventHandler([In] tagFLD_REQ Request, [In] ushort uPFWCount);
    
    /// <summary>
    /// ISX850Event2a_SequenceStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event2a_SequenceStatusEventHandler([In] ref tagSEQ SeqStatus, [In] ushort uSteps, [In] ref tagSTEP StepState);
    
    /// <summary>
    /// ISX850Event2a_SystemStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event2a_SystemStatusEventHandler([In] ref tagSYS2 SysStatus);
    
    /// <summary>
    /// ISX850Event2a_TerminationEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event2a_TerminationEventHandler([In] tagFLD_16 Reason);
    
    /// <summary>
    /// ISX850Event2a_VLossStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event2a_VLossStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagVL VLStatus);
    
    /// <summary>
    /// ISX850Event3 Interface
    /// </summary>
    [Guid("53FA6E2A-7BC6-4FFC-AB0A-41500ABCDB93")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ISX850Event3
    {
        /// <summary>
        /// ISX850Event3 keeps ISX850Event2a's callback order and parameter types. Only SystemStatus
        /// changes. InternalCall without MethodCodeType has the same effect here as in the other
        /// interfaces: the runtime supplies the body as a call through the COM vtable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AlarmStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagALM AlmStatus);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DBChanged([In] ushort uArraySize, [In] ref tagFLD_16 DBInfo);
        
        /// <summary>
        /// Like ISX850Event2a, this callback takes tagDI2 records, with uArraySize as their count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DInputStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagDI2 DIStatus);
        
        /// <summary>
        /// The failed request's tagFLD_REQ arrives by value together with the tagFLD_16 error
        /// information, so a sink can match the error to the request it reports on.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ErrorState([In] tagFLD_16 ErrorInfo, [In] tagFLD_REQ RequestFailed);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void NumberOfPFW([In] tagFLD_REQ Request, [In] ushort uPFWCount);
        
        /// <summary>
        /// uSteps gives how many tagSTEP records come with the tagSEQ status record.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SequenceStatus([In] ref tagSEQ SeqStatus, [In] ushort uSteps, [In] ref tagSTEP StepState);
        
        /// <summary>
        /// The only signature that differs from ISX850Event2a: the system status record here is
        /// tagSYS3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SystemStatus([In] ref tagSYS3 SysStatus);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Termination([In] tagFLD_16 Reason);
        
        /// <summary>
        /// Same as in the earlier sinks: a tagFLD_REQ, a count, and a by-reference tagVL record.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void VLossStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagVL VLStatus);
    }
    
    /// <summary>
    /// ISX850Event3_AlarmStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event3_AlarmStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagALM AlmStatus);
    
    /// <summary>
    /// ISX850Event3_DBChangedEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event3_DBChangedEventHandler([In] ushort uArraySize, [In] ref tagFLD_16 DBInfo);
    
    /// <summary>
    /// ISX850Event3_DInputStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event3_DInputStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagDI2 DIStatus);
    
    /// <summary>
    /// ISX850Event3_ErrorStateEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event3_ErrorStateEventHandler([In] tagFLD_16 ErrorInfo, [In] tagFLD_REQ RequestFailed);
    
    /// <summary>
    /// ISX850Event3_NumberOfPFWEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event3_NumberOfPFWEventHandler([In] tagFLD_REQ Request, [In] ushort uPFWCount);
    
    /// <summary>
    /// ISX850Event3_SequenceStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event3_SequenceStatusEventHandler([In] ref tagSEQ SeqStatus, [In] ushort uSteps, [In] ref tagSTEP StepState);
    
    /// <summary>
    /// ISX850Event3_SystemStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event3_SystemStatusEventHandler([In] ref tagSYS3 SysStatus);
    
    /// <summary>
    /// ISX850Event3_TerminationEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event3_TerminationEventHandler([In] tagFLD_16 Reason);
    
    /// <summary>
    /// ISX850Event3_VLossStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event3_VLossStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagVL VLStatus);
    
    /// <summary>
    /// ISX850Event_AlarmStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event_AlarmStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagALM AlmStatus);
    
    /// <summary>
    /// ISX850Event_DBChangedEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event_DBChangedEventHandler([In] ushort uArraySize, [In] ref tagFLD_16 DBInfo);
    
    /// <summary>
    /// ISX850Event_DInputStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event_DInputStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagDI DIStatus);
    
    /// <summary>
    /// ISX850Event_ErrorStateEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event_ErrorStateEventHandler([In] tagFLD_16 ErrorInfo, [In] tagFLD_REQ RequestFailed);
    
    /// <summary>
    /// ISX850Event_NumberOfPFWEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event_NumberOfPFWEventHandler([In] tagFLD_REQ Request, [In] ushort uPFWCount);
    
    /// <summary>
    /// ISX850Event_SequenceStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event_SequenceStatusEventHandler([In] ref tagSEQ SeqStatus, [In] ushort uSteps, [In] ref tagSTEP StepState);
    
    /// <summary>
    /// ISX850Event_SystemStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event_SystemStatusEventHandler([In] ref tagSYS SysStatus);
    
    /// <summary>
    /// ISX850Event_TerminationEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event_TerminationEventHandler([In] tagFLD_16 Reason);
    
    /// <summary>
    /// ISX850Event_VLossStatusEventHandler
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event_VLossStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagVL VLStatus);
    
    /// <summary>
    /// ISX850Info Interface
    /// </summary>
    [Guid("A2C12841-DB0A-11D3-BD73-0008C70A81C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ISX850Info
    {
        /// <summary>
        /// The interface is IUnknown-based, so each notification property is written as a get_
        /// method with an out parameter followed directly by its set_ method, matching the native
        /// slot order. The flag is a ushort, not a bool, so the value passes through without
        /// VARIANT_BOOL conversion.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_AlarmNotify(out ushort pbAlarmNotify);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_AlarmNotify([In] ushort bAlarmNotify);
        
        /// <summary>
        /// uArraySize counts the alarm identifiers that start at pulAlarmID. For a uint array ids
        /// of three elements, the call passes 3 and ref ids[0]. Because uint is blittable, the
        /// native side receives the address of the array's first element.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AlarmStatusRequest([In] ushort uArraySize, [In] ref uint pulAlarmID, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_DBChangeNotify(out ushort pbDBNotify);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_DBChangeNotify([In] ushort bDBNotify);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_DInputNotify(out ushort pbDINotify);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_DInputNotify([In] ushort bDINotify);
        
        /// <summary>
        /// Follows the same count-plus-first-element pattern, but digital input identifiers are
        /// ushort, not uint. A ushort array is therefore needed, with ref on its first element.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DIStatusRequest([In] ushort uArraySize, [In] ref ushort puDInputID, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_VLossNotify(out ushort pbVLNotify);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_VLossNotify([In] ushort bVLNotify);
        
        /// <summary>
        /// Uses the same count-plus-address pattern over uint device identifiers, with byDeviceType
        /// as an extra argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void VLStatusRequest([In] ushort uArraySize, [In] ref uint pulDeviceID, [In] byte byDeviceType, out ushort puRequestID);
    }
    
    /// <summary>
    /// ISX850Monitor Interface
    /// </summary>
    [Guid("A12436C3-D8BD-11D3-BD73-0008C70A81C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ISX850Monitor
    {
        /// <summary>
        /// The four on-screen-display switches travel as ushort values, not bool, so the caller
        /// chooses their exact numeric values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MonitorControl([In] ushort bCameraOSD, [In] ushort bGeneralOSD, [In] ushort bMonStatusOSD, [In] ushort bDateTimeOSD, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MonitorLock([In] ushort bLockEnable, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MonitorSelect([In] byte bySelectMode, [In] ushort uMonitorID, out ushort puRequestID);
        
        /// <summary>
        /// Unlike most commands, which return a ushort, this one returns its request identifier as
        /// a four-byte int, and its screen and layout arguments are signed shorts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MonitorMultiScreenSelect([In] short bScreen, [In] short bLayout, out int puRequestID);
        
        /// <summary>
        /// wszMonitorIDList is marshalled as a null-terminated UTF-16 string, and the callee only
        /// reads it. The marshaller builds a temporary native copy for the call and releases it
        /// afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DVRPlaySyncControl([In] ushort uControlCode, [In] [MarshalAs(UnmanagedType.LPWStr)] string wszMonitorIDList, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void NWCameraAudio([In] ushort uControlCode, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MonCamDVRRequest([In] [MarshalAs(UnmanagedType.LPWStr)] string wszMonitorIDList, out ushort puRequestID);
        
        /// <summary>
        /// Five separate ushort switches go out in one request, so a single call sets all five
        /// detection options together.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AVMDControl([In] ushort fIntruderDet, [In] ushort fIntruderDetAlm, [In] ushort fIntruderDetTrack, [In] ushort fObjectAb, [In] ushort fFaceDet, out ushort puRequestID);
    }
    
    /// <summary>
    /// ISX850Operator Interface
    /// </summary>
    [Guid("A12436C4-D8BD-11D3-BD73-0008C70A81C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ISX850Operator
    {
        /// <summary>
        /// The area is identified by one byte, so only area numbers 0 through 255 can be passed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AreaSelect([In] byte byAreaNumber, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LogOff(out ushort puRequestID);
        
        /// <summary>
        /// The password is a numeric uint here. LogOnByName below takes the operator name and
        /// password as UTF-16 strings.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LogOn([In] ushort uOperatorID, [In] uint ulPassword, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LogOnByName([In] [MarshalAs(UnmanagedType.LPWStr)] string wszOperatorName, [In] [MarshalAs(UnmanagedType.LPWStr)] string wszPasswordString, out ushort puRequestID);
    }
    
    /// <summary>
    /// ISX850Recorder Interface
    /// </summary>
    [Guid("A12436C5-D8BD-11D3-BD73-0008C70A81C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ISX850Recorder
    {
        /// <summary>
        /// Recorder commands: the control code is a byte and the recorder identifier a ushort.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void VCRControl([In] byte byControlCode, [In] ushort uVCRID, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void VCRSelect([In] byte bySelectMode, [In] ushort uVCRID, out ushort puRequestID);
    }
    
    /// <summary>
    /// ISX850Sequence Interface
    /// </summary>
    [Guid("A12436C6-D8BD-11D3-BD73-0008C70A81C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ISX850Sequence
    {
        /// <summary>
        /// Both the sequence type and the control code are single bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SequenceControl([In] byte bySequenceType, [In] byte byControlCode, out ushort puRequestID);
        
        /// <summary>
        /// uSteps counts the tagSTEP records passed by reference through puStepStatus. The same
        /// count-and-record pattern appears in the SequenceStatus callback of the event sinks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SequenceProgram([In] byte bySequenceType, [In] ushort uProgSequenceID, [In] ushort uSteps, [In] ref tagSTEP puStepStatus, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ProgramSequenceRequest([In] byte bySequenceType, [In] ushort uProgSequenceID, out ushort puRequestID);
        
        /// <summary>
        /// The direction is a single byte, and the sequence identifier is a ushort.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SequenceSelect([In] byte bySequenceType, [In] byte bySelectMode, [In] byte byDirection, [In] ushort uSequenceID, out ushort puRequestID);
    }
    
    /// <summary>
    /// ISX850Sequence2 Interface
    /// </summary>
    [Guid("7B76B41C-6E99-4702-8A37-83511D70FE39")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ISX850Sequence2 : SX850Lib.ISX850Sequence
    {
        /// <summary>
        /// ISX850Sequence2 redeclares the four ISX850Sequence methods with new, in their base
        /// order, because a ComImport interface does not inherit its base's vtable slots.
        /// GlobalCameraSelect in ISX850Camera2 relies on the same arrangement.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SequenceControl([In] byte bySequenceType, [In] byte byControlCode, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SequenceProgram([In] byte bySequenceType, [In] ushort uProgSequenceID, [In] ushort uSteps, [In] ref tagSTEP puStepStatus, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void ProgramSequenceRequest([In] byte bySequenceType, [In] ushort uProgSequenceID, out ushort puRequestID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void SequenceSelect([In] byte bySequenceType, [In] byte bySelectMode, [In] byte byDirection, [In] ushort uSequenceID, out ushort puRequestID);
        
        /// <summary>
        /// Extends SequenceSelect's arguments with byAreaNumber and uUnitID, placed before
        /// uSequenceID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GlobalSequenceSelect([In] byte bySequenceType, [In] byte bySelectMode, [In] byte byDirection, [In] byte byAreaNumber, [In] ushort uUnitID, [In] ushort uSequenceID, out ushort puRequestID);
    }
    
    /// <summary>
    /// ISX850Service Interface
    /// </summary>
    [Guid("A12436C7-D8BD-11D3-BD73-0008C70A81C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ISX850Service
    {
        /// <summary>
        /// Takes no input: the only result is the request identifier written to puRequestID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LinkStatus(out ushort puRequestID);
        
        /// <summary>
        /// The service type, control code and action are bytes, and uControlData is a ushort.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ServiceSelect([In] byte byServiceType, [In] byte byControlCode, [In] byte byAction, [In] ushort uControlData, out ushort puRequestID);
        
        /// <summary>
        /// The requested kind is a single byte, and the request identifier comes back as in the
        /// other commands.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SystemRequest([In] byte byRequestType, out ushort puRequestID);
    }
    
    /// <summary>
    /// ISX850Settings Interface
    /// </summary>
    [Guid("EB1AAF62-19FA-11D4-BD73-0008C70A81C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ISX850Settings
    {
        /// <summary>
        /// Close comes first in this interface's vtable. Its effect on the other settings cannot be
        /// seen from this declaration.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Close();
        
        /// <summary>
        /// The caller supplies the buffer: for example, it creates new StringBuilder(64) and passes
        /// nMaxSize 64. The marshaller sizes the native buffer from the builder's capacity and
        /// copies the text back after the call. Because nMaxSize is a short, the value passed can
        /// be at most 32767.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_LocalIPAddress([In] short nMaxSize, [In] [Out] [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder wszLocalIPAddress);
        
        /// <summary>
        /// The setter takes a plain string, marshalled as a null-terminated UTF-16 copy, so it
        /// needs no buffer or size argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_LocalIPAddress([In] [MarshalAs(UnmanagedType.LPWStr)] string wszLocalIPAddress);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_RemoteIPAddress([In] short nMaxSize, [In] [Out] [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder wszRemoteIPAddress);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_RemoteIPAddress([In] [MarshalAs(UnmanagedType.LPWStr)] string wszRemoteIPAddress);
        
        /// <summary>
        /// The controller identifier is a ushort and is read and written through this get_/set_
        /// pair.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_ControllerID(out ushort puControllerID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_ControllerID([In] ushort uControllerID);
        
        /// <summary>
        /// InQueue has a getter but no setter. MaxQueue and Retries below are byte values, limited
        /// to 0 through 255.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_InQueue(out byte pbyInQueue);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_MaxQueue(out byte pbyMaxQueue);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_MaxQueue([In] byte byMaxQueue);
        
        /// <summary>
        /// The reply wait is a ushort. The unit it is measured in cannot be seen from these
        /// declarations.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_MaxReplyWait(out ushort puMaxReplyWait);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_MaxReplyWait([In] ushort uMaxReplyWait);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_Retries(out byte pbyRetries);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_Retries([In] byte byRetries);
        
        /// <summary>
        /// FileVersion and SystemVersion are read-only. Both use the same caller-supplied
        /// StringBuilder and nMaxSize pattern as the address getters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_FileVersion([In] short nMaxSize, [In] [Out] [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder wszVersionID);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_SystemVersion([In] short nMaxSize, [In] [Out] [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder wszVersionID);
        
        /// <summary>
        /// Like the notify flags in ISX850Info, this switch is a ushort, not a bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_AllowUnLogOnErr(out ushort pbAllowUnLogOnErr);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_AllowUnLogOnErr([In] ushort bAllowUnLogOnErr);
        
        /// <summary>
        /// The screen position is a single byte, with a getter and a setter, and ends the vtable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_ScreenPosition(out byte pbyScreenPosition);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void set_ScreenPosition([In] byte byScreenPosition);
    }
    
    /// <summary>
    /// ISYS_STATUS Interface
    /// </summary>
    [Guid("444277C3-183F-11D4-BD73-0008C70A81C1")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)))]
    [ComImport()]
    public interface ISYS_STATUS
    {
        /// <summary>
        /// The flags are cast to short so that TypeLibType's short constructor is used.
        /// FDispatchable | FDual equals 0x1040, the same value ISEQ_STATUS2 gives as a literal, so
        /// this interface is dual and Reset can also be called late-bound through dispatch ID 61.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(61)]
        void Reset();
    }
    
    /// <summary>
    /// ISYS_STATUS2 Interface
    /// </summary>
    [Guid("2F0FA8D7-2632-467A-8762-BF1E7BB5C0C3")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)))]
    [ComImport()]
    public interface ISYS_STATUS2
    {
        /// <summary>
        /// A dual interface with the same shape as ISYS_STATUS, but its own IID and a Reset
        /// dispatch ID of 71.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(71)]
        void Reset();
    }
    
    /// <summary>
    /// ISYS_STATUS3 Interface
    /// </summary>
    [Guid("70E4E528-968A-44A5-AF78-0859D88FC540")]
    [TypeLibType(((short)(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)))]
    [ComImport()]
    public interface ISYS_STATUS3
    {
        // The status record's values (the fields of tagSYS3; Request, Camera, TourSequence and DVR
        // in their parts), read by the SystemStatus event's receivers. The type library's dispatch
        // IDs of these getters are not in the listing: they are numbered in declared order.
        [DispId(1)]
        int RequestID { get; }
        /// <summary>
        /// The request identifier and request type are four-byte ints, while the area number and
        /// unit identifier below are two-byte shorts.
        /// </summary>
        [DispId(2)]
        int RequestType { get; }
        [DispId(3)]
        short AreaNumber { get; }
        [DispId(4)]
        short UnitID { get; }
        /// <summary>
        /// Alarm identifiers are four-byte ints, matching the uint alarm identifiers of AlarmSelect
        /// and AlarmStatusRequest in width.
        /// </summary>
        [DispId(5)]
        int AlarmID { get; }
        [DispId(6)]
        short AlarmConnectState { get; }
        [DispId(7)]
        short AlarmTriggerState { get; }
        [DispId(8)]
        short AlarmControlState { get; }
        [DispId(9)]
        short AlarmActionID { get; }
        /// <summary>
        /// On a dual interface, a bool property marshals as a VARIANT_BOOL by default. This applies
        /// to every bool getter in this interface.
        /// </summary>
        [DispId(10)]
        bool ActiveAlarmState { get; }
        [DispId(11)]
        short CameraType { get; }
        /// <summary>
        /// The camera identifier is a four-byte int, matching the uint ulCameraID taken by the
        /// CameraSelect methods in width.
        /// </summary>
        [DispId(12)]
        int CameraID { get; }
        [DispId(13)]
        short CameraUnitID { get; }
        [DispId(14)]
        short CameraConnectState { get; }
        [DispId(15)]
        bool CameraMenuState { get; }
        [DispId(16)]
        short GroupSequenceID { get; }
        [DispId(17)]
        short GroupSequenceState { get; }
        /// <summary>
        /// The operator fields are all shorts, so OperatorID covers only -32768 through 32767, a
        /// narrower range than the ushort uOperatorID passed to LogOn.
        /// </summary>
        [DispId(18)]
        short OperatorID { get; }
        [DispId(19)]
        short OperatorState { get; }
        [DispId(20)]
        short ServiceType { get; }
        [DispId(21)]
        short OperatorLevel { get; }
        [DispId(22)]
        short MonitorID { get; }
        [DispId(23)]
        short MonitorState { get; }
        [DispId(24)]
        bool MonitorLockState { get; }
        /// <summary>
        /// The tour sequence fields carry an identifier, an area, a unit identifier and a state,
        /// each held as a short.
        /// </summary>
        [DispId(25)]
        short TourSequenceID { get; }
        [DispId(26)]
        short TourSequenceArea { get; }
        [DispId(27)]
        short TourSequenceUnitID { get; }
        [DispId(28)]
        short TourSequenceState { get; }
        /// <summary>
        /// The four OSD flags match the four ushort switches sent by MonitorControl, but they come
        /// back here as bools.
        /// </summary>
        [DispId(29)]
        bool OSDCamera { get; }
        [DispId(30)]
        bool OSDGeneral { get; }
        [DispId(31)]
        bool OSDMonitor { get; }
        [DispId(32)]
        bool OSDDateTime { get; }
        /// <summary>
        /// The DVR identifier is a four-byte int, matching the uint ulDVRID taken by DVRSelect in
        /// width.
        /// </summary>
        [DispId(33)]
        int DVRID { get; }
        [DispId(34)]
        short DVRUnitID { get; }
        [DispId(35)]
        short DVRConnectState { get; }
        [DispId(36)]
        short DVRAlarmStatus { get; }
        [DispId(37)]
        bool DVRListedState { get; }
        [DispId(38)]
        short DVRPlayStatus { get; }
        [DispId(39)]
        bool DVRRecordState { get; }
        [DispId(40)]
        short DVRSearchStatus { get; }
        [DispId(41)]
        bool DVRSetupState { get; }
        /// <summary>
        /// WiperState, DefrosterState, Aux1State and Aux2State are four separate bool flags.
        /// </summary>
        [DispId(42)]
        bool WiperState { get; }
        [DispId(43)]
        bool DefrosterState { get; }
        [DispId(44)]
        bool Aux1State { get; }
        [DispId(45)]
        bool Aux2State { get; }
        /// <summary>
        /// NDRFlag is the last getter, so its vtable slot sits directly before Reset's.
        /// </summary>
        [DispId(46)]
        bool NDRFlag { get; }
        /// <summary>
        /// For early-bound calls, each getter takes a vtable slot in declared order, and Reset
        /// follows the 46 getters. Reset's dispatch ID of 76 lies outside the getters' range of 1
        /// through 46. A getter inserted above Reset would therefore shift Reset's vtable slot but
        /// leave its dispatch ID unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(76)]
        void Reset();
    }
}
#pragma warning restore CS1591
