/*
 * Holds the state shared between the tunnel path and the meshnet path: the native handle, kept in
 * a ValsaLiaInternalBase, and one running flag for each path. A turn-off on either side clears its
 * own flag when the native result is 1 or below, then calls FreeHandle. FreeHandle resets the
 * handle to -1 only once both flags are false, so one side stopping does not drop a handle the
 * other side still uses.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Liberation.Vpn.ValsaLia.WinTun.Logging;
using Liberation.Vpn.VPN;
using Liberation.Configuration;


namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    public class ValsaLiaBase
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly ValsaLiaInternalBase _valsaLiaInternal;

        public int ValsaLiaHandle
        {
            get => _valsaLiaInternal.ValsaLiaHandle;
            set => _valsaLiaInternal.ValsaLiaHandle = value;
        }

        public bool MeshnetRunning { get; set; }

        public bool ValsaLiaRunning { get; set; }

        public ValsaLiaBase()
        {
            _valsaLiaInternal = new ValsaLiaInternalBase();
        }

        public int CreateHandle(string adapterName, IntPtr statusCallback, IntPtr loggerCallback,
            IntPtr endpointsCallback)
        {
            return _valsaLiaInternal.CreateValsaLiaHandle(adapterName, statusCallback, loggerCallback, endpointsCallback);
        }

        public ulong GetLUID()
        {
            return _valsaLiaInternal.GetLUID();
        }

        public void CheckIfValsaLiaDllsExist()
        {
            // Looks for valsaliaWinTun.dll next to the entry assembly and throws NotFound if it is
            // missing, before any P/Invoke would try to load it.
            if (!File.Exists(Path.Combine(SandboxAssembliesCache.EntryAssemblyDirectory(), "valsaliaWinTun.dll")))
            {
                _log.Info("ValsaLiaWinTun.dll not found");
                throw new ValsaLiaFailedException("ValsaLia not found", null, VpnErrorType.NotFound);
            }
        }

        public void TurnOffMeshnet(int disableResponse)
        {
            // Results of 1 or below count as stopped. For example, 0 clears MeshnetRunning, while
            // 2 leaves it set and so keeps the handle.
            if (disableResponse <= 1)
            {
                MeshnetRunning = false;
            }

            FreeHandle();
        }

        public void TurnOffValsaLia(int disableResponse)
        {
            if (disableResponse <= 1)
            {
                ValsaLiaRunning = false;
            }

            FreeHandle();
        }

        /// <summary>
        /// Scans byte by byte to the first zero to get the length, then decodes that many bytes as
        /// UTF-8. A null pointer and a leading zero byte both give an empty string. For example,
        /// bytes 'o', 'k', 0 give i = 2 and the string "ok".
        /// </summary>
        public string PtrToStringUtf8(IntPtr ptr) // ptr is nul-terminated
        {
            if (ptr == IntPtr.Zero)
            {
                return string.Empty;
            }

            var i = 0;

            while (Marshal.ReadByte(ptr, i) != 0)
            {
                i++; //get count
            }

            if (i == 0)
            {
                return string.Empty;
            }

            var rawBytes = new byte[i];
            Marshal.Copy(ptr, rawBytes, 0, i);

            return Encoding.UTF8.GetString(rawBytes);
        }

        private void FreeHandle()
        {
            // -1 is the no-handle value that ValsaLia.TurnOff tests with ValsaLiaHandle > 0.
            if (!MeshnetRunning && !ValsaLiaRunning)
            {
                ValsaLiaHandle = -1;
            }
        }
    }
}
