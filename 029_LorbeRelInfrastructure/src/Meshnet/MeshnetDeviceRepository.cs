/*
 * Keeps a locked cache of the user's Meshnet devices, filled from the API's mesh map by GetMeshMap
 * and read by GetDevices, the lookups and the permission address lists. Each change sent to the
 * API touches the cache only after the API reports success: DeleteMachine removes the device,
 * Update patches one cached device in place, and RenameYourMachine changes the current user's
 * nickname. Status and WithError log failed API results and turn them into the two status types
 * callers receive. CleanCache and DisableMeshnetFeature empty the cache, so the next GetDevices
 * call fetches from the API again.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using Microsoft.Extensions.Logging;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Infrastructure.Meshnet;

/// <summary>
/// The user's Meshnet devices as the API's mesh map gives them, kept in a cache: this machine (the
/// current Meshnet user), its peers with their permissions, and the changes made through the API,
/// which update the cache when the API accepts them.
/// </summary>
public class MeshnetDeviceRepository : IMeshnetDeviceRepository
{
    private readonly IMeshnetApiClient _apiClient;
    private readonly IPersistentMeshnetKeysProvider _keysProvider;
    private readonly ILogger<MeshnetDeviceRepository> _logger;
    /// <summary>
    /// Guards every read and replacement of _devices and the swaps of CurrentMeshnetUser. The array
    /// is replaced as a whole rather than edited, so a caller holding an older array keeps an
    /// unchanged snapshot.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// Null means never fetched or cleared, which makes GetDevices go to the API. An empty array
    /// means the map was fetched and had no peers.
    /// </summary>
    private MeshnetDevice[]? _devices;

    public MeshnetDeviceRepository(IMeshnetApiClient apiClient, IPersistentMeshnetKeysProvider keysProvider,
        ILogger<MeshnetDeviceRepository> logger)
    {
        _apiClient = apiClient;
        _keysProvider = keysProvider;
        _logger = logger;
    }

    /// <summary>
    /// Starts as a default-constructed user. It is replaced on every successful mesh-map fetch and
    /// reset by CleanCache.
    /// </summary>
    public MeshnetUser CurrentMeshnetUser { get; private set; } = new();

    public async Task<MeshnetDevice[]> GetDevices(bool fetchFromApi = false)
    {
        // A failed fetch leaves Devices null, so the next call tries the API again. In that case
        // this call returns an empty array, not null.
        if (fetchFromApi || Devices == null)
        {
            await GetMeshMap().ConfigureAwait(false);
        }

        return Devices ?? Array.Empty<MeshnetDevice>();
    }

    public async Task<int> GetDevicesCount(bool fetchFromApi = false) => (await GetDevices(fetchFromApi).ConfigureAwait(false)).Length;

    public Task<Result<MeshnetMachineInfo>> RegisterMachine() => _apiClient.RegisterMachine();

    public async Task<Result> DeleteMachine(MeshnetDevice meshnetDevice)
    {
        var result = await _apiClient.DeleteMachine(meshnetDevice.Identifier).ConfigureAwait(false);
        if (result.Success)
        {
            lock (_lock)
            {
                // The removed device is filtered out by identifier instead of refetching the map.
                // With nothing cached, _devices stays null.
                _devices = _devices?.Where(d => d.Identifier != meshnetDevice.Identifier).ToArray();
            }
        }

        return result;
    }

    /// <summary>
    /// Fetches the mesh map and, when the API gives it, refreshes the cache and this machine's
    /// identifier from it.
    /// </summary>
    public async Task<Result<MeshnetMap>> GetMeshMap()
    {
        // On failure neither the cache nor the stored local identifier changes, and the failed
        // result is passed back unchanged.
        var result = await _apiClient.GetPeers().ConfigureAwait(false);
        if (!result.Success)
        {
            _logger.LogWarning("Failed to get the mesh map: {Error}", result.Error);
            return result;
        }

        var map = result.Value;
        lock (_lock)
        {
            // The peer list is rebuilt from the whole map, so peers missing from the map drop out
            // of the cache. The current user takes the map's first address, or an empty string
            // when the map lists none.
            _devices = map.Peers.Select(ToDevice).ToArray();
            CurrentMeshnetUser = new MeshnetUser(map.Hostname, map.Addresses.FirstOrDefault() ?? string.Empty, map.Nickname);
        }

        // Stored so that DisableMeshnetFeature can later ask the API to delete this same machine.
        _keysProvider.LocalIdentifier = map.Identifier;
        return result;
    }

    /// <summary>
    /// The invite calls return through WithError, so a refusal reaches the caller with its error
    /// code.
    /// </summary>
    public async Task<MeshnetReturnStatusWithError> InviteDevice(string email, bool allowIncomingConnection, bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess, bool allowPeerSendFiles) =>
        WithError(await _apiClient.InviteDevice(new MeshnetInviteDeviceInfo
        {
            Email = email, AllowIncomingConnection = allowIncomingConnection, AllowTrafficRouting = allowTrafficRouting,
            AllowPeerLocalNetworkAccess = allowPeerLocalNetworkAccess, AllowPeerSendFiles = allowPeerSendFiles,
        }).ConfigureAwait(false));

    public async Task<MeshnetReturnStatusWithError> AcceptInvite(string inviteToken, bool allowIncomingConnection, bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess, bool allowPeerSendFiles) =>
        WithError(await _apiClient.AcceptInvite(inviteToken, new MeshnetAcceptInviteInfo
        {
            AllowIncomingConnection = allowIncomingConnection, AllowTrafficRouting = allowTrafficRouting,
            AllowPeerLocalNetworkAccess = allowPeerLocalNetworkAccess, AllowPeerSendFiles = allowPeerSendFiles,
        }).ConfigureAwait(false));

    /// <summary>
    /// Cancelling an invite and the file-transfer notice report only success or failure, with no
    /// error code.
    /// </summary>
    public async Task<MeshnetReturnStatus> CancelInvite(string inviteToken) =>
        Status(await _apiClient.CancelInvite(inviteToken).ConfigureAwait(false));

    public async Task<MeshnetReturnStatusWithError> RejectInvite(string inviteToken) =>
        WithError(await _apiClient.RejectInvite(inviteToken).ConfigureAwait(false));

    public async Task<MeshnetReturnStatus> SendFileTransferNotification(string deviceIp, string fileNameTitle, int filesCount) =>
        Status(await _apiClient.SendFileTransferNotification(
            new MeshnetFileTransferInfo { DeviceIp = deviceIp, FileName = fileNameTitle, FilesCount = filesCount }).ConfigureAwait(false));

    /// <summary>
    /// Each permission setter sends the change to the API and, on success, patches the matching
    /// cached device. The permission address lists read afterwards therefore reflect the change
    /// without a refetch.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionIncomingConnection(string peerIdentifier, bool allowIncomingConnection) =>
        Update(await _apiClient.PermissionIncomingConnection(peerIdentifier, allowIncomingConnection).ConfigureAwait(false),
            peerIdentifier, d => d.AllowIncomingConnections = allowIncomingConnection);

    public async Task<MeshnetReturnStatus> PermissionTrafficRouting(string peerIdentifier, bool allowTrafficRouting) =>
        Update(await _apiClient.PermissionTrafficRouting(peerIdentifier, allowTrafficRouting).ConfigureAwait(false),
            peerIdentifier, d => d.AllowPeerTrafficRouting = allowTrafficRouting);

    public async Task<MeshnetReturnStatus> PermissionLocalNetworkAccess(string peerIdentifier, bool allowLocalNetworkAccess) =>
        Update(await _apiClient.PermissionLocalNetworkAccess(peerIdentifier, allowLocalNetworkAccess).ConfigureAwait(false),
            peerIdentifier, d => d.AllowPeerLocalNetworkAccess = allowLocalNetworkAccess);

    public async Task<MeshnetReturnStatus> PermissionPeerSendFiles(string peerIdentifier, bool allowReceivingFiles) =>
        Update(await _apiClient.PermissionPeerSendFiles(peerIdentifier, allowReceivingFiles).ConfigureAwait(false),
            peerIdentifier, d => d.AllowPeerSendFiles = allowReceivingFiles);

    public async Task<MeshnetReturnStatus> PermissionAlwaysAcceptFiles(string peerIdentifier, bool autoAccept) =>
        Update(await _apiClient.PermissionAlwaysAcceptFiles(peerIdentifier, autoAccept).ConfigureAwait(false),
            peerIdentifier, d => d.AlwaysAcceptFiles = autoAccept);

    public async Task<MeshnetReturnStatusWithError> RenamePeerMachine(string peerIdentifier, string nickname)
    {
        var result = await _apiClient.RenamePeerMachine(peerIdentifier, nickname).ConfigureAwait(false);
        // Update is called here only for its cache patch. Its status is discarded, and the caller
        // gets the WithError form with the error code.
        Update(result, peerIdentifier, d => d.Nickname = nickname);
        return WithError(result);
    }

    public async Task<MeshnetReturnStatusWithError> RenameYourMachine(string nickname)
    {
        var result = await _apiClient.RenameYourMachine(nickname).ConfigureAwait(false);
        if (result.Success)
        {
            // The nickname is set on the cached current-user object. The next successful mesh-map
            // fetch replaces that object with one built from the map.
            CurrentMeshnetUser.Nickname = nickname;
        }

        return WithError(result);
    }

    public async Task<MeshnetInvitation[]> GetSentInvites() => Invitations(await _apiClient.GetSentInvites().ConfigureAwait(false), "sent invites");

    public async Task<MeshnetInvitation[]> GetReceivedInvites() => Invitations(await _apiClient.GetReceivedInvites().ConfigureAwait(false), "received invites");

    /// <summary>
    /// After this, GetDevices sees null and fetches the map again, and the lookups return null
    /// until it does.
    /// </summary>
    public void CleanCache()
    {
        lock (_lock)
        {
            _devices = null;
            CurrentMeshnetUser = new MeshnetUser();
        }
    }

    /// <summary>
    /// Each list takes the cached devices whose matching flag is set. Nothing is fetched here, so
    /// an empty or cleared cache gives an empty list.
    /// </summary>
    public IPAddress[] PeersAllowingIncomingConnections() => AddressesOf(d => d.AllowIncomingConnections);

    public IPAddress[] PeersAllowingReceivingFiles() => AddressesOf(d => d.AllowPeerSendFiles);

    public IPAddress[] AllowedPeersTrafficRouting() => AddressesOf(d => d.AllowPeerTrafficRouting);

    public IPAddress[] AllowedPeersLocalNetworkAccess() => AddressesOf(d => d.AllowPeerLocalNetworkAccess);

    /// <summary>
    /// Returns null when no device matches or nothing is cached; the ! only quiets the nullable
    /// warning.
    /// </summary>
    public MeshnetDevice GetDeviceByIp(string deviceIp) => Devices?.FirstOrDefault(d => d.DeviceIp == deviceIp)!;

    /// <summary>
    /// The Magic DNS name is compared ordinally, ignoring case.
    /// </summary>
    public MeshnetDevice GetDeviceByMagicDNS(string magicDns) =>
        Devices?.FirstOrDefault(d => string.Equals(d.MagicDns, magicDns, StringComparison.OrdinalIgnoreCase))!;

    /// <summary>
    /// Takes this machine out of the user's mesh and forgets the cached devices.
    /// </summary>
    public async Task<Result> DisableMeshnetFeature()
    {
        // Uses the identifier stored by the last successful GetMeshMap. If the API refuses, the
        // cache is kept.
        var result = await _apiClient.DeleteLocalMachine(_keysProvider.LocalIdentifier).ConfigureAwait(false);
        if (result.Success)
        {
            CleanCache();
        }

        return result;
    }

    /// <summary>
    /// Takes the lock only to read the field and returns the current array reference, which may be
    /// null.
    /// </summary>
    private MeshnetDevice[]? Devices
    {
        get
        {
            lock (_lock)
            {
                return _devices;
            }
        }
    }

    private IPAddress[] AddressesOf(Func<MeshnetDevice, bool> allowed) =>
        (Devices ?? Array.Empty<MeshnetDevice>())
        .Where(allowed)
        .Select(d => IPAddress.TryParse(d.DeviceIp, out var address) ? address : null)
        .Where(a => a != null)
        .Select(a => a!)
        .ToArray();

    /// <summary>
    /// Looks the peer up in the cache by identifier and applies the change to that device in place.
    /// A failed result, or a peer that is not cached, leaves the cache untouched. Either way the
    /// returned status follows the API result.
    /// </summary>
    private MeshnetReturnStatus Update(Result result, string peerIdentifier, Action<MeshnetDevice> change)
    {
        if (result.Success)
        {
            var device = Devices?.FirstOrDefault(d => d.Identifier == peerIdentifier);
            if (device != null)
            {
                change(device);
            }
        }

        return Status(result);
    }

    private MeshnetReturnStatus Status(Result result)
    {
        // Logged with a generic label, because the caller's operation is not passed in.
        LogFailure(result.Success, result.Error, "Meshnet request");
        // A refusal is UnspecifiedFailure, the status MeshnetErrorInformer reports as failed.
        return result.Success ? MeshnetReturnStatus.Success : MeshnetReturnStatus.UnspecifiedFailure;
    }

    // A refusal goes out as Error with its error code: the invite dialogs show the error for Error, by
    // its code, and do not handle Failure, which would leave them loading on a refused or expired invite.
    private MeshnetReturnStatusWithError WithError(Result result)
    {
        LogFailure(result.Success, result.Error, "Meshnet request");
        return result.Success
            ? MeshnetReturnStatusWithError.Success()
            : new MeshnetReturnStatusWithError(result.Error, MeshnetReturnStatus.Error, result.ErrorCode);
    }

    private void LogFailure(bool success, string error, string what)
    {
        if (!success)
        {
            _logger.LogWarning("Meshnet API: {What} failed: {Error}", what, error);
        }
    }

    /// <summary>
    /// A failed fetch is logged and yields an empty array, the same as having no invites. The OS
    /// name is matched to DeviceType ignoring case, and an unknown or missing name becomes
    /// DeviceType.Unknown.
    /// </summary>
    private MeshnetInvitation[] Invitations(Result<MeshnetInvitationMap[]> result, string what)
    {
        LogFailure(result.Success, result.Error, what);
        return result.Success
            ? result.Value.Select(i => new MeshnetInvitation(i.Email, i.Token, i.ExpiresAt,
                Enum.TryParse(i.Os, true, out DeviceType os) ? os : DeviceType.Unknown)).ToArray()
            : Array.Empty<MeshnetInvitation>();
    }

    /// <summary>
    /// Builds a device from one map peer. It takes the first address or an empty string, parses the
    /// OS name ignoring case with Unknown as the fallback, and copies the permission flags in
    /// order. The fourth argument is an empty string and the last three are null.
    /// </summary>
    private static MeshnetDevice ToDevice(MeshnetMapPeer peer) =>
        new(
            peer.Hostname,
            peer.Nickname,
            peer.Addresses.FirstOrDefault() ?? string.Empty,
            string.Empty,
            Enum.TryParse(peer.Os, true, out DeviceType deviceType) ? deviceType : DeviceType.Unknown,
            peer.AllowIncomingConnections,
            peer.AllowOutgoingConnections,
            peer.PeerAllowsTrafficRouting,
            peer.AllowPeerTrafficRouting,
            peer.TrafficRoutingSupported,
            peer.PublicKey,
            peer.Identifier,
            peer.IsLocal,
            peer.PeerAllowsLocalNetworkAccess,
            peer.AllowPeerLocalNetworkAccess,
            peer.PeerAllowsSendFiles,
            peer.AllowPeerSendFiles,
            peer.AlwaysAcceptFiles,
            null,
            null,
            null);
}
