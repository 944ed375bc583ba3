/*
 * Wraps the native valsaliaWinTun library for the tunnel. Managed setting strings are copied to
 * unmanaged ANSI memory and passed through a native resolve step. The resolved pointer then goes
 * to the turn-on or set-config call and is freed afterwards. The handle and the running flag live
 * in the shared ValsaLiaBase, so TurnOn has to create a handle before TurnOff, SetConfig or
 * GetConfig act on ValsaLiaHandle. Strings returned by native code are decoded as nul-terminated
 * UTF-8 through ValsaLiaBase.PtrToStringUtf8.
 */
using Liberation.Vpn.ValsaLia.WinTun.Logging;
using System;
using System.Runtime.InteropServices;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    /// <summary>
    /// Fields stay in declared order: a pointer to ANSI text, then its length as a pointer-sized
    /// integer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct GoString
    {
        public IntPtr PointerToString;
        public IntPtr Length;

        public GoString(string stringText)
        {
            // The text is copied into unmanaged memory allocated with StringToHGlobalAnsi; Length
            // counts string characters.
            PointerToString = Marshal.StringToHGlobalAnsi(stringText);
            Length = stringText.Length;
        }
    }

    internal class ValsaLia
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly ValsaLiaBase _valsaLiaBase;

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ValsaLiaResolveSettings(IntPtr settings);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ValsaLiaTurnOn(int valsaLiaHandle, IntPtr settings);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ValsaLiaTurnOff(int valsaLiaHandle);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ValsaLiaSetConfig(int valsaLiaHandle, IntPtr settings);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ValsaLiaGetConfig(int valsaLiaHandle);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ValsaLiaVersion();

        public ValsaLia(ValsaLiaBase valsaLiaBase)
        {
            _valsaLiaBase = valsaLiaBase;
        }

        /// <summary>
        /// The order matters. The DLL check fails fast with ValsaLiaFailedException, and the
        /// settings are resolved, also throwing on failure, before any handle is created. The
        /// method returns the handle and the native turn-on code. A code of 0 or more marks
        /// ValsaLia as running; for example, -1 leaves ValsaLiaRunning false.
        /// </summary>
        public (int, int) TurnOn(string adapterName, string settings, IntPtr statusCallback,
            IntPtr loggerCallback, IntPtr endpointsCallback)
        {
            _valsaLiaBase.CheckIfValsaLiaDllsExist();

            var resolvedSettings = ResolveSettings(settings);
            var handle = _valsaLiaBase.CreateHandle(adapterName, statusCallback, loggerCallback, endpointsCallback);
            var turnOnResult = ValsaLiaTurnOn(handle, resolvedSettings);

            _log.Info($"ValsaLia: Create handle response: {handle}");
            _log.Info($"ValsaLia: Turn on response: {turnOnResult}");

            // The resolved settings buffer is released only after the native turn-on call has
            // returned.
            Marshal.FreeHGlobal(resolvedSettings);
            _valsaLiaBase.ValsaLiaRunning = turnOnResult >= 0;

            return (handle, turnOnResult);
        }

        /// <summary>
        /// Returns an unmanaged pointer that the caller must release with Marshal.FreeHGlobal, as
        /// TurnOn and SetConfig do. The input copy is freed right after the native call. A zero
        /// result throws ValsaLiaFailedException with VpnErrorType.NotFound.
        /// </summary>
        public IntPtr ResolveSettings(string settings)
        {
            var settingsIntPtr = Marshal.StringToHGlobalAnsi(settings);
            var resolvedSettings = ValsaLiaResolveSettings(settingsIntPtr);
            Marshal.FreeHGlobal(settingsIntPtr);

            if (resolvedSettings != IntPtr.Zero)
            {
                return resolvedSettings;
            }

            Marshal.FreeHGlobal(resolvedSettings);
            throw new ValsaLiaFailedException("Failed to resolve settings", null, VpnErrorType.NotFound);
        }

        public void TurnOff()
        {
            // A handle of 0 or below (FreeHandle sets -1) means nothing is open, so no native call
            // is made.
            if (_valsaLiaBase.ValsaLiaHandle > 0)
            {
                var turnOffResult = ValsaLiaTurnOff(_valsaLiaBase.ValsaLiaHandle);
                _log.Info($"ValsaLia turn off response: {turnOffResult}");
                // Passes the native result on, so ValsaLiaBase decides whether to clear the
                // running flag and release the handle.
                _valsaLiaBase.TurnOffValsaLia(turnOffResult);
            }
        }

        /// <summary>
        /// Throws ValsaLiaFailedException if the settings cannot be resolved, before the native
        /// config call.
        /// </summary>
        public int SetConfig(string settings)
        {
            var config = ResolveSettings(settings);
            var resolveConfigResponse = ValsaLiaSetConfig(_valsaLiaBase.ValsaLiaHandle, config);
            Marshal.FreeHGlobal(config);

            return resolveConfigResponse;
        }

        public ulong GetLUID()
        {
            return _valsaLiaBase.GetLUID();
        }

        public string GetConfig()
        {
            // Uses the current ValsaLiaHandle; a zero pointer from the native side yields an empty
            // string.
            return _valsaLiaBase.PtrToStringUtf8(ValsaLiaGetConfig(_valsaLiaBase.ValsaLiaHandle));
        }

        public string Version()
        {
            return _valsaLiaBase.PtrToStringUtf8(ValsaLiaVersion());
        }
    }
}
