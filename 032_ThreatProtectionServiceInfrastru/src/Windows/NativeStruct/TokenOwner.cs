/*
 * An interop struct with sequential layout and one pointer-sized Owner field, so it matches a
 * native structure that holds a single pointer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace ThreatProtectionService.Infrastructure.Windows.NativeStruct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    [SuppressMessage("Performance", "CA1815:Override equals and operator equals on value types", Justification = "<Pending>")]
    public struct TokenOwner
    {
        public nint Owner;
    }
}
