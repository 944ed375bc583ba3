namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

/// <summary>
/// Anything the server lists show as one row (country, city, server, group, meshnet device).
/// Callers tell the kinds apart by their concrete type.
/// </summary>
public interface IConnectionTarget
{
}
