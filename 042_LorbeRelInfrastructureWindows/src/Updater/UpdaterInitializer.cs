/*
 * Hooks the update service facade's Initialize into the after-startup step and hands its task
 * straight back to the caller.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Infrastructure.Windows.Updater
{
    public class UpdaterInitializer : IAfterStartup
    {
        private readonly IUpdateServiceClientFacade _updateServiceClientFacade;

        public UpdaterInitializer(IUpdateServiceClientFacade updateServiceClientFacade)
        {
            _updateServiceClientFacade = updateServiceClientFacade;
        }

        public Task OnAfterStartup()
        {
            // The task is not awaited here, so any failure from Initialize surfaces to whoever
            // awaits OnAfterStartup.
            return _updateServiceClientFacade.Initialize();
        }
    }
}
