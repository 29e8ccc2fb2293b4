/*
 * Managed projection of a creatable COM class whose Reset call is forwarded to the COM object at
 * dispatch ID 7.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SX850Lib
{
    [ComImport]
    [Guid("D95A78EC-90AC-46B1-A231-92170E9DA939")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class COSEQ_STATUS2Class : ISEQ_STATUS2, COSEQ_STATUS2
    {
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();
    }
}
