/*
 * Mirrors the Win32 HEAP_SUMMARY structure with sequential layout so that its fields line up with
 * the native struct when it is passed to native heap functions.
 */
using System.Runtime.InteropServices;
#pragma warning disable CS1591
#pragma warning disable CA1069
#pragma warning disable CA1614
#pragma warning disable CA1707
#pragma warning disable CA1815
#pragma warning disable CA2101
#pragma warning disable CA1401
#pragma warning disable SYSLIB1054
namespace Windows.Win32.System.Memory;
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.366+a54876f658.RR")]
[StructLayout(LayoutKind.Sequential)]
internal partial struct HEAP_SUMMARY
{
    /// <summary>
    /// Under the Win32 convention, callers set cb to the struct's size in bytes before passing it,
    /// as HeapSummary requires.
    /// </summary>
    internal uint cb;
    /// <summary>
    /// nuint matches SIZE_T, so these fields are 4 bytes in 32-bit processes and 8 bytes in 64-bit
    /// processes.
    /// </summary>
    internal nuint cbAllocated;
    internal nuint cbCommitted;
    internal nuint cbReserved;
    internal nuint cbMaxReserve;
}
