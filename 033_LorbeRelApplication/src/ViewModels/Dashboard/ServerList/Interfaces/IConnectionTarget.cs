namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;

/// <summary>
/// An entry of the server list that can be connected to: a location, server, group or Meshnet device.
/// </summary>
public interface IConnectionTarget
{
}
