/*
 * App event hook invoked with access to the startup arguments.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Startup
{
    public interface IOnInvokeWithArgs : IAppEvent
    {
        Task OnInvoke(IStartupArgumentsAccessor startupArgumentsAccessor);
    }
}
