/*
 * App event hook whose OnBeforeShutdown runs before the application shuts down.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Startup
{
    public interface IBeforeShutdown : IAppEvent
    {
        Task OnBeforeShutdown();
    }
}
