/*
 * Async contract for closing main-adapter TCP connections given a server IP, and for closing
 * leftover exit-node connections.
 */
using System.Net;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Connectivity;

public interface ITcpConnectionKillerFacade
{
    Task KillMainAdapterTcpConnections(IPAddress localIPAddress, IPAddress serverIp);
    Task KillLeftoverExitNodeTcpConnections(IPAddress localIPAddress);
}
