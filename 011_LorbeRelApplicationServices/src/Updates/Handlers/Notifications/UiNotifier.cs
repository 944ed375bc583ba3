/*
 * Translates updater events into the messages the UI listens to, with one handler per event, each
 * awaiting its publish with the caller's token. Found, downloaded and none-found map to plain
 * notification events. Installed, shutdown-for-update and reboot-required each become an
 * UpdaterRequiredUserInput. It pairs a localized title with the action message that
 * ShellUpdateService exposes to the shell by type name.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Resources;
using UpdateFound = LorbeRel.Core.Messages.Updates.UpdateFound;
using UpdateDownloaded = LorbeRel.Core.Messages.Updates.UpdateDownloaded;

namespace LorbeRel.Application.Services.Updates.Handlers.Notifications
{
    public class UiNotifier :
        IEventHandler<NoUpdatesFound>,
        IEventHandler<UpdateWasFound>,
        IEventHandler<UpdateWasDownloaded>,
        IEventHandler<UpdateInstalled>,
        IEventHandler<AppShutdownRequestedForUpdate>,
        IEventHandler<SystemRebootRequiredByUpdater>
    {
        private readonly IEventFacade _eventFacade;

        public UiNotifier(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// UpdateFound resolves to the Core.Messages.Updates type through the alias at the top.
        /// </summary>
        public async Task Handle(UpdateWasFound message, CancellationToken token)
        {
            await _eventFacade.Publish(new UpdateFound(), token);
        }

        public async Task Handle(UpdateWasDownloaded message, CancellationToken token)
        {
            await _eventFacade.Publish(new UpdateDownloaded(), token);
        }

        /// <summary>
        /// After install, the user is offered an app restart, AppRestartClicked.
        /// </summary>
        public async Task Handle(UpdateInstalled message, CancellationToken token)
        {
            await _eventFacade.Publish(
                new UpdaterRequiredUserInput(TranslationKeys.GrdUpdaterPopupAppTitle.GetEnumValue(index: 0), new AppRestartClicked()),
                token);
        }

        public async Task Handle(NoUpdatesFound message, CancellationToken token)
        {
            await _eventFacade.Publish(new NoUpdateWasFound(), token);
        }

        /// <summary>
        /// An app shutdown needed by the updater is offered as an interactive update,
        /// InteractiveUpdateRequested.
        /// </summary>
        public async Task Handle(AppShutdownRequestedForUpdate message, CancellationToken token)
        {
            await _eventFacade.Publish(
                new UpdaterRequiredUserInput(
                    ActionName: TranslationKeys.GrdUpdaterPopupIxAppRestartTitle.GetEnumValue(index: 0),
                    ActionMessage: new InteractiveUpdateRequested()),
                token);
        }

        /// <summary>
        /// A reboot required by the updater is offered as a system restart, SystemRestartClicked.
        /// </summary>
        public async Task Handle(SystemRebootRequiredByUpdater message, CancellationToken token)
        {
            await _eventFacade.Publish(
                new UpdaterRequiredUserInput(
                    ActionName: TranslationKeys.GrdUpdaterPopupReqSystemRestartTitle.GetEnumValue(index: 0),
                    ActionMessage: new SystemRestartClicked()),
                token);
        }
    }
}
