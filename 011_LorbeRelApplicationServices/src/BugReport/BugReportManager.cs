/*
 * Coordinates bug reporting and help links for the UI. SendReport publishes
 * BugReportSendingStarted and then hands the arguments to the help-desk service. If an exception
 * is thrown, it is logged, sent to crash reporting and turned into BugReportSendingFailed. The
 * result of a send arrives separately through the help-desk service's FeedbackSent event, which
 * the constructor subscribes to and Dispose unsubscribes from. That event maps true to
 * OpenFeedbackSent and false to BugReportSendingFailed. Each Open method fetches a URL from remote
 * configuration and opens it in the browser without waiting.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.ViewModels.BugReport;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.BugReport;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Application;
using CancellationToken = System.Threading.CancellationToken;

namespace LorbeRel.Application.Services.BugReport
{
    public class BugReportManager : IBugReportManager, IDisposable
    {
        private readonly IEventFacade _eventFacade;
        private readonly IHelpDeskService _helpDeskService;
        private readonly ILogger<BugReportManager> _logger;
        private readonly ICrashReporting _crashReporter;
        private readonly IBrowser _browser;
        private readonly IRemoteConfigSettingsManager _remoteConfigSettings;

        public BugReportManager(
            IEventFacade eventFacade,
            IHelpDeskService helpDeskService,
            ICrashReporting crashReporter,
            IBrowser browser,
            IRemoteConfigSettingsManager remoteConfigSettingsManager,
            ILogger<BugReportManager> logger)
        {
            _eventFacade = eventFacade;
            _helpDeskService = helpDeskService;
            _crashReporter = crashReporter;
            _browser = browser;
            _remoteConfigSettings = remoteConfigSettingsManager;
            _logger = logger;

            _helpDeskService.FeedbackSent += FeedbackSent;
        }

        public async Task SendReport(BugReportArgs args)
        {
            try
            {
                // The started event is published and awaited before the send, so the UI learns of
                // the attempt before any result or failure event.
                await _eventFacade.PublishOnUIThreadAsync(new BugReportSendingStarted());
                await _helpDeskService.SendBugReport(args);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Bug report sending failed:");
                await _crashReporter.SendException(e, true, true);
                await _eventFacade.PublishOnUIThreadAsync(new BugReportSendingFailed());
            }
        }

        public async Task OpenSupportPage()
        {
            var url = await _remoteConfigSettings.GetSupportUrl();

            // Only fetching the URL is awaited. The browser task is passed to SafeIgnore, so the
            // method can return before the page opens.
            _browser.Open(url).SafeIgnore();
        }

        public async Task OpenPrivacyPolicy()
        {
            var url = await _remoteConfigSettings.GetThreatProtectionPrivacyPolicyUrl();

            _browser.Open(url).SafeIgnore();
        }

        public async Task OpenScreenshotTutorial()
        {
            var url = await _remoteConfigSettings.GetScreenshotTutorialUrl();

            _browser.Open(url).SafeIgnore();
        }

        /// <summary>
        /// An event handler returns void, so the publish is not awaited and its task goes to
        /// SafeIgnore.
        /// </summary>
        private void FeedbackSent(object? sender, bool success)
        {
            if (success)
            {
                _eventFacade.PublishOnUIThreadAsync(new OpenFeedbackSent()).SafeIgnore();
            }
            else
            {
                _eventFacade.PublishOnUIThreadAsync(new BugReportSendingFailed()).SafeIgnore();
            }
        }

        public void Dispose()
        {
            // Detaches the handler added in the constructor, so the help-desk service no longer
            // calls into this manager.
            _helpDeskService.FeedbackSent -= FeedbackSent;
        }
    }
}
