using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Startup
{
    /// <summary>
    /// Start tasks after startup has been initialized. Also executes after the task is initialized.
    /// </summary>
    public interface IAfterStartup : IAppEvent
    {
        /// <summary>
        /// Runs after startup has completed.
        /// </summary>
        Task OnAfterStartup();
    }
}
