/*
 * The public entry point for mesh control: it delegates each operation to a MeshnetConnector it
 * creates. Connector exceptions become MeshnetReturnStatus values and log entries, and for several
 * operations an ErrorOccurred event as well. Setup, blocking, allowing and deleting first check
 * that the connector reports On, and do nothing otherwise. Endpoint changes raised by the
 * connector are relayed through this class's own EndpointChanged event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Meshnet.Models;
using Liberation.Vpn.ValsaLia.Logging;
using Liberation.Vpn.ValsaLia.Management;
using Liberation.Vpn.ValsaLia.Meshnet.Exceptions;
using Liberation.Vpn.ValsaLia.Meshnet.Interfaces;

namespace Liberation.Vpn.ValsaLia.Meshnet;

    public class MeshnetManager : IMeshnetManager
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IMeshnetConnector _meshnetConnector;

        public event EventHandler<MeshnetErrorOccurredEventArgs>? ErrorOccurred;
        public event IMeshnetManager.EndpointChangedAsyncDelegate? EndpointChanged;

        public MeshnetManager(string adapterName, ValsaLiaBase valsaLiaBase)
        {
            _meshnetConnector = new MeshnetConnector(adapterName, valsaLiaBase);
            // The manager's relay is subscribed here once, for the manager's whole lifetime.
            _meshnetConnector.EndpointChanged += EndpointChangedHandler;
        }

        /// <summary>
        /// Identical to Disable, so an already-disabled mesh also returns Ok.
        /// </summary>
        public async Task<MeshnetReturnStatus> Deinitialize()
        {
            return await Disable();
        }

        /// <summary>
        /// Failures are logged but not raised as ErrorOccurred. The caller gets an empty list
        /// instead of two keys, so an empty result is the only sign of failure.
        /// </summary>
        public async Task<List<string>> GenerateKey()
        {
            try
            {
                return await _meshnetConnector.GenerateKeys();
            }
            catch (MeshnetException exception)
            {
                _log.ErrorException("Meshnet: Failed to generate keys " + exception.Message, exception);
            }
            return new List<string>();
        }

        /// <summary>
        /// Each caught exception type raises its own error type before returning Failure. Any other
        /// exception type propagates to the caller.
        /// </summary>
        public async Task<MeshnetReturnStatus> Enable()
        {
            try
            {
                await _meshnetConnector.EnableMeshnet();
                return MeshnetReturnStatus.Ok;
            }
            catch (MeshnetException exception)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.VpnAdapterError, "Meshnet: Failed to enable adapter"));
                _log.ErrorException("Meshnet: could not be enabled " + exception.Message, exception);
                return MeshnetReturnStatus.Failure;
            }
            catch (ValsaLiaFailedException exception)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.VpnAdapterGetAllAdaptersError, "Meshnet: Failed to find adapters"));
                _log.ErrorException("ValsaLia: problems with adapters " + exception.Message, exception);
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Disable Meshnet. 
        /// </summary>
        public async Task<MeshnetReturnStatus> Disable()
        {
            // An already-disabled mesh counts as success and is only logged. Other failures return
            // Failure without raising ErrorOccurred.
            try
            {
                await _meshnetConnector.DisableMeshnet();
                return MeshnetReturnStatus.Ok;
            }
            catch (MeshnetAlreadyDisabledException exception)
            {
                _log.ErrorException(exception.Message, exception);
                return MeshnetReturnStatus.Ok;
            }
            catch (MeshnetException exception)
            {
                _log.ErrorException("Meshnet: failed on disable " + exception.Message, exception);
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Returns without effect unless the state is On, and swallows setup failures after logging
        /// them. The caller therefore cannot tell whether setup ran.
        /// </summary>
        public async Task Setup(string privateKey, string settings)
        {
            try
            {
                if (!IsMeshnetStateOn())
                {
                    return;
                }

                await _meshnetConnector.MeshnetSetup(privateKey, settings);
            }
            catch (MeshnetException exception)
            {
                _log.ErrorException("Meshnet: failed to run setup " + exception.Message, exception);
            }
        }
        
        public async Task<MeshnetReturnStatus> BlockIncomingConnection(string[] publicKeys)
        {
            try
            {
                if (!IsMeshnetStateOn())
                {
                    return MeshnetReturnStatus.Failure;
                }

                // Keys are filtered one at a time, and the loop stops at the first failure. Keys
                // before that point stay blocked, while later ones are untouched. An empty array
                // returns Ok without any native call.
                foreach (var publicKey in publicKeys)
                {
                    await _meshnetConnector.MeshnetPeerFilter(publicKey, true);
                }
                
                return MeshnetReturnStatus.Ok;
            }
            catch (MeshnetException exception)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.VpnCannotBlockIncomingConnections,
                    "Meshnet: Failed to block incoming connection for another device"));
                _log.ErrorException("Meshnet: failed to block incoming connection:", exception);
                return MeshnetReturnStatus.Failure;
            }
        }
        
        public async Task<MeshnetReturnStatus> AllowIncomingConnection(string[] publicKeys)
        {
            try
            {
                if (!IsMeshnetStateOn())
                {
                    return MeshnetReturnStatus.Failure;
                }

                // Follows the same order as blocking: the first failure stops the loop and leaves
                // earlier keys allowed. The error type reported is the same one that blocking
                // uses.
                foreach (var publicKey in publicKeys)
                {
                    await _meshnetConnector.MeshnetPeerFilter(publicKey, false);
                }
                
                return MeshnetReturnStatus.Ok;
            }
            catch (MeshnetException exception)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.VpnCannotBlockIncomingConnections,
                    "Meshnet: Failed to allow incoming connection for another device"));
                _log.ErrorException("Meshnet: failed to allow incoming connection:", exception);
                return MeshnetReturnStatus.Failure;
            }
        }
        
        public async Task<MeshnetReturnStatus> DeleteDevice(MeshnetDevice meshnetDevice)
        {
            try
            {
                if (!IsMeshnetStateOn())
                {
                    return MeshnetReturnStatus.Failure;
                }

                // Only the device's public key goes to the native call; MagicDns is used solely in
                // the log message.
                await _meshnetConnector.MeshnetRemovePeer(meshnetDevice.PublicKey);
                return MeshnetReturnStatus.Ok;
            }
            catch (MeshnetException exception)
            {
                RaiseMeshnetManagerError(new MeshnetManagerError(MeshnetErrorType.VpnCannotDeleteDevice,
                    "Meshnet: Failed to delete device"));
                _log.ErrorException($"Meshnet: failed to delete device {meshnetDevice.MagicDns} :", exception);
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Get host information
        /// </summary>
        public Task<string> HostInfo() => _meshnetConnector.HostInfo();

        private void RaiseMeshnetManagerError(MeshnetManagerError vpnManagerError)
        {
            // The null-conditional call skips raising the event when no handler is subscribed.
            ErrorOccurred?.Invoke(this, new MeshnetErrorOccurredEventArgs(vpnManagerError));
        }

        public MeshnetState GetMeshnetState()
        {
            return _meshnetConnector.GetMeshnetState();
        }
        
        private async Task EndpointChangedHandler(object sender, string[] args)
        {
            var handler = EndpointChanged;
            if (handler != null)
            {
                await handler(sender, args);
            }
        }

        /// <summary>
        /// SwitchingOn and SwitchingOff count as not on, so operations issued during a transition
        /// are refused and logged.
        /// </summary>
        private bool IsMeshnetStateOn()
        {
            var state = GetMeshnetState();
            if (state == MeshnetState.On)
            {
                return true;
            }

            _log.Info($"Meshnet is not turned on. Current state {state}");
            return false;
        }
    }
