/*
 * Turns three UI events from detections and toast notifications into navigation to a threat
 * protection tab. Malware and double-extension detections go to the files tab, and vulnerability
 * detections go to the vulnerability tab. Each handler passes a feature and an analytics name to
 * NavigateToThreatProtectionTab. That method publishes the tab message, then ShowShell, then
 * records that the notification was opened.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.ViewModels.ThreatProtection.Files;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Resources;

namespace LorbeRel.Application.UIServices.ThreatProtection.Navigation
{
    public class ThreatProtectionTabsNavigator :
        IUiEventHandler<DisplayThreatProtectionSettingsFilesTabOnMalwareDetection>,
        IUiEventHandler<DisplayThreatProtectionSettingsFilesTabOnDoubleExtensionDetection>,
        IUiEventHandler<DisplayVulnerabilityDetectionFromToastNotification>
    {
        private readonly INavigationService _navigationService;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAnalytics _threatProtectionAnalytics;

        public ThreatProtectionTabsNavigator(INavigationService navigationService, IEventFacade eventFacade, IThreatProtectionAnalytics threatProtectionAnalytics)
        {
            _navigationService = navigationService;
            _eventFacade = eventFacade;
            _threatProtectionAnalytics = threatProtectionAnalytics;
        }

        public async Task Handle(DisplayVulnerabilityDetectionFromToastNotification notification, CancellationToken cancellationToken)
        {
            // The string passed here becomes the analytics item name recorded when the
            // notification is opened.
            await NavigateToThreatProtectionTab(ThreatProtectionFeatures.VulnerabilityDetection, "vulnerability_detection", cancellationToken);
        }

        public async Task Handle(DisplayThreatProtectionSettingsFilesTabOnMalwareDetection notification, CancellationToken cancellationToken)
        {
            await NavigateToThreatProtectionTab(ThreatProtectionFeatures.FileProtection, "malware_detection", cancellationToken);
        }

        public async Task Handle(DisplayThreatProtectionSettingsFilesTabOnDoubleExtensionDetection notification, CancellationToken cancellationToken)
        {
            // The double-extension and malware handlers both target FileProtection and differ only
            // in the analytics name.
            await NavigateToThreatProtectionTab(ThreatProtectionFeatures.FileProtection, "double_extension_detection", cancellationToken);
        }

        private async Task NavigateToThreatProtectionTab(ThreatProtectionFeatures feature, string analyticsItemName, CancellationToken cancellationToken)
        {
            // The feature picks which tab message to publish. The tab message is sent without the
            // cancellation token, which only ShowShell receives.
            if (feature == ThreatProtectionFeatures.FileProtection)
            {
                await _eventFacade.PublishOnUIThreadAsync(new DisplayThreatProtectionFilesTab());
            }
            else if (feature == ThreatProtectionFeatures.VulnerabilityDetection)
            {
                await _eventFacade.PublishOnUIThreadAsync(new DisplayThreatProtectionVulnerabilityTab());
            }
            else
            {
                // Any other feature returns early, so neither ShowShell nor analytics happens.
                return;
            }

            // The tab is selected before ShowShell is published, and each step is awaited in turn.
            await _eventFacade.PublishOnUIThreadAsync(new ShowShell(), cancellationToken);
            // An empty name skips analytics. All three handlers pass non-empty names, so for them
            // the event is always recorded.
            if (analyticsItemName != string.Empty)
            {
                _threatProtectionAnalytics.NotificationOpened(analyticsItemName);
            }
        }
    }
}
