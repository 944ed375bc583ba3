/*
 * Wraps the native valsalia.dll exports. TurnOn checks that the library file exists, resolves the
 * INI settings into a native config pointer, creates a handle through IValsaLiaBase, enables it
 * and records whether it is running. SetConfig and GetConfig reuse the current handle held by
 * IValsaLiaBase. TurnOff calls the native export only for a positive handle and leaves the flag
 * and handle bookkeeping to the base. The handle lives in IValsaLiaBase rather than here, so every
 * call reads its current value.
 */
using Liberation.Vpn.ValsaLia.Extensions;
using Liberation.Vpn.ValsaLia.Logging;
using Liberation.Vpn.VPN;
using Liberation.OS.IniConfig;
using System;
using System.Runtime.InteropServices;

#nullable disable
namespace Liberation.Vpn.ValsaLia.Management
{
    /// <summary>
    /// The class that adapted from the win-core.
    /// </summary>
    internal class ValsaLia
    {
        private readonly IValsaLiaBase _valsaLiaBase;

        public ValsaLia(IValsaLiaBase valsaLiaBase)
        {
            _valsaLiaBase = valsaLiaBase;
        }

        [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ValsaLiaResolveSettings(IntPtr settings);

        [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ValsaLiaTurnOn(int valsaLiaHandle, IntPtr settings);

        [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ValsaLiaTurnOff(int valsaLiaHandle);

        [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ValsaLiaSetConfig(int valsaLiaHandle, IntPtr settings);

        [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ValsaLiaGetConfig(int valsaLiaHandle);

        [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ValsaLiaVersion();

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public (int CreateHandleResponse, int EnableResponse) TurnOn(
            string adapterName,
            IniConfig settings,
            IntPtr statusCallback,
            IntPtr loggerCallback,
            IntPtr endpointsCallback)
        {
            // Checked first so a missing library surfaces as ValsaLiaFailedException rather than a
            // load failure inside the P/Invoke.
            _valsaLiaBase.CheckIfValsaLiaDllsExist();

            // Settings are resolved before the handle is created, so a resolve failure throws
            // ValsaLiaFailedException without creating any handle.
            var configPointer = ResolveSettings(settings);
            var createHandleResponse = _valsaLiaBase.CreateHandle(adapterName, statusCallback, loggerCallback, endpointsCallback);
            var enableResponse = ValsaLiaTurnOn(createHandleResponse, configPointer);

            _log.Info($"ValsaLia: Create handle response: {createHandleResponse}");
            _log.Info($"ValsaLia: Turn on response: {enableResponse}");

            // The config pointer is freed only after ValsaLiaTurnOn has returned, since that call
            // receives it.
            Pointers.FreeMemory(configPointer);

            // Zero or positive counts as running. For example, an enable response of -1 leaves
            // ValsaLiaRunning false.
            _valsaLiaBase.ValsaLiaRunning = enableResponse >= 0;

            return (createHandleResponse, enableResponse);
        }

        public void TurnOff()
        {
            // A handle of 0 or below, such as the -1 set by ValsaLiaBase.FreeHandle, means there
            // is nothing to turn off, so the native call is skipped.
            if (_valsaLiaBase.ValsaLiaHandle > 0)
            {
                var turnOffResponse = ValsaLiaTurnOff(_valsaLiaBase.ValsaLiaHandle);
                _log.Info($"ValsaLia turn off response: {turnOffResponse}");

                // The native code is passed on so the base can decide whether to clear
                // ValsaLiaRunning and reset the handle.
                _valsaLiaBase.TurnOffValsaLia(turnOffResponse);
            }
        }

        /// <summary>
        /// Updated current configuration. Does not restart links.
        /// </summary>
        /// <param name="settings">New configuration settings</param>
        public int SetConfig(IniConfig settings)
        {
            var configPointer = ResolveSettings(settings);
            // No new handle is created here. The raw native result is returned, and
            // ValsaLiaConnector treats negative values as failure.
            var result = ValsaLiaSetConfig(_valsaLiaBase.ValsaLiaHandle, configPointer);
            Pointers.FreeMemory(configPointer);
            return result;
        }

        public ulong GetLUID()
        {
            return _valsaLiaBase.GetLUID();
        }

        public string GetConfig()
        {
            var configPointer = ValsaLiaGetConfig(_valsaLiaBase.ValsaLiaHandle);
            return Pointers.GetString(configPointer);
        }

        public string Version()
        {
            var ptrVersion = ValsaLiaVersion();
            return Pointers.GetString(ptrVersion);
        }

        /// <summary>
        /// Serialises the config to text, copies it to native memory and lets the library resolve
        /// it. The input text pointer is freed straight away, while the returned pointer is freed
        /// by each caller after its own native call.
        /// </summary>
        private IntPtr ResolveSettings(IniConfig iniConfig)
        {
            var pointer = Pointers.AsIntPtr(iniConfig.ToString());
            var configPointer = ValsaLiaResolveSettings(pointer);
            Pointers.FreeMemory(pointer);

            // IntPtr.Zero is the only failure signal from the resolve call, and it is turned into
            // an exception.
            if (configPointer == IntPtr.Zero)
                throw new ValsaLiaFailedException("Failed to resolve settings", null);

            return configPointer;
        }
    }
}
