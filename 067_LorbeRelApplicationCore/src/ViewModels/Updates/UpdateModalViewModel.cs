/*
 * Modal dialog offering an application update. It subscribes to the manager's
 * ApplicationUpdateNeeded event and copies each update's title and description into bindable
 * properties. Install publishes a click event and asks the manager to update, closing only when
 * the update fails. RemindLater and Close both report to the messaging bus and schedule a
 * reminder, but only RemindLater closes the dialog. Activation reports that the popup was shown.
 */
using System.Threading;
using System.Threading.Tasks;
using System;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Application;
using LorbeRel.Application.Core.Services.Updates;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Updates;

namespace LorbeRel.Application.Core.ViewModels.Updates
{
    public class UpdateModalViewModel : AppScreen
    {
        private string _title;
        private string _description;
        private readonly ApplicationUpdateManager _updateManager;
        private readonly IMessagingBus _messagingBus;
        private readonly IEventFacade _eventFacade;

        public UpdateModalViewModel(ApplicationUpdateManager updateManager,
            IMessagingBus messagingBus,
            IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
            _updateManager = updateManager;
            _messagingBus = messagingBus;
            // Subscribing in the constructor keeps Title and Description current for each raised
            // update, even while the dialog is not active.
            _updateManager.ApplicationUpdateNeeded += ShowUpdateDetails;
        }

        public string Title
        {
            get => _title;
            // Set raises a property change, so the bound view refreshes.
            set => Set(ref _title, value);
        }

        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        public async void Install()
        {
            await _eventFacade.Publish(new UpdaterPopupInstallButtonClicked(UpdateNotificationSource.Legacy));
            var result = await _updateManager.Update();
            // Only a failed update closes the dialog. On success the manager's shutdown request is
            // the expected way out.
            if (!result)
            {
                await TryCloseAsync();
            }
        }

        public void RemindLater()
        {
            _messagingBus.RaiseEvent(new UpdatePopupLaterNotification());
            _updateManager.RemindLater();
            TryCloseAsync();
        }

        /// <summary>
        /// Reports the close and schedules a reminder, but does not call TryCloseAsync.
        /// </summary>
        public void Close()
        {
            _messagingBus.RaiseEvent(new UpdatePopupClosedNotification());
            _updateManager.RemindLater();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Reported on every activation, not just the first.
            _messagingBus.RaiseEvent(new UpdaterPopupShownNotification());
            await base.OnActivateAsync(cancellationToken);
        }

        private void ShowUpdateDetails(object sender, EventArgs<Update> e)
        {
            // Only title and description are shown; e.Data is the mapped update from the updater.
            Title = e.Data.Title;
            Description = e.Data.Description;
        }
    }
}
