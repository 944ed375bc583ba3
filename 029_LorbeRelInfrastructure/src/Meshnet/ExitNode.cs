/*
 * Presents a meshnet peer that acts as an exit node in the same ServerDescription shape used for
 * regular servers, so server-facing code can handle it. The constructor builds that description
 * once: a single ValsaLiaUdp credential set carrying the peer's public key, flagged as an exit
 * node, plus the flag forcing local access through it and the peer's OS type. Describe hands back
 * that cached instance, IsActive always reports true, and equality with a ServerDescription
 * compares only the id derived from the public key.
 */
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Infrastructure.Meshnet;

public class ExitNode
{
    private readonly int _id;

    private readonly string _name;

    private readonly string _publicKey;

    private readonly string _ip;

    private readonly IVpnConnectionService _vpnConnection;

    private readonly ServerDescription _description;

    private readonly MeshnetOsType _meshnetOsType;

    private readonly bool _forceLocalAccessThroughExitNode;

    public MeshnetOsType MeshnetOsType => _meshnetOsType;

    public ExitNode(string name, string ip, string publicKey, bool forceLocalAccessThroughExitNode, IVpnConnectionService vpnConnection, MeshnetOsType meshnetOsType)
    {
        // The id is the public key's string hash code; .NET randomizes string hashes per process,
        // so ids match only within one run and must not be persisted.
        _id = publicKey.GetHashCode();
        _name = name;
        _ip = ip;
        _publicKey = publicKey;
        _vpnConnection = vpnConnection;
        _meshnetOsType = meshnetOsType;
        _forceLocalAccessThroughExitNode = forceLocalAccessThroughExitNode;
        // The credential dictionary's public_key entry is the peer's key; null fills the argument
        // after the credentials list.
        ServerConnectRelatedInfo serverConnectRelatedInfo = new ServerConnectRelatedInfo(_id, _name, _ip, _publicKey, 
        [
            new VpnCredentials(VpnProtocol.ValsaLiaUdp, new Dictionary<string, string>
            {
                { "private_key", "exitKey" },
                { "public_key", _publicKey }
            })
        ], null, isExitNode: true, forceLocalAccessThroughExitNode, meshnetOsType);
        // Built once here, so Describe returns the same instance on every call.
        _description = new ServerDescription(serverConnectRelatedInfo, new MetaData());
    }

    public ServerDescription Describe()
    {
        return _description;
    }

    /// <summary>
    /// Returns the description of a new ExitNode built from this node's fields.
    /// </summary>
    public ServerDescription UpdateLoad(int load)
    {
        return new ExitNode(_name, _ip, _publicKey, _forceLocalAccessThroughExitNode, _vpnConnection, MeshnetOsType).Describe();
    }

    public Task<bool> IsActive()
    {
        return Task.FromResult(result: true);
    }

    /// <summary>
    /// Matches whenever the description's ServerConnectRelatedInfo.Id equals this node's
    /// hash-derived id; null gives false.
    /// </summary>
    public bool Equals(ServerDescription? other)
    {
        if (other != null)
        {
            return _id == other.ServerConnectRelatedInfo.Id;
        }

        return false;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as ServerDescription);
    }

    public override int GetHashCode()
    {
        // For an int, GetHashCode is the value itself, so this returns _id unchanged.
        return _id.GetHashCode();
    }
}
