using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers;

/// <summary>
/// A server the user can connect to.
/// </summary>
public interface IServer
{
    ServerDescription Describe();

    /// <summary>
    /// The same server with a newer load figure.
    /// </summary>
    IServer UpdateLoad(int load);

    Task Connect();

    Task Disconnect();
}
