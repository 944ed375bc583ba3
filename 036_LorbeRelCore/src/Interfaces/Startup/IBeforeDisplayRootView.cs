using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Startup
{
    /// <summary>
    /// Start tasks after laucnh arguments have been processed and immeidatly after
    /// the connect intent has been processed, but before displaying the top level popup.
    /// </summary>
    public interface IBeforeDisplayRootView : IAppEvent
    {
        /// <summary>
        /// Runs after the connect intent but before the root view is shown.
        /// </summary>
        Task OnBeforeDisplayRootView();
    }
}
