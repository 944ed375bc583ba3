/*
 * Deprecation dialog screen. Activating it publishes a shown event. Each of its three actions does
 * its own work first, then publishes a clicked event tagged with its button type, then closes the
 * screen.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Settings;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Notifications.Deprecation;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Deprecation
{
    public class AppDeprecatedViewModel : ThemeAwareScreen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IBrowser _browser;

        public AppDeprecatedViewModel(IEventFacade eventFacade, IBrowser browser)
        {
            _eventFacade = eventFacade;
            _browser = browser;
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // This runs on every activation, so reopening the screen publishes the shown event
            // again.
            return _eventFacade.Publish(new DeprecatedViewShown(), cancellationToken);
        }

        public async Task Update()
        {
            // The update check is awaited before the click event is published and before the
            // screen closes.
            await _eventFacade.PublishOnUIThreadAsync(new CheckForUpdatesMessage());

            // The task returned for the click event is not awaited, so closing goes ahead without
            // waiting for its handlers.
            _eventFacade.Publish(new DeprecatedViewButtonClicked(DeprecatedViewButtonType.Update));
            await Close();
        }

        public async Task OpenDownloadsPage()
        {
            // Opens the fixed download address from Consts through the browser service before the
            // click is reported.
            _browser.OpenTrustedUrl(Consts.DownloadLatestVpnUrl);

            _eventFacade.Publish(new DeprecatedViewButtonClicked(DeprecatedViewButtonType.Download));
            await Close();
        }

        public async Task Cancel()
        {
            _eventFacade.Publish(new DeprecatedViewButtonClicked(DeprecatedViewButtonType.Cancel));
            await Close();
        }

        private async Task Close()
        {
            // All three actions close through here, and TryCloseAsync asks the screen's conductor
            // to close it.
            await TryCloseAsync();
        }
    }
}
