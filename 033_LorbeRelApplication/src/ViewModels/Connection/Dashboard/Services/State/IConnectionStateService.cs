/*
 * Exposes the current connection information as a read-only state.
 */
namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State
{
    public interface IConnectionStateService
    {
        ConnectionInformation State { get; }
    }
}
