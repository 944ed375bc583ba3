/*
 * Turns updater events into UI messages: each Handle method awaits a publish through the shared
 * event facade, which delivers the message on the UI thread. Found, downloaded and no-update
 * events become plain marker messages. Installed, shutdown-requested and reboot-required events
 * become an UpdaterRequiredUserInputMessage that pairs a translated prompt with a message type. No
 * handler here reads any data from the incoming event.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Updates;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Resources;
using LorbeRel.Application.Core.Extensions;
using UpdateDownloaded = LorbeRel.Core.Models.Updates.UpdateDownloaded;
using UpdateFound = LorbeRel.Core.Models.Updates.UpdateFound;

namespace LorbeRel.Application.Core.Services.Updates.Handlers.Notifications
{
    public class UiNotifier :
        IEventHandler<NoUpdatesFound>,
        IEventHandler<UpdateFound>,
        IEventHandler<UpdateDownloaded>,
        IEventHandler<UpdateInstalled>,
        IEventHandler<AppShutdownRequestedForUpdate>,
        IEventHandler<SystemRebootRequiredByUpdater>
    {
        /// <summary>
        /// The only dependency and the only state; every handler publishes through it.
        /// </summary>
        private readonly IEventFacade _eventFacade;

        public UiNotifier(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public async Task Handle(UpdateFound message, CancellationToken token)
        {
            await _eventFacade.PublishOnUIThreadAsync(new UpdateFoundMessageV2());
        }

        public async Task Handle(UpdateDownloaded message, CancellationToken token)
        {
            await _eventFacade.PublishOnUIThreadAsync(new UpdateDownloadedMessageV2());
        }

        /// <summary>
        /// UpdaterNotificationHandler also implements the handler for UpdateInstalled and shows an
        /// in-app restart notification for it when settings allow, so one event can lead to both
        /// outputs.
        /// </summary>
        public async Task Handle(UpdateInstalled message, CancellationToken token)
        {
            await _eventFacade.PublishOnUIThreadAsync(
                new UpdaterRequiredUserInputMessage(
                    TranslationKeys.UpdaterRestartRequired.GetValue(),
                    typeof(AppRestartClickedMessage)));
        }

        public async Task Handle(NoUpdatesFound message, CancellationToken token)
        {
            await _eventFacade.PublishOnUIThreadAsync(new NoUpdatesFoundMessage());
        }

        /// <summary>
        /// Pairs the update prompt with StartInteractiveUpdateMessage, the same message type that
        /// the in-app start-update notification in UpdaterNotificationHandler carries.
        /// </summary>
        public async Task Handle(AppShutdownRequestedForUpdate message, CancellationToken token)
        {
            await _eventFacade.PublishOnUIThreadAsync(
                new UpdaterRequiredUserInputMessage(
                    TranslationKeys.UpdaterUpdate.GetValue(),
                    typeof(StartInteractiveUpdateMessage)));
        }

        public async Task Handle(SystemRebootRequiredByUpdater message, CancellationToken token)
        {
            await _eventFacade.PublishOnUIThreadAsync(
                new UpdaterRequiredUserInputMessage(
                    TranslationKeys.UpdaterRestartNow.GetValue(),
                    typeof(SystemRestartClickedMessage)));
        }
    }
}
