/*
 * Startup hook whose awaitable callback receives the startup arguments accessor.
 */
namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IOnInvokeWithArgs
{
    Task OnInvoke(IStartupArgumentsAccessor startupArgumentsAccessor);
}
