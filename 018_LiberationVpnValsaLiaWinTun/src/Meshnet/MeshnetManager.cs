/*
 * Exposes meshnet operations by delegating to a MeshnetConnector built over the shared
 * ValsaLiaBase. MeshnetException failures are turned into MeshnetReturnStatus values, log entries
 * and ErrorOccurred events rather than thrown to the caller. Peer operations first check
 * GetMeshnetState: unless the state is On, they return Error, and Setup does nothing. Endpoint
 * updates from the connector are passed on unchanged through EndpointChanged.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Meshnet.Models;
using Liberation.Vpn.ValsaLia.WinTun.Logging;
using Liberation.Vpn.ValsaLia.WinTun.Meshnet.Exceptions;
using Liberation.Vpn.ValsaLia.WinTun.Meshnet.Interfaces;
using Liberation.Vpn.ValsaLia.WinTun.Management;
using Liberation.Shared;

namespace Liberation.Vpn.ValsaLia.WinTun.Meshnet
{
    public class MeshnetManager : IMeshnetManager
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private readonly IMeshnetConnector _meshnetConnector;

        public event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred;
        public event EventHandler<string[]> EndpointChanged;

        public MeshnetManager(string adapterName, ValsaLiaBase valsaLiaBase)
        {
            _meshnetConnector = new MeshnetConnector(adapterName, valsaLiaBase);
            // Subscribed once in the constructor; the handler forwards the connector's sender
            // rather than this manager.
            _meshnetConnector.EndpointChanged += EndpointChangedHandler;
        }

        public async Task<MeshnetReturnStatus> Deinitialize()
        {
            // Deinitialize behaves exactly like Disable.
            return await Disable();
        }

        public async Task<List<string>> GenerateKey()
        {
            try
            {
                return await _meshnetConnector.GenerateKeys();
            }
            catch (MeshnetException e)
            {
                // A MeshnetException is only logged here, and the method returns an empty list
                // instead of throwing.
                _log.ErrorException($"Meshnet: Failed to generate keys {e.Message}", e);
            }

            return new List<string>();
        }

        /// <summary>
        /// Only MeshnetException and ValsaLiaFailedException are turned into Error; any other
        /// exception reaches the caller.
        /// </summary>
        public async Task<MeshnetReturnStatus> Enable()
        {
            try
            {
                await _meshnetConnector.EnableMeshnet();
                return MeshnetReturnStatus.Success;
            }
            catch (MeshnetException e)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.Start,
                    "Meshnet: Failed to enable adapter"));
                _log.ErrorException($"Meshnet: could not be enabled {e.Message}", e);

                return MeshnetReturnStatus.Error;
            }
            catch (ValsaLiaFailedException e)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.AdapterFound,
                    "Meshnet: Failed to find adapters"));
                _log.ErrorException($"ValsaLia: problems with adapters {e.Message}", e);

                return MeshnetReturnStatus.Error;
            }
        }

        public async Task<MeshnetReturnStatus> Disable()
        {
            try
            {
                await _meshnetConnector.DisableMeshnet();
                return MeshnetReturnStatus.Success;
            }
            catch (MeshnetAlreadyDisabledException e) //Already disabled
            {
                _log.ErrorException(e.Message, e);
                return MeshnetReturnStatus.
                    Success;
            }
            catch (MeshnetException e)
            {
                // Other meshnet failures fall through to Error without raising ErrorOccurred.
                _log.ErrorException($"Meshnet: failed on disable {e.Message}", e);
            }

            return MeshnetReturnStatus.Error;
        }
  
        public async Task Setup(string privateKey, string settings)
        {
            try
            {
                // Returns silently when meshnet is not On, so the caller gets no signal that
                // nothing ran.
                if (!IsMeshnetStateOn())
                {
                    return;
                }

                await _meshnetConnector.MeshnetSetup(privateKey, settings);
            }
            catch (MeshnetException e)
            {
                _log.ErrorException($"Meshnet: failed to run setup {e.Message}", e);
            }
        }

        public async Task<MeshnetReturnStatus> BlockIncomingConnection(string[] publicKeys)
        {
            try
            {
                if (!IsMeshnetStateOn())
                {
                    return MeshnetReturnStatus.Error;
                }

                // Keys are filtered one at a time. If one fails, keys already handled stay
                // blocked, the remaining keys are skipped, and Error is returned.
                foreach (var publicKey in publicKeys)
                {
                    await _meshnetConnector.MeshnetPeerFilter(publicKey, true);
                }

                return MeshnetReturnStatus.Success;
            }
            catch (MeshnetException e)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.FilterIncomingConnection,
                    "Meshnet: Failed to block incoming connection for another device"));
                _log.ErrorException($"Meshnet: failed to block incoming connection:", e);
                return MeshnetReturnStatus.Error;
            }
        }

        public async Task<MeshnetReturnStatus> AllowIncomingConnection(string[] publicKeys)
        {
            try
            {
                if (!IsMeshnetStateOn())
                {
                    return MeshnetReturnStatus.Error;
                }

                // Same per-key behaviour as blocking: a failure stops the loop partway through.
                foreach (var publicKey in publicKeys)
                {
                    await _meshnetConnector.MeshnetPeerFilter(publicKey, false);
                }

                return MeshnetReturnStatus.Success;
            }
            catch (MeshnetException e)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.FilterIncomingConnection,
                    "Meshnet: Failed to allow incoming connection for another device"));
                _log.ErrorException($"Meshnet: failed to allow incoming connection:", e);
                return MeshnetReturnStatus.Error;
            }
        }

        public async Task<MeshnetReturnStatus> DeleteDevice(MeshnetDevice meshnetDevice)
        {
            try
            {
                if (!IsMeshnetStateOn())
                {
                    return MeshnetReturnStatus.Error;
                }

                await _meshnetConnector.MeshnetRemovePeer(meshnetDevice.PublicKey);
                return MeshnetReturnStatus.Success;
            }
            catch (MeshnetException e)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.RemoveDevice,
                    "Meshnet: Failed to delete device"));

                // Only the device's MagicDns goes into the log; PublicKey is the value that
                // identifies the peer to remove.
                _log.ErrorException($"Meshnet: failed to delete device {meshnetDevice.MagicDns} :", e);

                return MeshnetReturnStatus.Error;
            }
        }

        public Task<string> HostInfo()
        {
            // There is no try here, so exceptions from the connector reach the caller.
            return _meshnetConnector.HostInfo();
        }

        private void RaiseMeshnetManagerError(MeshnetManagerError vpnManagerError)
        {
            ErrorOccurred?.Invoke(this, new MeshnetErrorOccurredEventArgs(vpnManagerError));
        }

        public MeshnetState GetMeshnetState()
        {
            return _meshnetConnector.GetMeshnetState();
        }

        private void EndpointChangedHandler(object sender, string[] endpoint)
        {
            EndpointChanged?.Invoke(sender, endpoint);
        }

        /// <summary>
        /// Any state other than On is logged together with that state and reported as false.
        /// </summary>
        private bool IsMeshnetStateOn()
        {
            var meshnetState = GetMeshnetState();

            if (meshnetState == MeshnetState.On)
            {
                return true;
            }

            _log.Info($"Meshnet is not turned on. Current state {meshnetState}");

            return false;
        }
    }
}
