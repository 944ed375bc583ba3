/*
 * Asynchronously lists exit node servers as a sequence of ServerDescription values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;
namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IExitNodesServers
{
    Task<IEnumerable<ServerDescription>> Servers();
}
