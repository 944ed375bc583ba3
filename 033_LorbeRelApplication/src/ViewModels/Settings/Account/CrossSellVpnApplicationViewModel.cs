/*
 * Backs a settings panel that points the user to companion apps. It can email download links to
 * the signed-in user's address, show a QR code in a modal, and open Android, iOS and
 * browser-extension URLs taken from remote config. Each action is an async command built in the
 * constructor, and each first logs a user journey event. IsBusy is true while the email request is
 * in flight, and IsEmailSent holds the outcome of the last send attempt.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Upsell;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Application;

#nullable enable
namespace LorbeRel.Application.ViewModels.Settings.Account
{
    public class CrossSellVpnApplicationViewModel : Screen
    {
        /// <summary>
        /// User journey event names, logged at the start of the matching click handler.
        /// </summary>
        private const string EmailDownloadLinksClickedEvent = "EmailDownloadLinksClicked";
        private const string GetQrCodeClickedEvent = "GetQRCodeClicked";
        private const string LinkForAndroidClickedEvent = "LinkForAndroidClicked";
        private const string LinkForIosClickedEvent = "LinkForIOSClicked";
        private const string AddBrowserExtensionClickedEvent = "AddBrowserExtensionClicked";

        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Read through CurrentValue on every click, so a config update applies to the next click
        /// without rebuilding the view model.
        /// </summary>
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IUpsellInviteApiClient _upsellInviteApiClient;
        private readonly ILogger<CrossSellVpnApplicationViewModel> _logger;
        /// <summary>
        /// One injected QR code screen, shown again on every ShowQrCode click.
        /// </summary>
        private readonly QrCodeViewModel _qrCodeViewModel;
        private readonly IDialogService _dialogService;
        private readonly IBrowser _browser;
        private readonly ICurrentUser _currentUser;
        private bool _isBusy;
        private bool _isEmailSent;

        public CrossSellVpnApplicationViewModel(IEventFacade eventFacade,
            IOptionsMonitor<RemoteConfigDto> remoteConfig,
            IUpsellInviteApiClient upsellInviteApiClient,
            ICurrentUser currentUser,
            QrCodeViewModel qrCodeViewModel,
            IDialogService dialogService,
            IBrowser browser,
            ICommandFactory commandFactory,
            ILogger<CrossSellVpnApplicationViewModel> logger)
        {
            _eventFacade = eventFacade;
            _remoteConfig = remoteConfig;
            _upsellInviteApiClient = upsellInviteApiClient;
            _currentUser = currentUser;
            _qrCodeViewModel = qrCodeViewModel;
            _dialogService = dialogService;
            _browser = browser;
            _logger = logger;
            // Each command wraps a private handler that receives the command's cancellation token.
            SendEmailCommand = commandFactory.Create("SendEmail", SendEmail);
            ShowQrCodeCommand = commandFactory.Create("ShowQrCode", ShowQrCode);
            OpenVpnAndroidLinkCommand = commandFactory.Create("OpenVpnAndroidLink", OpenVpnAndroidLink);
            OpenVpnIosLinkCommand = commandFactory.Create(nameof(OpenVpnIosLink), OpenVpnIosLink);
            OpenBrowserExtensionPageCommand = commandFactory.Create(nameof(OpenBrowserExtensionPage), OpenBrowserExtensionPage);
        }

        /// <summary>
        /// Like IsEmailSent, the setter raises a change notification only when the value actually
        /// changes.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                NotifyOfPropertyChange(nameof(IsBusy));
            }
        }

        public bool IsEmailSent
        {
            get => _isEmailSent;
            set
            {
                if (_isEmailSent == value)
                {
                    return;
                }

                _isEmailSent = value;
                NotifyOfPropertyChange(nameof(IsEmailSent));
            }
        }

        public IAsyncRelayCommand SendEmailCommand { get; }

        public IAsyncRelayCommand ShowQrCodeCommand { get; }

        public IAsyncRelayCommand OpenVpnAndroidLinkCommand { get; }

        public IAsyncRelayCommand OpenVpnIosLinkCommand { get; }

        public IAsyncRelayCommand OpenBrowserExtensionPageCommand { get; }

        /// <summary>
        /// A blank or whitespace email marks the send as failed and skips the API call. Otherwise
        /// IsBusy stays true for the duration of the call. The finally block clears IsBusy even if
        /// the call throws, and the exception still reaches the command.
        /// </summary>
        private async Task SendEmail(CancellationToken token)
        {
            _logger.LogUserJourneyEvent(EmailDownloadLinksClickedEvent);
            if (_currentUser.User.Email.IsNullOrWhiteSpace())
            {
                IsEmailSent = false;
                return;
            }

            try
            {
                IsBusy = true;
                var result = await _upsellInviteApiClient.SendUpSellEmailInvite(_currentUser.User.Email, token)
                    .ConfigureAwait(false);
                // Only EmailSendResultType.Success counts. Any other first tuple item, for example
                // a failure result, leaves IsEmailSent false.
                IsEmailSent = result.Result.Item1 == EmailSendResultType.Success;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task ShowQrCode(CancellationToken token)
        {
            _logger.LogUserJourneyEvent(GetQrCodeClickedEvent);
            await _dialogService.ShowModal(_qrCodeViewModel);
        }

        /// <summary>
        /// Opens the URL returned by GetCurrent on the localized extension setting. The analytics
        /// event is published only after the browser open has been awaited, and it is not awaited
        /// itself.
        /// </summary>
        private async Task OpenBrowserExtensionPage(CancellationToken token)
        {
            await OpenUrlAndLogUserJourneyEvent(
                AddBrowserExtensionClickedEvent,
                _remoteConfig.CurrentValue.UpsellBrowserExtensionUrl.GetCurrent()
            );

            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "open_browser_addon_page", "settings_tab"), token);
        }

        private async Task OpenVpnAndroidLink(CancellationToken token)
        {
            // The Android and iOS URLs are plain strings and are passed to the browser unchanged.
            await OpenUrlAndLogUserJourneyEvent(LinkForAndroidClickedEvent, _remoteConfig.CurrentValue.UpsellAndroidAppUrl);
        }

        private async Task OpenVpnIosLink(CancellationToken token)
        {
            await OpenUrlAndLogUserJourneyEvent(LinkForIosClickedEvent, _remoteConfig.CurrentValue.UpsellIosAppUrl);
        }

        /// <summary>
        /// The event is logged before the URL check, so a click is recorded even when the URL is
        /// blank and nothing opens.
        /// </summary>
        private async Task OpenUrlAndLogUserJourneyEvent(string userJourneyEvent, string url)
        {
            _logger.LogUserJourneyEvent(userJourneyEvent);
            if (!string.IsNullOrWhiteSpace(url))
            {
                await _browser.Open(url);
            }
        }
    }
}
