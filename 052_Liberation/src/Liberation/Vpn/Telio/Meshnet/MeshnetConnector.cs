/*
 * Drives meshnet on a shared telio instance through a small state machine guarded by one
 * semaphore. EnableMeshnet moves the state from Off through Starting to On, and DisableMeshnet
 * moves it from On through Stopping to Off; either one rolls the state back when a telio call
 * throws. MeshnetSetup runs outside the semaphore: it hands telio the meshnet map, optionally
 * addresses the adapter and writes peer names to the hosts file. Telio node events reach OnEvent
 * once the first enable subscribes it, and come out as PeerStateChanged calls. Every failure
 * leaves as a MeshnetException that wraps the cause.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DraviRel.Telio;
using DraviRel.Telio.Common;
using DraviRel.Telio.Entities;
using DraviRel.Telio.TelioResults;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Telio.Handlers;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.Telio.Meshnet.Exceptions;
using Liberation.Vpn.Telio.Meshnet.Interfaces;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Meshnet
{
    /// <summary>
    /// Meshnet on the telio instance the tunnel shares (Off, Starting, On, Stopping), with the
    /// peers' node events turned into peer states.
    /// </summary>
    public class MeshnetConnector : IMeshnetConnector
    {
        private readonly ITelioBase _telioBase;
        private readonly IHandleNetworkManagementErrors _networkErrors;
        /// <summary>
        /// Created here rather than injected, so this connector always writes the hosts file
        /// through its own instance; Disable removes all mesh rules through it.
        /// </summary>
        private readonly IUpdateHostsFileWithMeshnetPeers _hostsFile = new UpdateHostsFileWithMeshnetPeers();
        /// <summary>
        /// A count of 1 out of 1 makes this an awaitable mutex. Enable and Disable hold it across
        /// their telio calls, so their state checks and transitions never interleave.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        private MeshnetState _meshnetState = MeshnetState.Off;
        /// <summary>
        /// Keeps OnEvent from being attached twice when meshnet is enabled, disabled and enabled
        /// again; the handler stays attached after Disable.
        /// </summary>
        private bool _subscribed;

        public MeshnetConnector(ITelioBase telioBase, IHandleNetworkManagementErrors networkErrors)
        {
            _telioBase = telioBase;
            _networkErrors = networkErrors;
        }

        public event Action<VpnState, string> PeerStateChanged;

        /// <summary>
        /// Asks telio for a private key, then for the public key of that same private key. The pair
        /// is returned and not stored here.
        /// </summary>
        public async Task<(string PrivateKey, string PublicKey)> GenerateKeys()
        {
            try
            {
                var telio = await _telioBase.Telio;
                var privateKey = await telio.GenerateSecretKey();
                var publicKey = await telio.GeneratePublicKey(privateKey);
                return (privateKey, publicKey);
            }
            catch (Exception exception)
            {
                throw new MeshnetException("Meshnet failed to generate keys", exception);
            }
        }

        public async Task EnableMeshnet(string privateKey)
        {
            await _lock.WaitAsync();
            try
            {
                // Only Off goes on. A second Enable while Starting, On or Stopping returns without
                // error, so the caller sees success for a meshnet that is already running.
                if (_meshnetState is not MeshnetState.Off)
                {
                    return;
                }

                // Set before the first await so GetMeshnetState, which reads without the lock,
                // reports Starting while the telio calls are in flight.
                _meshnetState = MeshnetState.Starting;
                try
                {
                    var telio = await _telioBase.Telio;
                    if (!_subscribed)
                    {
                        telio.OnEventAction += OnEvent;
                        _subscribed = true;
                    }

                    // A tunnel may have started the instance already; the key is set for meshnet then.
                    var started = await telio.Start(privateKey, TelioAdapterType.AdapterWireguardGoTun);
                    if (started == TelioResult.ResAlreadyStarted)
                    {
                        await telio.SetPrivateKey(privateKey).ValidateTelioCall(nameof(telio.SetPrivateKey));
                    }
                    else
                    {
                        // Wrapping the synchronous start result in a completed task lets the
                        // shared ValidateTelioCall extension check it. A failing start code
                        // therefore throws here and lands in the catch below.
                        await Task.FromResult(started).ValidateTelioCall(nameof(telio.Start));
                    }

                    _meshnetState = MeshnetState.On;
                }
                catch (Exception exception)
                {
                    // Rolls back to Off so a later Enable can retry; the telio error is kept as
                    // the inner exception.
                    _meshnetState = MeshnetState.Off;
                    throw new MeshnetException("Meshnet failed on enable", exception);
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        public async Task DisableMeshnet(bool keepTelioRunning)
        {
            await _lock.WaitAsync();
            try
            {
                // Unlike Enable, a redundant Disable throws, and it uses a distinct exception type
                // that MeshnetManager turns into Success.
                if (_meshnetState is MeshnetState.Off)
                {
                    throw new MeshnetAlreadyDisabledException("Meshnet already disabled.", new InvalidOperationException(_meshnetState.ToString()));
                }

                _meshnetState = MeshnetState.Stopping;
                try
                {
                    var telio = await _telioBase.Telio;
                    // The steps run in this order: meshnet goes off first, then the hosts-file
                    // mesh rules are removed, then telio is stopped. keepTelioRunning set to true
                    // skips the stop and leaves the instance up for the tunnel that shares it.
                    await telio.SetMeshnetOff().ValidateTelioCall(nameof(telio.SetMeshnetOff));
                    _hostsFile.RemoveAllMeshRules();
                    if (!keepTelioRunning)
                    {
                        await telio.Stop().ValidateTelioCall(nameof(telio.Stop));
                    }

                    _meshnetState = MeshnetState.Off;
                }
                catch (Exception exception)
                {
                    // Any failure, even one after SetMeshnetOff succeeded, puts the state back to
                    // On, so a retry runs the whole sequence again.
                    _meshnetState = MeshnetState.On;
                    throw new MeshnetException("Meshnet failed on disable", exception);
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Takes no lock and checks no state, so it runs whatever the current MeshnetState is.
        /// MeshnetManager calls it only after a successful enable.
        /// </summary>
        public async Task MeshnetSetup(string meshnetConfiguration, string deviceIp, Dictionary<string, string> dnsHosts)
        {
            try
            {
                var telio = await _telioBase.Telio;
                await telio.SetMeshnet(meshnetConfiguration).ValidateTelioCall(nameof(telio.SetMeshnet));

                // A null or blank deviceIp skips addressing the adapter. Otherwise the address
                // goes onto the adapter at telio's device index with the default meshnet netmask,
                // and the outcome is handed to the network-error handler rather than thrown.
                if (!string.IsNullOrWhiteSpace(deviceIp))
                {
                    var network = await _telioBase.TelioNetworkManager;
                    _networkErrors.Handle("Set meshnet adapter address", await network.SetIpWithFallback(
                        await telio.GetDeviceIndex(), deviceIp, new DefaultTelioProperties().MeshnetAdapterNetMask));
                }

                var hostsResult = _hostsFile.AddRulesToHostFile(dnsHosts);
                // A hosts-file failure is reported through the same handler and does not throw, so
                // setup still completes.
                if (!hostsResult.IsSuccess)
                {
                    _networkErrors.Handle("Update hosts file", hostsResult.ErrorMessage);
                }
            }
            catch (Exception exception)
            {
                throw new MeshnetException("Meshnet failed with setup", exception);
            }
        }

        /// <summary>
        /// Reads the field without the semaphore and returns an already completed task, so a caller
        /// can see Starting or Stopping mid-transition.
        /// </summary>
        public Task<MeshnetState> GetMeshnetState() => Task.FromResult(_meshnetState);

        /// <summary>
        /// A null event fails the Type check through the null-conditional operator and is ignored,
        /// as are node events flagged IsExit or IsVpn.
        /// </summary>
        private void OnEvent(TelioEvent telioEvent)
        {
            // Node events of peers; the exit node's own events belong to the tunnel.
            if (telioEvent?.Type != "node" || telioEvent.Body.IsExit || telioEvent.Body.IsVpn)
            {
                return;
            }

            // Only "connected" and "connecting" keep their meaning; every other state string,
            // unknown ones included, maps to Disconnected. For example, a node event with State
            // "disconnected" and Hostname "laptop" raises PeerStateChanged(Disconnected,
            // "laptop").
            var state = telioEvent.Body.State switch
            {
                "connected" => VpnState.Connected,
                "connecting" => VpnState.Connecting,
                _ => VpnState.Disconnected
            };
            PeerStateChanged?.Invoke(state, telioEvent.Body.Hostname);
        }
    }
}
