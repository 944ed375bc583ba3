/*
 * Startup hook contract with one awaitable callback that takes no arguments.
 */
namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IBeforeDisplayRootView
{
    Task OnBeforeDisplayRootView();
}
