using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Liberation.Vpn.ValsaLia.Extensions
{
    /// <summary>
    /// Helpers for moving strings and buffers across the native boundary; every freed pointer must
    /// come from the HGlobal allocator.
    /// </summary>
    public static class Pointers
    {
        /// <summary>
        /// Get string from pointer and free memory
        /// </summary>
        /// <param name="nativeUtf8">Pointer</param>
        /// <returns>string value</returns>
        public static string GetStringAndFreeMemory( this IntPtr nativeUtf8 ) {
            var managedString = GetString( nativeUtf8 );
            // The string is copied before the free, so the result stays valid afterwards.
            Marshal.FreeHGlobal( nativeUtf8 );
            return managedString;
        }

        /// <summary>
        /// Gets string from pointer
        /// </summary>
        /// <param name="nativeUtf8">Pointer</param>
        /// <returns>string value</returns>
        public static string GetString( this IntPtr nativeUtf8 ) {
            if ( nativeUtf8.Equals( IntPtr.Zero ) ) {
                Marshal.FreeHGlobal( nativeUtf8 );
                return string.Empty;
            }

            // Reads up to the first zero byte, so the data must be zero-terminated; bytes 68 69 00
            // give "hi".
            var len = 0;
            while ( Marshal.ReadByte( nativeUtf8, len ) != 0 )
                len++;
            var buffer = new byte[ len ];
            Marshal.Copy( nativeUtf8, buffer, 0, buffer.Length );
            return Encoding.UTF8.GetString( buffer );
        }

        /// <summary>
        /// Convert string to IntPtr
        /// </summary>
        /// <param name="managedString">string</param>
        /// <returns>pointer</returns>
        public static IntPtr AsIntPtr( this string managedString ) {
            // Null and empty strings go through the ANSI marshaller instead of the UTF-8 path.
            if ( string.IsNullOrEmpty( managedString ) ) {
                return Marshal.StringToHGlobalAnsi( managedString );
            }

            var byteCount = Encoding.UTF8.GetByteCount( managedString );
            // The extra byte stays zero and ends the string; "héllo" needs 6 bytes, so 7 are
            // allocated.
            var bytes = new byte[ byteCount + 1 ];
            Encoding.UTF8.GetBytes( managedString, 0, managedString.Length, bytes, 0 );
            
            var buffer = Marshal.AllocHGlobal( bytes.Length );
            Marshal.Copy( bytes, 0, buffer, bytes.Length );
            return buffer;
        }

        /// <summary>
        /// Frees pointer memory
        /// </summary>
        public static void FreeMemory( this IntPtr pointer ) {
            Marshal.FreeHGlobal( pointer );
        }

        /// <summary>
        /// Frees pointers memory
        /// </summary>
        public static void FreeMemory( this IntPtr[] pointers ) {
            foreach ( IntPtr pointer in pointers ) {
                pointer.FreeMemory();
            }
        }

        /// <summary>
        /// Copy data from pointer, frees pointer memory and converts data from copied array to string using Base64
        /// </summary>
        /// <param name="pointer">A pointer</param>
        /// <param name="length">Bytes to copy</param>
        /// <returns>A string</returns>
        public static string ToStringBase64AndFreeMemory( this IntPtr pointer, int length ) {
            // length must not exceed the native buffer; 32 bytes give a 44-character Base64
            // string.
            byte[] buffer = new byte[ length ];
            Marshal.Copy( pointer, buffer, 0, length );
            pointer.FreeMemory();
            return Convert.ToBase64String( buffer );
        }

        /// <summary>
        /// Copy data from pointer which is a pointer array and releases memory
        /// </summary>
        /// <param name="keys">Pointer containin array of type char*</param>
        /// <param name="length">Length of an array</param>
        /// <returns>A string array</returns>
        public static string[] PointerArrayToStringArrayAndFreeMemory( this IntPtr keys, int length ) {
            IntPtr[] pointers = new IntPtr[ length ];
            // Each element is freed as it is read, then the array block itself; length 0 frees
            // only the array.
            Marshal.Copy( keys, pointers, 0, length );
            string[] stringArray = new string[ length ];
            for ( int i = 0; i < pointers.Length; i++ ) {
                string data = pointers[i].GetStringAndFreeMemory();
                stringArray[ i ] = data;
            }

            Marshal.FreeHGlobal( keys );
            return stringArray;
        }

        /// <summary>
        /// Delegate as IntPtr
        /// </summary>
        public static IntPtr AsIntPtr( this Delegate d ) {
            // The delegate must stay referenced for as long as native code may call this pointer.
            return Marshal.GetFunctionPointerForDelegate( d );
        }
    }
}
