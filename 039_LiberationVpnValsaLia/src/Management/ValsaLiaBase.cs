/*
 * Keeps the native handle, stored in ValsaLiaInternalBase, together with two running flags: one
 * for meshnet and one for ValsaLia, which share that handle. Handle creation and LUID lookup are
 * forwarded to the internal base. Each turn-off method clears its own flag when the native
 * response is 1 or less. The handle is then reset to -1, but only once both flags are false, so
 * one feature stopping does not drop the handle the other still uses.
 */
using Liberation.Vpn.ValsaLia.Logging;
using System;
using System.IO;
using Liberation.Vpn.VPN;
using Liberation.Configuration;

namespace Liberation.Vpn.ValsaLia.Management
{
    /// <summary>
    /// The class that adapted from the win-core.
    /// </summary>
    public class ValsaLiaBase : IValsaLiaBase
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private readonly ValsaLiaInternalBase _valsaLiaInternal;

        public int ValsaLiaHandle { get => _valsaLiaInternal.ValsaLiaHandle; set => _valsaLiaInternal.ValsaLiaHandle = value; }
        public bool MeshnetRunning { get; set; }
        public bool ValsaLiaRunning { get; set; }

        public ValsaLiaBase()
        {
            _valsaLiaInternal = new ValsaLiaInternalBase();
        }

        public int CreateHandle(string adapterName, IntPtr statusCallback, IntPtr loggerCallback, IntPtr endpointsCallback)
        {
            return _valsaLiaInternal.CreateValsaLiaHandle(
                adapterName,
                statusCallback,
                loggerCallback,
                endpointsCallback
                );
        }

        public ulong GetLUID()
        {
            return _valsaLiaInternal.GetLUID();
        }

        public void CheckIfValsaLiaDllsExist()
        {
            // The library is looked for only in the entry assembly's directory; if it is absent,
            // that is logged and thrown as ValsaLiaFailedException.
            if (!File.Exists(Path.Combine(SandboxAssembliesCache.EntryAssemblyDirectory(), "valsalia.dll")))
            {
                _log.Info($"ValsaLia.dll not found");
                throw new ValsaLiaFailedException("ValsaLia not found", null);
            }
        }

        public void TurnOffMeshnet(int disableResponse)
        {
            // For example, a response of 0 or 1 clears MeshnetRunning, while 2 leaves it set and
            // so keeps the handle.
            if (disableResponse <= 1)
            {
                MeshnetRunning = false;
            }

            FreeHandle();
        }

        public void TurnOffValsaLia(int disableResponse)
        {
            // Same rule as for meshnet: a response of 1 or less clears ValsaLiaRunning, and a
            // larger one keeps it.
            if (disableResponse <= 1)
            {
                ValsaLiaRunning = false;
            }

            FreeHandle();
        }

        private void FreeHandle()
        {
            // -1 marks "no handle"; ValsaLia.TurnOff skips the native call for any handle of 0 or
            // below.
            if (!MeshnetRunning && !ValsaLiaRunning)
                ValsaLiaHandle = -1;
        }
    }
}
