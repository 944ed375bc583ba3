// Stand-in for the Any.Primitives package (not served here): only the members the project uses.
using System.Runtime.InteropServices;

namespace Any.Primitives.Memory
{
    public static class MemoryExtensions
    {
        /// <summary>
        /// Copies count structures out of native memory; with arrayOfPointers the memory holds
        /// count pointers, each to one structure (as the WFP enumeration calls return).
        /// </summary>
        public static T[] ToArray<T>(this IntPtr memory, uint count, bool arrayOfPointers) where T : struct
        {
            var result = new T[count];
            var size = arrayOfPointers ? IntPtr.Size : Marshal.SizeOf<T>();
            for (var i = 0; i < count; i++)
            {
                var item = memory + i * size;
                result[i] = Marshal.PtrToStructure<T>(arrayOfPointers ? Marshal.ReadIntPtr(item) : item);
            }
            return result;
        }
    }
}
