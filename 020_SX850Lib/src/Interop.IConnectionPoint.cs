/*
 * Declares the managed form of the standard COM connection point: Advise attaches an event sink
 * and returns a cookie, and Unadvise needs that same cookie to detach it.
 */
namespace SX850Lib {
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// InterfaceType(1) makes this an IUnknown-based interface, so methods are bound by vtable slot
    /// and their order must not change.
    /// </summary>
    [ComImport()]
    [Guid("B196B286-BAB4-101A-B69C-00AA00341D07")]
    [InterfaceType(1)]
    public interface IConnectionPoint {
        
        void GetConnectionInterface(out System.Guid pIID);
        
        void GetConnectionPointContainer([MarshalAs(UnmanagedType.Interface)] out IConnectionPointContainer ppCPC);
        
        void Advise([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnkSink, out uint pdwCookie);
        
        void Unadvise([In()] uint dwCookie);
        
        void EnumConnections([MarshalAs(UnmanagedType.Interface)] out IEnumConnections ppEnum);
    }
}
