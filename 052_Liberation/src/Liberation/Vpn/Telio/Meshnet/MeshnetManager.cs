/*
 * Adapts the connector to the manager interface by turning its exceptions into MeshnetReturnStatus
 * values and ErrorOccurred events. The private key is kept from Setup, so Enable can be called
 * again later without it. Setup must therefore come before Enable, or Enable fails for lack of a
 * key. Disable and Deinitialize both stop telio entirely.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Meshnet.Models;
using Liberation.Vpn.Telio.Meshnet.Exceptions;
using Liberation.Vpn.Telio.Meshnet.Interfaces;

namespace Liberation.Vpn.Telio.Meshnet
{
    /// <summary>
    /// The meshnet manager contract over telio. Telio needs the device key to start, so Setup (which
    /// carries it) starts meshnet; peer permissions and removals travel in the meshnet map, so the
    /// per-peer calls report Failure. Failures are returned and raised through ErrorOccurred.
    /// </summary>
    public class MeshnetManager : IMeshnetManager
    {
        private readonly IMeshnetConnector _meshnetConnector;
        /// <summary>
        /// Stays null until Setup runs; Enable reads it on every call.
        /// </summary>
        private string _privateKey;

        public MeshnetManager(IMeshnetConnector meshnetConnector)
        {
            _meshnetConnector = meshnetConnector;
        }

        public event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred;
        public event EventHandler<string[]> EndpointChanged;

        public async Task<List<string>> GenerateKey()
        {
            try
            {
                // The private key is at index 0 and the public key at index 1. On a
                // MeshnetException the list is empty and no error event is raised.
                var keys = await _meshnetConnector.GenerateKeys();
                return new List<string> { keys.PrivateKey, keys.PublicKey };
            }
            catch (MeshnetException)
            {
                return new List<string>();
            }
        }

        public async Task Setup(string privateKey, string settings)
        {
            _privateKey = privateKey;
            // Enable has already raised its own error when it fails, so Setup just stops here.
            if (await Enable() != MeshnetReturnStatus.Success)
            {
                return;
            }

            try
            {
                // The empty deviceIp skips adapter addressing in the connector, and the empty
                // dictionary adds no hosts-file rules.
                await _meshnetConnector.MeshnetSetup(settings, string.Empty, new Dictionary<string, string>());
            }
            catch (MeshnetException exception)
            {
                RaiseError(MeshnetErrorType.Start, exception.Message);
            }
        }

        public async Task<MeshnetReturnStatus> Enable()
        {
            // A null or empty key reports Failure without touching telio.
            if (string.IsNullOrEmpty(_privateKey))
            {
                RaiseError(MeshnetErrorType.Start, "Meshnet: no device key was given");
                return MeshnetReturnStatus.Failure;
            }

            try
            {
                // Also returns Success when meshnet is already starting, on or stopping, because
                // the connector's enable ignores those states.
                await _meshnetConnector.EnableMeshnet(_privateKey);
                return MeshnetReturnStatus.Success;
            }
            catch (MeshnetException exception)
            {
                RaiseError(MeshnetErrorType.AdapterFound, "Meshnet: Failed to enable adapter: " + exception.Message);
                return MeshnetReturnStatus.Failure;
            }
        }

        public async Task<MeshnetReturnStatus> Disable()
        {
            try
            {
                // Passing false makes the connector stop telio after meshnet is off. This method
                // never raises ErrorOccurred, not even on Failure.
                await _meshnetConnector.DisableMeshnet(false);
                return MeshnetReturnStatus.Success;
            }
            catch (MeshnetAlreadyDisabledException)
            {
                // Meshnet that is already off counts as Success, so repeated Disable calls all
                // succeed.
                return MeshnetReturnStatus.Success;
            }
            catch (MeshnetException)
            {
                return MeshnetReturnStatus.Failure;
            }
        }

        /// <summary>
        /// Identical to Disable, so it also stops telio.
        /// </summary>
        public Task<MeshnetReturnStatus> Deinitialize() => Disable();

        public Task<MeshnetReturnStatus> BlockIncomingConnection(string[] publicKeys) =>
            PerPeerCallNotSupported(MeshnetErrorType.FilterIncomingConnection);

        public Task<MeshnetReturnStatus> AllowIncomingConnection(string[] publicKeys) =>
            PerPeerCallNotSupported(MeshnetErrorType.FilterIncomingConnection);

        public Task<MeshnetReturnStatus> DeleteDevice(MeshnetDevice meshnetDevice) =>
            PerPeerCallNotSupported(MeshnetErrorType.RemoveDevice);

        public Task<string> HostInfo() => Task.FromResult(string.Empty);

        /// <summary>
        /// Blocks on the connector's task. With MeshnetConnector that task is always already
        /// complete, so the wait returns at once.
        /// </summary>
        public MeshnetState GetMeshnetState() => _meshnetConnector.GetMeshnetState().GetAwaiter().GetResult();

        /// <summary>
        /// Every per-peer call raises an error of the given type and reports Failure without
        /// contacting telio.
        /// </summary>
        private Task<MeshnetReturnStatus> PerPeerCallNotSupported(MeshnetErrorType errorType)
        {
            RaiseError(errorType, "Meshnet: peer permissions are applied through the meshnet map");
            return Task.FromResult(MeshnetReturnStatus.Failure);
        }

        private void RaiseError(MeshnetErrorType errorType, string message)
        {
            ErrorOccurred?.Invoke(this, new MeshnetErrorOccurredEventArgs(new MeshnetManagerError(errorType, message)));
        }
    }
}
