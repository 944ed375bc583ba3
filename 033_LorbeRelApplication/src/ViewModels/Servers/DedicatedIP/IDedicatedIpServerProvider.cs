/*
 * Asynchronous lookup of a connectable dedicated IP server. The result is nullable, so callers
 * must handle null.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.DedicatedIP;

public interface IDedicatedIpServerProvider
{
    Task<ServerDescription?> GetConnectableDedicatedIpServer();
}
