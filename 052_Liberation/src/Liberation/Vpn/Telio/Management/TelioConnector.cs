/*
 * Connects and disconnects a tunnel through telio and reports the exit node's state. Connect
 * parses a key=value config, starts telio, sets the adapter's address and DNS, then connects to
 * the exit node named by PublicKey. OnEvent reports only events for the stored exit node key.
 * Disconnect clears that key first, so events that arrive afterwards are dropped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DraviRel.Telio;
using DraviRel.Telio.Entities;
using DraviRel.Telio.TelioResults;
using Liberation.Vpn.Telio.Handlers;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Management
{
    public class TelioConnector : ITelioConnector
    {
        private readonly ITelioBase _telioBase;
        private readonly IHandleNetworkManagementErrors _networkErrors;
        private bool _subscribed;
        private string _exitNodePublicKey;

        public TelioConnector(ITelioBase telioBase, IHandleNetworkManagementErrors networkErrors)
        {
            _telioBase = telioBase;
            _networkErrors = networkErrors;
        }

        public event Action<VpnState, ulong> StateChanged;

        public async Task Connect(string vpnConfig, CancellationToken cancellationToken)
        {
            // PrivateKey, Address and PublicKey are read with the indexer, so a config without any
            // one of them throws KeyNotFoundException.
            var config = Parse(vpnConfig);
            var defaults = new DefaultTelioProperties();
            var telio = await _telioBase.Telio;
            // Subscribes only once per instance, so repeated connects do not add duplicate
            // handlers to the shared telio object.
            if (!_subscribed)
            {
                telio.OnEventAction += OnEvent;
                _subscribed = true;
            }

            // Meshnet may have started the instance already; the key is not passed on to errors.
            var started = await telio.Start(config["PrivateKey"], TelioAdapterType.AdapterWireguardGoTun);
            if (started != TelioResult.ResAlreadyStarted)
            {
                await Task.FromResult(started).ValidateTelioCall(nameof(telio.Start));
            }

            // Cancellation is checked only here; once the adapter setup starts, the call runs to
            // the end.
            cancellationToken.ThrowIfCancellationRequested();
            var network = await _telioBase.TelioNetworkManager;
            var deviceIndex = await telio.GetDeviceIndex();
            // Only the part before '/' is used, so a /32 suffix is dropped and the default netmask
            // applies.
            _networkErrors.Handle("Set adapter address", await network.SetIpWithFallback(deviceIndex,
                config["Address"].Split('/')[0].Trim(), defaults.VpnAdapterNetMask));
            if (config.TryGetValue("DNS", out var dns))
            {
                // DNS is optional; "a, ,b" becomes [a, b], because entries are trimmed and empty
                // ones removed.
                _networkErrors.Handle("Set adapter DNS", await network.SetDnsWithFallbacks(deviceIndex,
                    dns.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)));
            }

            // Set before the connect call, so node events that arrive while the call runs already
            // pass OnEvent's filter.
            _exitNodePublicKey = config["PublicKey"];
            await telio.ConnectToExitNode(_exitNodePublicKey, config.GetValueOrDefault("AllowedIPs", defaults.AllowedIps),
                config.GetValueOrDefault("Endpoint", string.Empty)).ValidateTelioCall(nameof(telio.ConnectToExitNode), _exitNodePublicKey);
        }

        public async Task Disconnect()
        {
            _exitNodePublicKey = null;
            var telio = await _telioBase.Telio;
            await telio.DisconnectFromExitNodes().ValidateTelioCall(nameof(telio.DisconnectFromExitNodes));
        }

        private async void OnEvent(TelioEvent telioEvent)
        {
            // Only the exit node's own node events tell the tunnel's state.
            if (telioEvent?.Type != "node" || _exitNodePublicKey == null || telioEvent.Body.PublicKey != _exitNodePublicKey)
            {
                return;
            }

            // Any node state other than connected and connecting is reported as Disconnected.
            var state = telioEvent.Body.State switch
            {
                "connected" => VpnState.Connected,
                "connecting" => VpnState.Connecting,
                _ => VpnState.Disconnected
            };
            try
            {
                // The LUID is fetched only when enabled; if fetching it throws, the state is still
                // reported, with 0.
                var luid = _telioBase.AdapterStatusByLuidEnabled ? await (await _telioBase.Telio).GetDeviceLuid() : 0;
                StateChanged?.Invoke(state, luid);
            }
            catch (Exception)
            {
                StateChanged?.Invoke(state, 0);
            }
        }

        private static Dictionary<string, string> Parse(string vpnConfig)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var rawLine in vpnConfig.Split('\n'))
            {
                var line = rawLine.Trim();
                var separator = line.IndexOf('=');
                // Section headers such as [Interface], and lines with no key before '=', are
                // skipped. Only the first '=' splits a line, so "PrivateKey = abc=" keeps "abc=",
                // and a repeated key keeps its last value.
                if (separator > 0 && !line.StartsWith("["))
                {
                    values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }

            return values;
        }
    }
}
