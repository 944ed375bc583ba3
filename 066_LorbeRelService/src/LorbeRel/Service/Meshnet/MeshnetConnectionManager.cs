using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.Telio.Meshnet.Exceptions;
using Liberation.Vpn.Telio.Meshnet.Interfaces;
using Liberation.Vpn.VPN;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Service.Meshnet;

/// <summary>
/// Drives the meshnet connector for the service: its failures become Failure plus an error event
/// carrying the library's recent lines, and its on/off state is reported together with the VPN's.
/// </summary>
public class MeshnetConnectionManager : IMeshnetConnectionManager
{
    private readonly IMeshnetConnector _meshnetConnector;
    private readonly ITelioMessageQueue _telioMessages;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ILogger _logger;

    public MeshnetConnectionManager(IMeshnetConnector meshnetConnector,
        ITelioMessageQueue telioMessages,
        IVpnConnectionManager vpnConnectionManager,
        ILogger<MeshnetConnectionManager> logger)
    {
        _meshnetConnector = meshnetConnector;
        _telioMessages = telioMessages;
        _vpnConnectionManager = vpnConnectionManager;
        _logger = logger;
        _meshnetConnector.PeerStateChanged += (state, hostname) =>
            PeerStatusChanged?.Invoke(this, new MeshnetPeerStatusArgs(state, hostname));
    }

    public event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred;

    public event EventHandler<MeshnetPeerStatusArgs> PeerStatusChanged;

    public async Task<MeshnetKeyPair> GenerateKeys()
    {
        var keys = await _meshnetConnector.GenerateKeys();
        return new MeshnetKeyPair { PrivateKey = keys.PrivateKey, PublicKey = keys.PublicKey };
    }

    public async Task<MeshnetReturnStatus> Enable(string privateKey)
    {
        try
        {
            await _meshnetConnector.EnableMeshnet(privateKey);
            return MeshnetReturnStatus.Success;
        }
        catch (MeshnetException exception)
        {
            RaiseError("Meshnet: failed to enable", exception);
            return MeshnetReturnStatus.Failure;
        }
    }

    public async Task<MeshnetReturnStatus> Disable(bool isExitNodeConnectionActive)
    {
        try
        {
            await _meshnetConnector.DisableMeshnet(isExitNodeConnectionActive);
            return MeshnetReturnStatus.Success;
        }
        catch (MeshnetAlreadyDisabledException exception)
        {
            _logger.LogInformation(exception.Message);
            return MeshnetReturnStatus.Success;
        }
        catch (MeshnetException exception)
        {
            RaiseError("Meshnet: failed to disable", exception);
            return MeshnetReturnStatus.Failure;
        }
    }

    public async Task<MeshnetReturnStatus> Setup(string meshnetMap, string deviceIp, Dictionary<string, string> dnsHosts)
    {
        try
        {
            await _meshnetConnector.MeshnetSetup(meshnetMap, deviceIp, dnsHosts);
            return MeshnetReturnStatus.Success;
        }
        catch (MeshnetException exception)
        {
            RaiseError("Meshnet: failed to set up", exception);
            return MeshnetReturnStatus.Failure;
        }
    }

    /// <summary>
    /// Off (or stopping) reads as Disabled; otherwise meshnet is reported with the VPN's state.
    /// </summary>
    public async Task<MeshnetState> GetMeshnetState()
    {
        var meshnetState = await _meshnetConnector.GetMeshnetState();
        if (meshnetState is MeshnetState.Off or MeshnetState.Stopping)
        {
            return MeshnetState.Disabled;
        }

        return _vpnConnectionManager.VpnStatus.State switch
        {
            VpnState.Connected => MeshnetState.VPNConnectedMeshnetEnabled,
            VpnState.Connecting or VpnState.Reconnecting => MeshnetState.VPNConnectingMeshnetEnabled,
            _ => MeshnetState.VPNDisabledMeshnetEnabled
        };
    }

    private void RaiseError(string message, Exception exception)
    {
        _logger.LogError(exception, message);
        ErrorOccurred?.Invoke(this, new MeshnetErrorOccurredEventArgs(new MeshnetError
        {
            ErrorMessage = $"{message}: {exception.Message}",
            InnerError = exception.ToString(),
            LastTelioError = _telioMessages.Messages.GetElements().LastOrDefault() ?? string.Empty
        }));
    }
}
