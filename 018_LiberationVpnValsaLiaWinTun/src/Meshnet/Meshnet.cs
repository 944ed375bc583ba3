/*
 * Declares the native entry points of the tunnel DLL and wraps each in a managed method that
 * marshals strings to unmanaged ANSI buffers, calls the native code and frees those buffers.
 * Enable asks ValsaLiaBase to create the handle from the adapter name and callback pointers, then
 * records on ValsaLiaBase whether meshnet is running. Disable, setup and the peer calls read that
 * shared handle back from ValsaLiaBase, so they only work after a successful enable. Native
 * results come back as raw ints; apart from enable and disable, interpreting them is left to the
 * caller.
 */
using Liberation.Vpn.ValsaLia.WinTun.Logging;
using Liberation.Vpn.ValsaLia.WinTun.Management;
using Liberation.Vpn.ValsaLia.WinTun.Meshnet.Exceptions;
using System;
using System.Runtime.InteropServices;

namespace Liberation.Vpn.ValsaLia.WinTun.Meshnet
{
    /// <summary>
    /// Thin wrapper over the native tunnel library. Calls other than enable, key generation and
    /// host info pass the handle kept by ValsaLiaBase.
    /// </summary>
    internal class Meshnet
    {
        private readonly string _adapterName;
        /// <summary>
        /// Shared state holder that owns the native handle and the running flag, which this class
        /// both reads and updates.
        /// </summary>
        private readonly ValsaLiaBase _valsaLiaBase;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public Meshnet(string adapterName, ValsaLiaBase valsaLiaBase)
        {
            _adapterName = adapterName;
            _valsaLiaBase = valsaLiaBase;
        }

        /// <summary>
        /// Each native function returns an int code; in this file, enable treats any value of 0 or
        /// more as success.
        /// </summary>
        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshnetEnable(int valsaLiaHandle);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshnetDisable(int valsaLiaHandle);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshnetSetup(int valsaLiaHandle, IntPtr privateKey, IntPtr settings, IntPtr[] upstreams,
            int upstreamsLen);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshnetRemovePeer(int handle, IntPtr publickKey);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshnetPeerFilter(int handle, IntPtr publickKey, bool blockPeer);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GeneratePrivateKey(IntPtr pointer);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GeneratePublicKey(IntPtr privateKey);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetHostInfo();

        public bool MeshnetEnable(IntPtr statusCallback, IntPtr loggerCallback, IntPtr endpointCallback)
        {
            // Checks that the native DLLs are present before any P/Invoke is attempted, so a
            // missing library fails here and not at the native call.
            _valsaLiaBase.CheckIfValsaLiaDllsExist();
            int result;
            result = MeshnetEnable(_valsaLiaBase.CreateHandle(_adapterName, statusCallback, loggerCallback,
                endpointCallback));
            _log.Info($"Meshnet enable response code: {result}");
            // The running flag on the base is set from the same test as the return value, so the
            // two cannot disagree.
            _valsaLiaBase.MeshnetRunning = result >= 0;
            return result >= 0;
        }

        public int MeshnetDisable()
        {
            // A handle of zero or less is treated as "no live session", and the native disable is
            // skipped.
            if (_valsaLiaBase.ValsaLiaHandle > 0)
            {
                var disableResult = MeshnetDisable(_valsaLiaBase.ValsaLiaHandle);
                _log.Info($"Meshnet disable response: {disableResult}");
                // The raw disable code is handed to the base, which decides how to clear its own
                // state.
                _valsaLiaBase.TurnOffMeshnet(disableResult);
                return disableResult;
            }
            else
            {
                _log.Info("Meshnet already disabled. Handle not found");
                // Callers such as the connector catch this specific exception type to tell
                // "already off" apart from a real failure.
                throw new MeshnetAlreadyDisabledException($"Meshnet failed to disable. Not found handle");
            }
        }

        /// <summary>
        /// Private key, settings and upstream are each copied into a separate unmanaged ANSI
        /// buffer. All three are freed once the native call returns.
        /// </summary>
        public int MeshnetSetup(string privateKey, string settings)
        {
            var meshnetSettings = Marshal.StringToHGlobalAnsi(settings);
            var privateK = Marshal.StringToHGlobalAnsi(privateKey);

            // The upstream list is fixed at one DNS address, and upstreamsLength must match the
            // array length passed alongside it.
            var upstreamsStrings = new[] { "8.8.8.8" };
            var upstreams = new IntPtr[1];
            var upstreamsLength = 1;

            upstreams[0] = Marshal.StringToHGlobalAnsi(upstreamsStrings[0]);

            var result = MeshnetSetup(_valsaLiaBase.ValsaLiaHandle, privateK, meshnetSettings, upstreams,
                upstreamsLength);

            Marshal.FreeHGlobal(meshnetSettings);
            Marshal.FreeHGlobal(privateK);
            Marshal.FreeHGlobal(upstreams[0]);

            return result;
        }

        public int RemovePeer(string publicKey)
        {
            // The key is marshalled as ANSI and freed right after the call, so the native side
            // gets the buffer only for the duration of the call.
            var unmanagedPublicKey = Marshal.StringToHGlobalAnsi(publicKey);
            var result = MeshnetRemovePeer(_valsaLiaBase.ValsaLiaHandle, unmanagedPublicKey);

            Marshal.FreeHGlobal(unmanagedPublicKey);

            return result;
        }

        public int PeerFilter(string publicKey, bool block)
        {
            var unmanagedPublicKey = Marshal.StringToHGlobalAnsi(publicKey);
            var result = MeshnetPeerFilter(_valsaLiaBase.ValsaLiaHandle, unmanagedPublicKey, block);

            Marshal.FreeHGlobal(unmanagedPublicKey);

            return result;
        }

        /// <summary>
        /// The pointer must be a caller-allocated buffer; the connector allocates 32 bytes for it.
        /// </summary>
        public int MeshnetGeneratePrivateKey(IntPtr pointer)
        {
            return GeneratePrivateKey(pointer);
        }

        public IntPtr MeshnetGeneratePublicKey(IntPtr pointer)
        {
            // The returned pointer is taken over by the caller, which frees it with FreeHGlobal.
            return GeneratePublicKey(pointer);
        }

        public IntPtr GetDeviceInfo()
        {
            // The connector copies the returned string and then frees this pointer with
            // FreeHGlobal.
            return GetHostInfo();
        }
    }
}
