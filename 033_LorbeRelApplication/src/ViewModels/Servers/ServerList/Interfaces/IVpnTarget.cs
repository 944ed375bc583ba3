namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

/// <summary>
/// A server list row that a VPN connection can be made to; the connection parameters are built
/// from its concrete type.
/// </summary>
public interface IVpnTarget : IConnectionTarget
{
}
