using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Startup
{
    /// <summary>
    /// Start tasks before any tasks are executed.
    /// </summary>
    public interface IBeforeStartup : IAppEvent
    {
        /// <summary>
        /// Runs before any other startup task.
        /// </summary>
        Task OnBeforeStartup();
    }
}
