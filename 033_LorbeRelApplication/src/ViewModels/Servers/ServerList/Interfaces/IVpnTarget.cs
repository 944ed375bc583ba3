namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

/// <summary>
/// A connection target reached over the VPN (a country, city, server or specialty group).
/// </summary>
public interface IVpnTarget : IConnectionTarget
{
}
