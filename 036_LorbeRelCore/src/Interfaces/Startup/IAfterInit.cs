using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Startup
{
    /// <summary>
    /// Start tasks after initializers have been run. Also executes after the task is initialized.
    /// </summary>
    public interface IAfterInit : IAppEvent
    {
        /// <summary>
        /// Runs after initializers have finished.
        /// </summary>
        Task OnAfterInit();
    }
}
