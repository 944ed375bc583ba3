/*
 * Wraps one native telio instance behind a handle. The constructor creates it from a features
 * JSON, a log level and two callbacks, and throws if creation fails. Each method then passes the
 * handle to the matching native call and returns the library's result code without checking it, so
 * callers check it. Returned strings are copied, then freed by the library, and Dispose destroys
 * the instance once.
 */
using System;
using System.Runtime.InteropServices;

namespace DraviRel.Telio
{
    /// <summary>
    /// Binding to one instance of the native telio library (telio.dll, installed beside the
    /// service by TelioDllInstaller and not built here). Strings cross as UTF-8; the callbacks
    /// receive the library's JSON events and log lines.
    /// </summary>
    public class Telio : IDisposable
    {
        private const string Lib = "telio";

        /// <summary>
        /// These are the managed callbacks callers supply; the private native forms below receive
        /// raw UTF-8 pointers, which the constructor's lambdas decode before calling these.
        /// </summary>
        public delegate void EventDelegate(string message);

        public delegate void LoggerDelegate(TelioLogLevel logLevel, string message);

        /// <summary>
        /// Cdecl matches the calling convention declared for every import in Native.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeEventCallback(IntPtr message);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeLoggerCallback(TelioLogLevel logLevel, IntPtr message);

        /// <summary>
        /// Filled by telio_new through its out parameter and passed to every later call.
        /// </summary>
        private readonly IntPtr _handle;
        // Held so the garbage collector keeps the callbacks alive while the library may call them.
        private readonly NativeEventCallback _eventCallback;
        private readonly NativeLoggerCallback _loggerCallback;
        private bool _disposed;

        public Telio(string featuresJson, EventDelegate onEvent, TelioLogLevel logLevel, LoggerDelegate onLog)
        {
            // The lambdas are stored in fields before telio_new runs, so the delegates handed to
            // the library are the same objects the fields keep alive.
            _eventCallback = message => onEvent(Marshal.PtrToStringUTF8(message));
            _loggerCallback = (level, message) => onLog(level, Marshal.PtrToStringUTF8(message));
            var result = Native.telio_new(out _handle, featuresJson, _eventCallback, logLevel, _loggerCallback);
            // Any code other than ResOk ends construction with an exception naming that code, so
            // no wrapper exists to call the other methods on.
            if (result != TelioResult.ResOk)
            {
                throw new InvalidOperationException($"telio_new failed: {result}");
            }
        }

        /// <summary>
        /// Returns the result code unchecked, as do the other calls of this form.
        /// </summary>
        public TelioResult Start(string privateKey, TelioAdapterType adapter) => Native.telio_start(_handle, privateKey, adapter);

        public TelioResult Stop() => Native.telio_stop(_handle);

        public TelioResult ConnectToExitNode(string publicKey, string allowedIps, string endpoint) =>
            Native.telio_connect_to_exit_node(_handle, publicKey, allowedIps, endpoint);

        public TelioResult DisconnectFromExitNode(string publicKey) => Native.telio_disconnect_from_exit_node(_handle, publicKey);

        public TelioResult DisconnectFromExitNodes() => Native.telio_disconnect_from_exit_nodes(_handle);

        public TelioResult SetMeshnet(string meshnetConfig) => Native.telio_set_meshnet(_handle, meshnetConfig);

        public TelioResult SetMeshnetOff() => Native.telio_set_meshnet_off(_handle);

        public TelioResult SetPrivateKey(string privateKey) => Native.telio_set_private_key(_handle, privateKey);

        /// <summary>
        /// These three return library-allocated UTF-8 text, which TakeString copies and then frees.
        /// </summary>
        public string GetPrivateKey() => TakeString(Native.telio_get_private_key(_handle));

        public string GenerateSecretKey() => TakeString(Native.telio_generate_secret_key(_handle));

        public string GeneratePublicKey(string privateKey) => TakeString(Native.telio_generate_public_key(_handle, privateKey));

        public ulong GetAdapterLuid() => Native.telio_get_adapter_luid(_handle);

        public void Dispose()
        {
            // The flag makes a second Dispose a no-op, so telio_destroy runs at most once for the
            // handle.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            Native.telio_destroy(_handle);
        }

        /// <summary>
        /// Strings the library returns are its own allocations and go back to it once read.
        /// </summary>
        private static string TakeString(IntPtr text)
        {
            try
            {
                // A null pointer reads as null, which becomes an empty string.
                return Marshal.PtrToStringUTF8(text) ?? string.Empty;
            }
            finally
            {
                // The finally frees the text even if decoding throws.
                Native.telio_string_free(text);
            }
        }

        /// <summary>
        /// Every import uses Cdecl, and LPUTF8Str marshals each string argument as null-terminated
        /// UTF-8.
        /// </summary>
        private static class Native
        {
            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern TelioResult telio_new(out IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string features,
                NativeEventCallback onEvent, TelioLogLevel logLevel, NativeLoggerCallback onLog);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern void telio_destroy(IntPtr handle);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern TelioResult telio_start(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string privateKey, TelioAdapterType adapter);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern TelioResult telio_stop(IntPtr handle);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern TelioResult telio_connect_to_exit_node(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string publicKey,
                [MarshalAs(UnmanagedType.LPUTF8Str)] string allowedIps, [MarshalAs(UnmanagedType.LPUTF8Str)] string endpoint);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern TelioResult telio_disconnect_from_exit_node(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string publicKey);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern TelioResult telio_disconnect_from_exit_nodes(IntPtr handle);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern TelioResult telio_set_meshnet(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string config);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern TelioResult telio_set_meshnet_off(IntPtr handle);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern TelioResult telio_set_private_key(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string privateKey);

            /// <summary>
            /// Declared to return IntPtr rather than string so the marshaller does not free the
            /// text itself; the pointer goes to TakeString, which frees it through
            /// telio_string_free.
            /// </summary>
            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr telio_get_private_key(IntPtr handle);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr telio_generate_secret_key(IntPtr handle);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr telio_generate_public_key(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string privateKey);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern ulong telio_get_adapter_luid(IntPtr handle);

            [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
            public static extern void telio_string_free(IntPtr text);
        }
    }
}
