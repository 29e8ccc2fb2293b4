/*
 * Declares managed COM interop bindings for a device-control component: three creatable status
 * classes, one command class, and the dual interface that class implements. None of the members
 * has a managed body. Each extern member marked InternalCall is forwarded by the runtime to the
 * underlying COM object, and its DispId fixes the dispatch identifier used to reach it by late
 * binding. COSX850DispClass carries the command set and raises events through the source interface
 * named in its ComSourceInterfaces attribute. The status classes offer Reset, and the third also
 * exposes read-only status fields. Because of ComImport, constructing any of these classes asks
 * COM to create the object registered under the type's Guid, so that component must be registered
 * first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SX850Lib
{
    /// <summary>
    /// TypeLibType(2) is the FCANCREATE flag, and ClassInterface value 0 is
    /// ClassInterfaceType.None, so no extra class interface is generated and only the implemented
    /// interfaces are exposed. The source-interface string is null-separated and ends in a double
    /// null, which is the format that attribute expects. The methods here must carry the same
    /// DispIds as the matching ICOSX850Disp members, since both describe the same dispatch slots of
    /// one object.
    /// </summary>
    [ComImport, ComSourceInterfaces("SX850Lib._ICOSX850DispEvents\0\0"), TypeLibType(2), ClassInterface((short)0), Guid("71E2042E-17A4-11D4-BD73-0008C70A81C1")]
    public class COSX850DispClass : ICOSX850Disp, COSX850Disp, _ICOSX850DispEvents_Event
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xf)]
        public virtual extern int AlarmCameraControl([In] short Tilt, [In] short Pan, [In] short Focus, [In] short Zoom, [In] short Iris);
        /// <summary>
        /// Every command method returns an int produced by the COM object, not by managed code.
        /// Nothing in these declarations gives its values a meaning, so callers depend on the
        /// object's own contract for them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        public virtual extern int AlarmControl([In] short ControlCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        public virtual extern int AlarmSelect([In] short SelectMode, [In] double AlarmID);
        /// <summary>
        /// The array is passed by reference and marshalled across the COM boundary. Because the
        /// parameter is marked In, marshalling runs from caller to object only, so changes the
        /// object makes to the elements need not be copied back to the managed array.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)]
        public virtual extern int AlarmStatusRequest([In] ref Array AlarmID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        public virtual extern int AreaSelect([In] short AreaNumber);
        /// <summary>
        /// DispId(20) is decimal and equals 0x14, continuing the run after 0x13. Likewise 30 is
        /// 0x1e and 40 is 0x28, so the identifiers run without gaps from 15 to 48 across the 34
        /// commands.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
        public virtual extern int CameraControl([In] short Tilt, [In] short Pan, [In] short Focus, [In] short Zoom, [In] short Iris);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)]
        public virtual extern int CameraMenu([In] short MenuCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x16)]
        public virtual extern int CameraOperation([In] short OperationCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        public virtual extern int CameraPreset([In] short PresetMode, [In] short PresetNumber, [In] bool PositionSet);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x18)]
        public virtual extern int CameraRcvrControl([In] short ControlType, [In] bool ControlCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)]
        public virtual extern int CameraSelect([In] short SelectMode, [In] double CameraID);
        /// <summary>
        /// As with every member here, a failing HRESULT from the object is turned into an exception
        /// by the runtime. Close differs only in having no int result besides that.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1a)]
        public virtual extern void Close();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1b)]
        public virtual extern int DOutputControl([In] bool ControlCode, [In] int OutputID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1c)]
        public virtual extern int DOutputSelect([In] short SelectMode, [In] int OutputID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1d)]
        public virtual extern int DIStatusRequest([In] ref Array DInputID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(30)]
        public virtual extern int GroupPreset([In] int PresetID);
        /// <summary>
        /// Password is typed double rather than string, so this call takes a numeric password value
        /// and passes it to the object unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1f)]
        public virtual extern int LogOn([In] int OperatorID, [In] double Password);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x20)]
        public virtual extern int LogOff();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x21)]
        public virtual extern int MonitorControl([In] bool CameraOSD, [In] bool GeneralOSD, [In] bool MonStatusOSD, [In] bool DateTimeOSD);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x22)]
        public virtual extern int MonitorLock([In] bool LockEnable);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23)]
        public virtual extern int MonitorSelect([In] short SelectMode, [In] int MonitorID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x24)]
        public virtual extern int LinkStatus();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x25)]
        public virtual extern int PFWCountRequest();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x26)]
        public virtual extern int PFWPriority([In] short SelectMode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x27)]
        public virtual extern int SequenceControl([In] short SequenceType, [In] short ControlCode);
        /// <summary>
        /// Five arrays are marshalled independently. Nothing in this declaration checks their
        /// lengths or element types against one another, so any agreement between them is up to the
        /// caller and the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(40)]
        public virtual extern int SequenceProgram([In] short SequenceType, [In] int ProgSequenceID, [In] ref Array CameraID, [In] ref Array CameraPreset, [In] ref Array DwellTime, [In] ref Array Aux1Settings, [In] ref Array Aux2Settings);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x29)]
        public virtual extern int ProgramSequenceRequest([In] short SequenceType, [In] int ProgSequenceID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2a)]
        public virtual extern int SequenceSelect([In] short SequenceType, [In] short SelectMode, [In] short Direction, [In] int SequenceID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2b)]
        public virtual extern int ServiceSelect([In] short ServiceType, [In] short ControlCode, [In] short Action, [In] short ControlData);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2c)]
        public virtual extern int SystemRequest([In] short RequestType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2d)]
        public virtual extern int VCRControl([In] short ControlCode, [In] int VCRID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2e)]
        public virtual extern int VCRSelect([In] short SelectMode, [In] int VCRID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2f)]
        public virtual extern int VLStatusRequest([In] ref Array DeviceID, [In] short DeviceType);
        /// <summary>
        /// Highest command DispId, 0x30 or decimal 48. A command added later needs the identifier
        /// the COM object actually assigns, not simply the next free number, or the call reaches a
        /// different member or fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x30)]
        public virtual extern int MonitorMultiScreenSelect([In] short bScreen, [In] short bLayout);
    }
    /// <summary>
    /// Reset uses DispId 0x47 (71). The three status classes each give Reset a different
    /// identifier, so copying the attribute from one class to another would dispatch to the wrong
    /// slot.
    /// </summary>
    [ComImport, Guid("45A893AD-74FD-4E68-98A9-50071C45DA98"), TypeLibType(2), ClassInterface((short)0)]
    public class COSYS_STATUS2Class : ISYS_STATUS2, COSYS_STATUS2
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x47)]
        public virtual extern void Reset();
    }
    /// <summary>
    /// Beyond Reset, this class exposes read-only properties whose getters are InternalCall. Each
    /// property read is therefore a call into the COM object, and no value is stored on the managed
    /// side.
    /// </summary>
    [ComImport, Guid("2EABDC2E-C792-43F7-94EC-94D52A81C7F8"), ClassInterface((short)0), TypeLibType(2)]
    public class COSYS_STATUS3Class : ISYS_STATUS3, COSYS_STATUS3
    {
        // The status record's getters of ISYS_STATUS3
        [DispId(1)]
        public virtual extern int RequestID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Property DispIds run from 1 to 46 in declaration order, while Reset sits apart at 0x4c
        /// (76), so a property and the method never share an identifier.
        /// </summary>
        [DispId(2)]
        public virtual extern int RequestType { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(3)]
        public virtual extern short AreaNumber { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(4)]
        public virtual extern short UnitID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The fields use three types. RequestID, RequestType, AlarmID, CameraID and DVRID are int,
        /// the on/off states are bool, and the rest are short. The COM object fixes these types, so
        /// a reader must not assume a wider or narrower one.
        /// </summary>
        [DispId(5)]
        public virtual extern int AlarmID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(6)]
        public virtual extern short AlarmConnectState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(7)]
        public virtual extern short AlarmTriggerState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(8)]
        public virtual extern short AlarmControlState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(9)]
        public virtual extern short AlarmActionID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(10)]
        public virtual extern bool ActiveAlarmState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(11)]
        public virtual extern short CameraType { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(12)]
        public virtual extern int CameraID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(13)]
        public virtual extern short CameraUnitID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(14)]
        public virtual extern short CameraConnectState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(15)]
        public virtual extern bool CameraMenuState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(16)]
        public virtual extern short GroupSequenceID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(17)]
        public virtual extern short GroupSequenceState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(18)]
        public virtual extern short OperatorID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(19)]
        public virtual extern short OperatorState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(20)]
        public virtual extern short ServiceType { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(21)]
        public virtual extern short OperatorLevel { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(22)]
        public virtual extern short MonitorID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(23)]
        public virtual extern short MonitorState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(24)]
        public virtual extern bool MonitorLockState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(25)]
        public virtual extern short TourSequenceID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(26)]
        public virtual extern short TourSequenceArea { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(27)]
        public virtual extern short TourSequenceUnitID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(28)]
        public virtual extern short TourSequenceState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(29)]
        public virtual extern bool OSDCamera { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(30)]
        public virtual extern bool OSDGeneral { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(31)]
        public virtual extern bool OSDMonitor { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(32)]
        public virtual extern bool OSDDateTime { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(33)]
        public virtual extern int DVRID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(34)]
        public virtual extern short DVRUnitID { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(35)]
        public virtual extern short DVRConnectState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(36)]
        public virtual extern short DVRAlarmStatus { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(37)]
        public virtual extern bool DVRListedState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(38)]
        public virtual extern short DVRPlayStatus { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(39)]
        public virtual extern bool DVRRecordState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(40)]
        public virtual extern short DVRSearchStatus { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(41)]
        public virtual extern bool DVRSetupState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(42)]
        public virtual extern bool WiperState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(43)]
        public virtual extern bool DefrosterState { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(44)]
        public virtual extern bool Aux1State { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(45)]
        public virtual extern bool Aux2State { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Every property here has a getter only, so callers cannot write a status value. Reset is
        /// the only member this class declares that is not a read.
        /// </summary>
        [DispId(46)]
        public virtual extern bool NDRFlag { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x4c)]
        public virtual extern void Reset();
    }
    /// <summary>
    /// Reset here uses DispId 0x3d (61), distinct from 0x47 and 0x4c on the other two status
    /// classes. The attributes are listed in a different order than on those classes, which has no
    /// effect.
    /// </summary>
    [ComImport, Guid("444277C4-183F-11D4-BD73-0008C70A81C1"), TypeLibType(2), ClassInterface((short)0)]
    public class COSYS_STATUSClass : ISYS_STATUS, COSYS_STATUS
    {
        // Methods
        [DispId(0x3d), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();
    }
    /// <summary>
    /// TypeLibType 0x1040 combines FDUAL (0x40) and FDISPATCHABLE (0x1000). With no InterfaceType
    /// attribute, the runtime also treats the interface as dual, so it can be called through its
    /// vtable or by DispId through IDispatch. Its members and DispIds match COSX850DispClass one
    /// for one, in the same order.
    /// </summary>
    [ComImport, Guid("71E2042D-17A4-11D4-BD73-0008C70A81C1"), TypeLibType(0x1040)]
    public interface ICOSX850Disp
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xf)]
        int AlarmCameraControl([In] short Tilt, [In] short Pan, [In] short Focus, [In] short Zoom, [In] short Iris);
        /// <summary>
        /// Because the interface is dual, the order of the declarations fixes the vtable slots.
        /// Reordering members would send early-bound calls to the wrong native method even if every
        /// DispId stayed correct. The order of the attributes on each member does not matter.
        /// </summary>
        [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall)]
        int AlarmControl([In] short ControlCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        int AlarmSelect([In] short SelectMode, [In] double AlarmID);
        [DispId(0x12), MethodImpl(MethodImplOptions.InternalCall)]
        int AlarmStatusRequest([In] ref Array AlarmID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        int AreaSelect([In] short AreaNumber);
        [DispId(20), MethodImpl(MethodImplOptions.InternalCall)]
        int CameraControl([In] short Tilt, [In] short Pan, [In] short Focus, [In] short Zoom, [In] short Iris);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)]
        int CameraMenu([In] short MenuCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x16)]
        int CameraOperation([In] short OperationCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        int CameraPreset([In] short PresetMode, [In] short PresetNumber, [In] bool PositionSet);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        int CameraRcvrControl([In] short ControlType, [In] bool ControlCode);
        [DispId(0x19), MethodImpl(MethodImplOptions.InternalCall)]
        int CameraSelect([In] short SelectMode, [In] double CameraID);
        /// <summary>
        /// Close is the only member of this interface declared void; every other one returns the
        /// object's int result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1a)]
        void Close();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1b)]
        int DOutputControl([In] bool ControlCode, [In] int OutputID);
        [DispId(0x1c), MethodImpl(MethodImplOptions.InternalCall)]
        int DOutputSelect([In] short SelectMode, [In] int OutputID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1d)]
        int DIStatusRequest([In] ref Array DInputID);
        [DispId(30), MethodImpl(MethodImplOptions.InternalCall)]
        int GroupPreset([In] int PresetID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1f)]
        int LogOn([In] int OperatorID, [In] double Password);
        [DispId(0x20), MethodImpl(MethodImplOptions.InternalCall)]
        int LogOff();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x21)]
        int MonitorControl([In] bool CameraOSD, [In] bool GeneralOSD, [In] bool MonStatusOSD, [In] bool DateTimeOSD);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x22)]
        int MonitorLock([In] bool LockEnable);
        [DispId(0x23), MethodImpl(MethodImplOptions.InternalCall)]
        int MonitorSelect([In] short SelectMode, [In] int MonitorID);
        [DispId(0x24), MethodImpl(MethodImplOptions.InternalCall)]
        int LinkStatus();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x25)]
        int PFWCountRequest();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x26)]
        int PFWPriority([In] short SelectMode);
        [DispId(0x27), MethodImpl(MethodImplOptions.InternalCall)]
        int SequenceControl([In] short SequenceType, [In] short ControlCode);
        /// <summary>
        /// The five arrays of SequenceProgram are marked In and passed by reference like the other
        /// array parameters. Any change the object makes to them need not come back to the caller.
        /// </summary>
        [DispId(40), MethodImpl(MethodImplOptions.InternalCall)]
        int SequenceProgram([In] short SequenceType, [In] int ProgSequenceID, [In] ref Array CameraID, [In] ref Array CameraPreset, [In] ref Array DwellTime, [In] ref Array Aux1Settings, [In] ref Array Aux2Settings);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x29)]
        int ProgramSequenceRequest([In] short SequenceType, [In] int ProgSequenceID);
        [DispId(0x2a), MethodImpl(MethodImplOptions.InternalCall)]
        int SequenceSelect([In] short SequenceType, [In] short SelectMode, [In] short Direction, [In] int SequenceID);
        [DispId(0x2b), MethodImpl(MethodImplOptions.InternalCall)]
        int ServiceSelect([In] short ServiceType, [In] short ControlCode, [In] short Action, [In] short ControlData);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2c)]
        int SystemRequest([In] short RequestType);
        [DispId(0x2d), MethodImpl(MethodImplOptions.InternalCall)]
        int VCRControl([In] short ControlCode, [In] int VCRID);
        [DispId(0x2e), MethodImpl(MethodImplOptions.InternalCall)]
        int VCRSelect([In] short SelectMode, [In] int VCRID);
        [DispId(0x2f), MethodImpl(MethodImplOptions.InternalCall)]
        int VLStatusRequest([In] ref Array DeviceID, [In] short DeviceType);
        /// <summary>
        /// Last vtable slot of the interface. A member added later must go after it so that the
        /// earlier slot positions stay where the COM object expects them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x30)]
        int MonitorMultiScreenSelect([In] short bScreen, [In] short bLayout);
    }
}
