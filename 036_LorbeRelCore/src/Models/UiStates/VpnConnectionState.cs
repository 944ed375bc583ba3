/*
 * Immutable snapshot of the VPN state, the active server, the connect parameters behind it and a
 * connection id. Its accessor methods read server details through null-conditional chains. When
 * data is missing they fall back to an empty string, null or the default value. The shared Empty
 * instance is disconnected with no server, parameters or id, and every accessor returns a fallback
 * for it.
 */
using System;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.UiStates;

public class VpnConnectionState
{
    /// <summary>
    /// A single shared instance; its properties are get-only, and its reference members are all
    /// null, so no caller can alter it.
    /// </summary>
    public static readonly VpnConnectionState Empty = new(VpnState.Disconnected, null, null, null);

    public VpnConnectionState(VpnState state,
        ServerDescription? activeServer,
        UiConnectParameters? connectionParameters,
        Guid? connectionId)
    {
        State = state;
        ConnectionParameters = connectionParameters;
        ConnectionId = connectionId;
        ActiveServer = activeServer;
    }

    public VpnState State { get; }

    public UiConnectParameters? ConnectionParameters { get; }

    public Guid? ConnectionId { get; }

    public ServerDescription? ActiveServer { get; }

    /// <summary>
    /// Falls back to default(ServerGroup) when there is no server or no metadata.
    /// </summary>
    public ServerGroup ServerCategory() => ActiveServer?.MetaData?.Category() ?? default;

    public string ServerCountryCode() => ActiveServer?.MetaData?.CountryCode ?? string.Empty;

    public string ServerName() => ActiveServer?.ServerConnectRelatedInfo?.Name ?? string.Empty;

    public string ServerIp() => ActiveServer?.ServerConnectRelatedInfo?.Ip ?? string.Empty;

    public string CityName() => ActiveServer?.MetaData?.CityName ?? string.Empty;

    public string CountryName() => ActiveServer?.MetaData?.CountryName ?? string.Empty;

    /// <summary>
    /// Unlike the neighbouring accessors, ServerConnectRelatedInfo is read here without ?., so only
    /// a missing server or a null Number produces the empty string.
    /// </summary>
    public string ServerNumber() => ActiveServer?.ServerConnectRelatedInfo.Number?.ToString() ?? string.Empty;

    /// <summary>
    /// Null when there are no connection parameters; otherwise the protocol stored in the request's
    /// query.
    /// </summary>
    public VpnProtocol? Protocol() => ConnectionParameters?.Query.Protocol;

    /// <summary>
    /// True if the active server's metadata reports the group or the requested query targeted it.
    /// For example, with no active server but a query for that group, the result is still true.
    /// </summary>
    public bool IsConnectionOfCategory(ServerGroup group) =>
        (ActiveServer?.MetaData?.IsOfCategory(group) ?? false) ||
        ConnectionParameters?.Query.ServerGroup == group;
}
