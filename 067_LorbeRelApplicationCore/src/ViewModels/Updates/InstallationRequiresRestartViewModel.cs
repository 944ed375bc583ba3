/*
 * Popup that forces a restart after an update. Activation raises a shown notification. Restart
 * raises a click notification, launches the stored setup executable with the /SILENT argument and
 * then closes the popup.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Notifications.Popups;

namespace LorbeRel.Application.Core.ViewModels.Updates
{
    public class InstallationRequiresRestartViewModel : Screen
    {
        private readonly string _setupExe;
        private readonly IMessagingBus _messagingBus;

        public InstallationRequiresRestartViewModel(string setupExe, IMessagingBus messagingBus)
        {
            _setupExe = setupExe;
            _messagingBus = messagingBus;
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            _messagingBus.RaiseEvent(new ForcedRestartAfterUpdateShownNotification());
        }

        public async Task Restart()
        {
            _messagingBus.RaiseEvent(new ForcedRestartAfterUpdateClickedNotification());
            // If Process.Start throws, for instance because the file is missing, the popup stays
            // open.
            Process.Start(_setupExe, "/SILENT");
            await TryCloseAsync();
        }
    }
}
