/*
 * Declares the managed view of a COM component's outgoing event interfaces and data records, so
 * .NET code can receive its callbacks and exchange fixed-layout structures with it. Three dispatch
 * interfaces describe the same nine callbacks in three variants, and each variant has its own set
 * of delegates with matching signatures for handlers. A separate IUnknown-based interface exposes
 * four methods by vtable slot. The structs fix byte layouts with explicit packing so that
 * marshaled copies match native memory. Nothing here holds state; the runtime's COM marshaling
 * supplies all behavior.
 */
namespace SX850Lib
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dispatch-only event interface: the component calls these methods through IDispatch::Invoke,
    /// so each callback is matched by its DispId and its arguments by position, not by method name
    /// or declaration order. Changing a DispId or reordering parameters routes data into the wrong
    /// handler or argument without any error.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("61155A55-7034-4E8F-9C6B-DE7C80647D34")]
    public interface _ICOSX850Disp2Events
    {
        /// <summary>
        /// Each ref Array argument arrives as a SAFEARRAY whose element type is not declared here,
        /// so handlers must check element types before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        void AlarmStatus([In] int RequestID, [In] ref Array AlarmID, [In] ref Array AlarmState, [In] ref Array SourceType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void DBChanged([In] ref Array DBCode, [In] ref Array DBName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void DInputStatus([In] int RequestID, [In] ref Array DInputID, [In] ref Array DIState);
        /// <summary>
        /// Both strings are marshaled as BSTRs and arrive as ordinary managed strings. The int
        /// RequestID can hold any ushort request ID from _IPFW850Specific unchanged; for example,
        /// 65535 stays 65535 and does not become -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void ErrorState([In] int ErrorCode, [In, MarshalAs(UnmanagedType.BStr)] string ErrorDescription, [In] int RequestID, [In] int RequestType, [In, MarshalAs(UnmanagedType.BStr)] string RequestDescr);
        /// <summary>
        /// PFWCount is a short here and in _ICOSX850Disp3Events but an int in _ICOSX850DispEvents,
        /// so one handler cannot serve both signatures directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        void NumberOfPFW([In] int RequestID, [In] short PFWCount);
        /// <summary>
        /// The status arrives as a COM interface pointer rather than a copied struct, so reading it
        /// calls into the component; the five arrays that follow are separate SAFEARRAYs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        void SequenceStatus([In, MarshalAs(UnmanagedType.Interface)] COSEQ_STATUS2 SeqStatus, [In] ref Array CameraID, [In] ref Array CameraPreset, [In] ref Array DwellTime, [In] ref Array Aux1Setting, [In] ref Array Aux2Setting);
        /// <summary>
        /// Takes COSYS_STATUS2; this parameter type is the only signature difference from
        /// _ICOSX850Disp3Events.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void SystemStatus([In, MarshalAs(UnmanagedType.Interface)] COSYS_STATUS2 SysStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        void Termination([In] short ReasonCode, [In, MarshalAs(UnmanagedType.BStr)] string ReasonDescription);
        /// <summary>
        /// DeviceState comes before DeviceType here, the reverse of
        /// _ICOSX850DispEvents.VLossStatus, and the position decides which array a handler
        /// receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        void VLossStatus([In] int RequestID, [In] ref Array DeviceID, [In] ref Array DeviceState, [In] ref Array DeviceType);
    }

    /// <summary>
    /// There is one delegate per callback, each copied from the matching interface method so a
    /// handler takes exactly the same arguments. ComVisible(false) keeps these types out of any
    /// exported type library.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICOSX850Disp2Events_AlarmStatusEventHandler([In] int RequestID, [In] ref Array AlarmID, [In] ref Array AlarmState, [In] ref Array SourceType);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp2Events_DBChangedEventHandler([In] ref Array DBCode, [In] ref Array DBName);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp2Events_DInputStatusEventHandler([In] int RequestID, [In] ref Array DInputID, [In] ref Array DIState);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp2Events_ErrorStateEventHandler([In] int ErrorCode, [In, MarshalAs(UnmanagedType.BStr)] string ErrorDescription, [In] int RequestID, [In] int RequestType, [In, MarshalAs(UnmanagedType.BStr)] string RequestDescr);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp2Events_NumberOfPFWEventHandler([In] int RequestID, [In] short PFWCount);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp2Events_SequenceStatusEventHandler([In, MarshalAs(UnmanagedType.Interface)] COSEQ_STATUS2 SeqStatus, [In] ref Array CameraID, [In] ref Array CameraPreset, [In] ref Array DwellTime, [In] ref Array Aux1Setting, [In] ref Array Aux2Setting);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp2Events_SystemStatusEventHandler([In, MarshalAs(UnmanagedType.Interface)] COSYS_STATUS2 SysStatus);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp2Events_TerminationEventHandler([In] short ReasonCode, [In, MarshalAs(UnmanagedType.BStr)] string ReasonDescription);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp2Events_VLossStatusEventHandler([In] int RequestID, [In] ref Array DeviceID, [In] ref Array DeviceState, [In] ref Array DeviceType);
    /// <summary>
    /// Uses the same DispIds and argument order as _ICOSX850Disp2Events. Because the GUID differs,
    /// COM treats it as a distinct interface, so code that connects to the component has to use the
    /// one the component fires.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("F2A49148-B7A6-4B9D-8B1A-E7B0D39CFED2")]
    public interface _ICOSX850Disp3Events
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        void AlarmStatus([In] int RequestID, [In] ref Array AlarmID, [In] ref Array AlarmState, [In] ref Array SourceType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void DBChanged([In] ref Array DBCode, [In] ref Array DBName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void DInputStatus([In] int RequestID, [In] ref Array DInputID, [In] ref Array DIState);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void ErrorState([In] int ErrorCode, [In, MarshalAs(UnmanagedType.BStr)] string ErrorDescription, [In] int RequestID, [In] int RequestType, [In, MarshalAs(UnmanagedType.BStr)] string RequestDescr);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        void NumberOfPFW([In] int RequestID, [In] short PFWCount);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        void SequenceStatus([In, MarshalAs(UnmanagedType.Interface)] COSEQ_STATUS2 SeqStatus, [In] ref Array CameraID, [In] ref Array CameraPreset, [In] ref Array DwellTime, [In] ref Array Aux1Setting, [In] ref Array Aux2Setting);
        /// <summary>
        /// Receives COSYS_STATUS3 instead of COSYS_STATUS2, the one signature that differs from
        /// _ICOSX850Disp2Events.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void SystemStatus([In, MarshalAs(UnmanagedType.Interface)] COSYS_STATUS3 SysStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        void Termination([In] short ReasonCode, [In, MarshalAs(UnmanagedType.BStr)] string ReasonDescription);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        void VLossStatus([In] int RequestID, [In] ref Array DeviceID, [In] ref Array DeviceState, [In] ref Array DeviceType);
    }

    /// <summary>
    /// These match the Disp2 delegates except for SystemStatus. They are kept as distinct types so
    /// that each delegate set corresponds to exactly one interface.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICOSX850Disp3Events_AlarmStatusEventHandler([In] int RequestID, [In] ref Array AlarmID, [In] ref Array AlarmState, [In] ref Array SourceType);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp3Events_DBChangedEventHandler([In] ref Array DBCode, [In] ref Array DBName);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp3Events_DInputStatusEventHandler([In] int RequestID, [In] ref Array DInputID, [In] ref Array DIState);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp3Events_ErrorStateEventHandler([In] int ErrorCode, [In, MarshalAs(UnmanagedType.BStr)] string ErrorDescription, [In] int RequestID, [In] int RequestType, [In, MarshalAs(UnmanagedType.BStr)] string RequestDescr);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp3Events_NumberOfPFWEventHandler([In] int RequestID, [In] short PFWCount);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp3Events_SequenceStatusEventHandler([In, MarshalAs(UnmanagedType.Interface)] COSEQ_STATUS2 SeqStatus, [In] ref Array CameraID, [In] ref Array CameraPreset, [In] ref Array DwellTime, [In] ref Array Aux1Setting, [In] ref Array Aux2Setting);
    /// <summary>
    /// Differs from its Disp2 counterpart only in taking COSYS_STATUS3.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICOSX850Disp3Events_SystemStatusEventHandler([In, MarshalAs(UnmanagedType.Interface)] COSYS_STATUS3 SysStatus);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp3Events_TerminationEventHandler([In] short ReasonCode, [In, MarshalAs(UnmanagedType.BStr)] string ReasonDescription);
    [ComVisible(false)]
    public delegate void _ICOSX850Disp3Events_VLossStatusEventHandler([In] int RequestID, [In] ref Array DeviceID, [In] ref Array DeviceState, [In] ref Array DeviceType);
    /// <summary>
    /// This variant uses COSEQ_STATUS and COSYS_STATUS, passes PFWCount as an int, and swaps the
    /// last two arrays of AlarmStatus and VLossStatus compared with the other two interfaces.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("71E2042F-17A4-11D4-BD73-0008C70A81C1")]
    public interface _ICOSX850DispEvents
    {
        /// <summary>
        /// The third argument is SourceType and the fourth is AlarmState, the opposite of the other
        /// two interfaces. Since dispatch arguments bind by position, reusing a Disp2 handler body
        /// here would mix up the two arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        void AlarmStatus([In] int RequestID, [In] ref Array AlarmID, [In] ref Array SourceType, [In] ref Array AlarmState);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void DBChanged([In] ref Array DBCode, [In] ref Array DBName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void DInputStatus([In] int RequestID, [In] ref Array DInputID, [In] ref Array DIState);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        void ErrorState([In] int ErrorCode, [In, MarshalAs(UnmanagedType.BStr)] string ErrorDescription, [In] int RequestID, [In] int RequestType, [In, MarshalAs(UnmanagedType.BStr)] string RequestDescr);
        /// <summary>
        /// PFWCount is an int here; the other two interfaces declare it as a short.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        void NumberOfPFW([In] int RequestID, [In] int PFWCount);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        void SequenceStatus([In, MarshalAs(UnmanagedType.Interface)] COSEQ_STATUS SeqStatus, [In] ref Array CameraID, [In] ref Array CameraPreset, [In] ref Array DwellTime, [In] ref Array Aux1Setting, [In] ref Array Aux2Setting);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        void SystemStatus([In, MarshalAs(UnmanagedType.Interface)] COSYS_STATUS SysStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        void Termination([In] short ReasonCode, [In, MarshalAs(UnmanagedType.BStr)] string ReasonDescription);
        /// <summary>
        /// DeviceType precedes DeviceState, the reverse of the Disp2 and Disp3 versions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        void VLossStatus([In] int RequestID, [In] ref Array DeviceID, [In] ref Array DeviceType, [In] ref Array DeviceState);
    }

    /// <summary>
    /// The parameter order follows _ICOSX850DispEvents, so SourceType comes before AlarmState.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICOSX850DispEvents_AlarmStatusEventHandler([In] int RequestID, [In] ref Array AlarmID, [In] ref Array SourceType, [In] ref Array AlarmState);
    [ComVisible(false)]
    public delegate void _ICOSX850DispEvents_DBChangedEventHandler([In] ref Array DBCode, [In] ref Array DBName);
    [ComVisible(false)]
    public delegate void _ICOSX850DispEvents_DInputStatusEventHandler([In] int RequestID, [In] ref Array DInputID, [In] ref Array DIState);
    [ComVisible(false)]
    public delegate void _ICOSX850DispEvents_ErrorStateEventHandler([In] int ErrorCode, [In, MarshalAs(UnmanagedType.BStr)] string ErrorDescription, [In] int RequestID, [In] int RequestType, [In, MarshalAs(UnmanagedType.BStr)] string RequestDescr);
    [ComVisible(false)]
    public delegate void _ICOSX850DispEvents_NumberOfPFWEventHandler([In] int RequestID, [In] int PFWCount);
    [ComVisible(false)]
    public delegate void _ICOSX850DispEvents_SequenceStatusEventHandler([In, MarshalAs(UnmanagedType.Interface)] COSEQ_STATUS SeqStatus, [In] ref Array CameraID, [In] ref Array CameraPreset, [In] ref Array DwellTime, [In] ref Array Aux1Setting, [In] ref Array Aux2Setting);
    [ComVisible(false)]
    public delegate void _ICOSX850DispEvents_SystemStatusEventHandler([In, MarshalAs(UnmanagedType.Interface)] COSYS_STATUS SysStatus);
    [ComVisible(false)]
    public delegate void _ICOSX850DispEvents_TerminationEventHandler([In] short ReasonCode, [In, MarshalAs(UnmanagedType.BStr)] string ReasonDescription);
    /// <summary>
    /// DeviceType precedes DeviceState, matching the interface method above.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICOSX850DispEvents_VLossStatusEventHandler([In] int RequestID, [In] ref Array DeviceID, [In] ref Array DeviceType, [In] ref Array DeviceState);

    /// <summary>
    /// Methods are reached by vtable slot after QueryInterface, AddRef and Release, so declaration
    /// order must match the native interface exactly; moving or inserting a method shifts every
    /// later call to the wrong function. Without PreserveSig, a failing HRESULT from any of these
    /// methods throws a COMException instead of returning.
    /// </summary>
    [ComImport, Guid("A2C12842-DB0A-11D3-BD73-0008C70A81C1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IPFW850Specific
    {
        /// <summary>
        /// The value is exposed as a get_/set_ method pair rather than a C# property, and the
        /// getter returns it through the out parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void get_MaxRegPFW(out ushort puMaxRegPFW);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void set_MaxRegPFW([In] ushort uMaxRegPFW);
        /// <summary>
        /// The out ushort is the only result, so request IDs range from 0 to 65535.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PFWCountRequest(out ushort puRequestID);
        /// <summary>
        /// The byte mode value is passed through unchecked; its valid values are not defined in
        /// this code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PFWPriority([In] byte bySelectMode, out ushort puRequestID);
    }

    /// <summary>
    /// With Pack=4, ulAlarmID sits at offset 0, bySourceType at 4 and byAlarmState at 5, and two
    /// padding bytes bring the size to 8. Source type precedes state here, as in
    /// _ICOSX850DispEvents.AlarmStatus.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct tagALM
    {
        public uint ulAlarmID;
        public byte bySourceType;
        public byte byAlarmState;
    }

    /// <summary>
    /// Mirrors the COM connection-point record: pUnk is marshaled as an IUnknown pointer, and
    /// dwCookie is the token that identifies that connection.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct tagCONNECTDATA
    {
        [MarshalAs(UnmanagedType.IUnknown)]
        public object pUnk;
        public uint dwCookie;
    }

    /// <summary>
    /// With Pack=2, uDInputID sits at 0 and byDIState at 2, and one padding byte brings the size to
    /// 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    public struct tagDI
    {
        public ushort uDInputID;
        public byte byDIState;
    }

    /// <summary>
    /// Pack=4 inserts two padding bytes after uUnit so that ulDInputID sits at 4; byDIState is at 8
    /// and the size rounds up to 12. The input ID is 32-bit here but 16-bit in tagDI.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct tagDI2
    {
        public ushort uUnit;
        public uint ulDInputID;
        public byte byDIState;
    }

    /// <summary>
    /// With Pack=2, uCode sits at 0 and 80 ushort values follow inline from offset 2, for 162 bytes
    /// in total. With ByValArray and SizeConst=80, the marshaler copies exactly 80 elements, so a
    /// managed instance needs an 80-element array; any other length fails to marshal.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    public struct tagFLD_16
    {
        public ushort uCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=80, ArraySubType=(UnmanagedType)80)]
        public ushort[] wszDescription;
    }

    /// <summary>
    /// With Pack=4 and a 32-bit code, the inline array starts at 4 and the size is 164.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct tagFLD_32
    {
        public uint ulCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=80, ArraySubType=(UnmanagedType)80)]
        public ushort[] wszDescription;
    }

    /// <summary>
    /// Same layout as tagFLD_16 (162 bytes), with bCode stored as a 16-bit field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    public struct tagFLD_BOOL
    {
        public ushort bCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=80, ArraySubType=(UnmanagedType)80)]
        public ushort[] wszDescription;
    }

    /// <summary>
    /// byArea at offset 2 is followed by one padding byte so that uUnit is aligned at 4. The array
    /// starts at 6, giving a size of 166.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    public struct tagFLD_GLB_16
    {
        public ushort uID;
        public byte byArea;
        public ushort uUnit;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=80, ArraySubType=(UnmanagedType)80)]
        public ushort[] wszDescription;
    }

    /// <summary>
    /// ulID sits at 0, uUnit at 4, and the array from 6 through 165; two padding bytes then round
    /// the size up to 168 under Pack=4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct tagFLD_GLB_32
    {
        public uint ulID;
        public ushort uUnit;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=80, ArraySubType=(UnmanagedType)80)]
        public ushort[] wszDescription;
    }

    /// <summary>
    /// uID sits at 0 and uType at 2, with the 80-element array from offset 4, for a size of 164.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    public struct tagFLD_REQ
    {
        public ushort uID;
        public ushort uType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=80, ArraySubType=(UnmanagedType)80)]
        public ushort[] wszDescription;
    }

    /// <summary>
    /// The nested structs are laid out inline, not by pointer: Request occupies bytes 0-163,
    /// SequenceType 164-325 and SequenceID 326-487, for 488 bytes under Pack=2. Any size change in
    /// tagFLD_REQ or tagFLD_16 shifts every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    public struct tagSEQ
    {
        public SX850Lib.tagFLD_REQ Request;
        public SX850Lib.tagFLD_16 SequenceType;
        public SX850Lib.tagFLD_16 SequenceID;
    }

    /// <summary>
    /// ulCameraID sits at 0, uCameraPreset at 4, uDwellTime at 6, and the two aux bytes at 8 and 9,
    /// followed by two padding bytes for a size of 12. The fields carry the same names as the five
    /// arrays that SequenceStatus delivers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct tagSTEP
    {
        public uint ulCameraID;
        public ushort uCameraPreset;
        public ushort uDwellTime;
        public byte byAux1Setting;
        public byte byAux2Setting;
    }
}
