/*
 * Declares the COM container that hands out connection points; FindConnectionPoint looks one up by
 * the event interface's GUID, which is passed by reference.
 */
namespace SX850Lib {
    using System.Runtime.InteropServices;
    
    [ComImport()]
    [Guid("B196B284-BAB4-101A-B69C-00AA00341D07")]
    [InterfaceType(1)]
    public interface IConnectionPointContainer {
        
        void EnumConnectionPoints([MarshalAs(UnmanagedType.Interface)] out IEnumConnectionPoints ppEnum);
        
        void FindConnectionPoint([In()] ref System.Guid riid, [MarshalAs(UnmanagedType.Interface)] out IConnectionPoint ppCP);
    }
}
