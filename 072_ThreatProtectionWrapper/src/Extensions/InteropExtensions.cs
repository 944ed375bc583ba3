using System;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using ThreatProtection.Wrapper.Contracts;

namespace ThreatProtection.Wrapper.Extensions
{
    /// <summary>
    /// Moves strings and callbacks across to the native library and reads its JSON replies.
    /// </summary>
    public static class InteropExtensions
    {
        /// <summary>
        /// The reply text the pointer points at (UTF-8), or null for a zero pointer.
        /// </summary>
        public static string GetString(this IntPtr pointer) =>
            pointer == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(pointer);

        /// <summary>
        /// A UTF-8 copy of the text in unmanaged memory; the library keeps it, so it is not freed.
        /// </summary>
        public static IntPtr AsIntPtr(this string value) => Marshal.StringToCoTaskMemUTF8(value);

        public static IntPtr AsIntPtr(this Delegate callback) => Marshal.GetFunctionPointerForDelegate(callback);

        public static void ShouldNotBeEmpty(this string reply)
        {
            if (string.IsNullOrEmpty(reply))
            {
                throw new MappingErrorException("Empty response from the library");
            }
        }

        public static Response<T> MapResponse<T>(this IntPtr pointer) => pointer.GetString().MapResponse<T>();

        /// <summary>
        /// Throws MappingErrorException for an empty reply or one that carries an error.
        /// </summary>
        public static Response<T> MapResponse<T>(this string reply)
        {
            reply.ShouldNotBeEmpty();

            var error = JsonConvert.DeserializeObject<ErrorResponse>(reply);
            if (error?.Error != null)
            {
                throw new MappingErrorException(error);
            }

            return JsonConvert.DeserializeObject<Response<T>>(reply);
        }
    }
}
