/*
 * Declares the COM interfaces through which .NET code drives a native controller library, and the
 * callback interfaces through which that library reports back. The command interfaces (alarm,
 * camera, digital output, DVR) are IUnknown-based, and nearly every method hands back a request
 * identifier through its last parameter. The event interfaces run the other way: the library
 * invokes their methods on a client-supplied sink, passing status records and counts. The
 * delegates copy those callback signatures so an event provider can forward each callback to .NET
 * handlers. No bodies exist in C#: the runtime routes each call through the native vtable, so the
 * order of declared members fixes the slot each one calls.
 */
namespace SX850Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Redeclares the standard OLE enumerator over a connectable object's connection points under
    /// its well-known IID. Its four methods must keep this order so they line up with the native
    /// vtable slots that follow the three IUnknown slots.
    /// </summary>
    [ComImport, Guid("B196B285-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumConnectionPoints
    {
        /// <summary>
        /// ppCP has room for a single interface reference, and pcFetched reports how many were
        /// actually written. The method is not PreserveSig, so a failing HRESULT is raised as an
        /// exception, while a success code such as S_FALSE is dropped silently. A pcFetched of 0 is
        /// therefore how the caller sees that the enumeration is exhausted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoteNext([In] uint cConnections, [MarshalAs(UnmanagedType.Interface)] out IConnectionPoint ppCP, out uint pcFetched);
        /// <summary>
        /// Moves the enumeration forward by cConnections entries without returning them. Reset then
        /// returns it to the first entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Skip([In] uint cConnections);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Reset();
        /// <summary>
        /// Clone writes a second enumerator to ppEnum that starts at the same position, so the copy
        /// and the original can be advanced independently.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumConnectionPoints ppEnum);
    }

    /// <summary>
    /// Has the same four-method shape as IEnumConnectionPoints, but it walks the sinks attached to
    /// one connection point instead of the points themselves. Each entry comes back as a
    /// tagCONNECTDATA record.
    /// </summary>
    [ComImport, Guid("B196B287-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumConnections
    {
        /// <summary>
        /// rgcd receives a single record by out, and pcFetched gives the count written. As with the
        /// point enumerator, a count of 0 rather than an exception marks the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoteNext([In] uint cConnections, out tagCONNECTDATA rgcd, out uint pcFetched);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Skip([In] uint cConnections);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Reset();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumConnections ppEnum);
    }

    /// <summary>
    /// TypeLibType 0x1040 is FDispatchable (0x1000) plus FDual (0x40). With no InterfaceType
    /// attribute, the runtime treats the interface as dual, so Reset sits after the three IUnknown
    /// and four IDispatch slots and is also reachable late-bound as dispatch ID 7.
    /// </summary>
    [ComImport, TypeLibType(0x1040), Guid("B43F2BEB-A163-4869-ABAB-3F576F78FC02")]
    public interface ISEQ_STATUS2
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void Reset();
    }

    /// <summary>
    /// Each alarm command writes an identifier to puRequestID. That identifier is the call's only
    /// result apart from the HRESULT, which interop turns into an exception on failure.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("A12436C0-D8BD-11D3-BD73-0008C70A81C1")]
    public interface ISX850Alarm
    {
        /// <summary>
        /// Tilt, pan, focus, zoom and iris each travel as one unsigned byte, so each value is
        /// limited to 0 through 255.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AlarmCameraControl([In] byte byTilt, [In] byte byPan, [In] byte byFocus, [In] byte byZoom, [In] byte byIris, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AlarmControl([In] ushort uControlCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AlarmSelect([In] byte bySelectMode, [In] uint ulAlarmID, out ushort puRequestID);
    }

    /// <summary>
    /// Not derived from ISX850Alarm: it has its own IID and vtable, and an object is queried for
    /// one or the other. AlarmControl and AlarmSelect match ISX850Alarm exactly. Only
    /// AlarmCameraControl differs, taking signed shorts and a leading nCType.
    /// </summary>
    [ComImport, Guid("E19FF046-A0B2-4794-937F-CFE02FB8B661"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISX850Alarm2
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AlarmCameraControl([In] short nCType, [In] short nTilt, [In] short nPan, [In] short nFocus, [In] short nZoom, [In] short nIris, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AlarmControl([In] ushort uControlCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AlarmSelect([In] byte bySelectMode, [In] uint ulAlarmID, out ushort puRequestID);
    }

    /// <summary>
    /// Camera commands. As in the alarm interface, every method ends with an out parameter that
    /// receives the request identifier.
    /// </summary>
    [ComImport, Guid("A12436C1-D8BD-11D3-BD73-0008C70A81C1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISX850Camera
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraControl([In] byte byTilt, [In] byte byPan, [In] byte byFocus, [In] byte byZoom, [In] byte byIris, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraMenu([In] byte byMenuCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraOperation([In] ushort uCode, out ushort puRequestID);
        /// <summary>
        /// By default a bool parameter on a COM interface method marshals as a two-byte
        /// VARIANT_BOOL, so true reaches the native side as -1, not 1. This method also returns its
        /// request identifier as a four-byte int, where the other methods of this interface use
        /// ushort.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraPreset([In] short byPresetMode, [In] short byPresetNumber, [In] bool bPositionSet, out int puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraRcvrControl([In] byte byControlType, [In] ushort bControlCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraSelect([In] byte bySelectMode, [In] uint ulCameraID, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GroupPreset([In] ushort uPresetID, out ushort puRequestID);
    }

    /// <summary>
    /// Although it extends ISX850Camera, a ComImport interface does not inherit its base's vtable
    /// slots. The seven base methods are therefore redeclared with new, in base order, ahead of
    /// GlobalCameraSelect. Dropping or reordering them would move GlobalCameraSelect into a
    /// different slot.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6B165086-65CA-449A-84D2-4F9F995C52A4")]
    public interface ISX850Camera2 : ISX850Camera
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void CameraControl([In] byte byTilt, [In] byte byPan, [In] byte byFocus, [In] byte byZoom, [In] byte byIris, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void CameraMenu([In] byte byMenuCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void CameraOperation([In] ushort uCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void CameraPreset([In] short byPresetMode, [In] short byPresetNumber, [In] bool bPositionSet, out int puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void CameraRcvrControl([In] byte byControlType, [In] ushort bControlCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void CameraSelect([In] byte bySelectMode, [In] uint ulCameraID, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void GroupPreset([In] ushort uPresetID, out ushort puRequestID);
        /// <summary>
        /// Takes the same arguments as CameraSelect, with a uUnitID inserted between the select
        /// mode and the camera identifier.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GlobalCameraSelect([In] byte bySelectMode, [In] ushort uUnitID, [In] uint ulCameraID, out ushort puRequestID);
    }

    /// <summary>
    /// A standalone interface, not derived from either earlier camera interface. CameraControl here
    /// takes signed shorts plus nCType, CameraSelect already carries uUnitID, and five further
    /// commands follow in this fixed vtable order.
    /// </summary>
    [ComImport, Guid("F3910A5E-9ADD-4C31-ADDF-F51900ABF755"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISX850Camera3
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraControl([In] short nCType, [In] short nTilt, [In] short nPan, [In] short nFocus, [In] short nZoom, [In] short nIris, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraMenu([In] byte byMenuCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraOperation([In] ushort uCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraPreset([In] short byPresetMode, [In] short byPresetNumber, [In] bool bPositionSet, out int puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraRcvrControl([In] byte byControlType, [In] ushort bControlCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraSelect([In] byte bySelectMode, [In] ushort uUnitID, [In] uint ulCameraID, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GroupPreset([In] ushort uPresetID, out ushort puRequestID);
        /// <summary>
        /// ClickCenter passes one point as ushort X and Y together with uResolution. CameraDragZoom
        /// passes a start point (uSPositionX, uSPositionY) and an end point (uEPositionX,
        /// uEPositionY) with the same uResolution argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClickCenter([In] ushort uCenterX, [In] ushort uCenterY, [In] ushort uResolution, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraABF([In] ushort uControlType, [In] ushort uControlCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraImageSetup([In] ushort uControlType, [In] ushort uControlCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraDragZoom([In] ushort uSPositionX, [In] ushort uSPositionY, [In] ushort uEPositionX, [In] ushort uEPositionY, [In] ushort uResolution, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CameraOneShotZoom([In] short nControlType, [In] short nControlCode, [In] short nExtValue, out ushort puRequestID);
    }

    /// <summary>
    /// Digital output commands. The output is addressed by a ushort identifier, and no unit
    /// identifier is passed.
    /// </summary>
    [ComImport, Guid("A12436C2-D8BD-11D3-BD73-0008C70A81C1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISX850DIO
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DOutputControl([In] ushort bControlCode, [In] ushort uOutputID, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DOutputSelect([In] byte bySelectMode, [In] ushort uOutputID, out ushort puRequestID);
    }

    /// <summary>
    /// A separate IID, not derived from ISX850DIO. It adds uUnitID and widens the output identifier
    /// from ushort to uint, so identifiers above 65535 can be addressed.
    /// </summary>
    [ComImport, Guid("297AA0E7-95C2-4FF6-B3C9-1D3B99A75C15"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISX850DIO2
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DOutputControl([In] ushort bControlCode, [In] ushort uUnitID, [In] uint ulOutputID, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DOutputSelect([In] byte bySelectMode, [In] ushort uUnitID, [In] uint ulOutputID, out ushort puRequestID);
    }

    /// <summary>
    /// DVR commands. Each method identifies its target by code and data arguments and returns a
    /// request identifier.
    /// </summary>
    [ComImport, Guid("AD230A94-C942-418F-9D45-BF39BDB8F9D1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISX850DVR
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVRChannelSelect([In] byte bySelectMode, [In] ushort uChannel, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVRControl([In] ushort uControlCode, [In] uint ulControlData, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVRMultiscreenSelect([In] byte bySelectMode, [In] ushort uLayout, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVRPlayControl([In] ushort uControlCode, [In] uint ulControlData, out ushort puRequestID);
        /// <summary>
        /// The date and time travel as six separate ushort fields. Here the request identifier is
        /// ref, not out as in the other methods of this interface, so C# requires the caller to
        /// assign it before the call and the updated value is copied back afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVRPlayTime([In] ushort uYear, [In] ushort uMonth, [In] ushort uDay, [In] ushort uHour, [In] ushort uMinute, [In] ushort uSecond, [In] ref ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVRSearchControl([In] ushort uControlCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVRSelect([In] byte bySelectMode, [In] ushort uUnitID, [In] uint ulDVRID, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVRSetupMenu([In] ushort uControlCode, out ushort puRequestID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DVRZoomControl([In] ushort uControlCode, out ushort puRequestID);
    }

    /// <summary>
    /// An outgoing sink interface: the native library calls these methods on an object the client
    /// supplies, and none of them returns a value. Callbacks that carry several records pass a
    /// count (uArraySize or uSteps) beside a by-reference record.
    /// </summary>
    [ComImport, Guid("A2C12840-DB0A-11D3-BD73-0008C70A81C1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISX850Event
    {
        /// <summary>
        /// uArraySize gives how many alarm records accompany this callback. Request is the
        /// tagFLD_REQ record passed by value alongside them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AlarmStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagALM AlmStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DBChanged([In] ushort uArraySize, [In] ref tagFLD_16 DBInfo);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DInputStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagDI DIStatus);
        /// <summary>
        /// Carries an error record and, by value, the tagFLD_REQ of the request that failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ErrorState([In] tagFLD_16 ErrorInfo, [In] tagFLD_REQ RequestFailed);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Termination([In] tagFLD_16 Reason);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SystemStatus([In] ref tagSYS SysStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SequenceStatus([In] ref tagSEQ SeqStatus, [In] ushort uSteps, [In] ref tagSTEP StepState);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void VLossStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagVL VLStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void NumberOfPFW([In] tagFLD_REQ Request, [In] ushort uPFWCount);
    }

    /// <summary>
    /// Holds the same nine callbacks as ISX850Event, but in alphabetical order, and its
    /// SystemStatus takes tagSYS2. Because the native side calls by vtable slot, a sink for this
    /// IID must keep exactly this order, so the two interfaces cannot share one declaration.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("56A4AA8C-C995-49D6-BE0E-F1AF93EFA1D1")]
    public interface ISX850Event2
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AlarmStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagALM AlmStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DBChanged([In] ushort uArraySize, [In] ref tagFLD_16 DBInfo);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DInputStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagDI DIStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ErrorState([In] tagFLD_16 ErrorInfo, [In] tagFLD_REQ RequestFailed);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void NumberOfPFW([In] tagFLD_REQ Request, [In] ushort uPFWCount);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SequenceStatus([In] ref tagSEQ SeqStatus, [In] ushort uSteps, [In] ref tagSTEP StepState);
        /// <summary>
        /// This is the one parameter type that differs from ISX850Event: tagSYS2 replaces tagSYS.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SystemStatus([In] ref tagSYS2 SysStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Termination([In] tagFLD_16 Reason);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void VLossStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagVL VLStatus);
    }

    /// <summary>
    /// These delegates match the ISX850Event2 callbacks parameter for parameter, so an event
    /// provider can hand each callback to .NET handlers. ComVisible(false) keeps the delegates out
    /// of the type information exposed to COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event2_AlarmStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagALM AlmStatus);

    [ComVisible(false)]
    public delegate void ISX850Event2_DBChangedEventHandler([In] ushort uArraySize, [In] ref tagFLD_16 DBInfo);

    [ComVisible(false)]
    public delegate void ISX850Event2_DInputStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagDI DIStatus);

    [ComVisible(false)]
    public delegate void ISX850Event2_ErrorStateEventHandler([In] tagFLD_16 ErrorInfo, [In] tagFLD_REQ RequestFailed);

    [ComVisible(false)]
    public delegate void ISX850Event2_NumberOfPFWEventHandler([In] tagFLD_REQ Request, [In] ushort uPFWCount);

    [ComVisible(false)]
    public delegate void ISX850Event2_SequenceStatusEventHandler([In] ref tagSEQ SeqStatus, [In] ushort uSteps, [In] ref tagSTEP StepState);

    [ComVisible(false)]
    public delegate void ISX850Event2_SystemStatusEventHandler([In] ref tagSYS2 SysStatus);

    [ComVisible(false)]
    public delegate void ISX850Event2_TerminationEventHandler([In] tagFLD_16 Reason);

    [ComVisible(false)]
    public delegate void ISX850Event2_VLossStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagVL VLStatus);

    /// <summary>
    /// Has the same order and signatures as ISX850Event2, except that DInputStatus takes tagDI2 in
    /// place of tagDI. Any sink built for this IID must follow this order.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("80120007-9047-403F-8879-4F3B7803FF58")]
    public interface ISX850Event2a
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AlarmStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagALM AlmStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DBChanged([In] ushort uArraySize, [In] ref tagFLD_16 DBInfo);
        /// <summary>
        /// This is the only change from ISX850Event2: the digital input records here are tagDI2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DInputStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagDI2 DIStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ErrorState([In] tagFLD_16 ErrorInfo, [In] tagFLD_REQ RequestFailed);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void NumberOfPFW([In] tagFLD_REQ Request, [In] ushort uPFWCount);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SequenceStatus([In] ref tagSEQ SeqStatus, [In] ushort uSteps, [In] ref tagSTEP StepState);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SystemStatus([In] ref tagSYS2 SysStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Termination([In] tagFLD_16 Reason);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void VLossStatus([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagVL VLStatus);
    }

    /// <summary>
    /// These delegates follow the ISX850Event2a callbacks in the same way that the ISX850Event2
    /// delegates follow theirs.
    /// </summary>
    [ComVisible(false)]
    public delegate void ISX850Event2a_AlarmStatusEventHandler([In] tagFLD_REQ Request, [In] ushort uArraySize, [In] ref tagALM AlmStatus);

    [ComVisible(false)]
    public delegate void ISX850Event2a_DBChangedEventHandler([In] ushort uArraySize, [In] ref tagFLD_16 DBInfo);
}
