/*
 * Update popup view model that copies the title, description, installer path and source from the
 * Update it is built with. It lets the user install now or be reminded later. Each choice
 * publishes an analytics notification carrying the source, a UI-thread message that carries out
 * the choice and a request to focus the main window, and then closes the popup. Showing the popup
 * raises a shown notification before base activation runs.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Resources.Properties;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Updates
{
    public class InstallUpdateViewModel : Screen
    {
        private string _title;
        private string _description;
        private UpdateNotificationSource _source;
        private readonly IMessagingBus _messagingBus;
        private readonly IEventFacade _eventFacade;
        private string _updateFilePath;

        public override string DisplayName { get; set; } = Translations.LorbeRelText;

        public InstallUpdateViewModel(IMessagingBus messagingBus, IEventFacade eventFacade, Update update)
        {
            _messagingBus = messagingBus;
            _eventFacade = eventFacade;
            SetNewUpdateInfo(update);
        }

        /// <summary>
        /// Runs only from the constructor, so the popup's content, and the path and source used by
        /// both buttons, are fixed for its lifetime.
        /// </summary>
        private void SetNewUpdateInfo(Update update)
        {
            Title = update.Title;
            Description = update.Description;
            _updateFilePath = update.UpdateFilePath;
            _source = update.Source;
        }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        public async Task Install()
        {
            // Each publish is awaited before the next, so the install message goes out after the
            // click event and the popup closes last.
            await _eventFacade.Publish(new UpdaterPopupInstallButtonClicked(_source));
            await _eventFacade.PublishOnUIThreadAsync(new InstallUpdateMessage(_updateFilePath));
            await _eventFacade.PublishOnUIThreadAsync(new FocusMainWindowMessage());
            await TryCloseAsync();
        }

        public async Task RemindLater()
        {
            await _messagingBus.RaiseEvent(new UpdatePopupLaterNotification(_source));
            await _eventFacade.PublishOnUIThreadAsync(new UpdateLaterMessage(_source));
            await _eventFacade.PublishOnUIThreadAsync(new FocusMainWindowMessage());
            await TryCloseAsync();
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            await _messagingBus.RaiseEvent(new UpdaterPopupShownNotification(_source));
            await base.OnActivateAsync(cancellationToken);
        }
    }
}
