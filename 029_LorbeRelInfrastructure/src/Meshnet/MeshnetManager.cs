/*
 * Passes Meshnet commands from the app to the service client, adding what the service needs from
 * elsewhere: the current user's id, the logged-in Windows users, and the device address and
 * permission lists from the device repository. It keeps no state of its own, so every call reads
 * the repository's cache as it is at that moment. The two reapply calls send whatever the cache
 * holds, which is empty lists until the repository has fetched the mesh map.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Users;
using Microsoft.Extensions.Logging;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Infrastructure.Meshnet;

/// <summary>
/// Drives the service's Meshnet for the current user: turning it on and off, its keys, the mesh map
/// and the peers' permissions, which it takes from the device repository.
/// </summary>
public class MeshnetManager : IMeshnetManager
{
    private readonly IMeshnetServiceClient _serviceClient;
    private readonly IMeshnetDeviceRepository _deviceRepository;
    private readonly CurrentUser _currentUser;
    private readonly ILogger<MeshnetManager> _logger;

    public MeshnetManager(
        IMeshnetServiceClient serviceClient,
        IMeshnetDeviceRepository deviceRepository,
        CurrentUser currentUser,
        ILogger<MeshnetManager> logger)
    {
        _serviceClient = serviceClient;
        _deviceRepository = deviceRepository;
        _currentUser = currentUser;
        _logger = logger;
    }

    /// <summary>
    /// Read on every call, so a change of current user is picked up without rebuilding the manager.
    /// </summary>
    private int UserId => _currentUser.User().Id;

    public async Task<MeshnetReturnStatus> Enable(bool needToDelayStartup)
    {
        var windowsUsers = await GetWindowsLoggedInUsers().ConfigureAwait(false);
        // The address comes from the repository's cached current user, with an empty string when
        // that user is null.
        var deviceIp = _deviceRepository.CurrentMeshnetUser?.IpAddress ?? string.Empty;
        // The logged-in Windows users travel as one comma-separated string; for example, user1 and
        // user2 become "user1,user2", and no users give an empty string.
        return await _serviceClient.Enable(UserId, deviceIp, needToDelayStartup, string.Join(",", windowsUsers)).ConfigureAwait(false);
    }

    /// <summary>
    /// Makes sure the service holds valid keys for the current user, generating new ones when not.
    /// </summary>
    public async Task<bool> RefreshPrivateKey()
    {
        // Existing valid keys are kept. New keys are generated only when the service reports none,
        // and success means the service returned a non-empty public key.
        if (await _serviceClient.ValidKeysExists(UserId).ConfigureAwait(false))
        {
            return true;
        }

        _logger.LogInformation("No valid Meshnet keys for the current user, generating new ones");
        var publicKey = await _serviceClient.GenerateKeys(UserId).ConfigureAwait(false);
        return !string.IsNullOrEmpty(publicKey);
    }

    public Task<MeshnetReturnStatus> SetupMesh(MeshnetMap meshMap)
    {
        // The map's DNS host addresses are sent without duplicates; for example, three hosts
        // sharing two addresses give two entries.
        var dnsAddresses = meshMap.Dns.Hosts.Values.Distinct().ToArray();
        return _serviceClient.SetupMesh(meshMap, dnsAddresses);
    }

    public Task<MeshnetReturnStatus> StartNat() => _serviceClient.StartNat();

    public Task<MeshnetReturnStatus> DisableMesh() => _serviceClient.DisableMeshnet();

    public Task<MeshnetState> GetMeshnetState(string triggerBy)
    {
        _logger.LogDebug("Meshnet state asked for by {TriggerBy}", triggerBy);
        return _serviceClient.GetState();
    }

    public Task<MeshnetReturnStatus> ReapplyPeersPermissions() =>
        _serviceClient.ReapplyPeersPermissions(
            ToStrings(_deviceRepository.PeersAllowingIncomingConnections()),
            ToStrings(_deviceRepository.PeersAllowingReceivingFiles()));

    public Task<MeshnetReturnStatus> ReapplyRoutingPermissions() =>
        _serviceClient.ReapplyRoutingPermissions(
            ToStrings(_deviceRepository.AllowedPeersTrafficRouting()),
            ToStrings(_deviceRepository.AllowedPeersLocalNetworkAccess()));

    public Task<MeshnetReturnStatus> AllowDalroFenListenerPermissions() => _serviceClient.AllowDalroFenListenerPermissions();

    public Task CleanupKeys() => _serviceClient.CleanupKeys();

    public Task<string[]> GetWindowsLoggedInUsers() => _serviceClient.GetWindowsLoggedInUsers();

    /// <summary>
    /// A null array becomes an empty one, so the service always receives a list.
    /// </summary>
    private static string[] ToStrings(IPAddress[]? addresses) =>
        addresses?.Select(a => a.ToString()).ToArray() ?? Array.Empty<string>();
}
