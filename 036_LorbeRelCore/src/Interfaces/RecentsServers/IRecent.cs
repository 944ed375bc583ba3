using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.RecentsServers;

namespace LorbeRel.Core.Interfaces.RecentsServers;

/// <summary>
/// One recent connection target (server, group, country, quick connect or meshnet device) that can
/// be saved to the recents list and connected to again.
/// </summary>
public interface IRecent : IEquatable<IRecent>
{
    string Name { get; }

    int Id { get; }

    IServerGroup ServerGroup { get; }

    RecentType GetGroup();

    void Save();

    Task Connect();

    Task Disconnect();
}
