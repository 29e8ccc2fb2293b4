/*
 * Declares two dispatch interfaces for one COM control. ICOSX850Disp3 repeats most of
 * ICOSX850Disp2, but it adds a CType argument to the camera-motion calls, inserts DVR members in
 * the middle, and appends network-camera and name-based log-on calls. New members are inserted
 * rather than only appended, so a call shared by both interfaces often has a different DispId in
 * each. A caller must therefore use the interface that matches the object it holds. Every member
 * except Close returns an int.
 */
namespace SX850Lib {
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// ComImport with this GUID binds to the existing COM type. TypeLibType 4160 combines the
    /// dispatchable (4096) and dual (64) flags, and with no InterfaceType attribute the runtime
    /// treats the interface as dual, so both the declaration order and the DispIds must stay as
    /// declared.
    /// </summary>
    [ComImport()]
    [Guid("8FBF9FD6-3C27-41E2-BFD7-D4FE93742A4D")]
    [TypeLibType(4160)]
    public interface ICOSX850Disp2 {
        
        /// <summary>
        /// DispIds in this interface start at 15. Tilt, Pan, Focus, Zoom and Iris are passed as
        /// 16-bit shorts, so each must fit in -32768 to 32767.
        /// </summary>
        [DispId(15)]
        int AlarmCameraControl([In()] short Tilt, [In()] short Pan, [In()] short Focus, [In()] short Zoom, [In()] short Iris);
        
        [DispId(16)]
        int AlarmControl([In()] short ControlCode);
        
        [DispId(17)]
        int AlarmSelect([In()] short SelectMode, [In()] int AlarmID);
        
        /// <summary>
        /// AlarmID is a System.Array passed by reference, which crosses to COM as a SAFEARRAY.
        /// DIStatusRequest and VLStatusRequest use the same pattern.
        /// </summary>
        [DispId(18)]
        int AlarmStatusRequest([In()] ref System.Array AlarmID);
        
        [DispId(19)]
        int AreaSelect([In()] short AreaNumber);
        
        [DispId(20)]
        int CameraControl([In()] short Tilt, [In()] short Pan, [In()] short Focus, [In()] short Zoom, [In()] short Iris);
        
        [DispId(21)]
        int CameraMenu([In()] short MenuCode);
        
        [DispId(22)]
        int CameraOperation([In()] short OperationCode);
        
        [DispId(23)]
        int CameraPreset([In()] short PresetMode, [In()] short PresetNumber, [In()] bool PositionSet);
        
        [DispId(24)]
        int CameraRcvrControl([In()] short ControlType, [In()] bool ControlCode);
        
        [DispId(25)]
        int CameraSelect([In()] short SelectMode, [In()] short UnitID, [In()] int CameraID);
        
        /// <summary>
        /// Close is the only member of this interface that returns void rather than an int.
        /// </summary>
        [DispId(26)]
        void Close();
        
        [DispId(27)]
        int DOutputControl([In()] bool ControlCode, [In()] int OutputID);
        
        [DispId(28)]
        int DOutputSelect([In()] short SelectMode, [In()] int OutputID);
        
        [DispId(29)]
        int DIStatusRequest([In()] ref System.Array DInputID);
        
        [DispId(30)]
        int GroupPreset([In()] short PresetID);
        
        /// <summary>
        /// Password is marshalled as a double, not a string. ICOSX850Disp3 adds LogOnByName for
        /// string credentials.
        /// </summary>
        [DispId(31)]
        int LogOn([In()] int OperatorID, [In()] double Password);
        
        [DispId(32)]
        int LogOff();
        
        /// <summary>
        /// Each bool is marshalled for COM as a VARIANT_BOOL, where true is -1 and false is 0.
        /// </summary>
        [DispId(33)]
        int MonitorControl([In()] bool CameraOSD, [In()] bool GeneralOSD, [In()] bool MonStatusOSD, [In()] bool DateTimeOSD);
        
        [DispId(34)]
        int MonitorLock([In()] bool LockEnable);
        
        [DispId(35)]
        int MonitorSelect([In()] short SelectMode, [In()] short MonitorID);
        
        [DispId(36)]
        int LinkStatus();
        
        [DispId(37)]
        int PFWCountRequest();
        
        /// <summary>
        /// PFWPriority has DispId 38 here. ICOSX850Disp3 offers a method with the same single
        /// SelectMode argument as PriorityChange, at DispId 47.
        /// </summary>
        [DispId(38)]
        int PFWPriority([In()] short SelectMode);
        
        [DispId(39)]
        int SequenceControl([In()] short SequenceType, [In()] short ControlCode);
        
        /// <summary>
        /// SequenceProgram takes five arrays by reference, and nothing in this declaration ties
        /// their lengths together, so the caller must keep them aligned.
        /// </summary>
        [DispId(40)]
        int SequenceProgram([In()] short SequenceType, [In()] short ProgSequenceID, [In()] ref System.Array CameraID, [In()] ref System.Array CameraPreset, [In()] ref System.Array DwellTime, [In()] ref System.Array Aux1Settings, [In()] ref System.Array Aux2Settings);
        
        [DispId(41)]
        int ProgramSequenceRequest([In()] short SequenceType, [In()] short ProgSequenceID);
        
        [DispId(42)]
        int SequenceSelect([In()] short SequenceType, [In()] short SelectMode, [In()] short Direction, [In()] short AreaNumber, [In()] short UnitID, [In()] short SequenceID);
        
        [DispId(43)]
        int ServiceSelect([In()] short ServiceType, [In()] short ControlCode, [In()] short Action, [In()] short ControlData);
        
        [DispId(44)]
        int SystemRequest([In()] short RequestType);
        
        /// <summary>
        /// VCRControl and VCRSelect (DispIds 45 and 46) appear only in this interface; in
        /// ICOSX850Disp3 those numbers belong to LinkStatus and PFWCountRequest.
        /// </summary>
        [DispId(45)]
        int VCRControl([In()] short ControlCode, [In()] int VCRID);
        
        [DispId(46)]
        int VCRSelect([In()] short SelectMode, [In()] int VCRID);
        
        [DispId(47)]
        int VLStatusRequest([In()] ref System.Array DeviceID, [In()] short DeviceType);
        
        /// <summary>
        /// MonitorMultiScreenSelect is DispId 48 here but 55 in ICOSX850Disp3. This shows how the
        /// inserted DVR members shift the later numbers.
        /// </summary>
        [DispId(48)]
        int MonitorMultiScreenSelect([In()] short bScreen, [In()] short bLayout);
    }
    
    /// <summary>
    /// This interface has its own GUID and the same dispatch flags as ICOSX850Disp2. Casting an
    /// object that does not implement this interface fails with InvalidCastException.
    /// </summary>
    [ComImport()]
    [Guid("52B96C68-BBB3-4E39-9E82-5171603DE5C6")]
    [TypeLibType(4160)]
    public interface ICOSX850Disp3 {
        
        /// <summary>
        /// This keeps the same DispId 15 as in ICOSX850Disp2, but CType is added as a leading sixth
        /// argument, so the two declarations are not interchangeable even though they share a
        /// number.
        /// </summary>
        [DispId(15)]
        int AlarmCameraControl([In()] short CType, [In()] short Tilt, [In()] short Pan, [In()] short Focus, [In()] short Zoom, [In()] short Iris);
        
        [DispId(16)]
        int AlarmControl([In()] short ControlCode);
        
        [DispId(17)]
        int AlarmSelect([In()] short SelectMode, [In()] int AlarmID);
        
        [DispId(18)]
        int AlarmStatusRequest([In()] ref System.Array AlarmID);
        
        [DispId(19)]
        int AreaSelect([In()] short AreaNumber);
        
        [DispId(20)]
        int CameraControl([In()] short CType, [In()] short Tilt, [In()] short Pan, [In()] short Focus, [In()] short Zoom, [In()] short Iris);
        
        [DispId(21)]
        int CameraMenu([In()] short MenuCode);
        
        [DispId(22)]
        int CameraOperation([In()] short OperationCode);
        
        [DispId(23)]
        int CameraPreset([In()] short PresetMode, [In()] short PresetNumber, [In()] bool PositionSet);
        
        [DispId(24)]
        int CameraRcvrControl([In()] short ControlType, [In()] bool ControlCode);
        
        [DispId(25)]
        int CameraSelect([In()] short SelectMode, [In()] short UnitID, [In()] int CameraID);
        
        [DispId(26)]
        void Close();
        
        [DispId(27)]
        int DOutputControl([In()] bool ControlCode, [In()] int OutputID);
        
        [DispId(28)]
        int DOutputSelect([In()] short SelectMode, [In()] int OutputID);
        
        [DispId(29)]
        int DIStatusRequest([In()] ref System.Array DInputID);
        
        /// <summary>
        /// The DVR members take DispIds 30 through 38, so later shared members move up by nine:
        /// GroupPreset goes from 30 to 39 and LogOn from 31 to 40. After the VCR pair is dropped,
        /// VLStatusRequest goes from 47 to 54.
        /// </summary>
        [DispId(30)]
        int DVRChannelSelect([In()] short SelectMode, [In()] short Channel);
        
        [DispId(31)]
        int DVRControl([In()] short ControlCode, [In()] int ControlData);
        
        [DispId(32)]
        int DVRMultiscreenSelect([In()] short SelectMode, [In()] short Layout);
        
        [DispId(33)]
        int DVRPlayControl([In()] short ControlCode, [In()] int ControlData);
        
        /// <summary>
        /// DVRPlayTime passes a point in time as six separate shorts, with the year first and the
        /// second last.
        /// </summary>
        [DispId(34)]
        int DVRPlayTime([In()] short intYear, [In()] short intMonth, [In()] short intDay, [In()] short intHour, [In()] short intMinute, [In()] short intSecond);
        
        [DispId(35)]
        int DVRSearchControl([In()] short ControlCode);
        
        [DispId(36)]
        int DVRSelect([In()] short SelectMode, [In()] short UnitID, [In()] int DVRID);
        
        [DispId(37)]
        int DVRSetupMenu([In()] short ControlCode);
        
        [DispId(38)]
        int DVRZoomControl([In()] short ControlCode);
        
        [DispId(39)]
        int GroupPreset([In()] short PresetID);
        
        [DispId(40)]
        int LogOn([In()] int OperatorID, [In()] double Password);
        
        [DispId(41)]
        int LogOff();
        
        [DispId(42)]
        int MonitorControl([In()] bool CameraOSD, [In()] bool GeneralOSD, [In()] bool MonStatusOSD, [In()] bool DateTimeOSD);
        
        [DispId(43)]
        int MonitorLock([In()] bool LockEnable);
        
        [DispId(44)]
        int MonitorSelect([In()] short SelectMode, [In()] short MonitorID);
        
        [DispId(45)]
        int LinkStatus();
        
        [DispId(46)]
        int PFWCountRequest();
        
        [DispId(47)]
        int PriorityChange([In()] short SelectMode);
        
        [DispId(48)]
        int SequenceControl([In()] short SequenceType, [In()] short ControlCode);
        
        [DispId(49)]
        int SequenceProgram([In()] short SequenceType, [In()] short ProgSequenceID, [In()] ref System.Array CameraID, [In()] ref System.Array CameraPreset, [In()] ref System.Array DwellTime, [In()] ref System.Array Aux1Settings, [In()] ref System.Array Aux2Settings);
        
        [DispId(50)]
        int ProgramSequenceRequest([In()] short SequenceType, [In()] short ProgSequenceID);
        
        [DispId(51)]
        int SequenceSelect([In()] short SequenceType, [In()] short SelectMode, [In()] short Direction, [In()] short AreaNumber, [In()] short UnitID, [In()] short SequenceID);
        
        [DispId(52)]
        int ServiceSelect([In()] short ServiceType, [In()] short ControlCode, [In()] short Action, [In()] short ControlData);
        
        [DispId(53)]
        int SystemRequest([In()] short RequestType);
        
        [DispId(54)]
        int VLStatusRequest([In()] ref System.Array DeviceID, [In()] short DeviceType);
        
        [DispId(55)]
        int MonitorMultiScreenSelect([In()] short bScreen, [In()] short bLayout);
        
        /// <summary>
        /// MonitorIDList is marshalled as a BSTR, so a .NET string crosses as a length-prefixed COM
        /// string and null becomes a null BSTR. MonCamDVRRequest takes its list the same way.
        /// </summary>
        [DispId(56)]
        int DVRPlaySyncControl([In()] short ControlCode, [In()] [MarshalAs(UnmanagedType.BStr)] string MonitorIDList);
        
        [DispId(57)]
        int NWCameraAudio([In()] short ControlCode);
        
        [DispId(58)]
        int MonCamDVRRequest([In()] [MarshalAs(UnmanagedType.BStr)] string MonitorIDList);
        
        /// <summary>
        /// ClickCenter and CameraDragZoom pass screen positions as shorts alongside a Resolution
        /// short, so no coordinate can exceed 32767.
        /// </summary>
        [DispId(59)]
        int ClickCenter([In()] short CenterX, [In()] short CenterY, [In()] short Resolution);
        
        [DispId(60)]
        int AVMDControl([In()] bool IntruderDet, [In()] bool IntruderDetAlm, [In()] bool IntruderDetTrack, [In()] bool ObjectAb, [In()] bool FaceDet);
        
        [DispId(61)]
        int CameraABF([In()] short ControlType, [In()] short ControlCode);
        
        [DispId(62)]
        int CameraImageSetup([In()] short ControlType, [In()] short ControlCode);
        
        [DispId(63)]
        int CameraDragZoom([In()] short SPositionX, [In()] short SPositionY, [In()] short EPositionX, [In()] short EPositionY, [In()] short Resolution);
        
        /// <summary>
        /// LogOnByName is the string form of LogOn: both the operator name and the password are
        /// BSTRs, instead of an int ID and a double password.
        /// </summary>
        [DispId(64)]
        int LogOnByName([In()] [MarshalAs(UnmanagedType.BStr)] string OperatorName, [In()] [MarshalAs(UnmanagedType.BStr)] string PasswordString);
        
        /// <summary>
        /// No member here declares DispId 65, so CameraOneShotZoom is invoked as 66. Renumbering it
        /// to 65 would dispatch to a different member or to none.
        /// </summary>
        [DispId(66)]
        int CameraOneShotZoom([In()] short ControlType, [In()] short ControlCode, [In()] short ExtValue);
    }
}
