/*
 * Turns state parameters into connection information, with a separate path for the disconnected
 * case.
 */
namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State
{
    public interface IConnectionStateResolver
    {
        ConnectionInformation Resolve(ConnectionStateParameters parameters);

        ConnectionInformation ResolveDisconnected(ConnectionStateParameters parameters);
    }
}
