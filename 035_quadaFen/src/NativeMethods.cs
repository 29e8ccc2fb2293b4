/*
 * Win32 calls of the converter.
 */
using System.Runtime.InteropServices;

namespace quadaFen
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Sets a variable of this process's environment, which the processes it starts inherit.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetEnvironmentVariable(string lpName, string lpValue);
    }
}
