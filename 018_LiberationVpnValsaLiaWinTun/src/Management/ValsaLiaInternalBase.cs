/*
 * Loads wintun.dll from the entry assembly's directory on construction and wraps the native handle
 * calls of valsaliaWinTun.dll. If the file is missing, construction throws
 * ValsaLiaFailedException. ValsaLiaHandle holds -1 when no handle exists. CreateValsaLiaHandle
 * sets it, FreeValsaLiaHandle resets it, and GetLUID reads the adapter LUID through it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Liberation.Vpn.ValsaLia.WinTun.Logging;
using Liberation.Vpn.VPN;
using Liberation.Configuration;
using IOPath = System.IO.Path;

namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    internal class ValsaLiaInternalBase
    {
        /// <summary>
        /// -1 means no handle; any value of zero or more is treated as a live handle.
        /// </summary>
        public int ValsaLiaHandle { get; set; }
        readonly ILog _log = LogProvider.GetCurrentClassLogger();

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
        static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32.dll", EntryPoint = "GetDllDirectory", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int GetDllDirectory(
            int nBufferLength,  // size, in characters, of the buffer
            StringBuilder lpPathName); // path buffer

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CreateHandle(IntPtr adapterName, IntPtr statusCallback, IntPtr loggerCallback, IntPtr endpointsCallback);

        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FreeHandle(int valsaLiaHandle);
        
        [DllImport("valsaliaWinTun.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong GetAdapterLUID(int valsaLiaHandle);

        public ValsaLiaInternalBase()
        {
            ValsaLiaHandle = -1;
            this.LoadLibrary();
        }

        public int CreateValsaLiaHandle(string adapterName, IntPtr statusCallback, IntPtr loggerCallback, IntPtr endpointsCallback)
        {
            // An existing handle is returned as is. Later calls with another adapter name or other
            // callbacks do not change it until FreeValsaLiaHandle resets it to -1.
            if (ValsaLiaHandle >= 0)
            {
                return ValsaLiaHandle;
            }
            // The ANSI copy of the name is freed right after CreateHandle returns, so it is valid
            // only for that call. A negative result is stored too, which keeps the handle below
            // zero so the next call tries again.
            var interfaceName = Marshal.StringToHGlobalAnsi(adapterName);
            ValsaLiaHandle = CreateHandle(interfaceName, statusCallback, loggerCallback, endpointsCallback);
            Marshal.FreeHGlobal(interfaceName);
            return ValsaLiaHandle;
        }

        public void FreeValsaLiaHandle()
        {
            int freeResult = FreeHandle(ValsaLiaHandle);
            _log.Info($"Free handle response: {freeResult}");
            // The handle goes back to -1 whatever FreeHandle returns.
            ValsaLiaHandle = -1;
        }

        public ulong GetLUID() {
            if (ValsaLiaHandle >= 0)
            {
                return GetAdapterLUID(ValsaLiaHandle);
            }

            // 0 stands for no LUID when no handle exists.
            return 0;
        }

        private void CheckIfWintunDllExists()
        {
            if (!System.IO.File.Exists(IOPath.Combine(SandboxAssembliesCache.EntryAssemblyDirectory(), "wintun.dll")))
            {
                _log.Info($"WinTun.dll not found");
                throw new ValsaLiaFailedException(
                    $"WinTun not found", null, VpnErrorType.UnexpectedlyDroppedConnection);
            }
        }

        private void LoadLibrary()
        {
            _log.Info("Loading WinTun");
            this.CheckIfWintunDllExists();
            // Calling through the class name with a string argument picks the kernel32 import, not
            // this parameterless method.
            ValsaLiaInternalBase.LoadLibrary( IOPath.Combine(SandboxAssembliesCache.EntryAssemblyDirectory(), "wintun.dll"));
            _log.Info("WinTun is loaded");
        }
    }
}
