/*
 * Declares runtime-callable wrappers for two versions of a COM dispatch object, so managed code
 * can create the object with new and invoke its operations as ordinary method calls. Each extern
 * member has no managed body; the runtime forwards every call, with its arguments marshalled, to
 * the COM object created from the class GUID. The second class extends the first with DVR,
 * network-camera, detection and name-based log-on operations, adds a leading CType argument to the
 * camera movement calls, and declares nine events raised from the COM side. Both classes share
 * many method names but not dispatch ids, so a member's DispId only has meaning within its own
 * class.
 */
namespace SX850Lib
{

    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Creating an instance with new asks COM to activate the object whose CLSID is in the Guid
    /// attribute, and it throws at runtime if that class is not registered on the machine.
    /// ClassInterfaceType.None means no extra class interface is generated, so callers reach
    /// members through this class or the interfaces it lists. The ComSourceInterfaces string names
    /// the outgoing event interface, and the double null terminator ends that list, so it has to
    /// stay in place.
    /// </summary>
    [ComImport()]
    [Guid("973CA587-EA4A-440B-8D1F-2F31547C53AC")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("SX850Lib._ICOSX850Disp2Events\0\0")]
    public class COSX850Disp2Class : ICOSX850Disp2, COSX850Disp2, _ICOSX850Disp2Events_Event
    {

        /// <summary>
        /// Takes one short per axis and no camera-type argument. The Disp3 version inserts CType as
        /// the first parameter, so a call moved between the two classes needs that extra leading
        /// value, or every axis value would shift by one position.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AlarmCameraControl([In()] short Tilt, [In()] short Pan, [In()] short Focus, [In()] short Zoom, [In()] short Iris);

        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AlarmControl([In()] short ControlCode);

        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AlarmSelect([In()] short SelectMode, [In()] int AlarmID);

        /// <summary>
        /// Because the parameter is by reference, the caller must hold the array in a variable
        /// typed System.Array. A literal or a computed expression cannot be passed directly.
        /// Nothing in this wrapper checks the array's length or element type before the call.
        /// </summary>
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AlarmStatusRequest([In()] ref System.Array AlarmID);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AreaSelect([In()] short AreaNumber);

        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraControl([In()] short Tilt, [In()] short Pan, [In()] short Focus, [In()] short Zoom, [In()] short Iris);

        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraMenu([In()] short MenuCode);

        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraOperation([In()] short OperationCode);

        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraPreset([In()] short PresetMode, [In()] short PresetNumber, [In()] bool PositionSet);

        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraRcvrControl([In()] short ControlType, [In()] bool ControlCode);

        /// <summary>
        /// UnitID is a short but CameraID is an int, so camera numbers above 32767 fit here while
        /// unit numbers do not.
        /// </summary>
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraSelect([In()] short SelectMode, [In()] short UnitID, [In()] int CameraID);

        /// <summary>
        /// Close is the only member in either class that returns nothing, so no result code comes
        /// back from it. As with the other calls, a failing HRESULT from the COM object surfaces as
        /// a COMException rather than a return value.
        /// </summary>
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Close();

        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DOutputControl([In()] bool ControlCode, [In()] int OutputID);

        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DOutputSelect([In()] short SelectMode, [In()] int OutputID);

        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DIStatusRequest([In()] ref System.Array DInputID);

        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GroupPreset([In()] short PresetID);

        /// <summary>
        /// The int result is whatever the COM object returns. Nothing in this wrapper interprets
        /// it, so callers decide which values mean success. The same holds for every other
        /// int-returning member in both classes.
        /// </summary>
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LogOn([In()] int OperatorID, [In()] double Password);

        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LogOff();

        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int MonitorControl([In()] bool CameraOSD, [In()] bool GeneralOSD, [In()] bool MonStatusOSD, [In()] bool DateTimeOSD);

        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int MonitorLock([In()] bool LockEnable);

        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int MonitorSelect([In()] short SelectMode, [In()] short MonitorID);

        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LinkStatus();

        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int PFWCountRequest();

        [DispId(38)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int PFWPriority([In()] short SelectMode);

        [DispId(39)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SequenceControl([In()] short SequenceType, [In()] short ControlCode);

        /// <summary>
        /// Takes five arrays, each by reference, so each must be held in its own System.Array
        /// variable. Their meaning and required lengths are decided by the COM object and are not
        /// checked here.
        /// </summary>
        [DispId(40)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SequenceProgram([In()] short SequenceType, [In()] short ProgSequenceID, [In()] ref System.Array CameraID, [In()] ref System.Array CameraPreset, [In()] ref System.Array DwellTime, [In()] ref System.Array Aux1Settings, [In()] ref System.Array Aux2Settings);

        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int ProgramSequenceRequest([In()] short SequenceType, [In()] short ProgSequenceID);

        /// <summary>
        /// All six arguments are shorts, so the compiler cannot catch two values passed in the
        /// wrong order. For example, swapping AreaNumber and UnitID still compiles and sends wrong
        /// values to the COM object.
        /// </summary>
        [DispId(42)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SequenceSelect([In()] short SequenceType, [In()] short SelectMode, [In()] short Direction, [In()] short AreaNumber, [In()] short UnitID, [In()] short SequenceID);

        [DispId(43)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int ServiceSelect([In()] short ServiceType, [In()] short ControlCode, [In()] short Action, [In()] short ControlData);

        [DispId(44)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SystemRequest([In()] short RequestType);

        /// <summary>
        /// Only Disp2 has VCR members; code moved to COSX850Disp3Class has to drop VCRControl and
        /// VCRSelect calls.
        /// </summary>
        [DispId(45)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCRControl([In()] short ControlCode, [In()] int VCRID);

        [DispId(46)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCRSelect([In()] short SelectMode, [In()] int VCRID);

        [DispId(47)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VLStatusRequest([In()] ref System.Array DeviceID, [In()] short DeviceType);

        /// <summary>
        /// Carries DispId 48 here but 55 in Disp3, so copying ids between the classes would
        /// dispatch to a different operation.
        /// </summary>
        [DispId(48)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int MonitorMultiScreenSelect([In()] short bScreen, [In()] short bLayout);
    }

    /// <summary>
    /// Has its own CLSID and names _ICOSX850Disp3Events as its event source, so it activates a
    /// different COM class from COSX850Disp2Class. The two wrappers cannot be cast to each other,
    /// and each instance is a separate COM object.
    /// </summary>
    [ComImport()]
    [Guid("F260BEB2-4F70-47EC-BE65-4C34944EE100")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("SX850Lib._ICOSX850Disp3Events\0\0")]
    public class COSX850Disp3Class : ICOSX850Disp3, COSX850Disp3, _ICOSX850Disp3Events_Event
    {
        /// <summary>
        /// Each extern event gets its add and remove accessors from the runtime, which connects the
        /// handler to the matching method of the event interface named in ComSourceInterfaces. The
        /// argument list of each event is fixed by its handler delegate type, not by anything in
        /// this class.
        /// </summary>
        public virtual extern event _ICOSX850Disp3Events_AlarmStatusEventHandler AlarmStatus;
        public virtual extern event _ICOSX850Disp3Events_DBChangedEventHandler DBChanged;
        public virtual extern event _ICOSX850Disp3Events_DInputStatusEventHandler DInputStatus;
        public virtual extern event _ICOSX850Disp3Events_ErrorStateEventHandler ErrorState;
        public virtual extern event _ICOSX850Disp3Events_NumberOfPFWEventHandler NumberOfPFW;
        public virtual extern event _ICOSX850Disp3Events_SequenceStatusEventHandler SequenceStatus;
        public virtual extern event _ICOSX850Disp3Events_SystemStatusEventHandler SystemStatus;
        public virtual extern event _ICOSX850Disp3Events_TerminationEventHandler Termination;
        public virtual extern event _ICOSX850Disp3Events_VLossStatusEventHandler VLossStatus;


        /// <summary>
        /// CType comes first, then the same five axis values as in Disp2. Callers ported from Disp2
        /// must add this leading argument, or Tilt would be read as CType and each later value
        /// would shift by one place.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AlarmCameraControl([In()] short CType, [In()] short Tilt, [In()] short Pan, [In()] short Focus, [In()] short Zoom, [In()] short Iris);

        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AlarmControl([In()] short ControlCode);

        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AlarmSelect([In()] short SelectMode, [In()] int AlarmID);

        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AlarmStatusRequest([In()] ref System.Array AlarmID);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AreaSelect([In()] short AreaNumber);

        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraControl([In()] short CType, [In()] short Tilt, [In()] short Pan, [In()] short Focus, [In()] short Zoom, [In()] short Iris);

        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraMenu([In()] short MenuCode);

        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraOperation([In()] short OperationCode);

        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraPreset([In()] short PresetMode, [In()] short PresetNumber, [In()] bool PositionSet);

        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraRcvrControl([In()] short ControlType, [In()] bool ControlCode);

        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraSelect([In()] short SelectMode, [In()] short UnitID, [In()] int CameraID);

        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Close();

        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DOutputControl([In()] bool ControlCode, [In()] int OutputID);

        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DOutputSelect([In()] short SelectMode, [In()] int OutputID);

        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DIStatusRequest([In()] ref System.Array DInputID);

        /// <summary>
        /// The DVR block from DispId 30 to 38 pushes every later shared member nine ids higher than
        /// in Disp2. For example, GroupPreset is 30 in Disp2 and 39 here, and LogOn is 31 in Disp2
        /// and 40 here.
        /// </summary>
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRChannelSelect([In()] short SelectMode, [In()] short Channel);

        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRControl([In()] short ControlCode, [In()] int ControlData);

        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRMultiscreenSelect([In()] short SelectMode, [In()] short Layout);

        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRPlayControl([In()] short ControlCode, [In()] int ControlData);

        /// <summary>
        /// The date and time are passed as six separate shorts, so a DateTime must be split by the
        /// caller; 14:05:09 goes in as 14, 5 and 9 for intHour, intMinute and intSecond. No range
        /// check happens in this wrapper.
        /// </summary>
        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRPlayTime([In()] short intYear, [In()] short intMonth, [In()] short intDay, [In()] short intHour, [In()] short intMinute, [In()] short intSecond);

        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRSearchControl([In()] short ControlCode);

        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRSelect([In()] short SelectMode, [In()] short UnitID, [In()] int DVRID);

        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRSetupMenu([In()] short ControlCode);

        [DispId(38)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRZoomControl([In()] short ControlCode);

        [DispId(39)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GroupPreset([In()] short PresetID);

        [DispId(40)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LogOn([In()] int OperatorID, [In()] double Password);

        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LogOff();

        [DispId(42)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int MonitorControl([In()] bool CameraOSD, [In()] bool GeneralOSD, [In()] bool MonStatusOSD, [In()] bool DateTimeOSD);

        [DispId(43)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int MonitorLock([In()] bool LockEnable);

        [DispId(44)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int MonitorSelect([In()] short SelectMode, [In()] short MonitorID);

        [DispId(45)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LinkStatus();

        [DispId(46)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int PFWCountRequest();

        /// <summary>
        /// The Disp2 class has PFWPriority with one short SelectMode; here the single-short member
        /// at this point is named PriorityChange, so calls do not carry over by name alone.
        /// </summary>
        [DispId(47)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int PriorityChange([In()] short SelectMode);

        [DispId(48)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SequenceControl([In()] short SequenceType, [In()] short ControlCode);

        [DispId(49)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SequenceProgram([In()] short SequenceType, [In()] short ProgSequenceID, [In()] ref System.Array CameraID, [In()] ref System.Array CameraPreset, [In()] ref System.Array DwellTime, [In()] ref System.Array Aux1Settings, [In()] ref System.Array Aux2Settings);

        [DispId(50)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int ProgramSequenceRequest([In()] short SequenceType, [In()] short ProgSequenceID);

        /// <summary>
        /// Same six-short signature as in Disp2 but with DispId 51 instead of 42; the
        /// argument-order caution applies here too.
        /// </summary>
        [DispId(51)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SequenceSelect([In()] short SequenceType, [In()] short SelectMode, [In()] short Direction, [In()] short AreaNumber, [In()] short UnitID, [In()] short SequenceID);

        [DispId(52)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int ServiceSelect([In()] short ServiceType, [In()] short ControlCode, [In()] short Action, [In()] short ControlData);

        [DispId(53)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SystemRequest([In()] short RequestType);

        [DispId(54)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VLStatusRequest([In()] ref System.Array DeviceID, [In()] short DeviceType);

        [DispId(55)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int MonitorMultiScreenSelect([In()] short bScreen, [In()] short bLayout);

        /// <summary>
        /// The string is marshalled as a BSTR for the duration of the call. Its list format is
        /// decided by the COM object, and nothing here validates or splits it.
        /// </summary>
        [DispId(56)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DVRPlaySyncControl([In()] short ControlCode, [In()] [MarshalAs(UnmanagedType.BStr)] string MonitorIDList);

        [DispId(57)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int NWCameraAudio([In()] short ControlCode);

        [DispId(58)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int MonCamDVRRequest([In()] [MarshalAs(UnmanagedType.BStr)] string MonitorIDList);

        /// <summary>
        /// The coordinates and Resolution are shorts, so callers holding int pixel values must cast
        /// them. Values outside -32768 to 32767 wrap on an unchecked cast instead of failing.
        /// </summary>
        [DispId(59)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int ClickCenter([In()] short CenterX, [In()] short CenterY, [In()] short Resolution);

        [DispId(60)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AVMDControl([In()] bool IntruderDet, [In()] bool IntruderDetAlm, [In()] bool IntruderDetTrack, [In()] bool ObjectAb, [In()] bool FaceDet);

        [DispId(61)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraABF([In()] short ControlType, [In()] short ControlCode);

        [DispId(62)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraImageSetup([In()] short ControlType, [In()] short ControlCode);

        /// <summary>
        /// Takes a start point and an end point as four shorts plus Resolution; the start pair
        /// comes first, so swapping the pairs still compiles.
        /// </summary>
        [DispId(63)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraDragZoom([In()] short SPositionX, [In()] short SPositionY, [In()] short EPositionX, [In()] short EPositionY, [In()] short Resolution);

        /// <summary>
        /// Takes the operator name and password as strings, each marshalled as a BSTR. LogOn
        /// instead takes an int id and a double, so switching between the two log-on styles changes
        /// both argument types.
        /// </summary>
        [DispId(64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int LogOnByName([In()] [MarshalAs(UnmanagedType.BStr)] string OperatorName, [In()] [MarshalAs(UnmanagedType.BStr)] string PasswordString);

        /// <summary>
        /// Its dispatch id is 66, not the next value after 64. Ids are matched by value, so they
        /// must not be renumbered to follow on from the previous member.
        /// </summary>
        [DispId(66)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int CameraOneShotZoom([In()] short ControlType, [In()] short ControlCode, [In()] short ExtValue);
    }
}
