namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

/// <summary>
/// A server list row that is a meshnet device to connect through.
/// </summary>
public interface IMeshnetTarget : IConnectionTarget
{
}
