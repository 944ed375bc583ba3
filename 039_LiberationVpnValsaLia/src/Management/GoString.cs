using System;
using System.Runtime.InteropServices;

namespace Liberation.Vpn.ValsaLia.Management
{
    /// <summary>
    /// Sequential layout, a pointer followed by a pointer-sized length. The native side reads these
    /// two fields in this order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct GoString
    {
        // C standard informs that string argument is pointing to `char*`
        // In the C# `pointer` it can be either `IntPtr` or `String`
        // Since we're working out of scope with memory segments
        // we should prepare `GoString` in advance and pass the structure to it
        // `Marshal` provides consistent way to allocate .Net structure
        public IntPtr PointerToString;
        public IntPtr Length;

        public GoString(string stringText)
        {
            // Allocates unmanaged memory that this struct never releases; whoever builds a
            // GoString must free it. A null stringText makes the Length line throw.
            PointerToString = Marshal.StringToHGlobalAnsi(stringText);
            // Length counts UTF-16 characters of the managed string.
            Length = stringText.Length;
        }
    }
}
