/*
 * Computes a ConnectionInformation from accumulated ConnectionStateParameters, generally or for
 * the disconnected case.
 */
namespace LorbeRel.Application.UIServices.Connection.State;

public interface IConnectionStateResolver
{
    ConnectionInformation Resolve(ConnectionStateParameters parameters);
    ConnectionInformation ResolveDisconnected(ConnectionStateParameters parameters);
}
