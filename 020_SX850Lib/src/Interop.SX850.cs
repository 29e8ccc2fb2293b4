#pragma warning disable CS1591

namespace SX850Lib
{
    /// <summary>
    /// GuidAttribute gives the CLSID used at construction, FCanCreate marks the class creatable,
    /// and ClassInterfaceType.None stops the runtime from generating a class interface, so callers
    /// reach members through this class or the listed interfaces. ComSourceInterfaces takes one
    /// string of outgoing interface names, each ended by a null character, with a second null
    /// closing the list; any name added must keep that pattern.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("EB1AAF63-19FA-11D4-BD73-0008C70A81C1")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComSourceInterfacesAttribute("SX850Lib.ISX850Event\0SX850Lib.ISX850Event2\0SX850Lib.ISX850Event2a\0SX850Lib.I" +
        "SX850Event3\0\0")]
    public class COSX850Class : global::SX850Lib.ISX850Settings, global::SX850Lib.COSX850, global::SX850Lib.ISX850Event_Event, global::SX850Lib.ISX850Alarm, global::SX850Lib.ISX850Alarm2, global::SX850Lib.ISX850Camera, global::SX850Lib.ISX850Camera2, global::SX850Lib.ISX850Camera3, global::SX850Lib.ISX850DIO, global::SX850Lib.ISX850DIO2, global::SX850Lib.ISX850DVR, global::SX850Lib.ISX850Monitor, global::SX850Lib.ISX850Operator, global::SX850Lib.ISX850Recorder, global::SX850Lib.ISX850Sequence, global::SX850Lib.ISX850Sequence2, global::SX850Lib.ISX850Service, global::SX850Lib.ISX850Info, global::SX850Lib._IPFW850Specific, global::SX850Lib.IConnectionPointContainer, global::SX850Lib.ISX850Event2_Event, global::SX850Lib.ISX850Event2a_Event, global::SX850Lib.ISX850Event3_Event {
        
        /// <summary>
        /// Takes no arguments and returns nothing; any effect happens inside the native object,
        /// because this class has no managed state of its own to clear.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Close();
        
        /// <summary>
        /// Buffer contract shared by the string getters: In, Out and LPWStr make the marshaler copy
        /// the StringBuilder to a null-terminated UTF-16 buffer and back after the call. nMaxSize
        /// travels separately as a short, so it cannot exceed 32767; keep it no larger than the
        /// builder's capacity, for example new StringBuilder(64) with nMaxSize 64.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_LocalIPAddress([global::System.Runtime.InteropServices.InAttribute()] short nMaxSize, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] global::System.Text.StringBuilder wszLocalIPAddress);

        /// <summary>
        /// The string is copied into a temporary null-terminated UTF-16 buffer for this call only;
        /// no length goes with it, so the terminator alone marks its end.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_LocalIPAddress([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszLocalIPAddress);
        
        /// <summary>
        /// Same buffer contract as get_LocalIPAddress; use a separate builder, or clear it first,
        /// if both addresses are read.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_RemoteIPAddress([global::System.Runtime.InteropServices.InAttribute()] short nMaxSize, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] global::System.Text.StringBuilder wszRemoteIPAddress);

        /// <summary>
        /// Same one-way string copy as set_LocalIPAddress; nothing here compares it with the local
        /// address.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_RemoteIPAddress([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszRemoteIPAddress);
        
        /// <summary>
        /// The out parameter means the caller passes an unassigned ushort variable, and the native
        /// side fills it with a value from 0 to 65535.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_ControllerID(out ushort puControllerID);

        /// <summary>
        /// Takes the same 16-bit type that get_ControllerID returns, so a value read can be written
        /// back unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_ControllerID([global::System.Runtime.InteropServices.InAttribute()] ushort uControllerID);

        /// <summary>
        /// Only a getter exists for this value in this class, so managed code can read it but has
        /// no setter to change it; it fits in a byte, 0 to 255.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_InQueue(out byte pbyInQueue);

        /// <summary>
        /// Byte range 0 to 255, the same width as get_InQueue, so the two can be compared without
        /// widening overflow.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_MaxQueue(out byte pbyMaxQueue);

        /// <summary>
        /// A byte caps the value at 255; casting a larger int in an unchecked context wraps, so
        /// (byte)300 sends 44, and a checked cast throws instead.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_MaxQueue([global::System.Runtime.InteropServices.InAttribute()] byte byMaxQueue);

        /// <summary>
        /// A 16-bit unsigned value, 0 to 65535; no unit is fixed by this declaration.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_MaxReplyWait(out ushort puMaxReplyWait);

        /// <summary>
        /// Passed unchanged; a cast from a larger int wraps at 65536 in an unchecked context, so
        /// 70000 becomes 4464.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_MaxReplyWait([global::System.Runtime.InteropServices.InAttribute()] ushort uMaxReplyWait);

        /// <summary>
        /// Byte-sized, so the reported count is at most 255.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_Retries(out byte pbyRetries);

        /// <summary>
        /// Byte-sized like the getter; out-of-range ints must be clamped by the caller, since
        /// nothing here checks them.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_Retries([global::System.Runtime.InteropServices.InAttribute()] byte byRetries);

        /// <summary>
        /// Same buffer contract as get_LocalIPAddress, with the builder's capacity and nMaxSize
        /// kept in step.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_FileVersion([global::System.Runtime.InteropServices.InAttribute()] short nMaxSize, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] global::System.Text.StringBuilder wszVersionID);

        /// <summary>
        /// Shares the parameter name wszVersionID with get_FileVersion but dispatches to its own
        /// slot; reuse of one builder for both overwrites the first result.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_SystemVersion([global::System.Runtime.InteropServices.InAttribute()] short nMaxSize, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] global::System.Text.StringBuilder wszVersionID);
        
        /// <summary>
        /// Despite the b prefix the type is ushort, so any 16-bit value can come back; treat it by
        /// the value returned, not as a C# bool.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_AllowUnLogOnErr(out ushort pbAllowUnLogOnErr);

        /// <summary>
        /// Any value from 0 to 65535 passes; nothing here narrows it to two states.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_AllowUnLogOnErr([global::System.Runtime.InteropServices.InAttribute()] ushort bAllowUnLogOnErr);

        /// <summary>
        /// A single byte, 0 to 255.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_ScreenPosition(out byte pbyScreenPosition);

        /// <summary>
        /// Byte-sized like the getter, so a value read can be written back unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_ScreenPosition([global::System.Runtime.InteropServices.InAttribute()] byte byScreenPosition);
        
        /// <summary>
        /// Five byte axes, each 0 to 255, plus the request ID out; this form takes five values
        /// before the out argument, while the short form below takes six, so argument count alone
        /// picks the overload.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AlarmCameraControl([global::System.Runtime.InteropServices.InAttribute()] byte byTilt, [global::System.Runtime.InteropServices.InAttribute()] byte byPan, [global::System.Runtime.InteropServices.InAttribute()] byte byFocus, [global::System.Runtime.InteropServices.InAttribute()] byte byZoom, [global::System.Runtime.InteropServices.InAttribute()] byte byIris, out ushort puRequestID);

        /// <summary>
        /// Calls through a reference of this class type land here; calls through ISX850Alarm2 go to
        /// the explicit implementation below, which dispatches through that interface's own slot.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AlarmControl([global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, out ushort puRequestID);
        
        /// <summary>
        /// The mode is a byte and the alarm ID a full 32-bit unsigned value, so IDs above 65535 fit
        /// here although many other IDs in this class are ushort.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AlarmSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] uint ulAlarmID, out ushort puRequestID);
        
        /// <summary>
        /// Signed shorts, -32768 to 32767, with an extra leading nCType; negative values are
        /// representable here but not in the byte overload.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AlarmCameraControl([global::System.Runtime.InteropServices.InAttribute()] short nCType, [global::System.Runtime.InteropServices.InAttribute()] short nTilt, [global::System.Runtime.InteropServices.InAttribute()] short nPan, [global::System.Runtime.InteropServices.InAttribute()] short nFocus, [global::System.Runtime.InteropServices.InAttribute()] short nZoom, [global::System.Runtime.InteropServices.InAttribute()] short nIris, out ushort puRequestID);
        
        /// <summary>
        /// Explicit implementation: reachable only through a reference typed as ISX850Alarm2, for
        /// example ((ISX850Alarm2)obj).AlarmControl(code, out id).
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Alarm2.AlarmControl([global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Alarm2 version of AlarmSelect, with the same parameters as the public one
        /// but dispatched through that interface's slot.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Alarm2.AlarmSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] uint ulAlarmID, out ushort puRequestID);
        
        /// <summary>
        /// Byte form with five axes; like AlarmCameraControl, the short overload further down takes
        /// six values, so argument count separates them.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraControl([global::System.Runtime.InteropServices.InAttribute()] byte byTilt, [global::System.Runtime.InteropServices.InAttribute()] byte byPan, [global::System.Runtime.InteropServices.InAttribute()] byte byFocus, [global::System.Runtime.InteropServices.InAttribute()] byte byZoom, [global::System.Runtime.InteropServices.InAttribute()] byte byIris, out ushort puRequestID);

        /// <summary>
        /// One byte selects the menu code, 0 to 255.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraMenu([global::System.Runtime.InteropServices.InAttribute()] byte byMenuCode, out ushort puRequestID);

        /// <summary>
        /// A 16-bit code, wider than the byte code taken by CameraMenu.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraOperation([global::System.Runtime.InteropServices.InAttribute()] ushort uCode, out ushort puRequestID);
        
        /// <summary>
        /// The by prefixes name shorts, not bytes, and bPositionSet uses the runtime's default bool
        /// marshaling for COM calls; the request ID comes back as int, not ushort, so callers must
        /// store it in an int.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraPreset([global::System.Runtime.InteropServices.InAttribute()] short byPresetMode, [global::System.Runtime.InteropServices.InAttribute()] short byPresetNumber, [global::System.Runtime.InteropServices.InAttribute()] bool bPositionSet, out int puRequestID);

        /// <summary>
        /// The control type is a byte and the b-prefixed code a ushort, passed unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraRcvrControl([global::System.Runtime.InteropServices.InAttribute()] byte byControlType, [global::System.Runtime.InteropServices.InAttribute()] ushort bControlCode, out ushort puRequestID);
        
        /// <summary>
        /// Three inputs before the out argument; the overload further down adds a ushort unit ID
        /// before the camera ID, which is how the compiler tells them apart.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] uint ulCameraID, out ushort puRequestID);
        
        /// <summary>
        /// A 16-bit preset ID, 0 to 65535.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GroupPreset([global::System.Runtime.InteropServices.InAttribute()] ushort uPresetID, out ushort puRequestID);
        
        /// <summary>
        /// Explicit ISX850Camera2 members from here down mirror the public camera methods, with
        /// identical parameters, but are reached only through an ISX850Camera2 reference and its
        /// own slots.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera2.CameraControl([global::System.Runtime.InteropServices.InAttribute()] byte byTilt, [global::System.Runtime.InteropServices.InAttribute()] byte byPan, [global::System.Runtime.InteropServices.InAttribute()] byte byFocus, [global::System.Runtime.InteropServices.InAttribute()] byte byZoom, [global::System.Runtime.InteropServices.InAttribute()] byte byIris, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Camera2 CameraMenu; same byte code as the public one.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera2.CameraMenu([global::System.Runtime.InteropServices.InAttribute()] byte byMenuCode, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Camera2 CameraOperation; same 16-bit code.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera2.CameraOperation([global::System.Runtime.InteropServices.InAttribute()] ushort uCode, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Camera2 CameraPreset; it also writes an int request ID, not a ushort.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera2.CameraPreset([global::System.Runtime.InteropServices.InAttribute()] short byPresetMode, [global::System.Runtime.InteropServices.InAttribute()] short byPresetNumber, [global::System.Runtime.InteropServices.InAttribute()] bool bPositionSet, out int puRequestID);

        /// <summary>
        /// Explicit ISX850Camera2 CameraRcvrControl with the same byte type and ushort code.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera2.CameraRcvrControl([global::System.Runtime.InteropServices.InAttribute()] byte byControlType, [global::System.Runtime.InteropServices.InAttribute()] ushort bControlCode, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Camera2 CameraSelect, the three-argument form without a unit ID.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera2.CameraSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] uint ulCameraID, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Camera2 GroupPreset.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera2.GroupPreset([global::System.Runtime.InteropServices.InAttribute()] ushort uPresetID, out ushort puRequestID);
        
        /// <summary>
        /// Same parameter list as the four-argument CameraSelect but a separate method name and
        /// slot, so the two are not interchangeable overloads.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GlobalCameraSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] ushort uUnitID, [global::System.Runtime.InteropServices.InAttribute()] uint ulCameraID, out ushort puRequestID);
        
        /// <summary>
        /// Short form with a leading nCType and five signed axes; it has no explicit ISX850Camera3
        /// counterpart, so a call through ISX850Camera3 resolves to this public method if that
        /// interface declares this signature.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraControl([global::System.Runtime.InteropServices.InAttribute()] short nCType, [global::System.Runtime.InteropServices.InAttribute()] short nTilt, [global::System.Runtime.InteropServices.InAttribute()] short nPan, [global::System.Runtime.InteropServices.InAttribute()] short nFocus, [global::System.Runtime.InteropServices.InAttribute()] short nZoom, [global::System.Runtime.InteropServices.InAttribute()] short nIris, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Camera3 members repeat the camera methods again for calls made through
        /// that interface type.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera3.CameraMenu([global::System.Runtime.InteropServices.InAttribute()] byte byMenuCode, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Camera3 CameraOperation.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera3.CameraOperation([global::System.Runtime.InteropServices.InAttribute()] ushort uCode, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Camera3 CameraPreset, with an int request ID like the other two versions.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera3.CameraPreset([global::System.Runtime.InteropServices.InAttribute()] short byPresetMode, [global::System.Runtime.InteropServices.InAttribute()] short byPresetNumber, [global::System.Runtime.InteropServices.InAttribute()] bool bPositionSet, out int puRequestID);

        /// <summary>
        /// Explicit ISX850Camera3 CameraRcvrControl.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera3.CameraRcvrControl([global::System.Runtime.InteropServices.InAttribute()] byte byControlType, [global::System.Runtime.InteropServices.InAttribute()] ushort bControlCode, out ushort puRequestID);
        
        /// <summary>
        /// Public four-argument CameraSelect: mode, unit ID, then a 32-bit camera ID; no explicit
        /// ISX850Camera3 CameraSelect exists, so this public method serves any matching interface
        /// member.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] ushort uUnitID, [global::System.Runtime.InteropServices.InAttribute()] uint ulCameraID, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Camera3 GroupPreset.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Camera3.GroupPreset([global::System.Runtime.InteropServices.InAttribute()] ushort uPresetID, out ushort puRequestID);
        
        /// <summary>
        /// X, Y and resolution go through unchanged as ushort; nothing here checks that the point
        /// lies within the resolution, so a point like (800, 600) with resolution 640 is passed as
        /// given.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClickCenter([global::System.Runtime.InteropServices.InAttribute()] ushort uCenterX, [global::System.Runtime.InteropServices.InAttribute()] ushort uCenterY, [global::System.Runtime.InteropServices.InAttribute()] ushort uResolution, out ushort puRequestID);
        
        /// <summary>
        /// Two 16-bit arguments, a control type and a code, in that order.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraABF([global::System.Runtime.InteropServices.InAttribute()] ushort uControlType, [global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, out ushort puRequestID);
        
        /// <summary>
        /// Same type-then-code shape as CameraABF but its own method and slot, so swapping the
        /// calls sends the codes elsewhere.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraImageSetup([global::System.Runtime.InteropServices.InAttribute()] ushort uControlType, [global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, out ushort puRequestID);
        
        /// <summary>
        /// Start and end points plus resolution, all ushort; the order is start X, start Y, end X,
        /// end Y, and nothing here requires the end to follow the start.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraDragZoom([global::System.Runtime.InteropServices.InAttribute()] ushort uSPositionX, [global::System.Runtime.InteropServices.InAttribute()] ushort uSPositionY, [global::System.Runtime.InteropServices.InAttribute()] ushort uEPositionX, [global::System.Runtime.InteropServices.InAttribute()] ushort uEPositionY, [global::System.Runtime.InteropServices.InAttribute()] ushort uResolution, out ushort puRequestID);
        
        /// <summary>
        /// Unlike most camera calls these are signed shorts, so nExtValue can carry negative
        /// numbers.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CameraOneShotZoom([global::System.Runtime.InteropServices.InAttribute()] short nControlType, [global::System.Runtime.InteropServices.InAttribute()] short nControlCode, [global::System.Runtime.InteropServices.InAttribute()] short nExtValue, out ushort puRequestID);
        
        /// <summary>
        /// Code first, then a 16-bit output ID; the overload below adds a unit ID and widens the
        /// output ID to uint.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DOutputControl([global::System.Runtime.InteropServices.InAttribute()] ushort bControlCode, [global::System.Runtime.InteropServices.InAttribute()] ushort uOutputID, out ushort puRequestID);
        
        /// <summary>
        /// Mode byte, then a 16-bit output ID, three arguments before the out.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DOutputSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] ushort uOutputID, out ushort puRequestID);
        
        /// <summary>
        /// Four arguments before the out, so calls with a unit ID resolve here; output IDs above
        /// 65535 are only reachable through this form.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DOutputControl([global::System.Runtime.InteropServices.InAttribute()] ushort bControlCode, [global::System.Runtime.InteropServices.InAttribute()] ushort uUnitID, [global::System.Runtime.InteropServices.InAttribute()] uint ulOutputID, out ushort puRequestID);
        
        /// <summary>
        /// Extended DOutputSelect with unit ID and 32-bit output ID, mirroring the DOutputControl
        /// overload above.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DOutputSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] ushort uUnitID, [global::System.Runtime.InteropServices.InAttribute()] uint ulOutputID, out ushort puRequestID);
        
        /// <summary>
        /// Mode byte and a 16-bit channel number.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRChannelSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] ushort uChannel, out ushort puRequestID);
        
        /// <summary>
        /// A 16-bit code plus 32 bits of control data, passed unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRControl([global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, [global::System.Runtime.InteropServices.InAttribute()] uint ulControlData, out ushort puRequestID);
        
        /// <summary>
        /// Mode byte and a 16-bit layout value.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRMultiscreenSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] ushort uLayout, out ushort puRequestID);
        
        /// <summary>
        /// Same code-plus-data shape as DVRControl, but a separate slot.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRPlayControl([global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, [global::System.Runtime.InteropServices.InAttribute()] uint ulControlData, out ushort puRequestID);
        
        /// <summary>
        /// Six separate ushort fields with no validation here, so a month of 13 passes straight
        /// through; the request ID is ref rather than out, so C# requires an assigned variable,
        /// such as ushort id = 0, before the call.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRPlayTime([global::System.Runtime.InteropServices.InAttribute()] ushort uYear, [global::System.Runtime.InteropServices.InAttribute()] ushort uMonth, [global::System.Runtime.InteropServices.InAttribute()] ushort uDay, [global::System.Runtime.InteropServices.InAttribute()] ushort uHour, [global::System.Runtime.InteropServices.InAttribute()] ushort uMinute, [global::System.Runtime.InteropServices.InAttribute()] ushort uSecond, [global::System.Runtime.InteropServices.InAttribute()] ref ushort puRequestID);
        
        /// <summary>
        /// A single 16-bit code.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRSearchControl([global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, out ushort puRequestID);
        
        /// <summary>
        /// Selects by mode, unit ID and a 32-bit ID, the same shape as the extended CameraSelect.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] ushort uUnitID, [global::System.Runtime.InteropServices.InAttribute()] uint ulDVRID, out ushort puRequestID);
        
        /// <summary>
        /// A single 16-bit code.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRSetupMenu([global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, out ushort puRequestID);
        
        /// <summary>
        /// A single 16-bit code.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRZoomControl([global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, out ushort puRequestID);
        
        /// <summary>
        /// Four ushort values, one per display overlay named; each passes as a full 16-bit value,
        /// not a bool.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MonitorControl([global::System.Runtime.InteropServices.InAttribute()] ushort bCameraOSD, [global::System.Runtime.InteropServices.InAttribute()] ushort bGeneralOSD, [global::System.Runtime.InteropServices.InAttribute()] ushort bMonStatusOSD, [global::System.Runtime.InteropServices.InAttribute()] ushort bDateTimeOSD, out ushort puRequestID);
        
        /// <summary>
        /// One 16-bit value; nothing here narrows it to two states.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MonitorLock([global::System.Runtime.InteropServices.InAttribute()] ushort bLockEnable, out ushort puRequestID);
        
        /// <summary>
        /// Mode byte and a 16-bit monitor ID.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MonitorSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] ushort uMonitorID, out ushort puRequestID);
        
        /// <summary>
        /// Signed shorts in and an int request ID out, unlike the ushort IDs of the neighbouring
        /// monitor calls.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MonitorMultiScreenSelect([global::System.Runtime.InteropServices.InAttribute()] short bScreen, [global::System.Runtime.InteropServices.InAttribute()] short bLayout, out int puRequestID);
        
        /// <summary>
        /// The monitor list travels as one LPWStr string; its format is not parsed here, so the
        /// native side alone decides what the string means.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DVRPlaySyncControl([global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszMonitorIDList, out ushort puRequestID);
        
        /// <summary>
        /// A single 16-bit code.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void NWCameraAudio([global::System.Runtime.InteropServices.InAttribute()] ushort uControlCode, out ushort puRequestID);
        
        /// <summary>
        /// Takes the same kind of monitor ID list string as DVRPlaySyncControl, copied for the call
        /// only.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MonCamDVRRequest([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszMonitorIDList, out ushort puRequestID);
        
        /// <summary>
        /// Five ushort flag values passed unchanged, in the order shown; swapping two arguments of
        /// the same type still compiles.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AVMDControl([global::System.Runtime.InteropServices.InAttribute()] ushort fIntruderDet, [global::System.Runtime.InteropServices.InAttribute()] ushort fIntruderDetAlm, [global::System.Runtime.InteropServices.InAttribute()] ushort fIntruderDetTrack, [global::System.Runtime.InteropServices.InAttribute()] ushort fObjectAb, [global::System.Runtime.InteropServices.InAttribute()] ushort fFaceDet, out ushort puRequestID);
        
        /// <summary>
        /// One byte, so area numbers are limited to 0 to 255.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AreaSelect([global::System.Runtime.InteropServices.InAttribute()] byte byAreaNumber, out ushort puRequestID);
        
        /// <summary>
        /// No inputs; only a request ID comes back.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LogOff(out ushort puRequestID);
        
        /// <summary>
        /// The password is a uint, so leading zeros cannot be represented: parsing "0123" and "123"
        /// both give 123 and send the same value.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LogOn([global::System.Runtime.InteropServices.InAttribute()] ushort uOperatorID, [global::System.Runtime.InteropServices.InAttribute()] uint ulPassword, out ushort puRequestID);
        
        /// <summary>
        /// Both name and password are copied into temporary null-terminated UTF-16 buffers for this
        /// call only.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LogOnByName([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszOperatorName, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszPasswordString, out ushort puRequestID);
        
        /// <summary>
        /// The code is a byte and the ID a ushort, code first.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void VCRControl([global::System.Runtime.InteropServices.InAttribute()] byte byControlCode, [global::System.Runtime.InteropServices.InAttribute()] ushort uVCRID, out ushort puRequestID);
        
        /// <summary>
        /// Mode byte then a 16-bit ID.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void VCRSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] ushort uVCRID, out ushort puRequestID);
        
        /// <summary>
        /// Two bytes, sequence type then control code; both are byte so a swap still compiles.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SequenceControl([global::System.Runtime.InteropServices.InAttribute()] byte bySequenceType, [global::System.Runtime.InteropServices.InAttribute()] byte byControlCode, out ushort puRequestID);
        
        /// <summary>
        /// Only one reference to a tagSTEP crosses the boundary; the step count travels separately
        /// in uSteps, and nothing here ties the two together.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SequenceProgram([global::System.Runtime.InteropServices.InAttribute()] byte bySequenceType, [global::System.Runtime.InteropServices.InAttribute()] ushort uProgSequenceID, [global::System.Runtime.InteropServices.InAttribute()] ushort uSteps, [global::System.Runtime.InteropServices.InAttribute()] ref global::SX850Lib.tagSTEP puStepStatus, out ushort puRequestID);
        
        /// <summary>
        /// Sequence type byte and a 16-bit programmed-sequence ID.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ProgramSequenceRequest([global::System.Runtime.InteropServices.InAttribute()] byte bySequenceType, [global::System.Runtime.InteropServices.InAttribute()] ushort uProgSequenceID, out ushort puRequestID);
        
        /// <summary>
        /// Three bytes, type, mode and direction, then a 16-bit ID; the three bytes are easy to
        /// misorder since they share a type.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SequenceSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySequenceType, [global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] byte byDirection, [global::System.Runtime.InteropServices.InAttribute()] ushort uSequenceID, out ushort puRequestID);
        
        /// <summary>
        /// Explicit ISX850Sequence2 members mirror the four public sequence methods, reached only
        /// through an ISX850Sequence2 reference.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Sequence2.SequenceControl([global::System.Runtime.InteropServices.InAttribute()] byte bySequenceType, [global::System.Runtime.InteropServices.InAttribute()] byte byControlCode, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Sequence2 SequenceProgram, with the same single tagSTEP reference and
        /// separate step count.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Sequence2.SequenceProgram([global::System.Runtime.InteropServices.InAttribute()] byte bySequenceType, [global::System.Runtime.InteropServices.InAttribute()] ushort uProgSequenceID, [global::System.Runtime.InteropServices.InAttribute()] ushort uSteps, [global::System.Runtime.InteropServices.InAttribute()] ref global::SX850Lib.tagSTEP puStepStatus, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Sequence2 ProgramSequenceRequest.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Sequence2.ProgramSequenceRequest([global::System.Runtime.InteropServices.InAttribute()] byte bySequenceType, [global::System.Runtime.InteropServices.InAttribute()] ushort uProgSequenceID, out ushort puRequestID);

        /// <summary>
        /// Explicit ISX850Sequence2 SequenceSelect with the same three-byte ordering.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        extern void global::SX850Lib.ISX850Sequence2.SequenceSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySequenceType, [global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] byte byDirection, [global::System.Runtime.InteropServices.InAttribute()] ushort uSequenceID, out ushort puRequestID);
        
        /// <summary>
        /// Extends SequenceSelect with an area byte and a unit ID placed before the sequence ID;
        /// seven arguments in all before the out.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GlobalSequenceSelect([global::System.Runtime.InteropServices.InAttribute()] byte bySequenceType, [global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, [global::System.Runtime.InteropServices.InAttribute()] byte byDirection, [global::System.Runtime.InteropServices.InAttribute()] byte byAreaNumber, [global::System.Runtime.InteropServices.InAttribute()] ushort uUnitID, [global::System.Runtime.InteropServices.InAttribute()] ushort uSequenceID, out ushort puRequestID);
        
        /// <summary>
        /// No inputs; only a request ID comes back.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LinkStatus(out ushort puRequestID);
        
        /// <summary>
        /// Three bytes then a 16-bit data value, in service, code, action order.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ServiceSelect([global::System.Runtime.InteropServices.InAttribute()] byte byServiceType, [global::System.Runtime.InteropServices.InAttribute()] byte byControlCode, [global::System.Runtime.InteropServices.InAttribute()] byte byAction, [global::System.Runtime.InteropServices.InAttribute()] ushort uControlData, out ushort puRequestID);
        
        /// <summary>
        /// One byte selects the request type.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SystemRequest([global::System.Runtime.InteropServices.InAttribute()] byte byRequestType, out ushort puRequestID);

        /// <summary>
        /// Notification setting read as a ushort, so any 16-bit value may return.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_AlarmNotify(out ushort pbAlarmNotify);

        /// <summary>
        /// Written as a ushort; no bool conversion happens here.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_AlarmNotify([global::System.Runtime.InteropServices.InAttribute()] ushort bAlarmNotify);
        
        /// <summary>
        /// Only a reference to one uint crosses the boundary; the element count goes separately in
        /// uArraySize, so both must describe the same data.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AlarmStatusRequest([global::System.Runtime.InteropServices.InAttribute()] ushort uArraySize, [global::System.Runtime.InteropServices.InAttribute()] ref uint pulAlarmID, out ushort puRequestID);

        /// <summary>
        /// Same ushort notification-setting shape as get_AlarmNotify.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_DBChangeNotify(out ushort pbDBNotify);

        /// <summary>
        /// Written as a ushort like set_AlarmNotify.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_DBChangeNotify([global::System.Runtime.InteropServices.InAttribute()] ushort bDBNotify);

        /// <summary>
        /// Same ushort notification-setting shape.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_DInputNotify(out ushort pbDINotify);

        /// <summary>
        /// Written as a ushort.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_DInputNotify([global::System.Runtime.InteropServices.InAttribute()] ushort bDINotify);
        
        /// <summary>
        /// Like AlarmStatusRequest, but the IDs are ushort rather than uint; the count travels
        /// separately from the single reference.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DIStatusRequest([global::System.Runtime.InteropServices.InAttribute()] ushort uArraySize, [global::System.Runtime.InteropServices.InAttribute()] ref ushort puDInputID, out ushort puRequestID);

        /// <summary>
        /// Same ushort notification-setting shape.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_VLossNotify(out ushort pbVLNotify);

        /// <summary>
        /// Written as a ushort.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_VLossNotify([global::System.Runtime.InteropServices.InAttribute()] ushort bVLNotify);
        
        /// <summary>
        /// Count, a single uint reference and a device type byte; the type comes after the ID
        /// reference, unlike the other status requests.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void VLStatusRequest([global::System.Runtime.InteropServices.InAttribute()] ushort uArraySize, [global::System.Runtime.InteropServices.InAttribute()] ref uint pulDeviceID, [global::System.Runtime.InteropServices.InAttribute()] byte byDeviceType, out ushort puRequestID);

        /// <summary>
        /// A 16-bit value, 0 to 65535.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void get_MaxRegPFW(out ushort puMaxRegPFW);

        /// <summary>
        /// Same width as the getter, so a value read can be written back unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void set_MaxRegPFW([global::System.Runtime.InteropServices.InAttribute()] ushort uMaxRegPFW);

        /// <summary>
        /// No inputs; only a request ID comes back.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PFWCountRequest(out ushort puRequestID);
        
        /// <summary>
        /// One mode byte.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PFWPriority([global::System.Runtime.InteropServices.InAttribute()] byte bySelectMode, out ushort puRequestID);
        
        /// <summary>
        /// Returns, through an out parameter, an enumerator marshaled from a COM interface pointer;
        /// together with FindConnectionPoint it exposes the outgoing interfaces named in
        /// ComSourceInterfaces.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EnumConnectionPoints([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] out global::SX850Lib.IEnumConnectionPoints ppEnum);
        
        /// <summary>
        /// The IID goes by ref because the COM signature takes a pointer to a GUID, so the caller
        /// passes an assignable Guid variable holding the IID of one of the source interfaces.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FindConnectionPoint([global::System.Runtime.InteropServices.InAttribute()] ref System.Guid riid, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] out global::SX850Lib.IConnectionPoint ppCP);
    }
}
#pragma warning restore CS1591
