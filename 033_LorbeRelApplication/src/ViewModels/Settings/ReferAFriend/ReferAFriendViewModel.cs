/*
 * Drives the refer-a-friend settings screen. It fetches the user's referral link and exposes it to
 * the view, keeps an error message that matches the latest fetch result, and opens the FAQ, the
 * terms or a social media share link in the browser. The link is fetched after a login or user
 * status change and again on every activation. Each successful fetch updates both the visible link
 * and a cache, so a later activation can show the last known link before the new fetch ends. Most
 * user actions also write a user journey log entry and send an analytics event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Options.Localized;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.Commands;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Referrals;
using LorbeRel.Core.Interfaces.SocialMedia;
using LorbeRel.Core.Models.Notifications.ReferAFriend;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SocialMedia;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Application;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Authentication.Contracts;

namespace LorbeRel.Application.ViewModels.Settings.ReferAFriend;

public sealed class ReferAFriendViewModel : Screen, IOnUserChange, IOnUserStatusChange
{
    private readonly ILogger<ReferAFriendViewModel> _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IReferralInfoProvider _referralInfoProvider;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly ISocialMediaLinkProvider _socialMediaLinkProvider;
    private readonly IBrowser _browser;
    private readonly ICurrentUser _currentUser;
    private readonly IBridaLiaUiEvents _bridaLiaUiEvents;
    /// <summary>
    /// Passed to the error mapper on initialization, where it falls through to the no-service
    /// message, so ErrorMessage has a value before the first fetch returns.
    /// </summary>
    private const int DefaultErrorCode = 0;
    private TranslationKeys _toolTipText = TranslationKeys.SettingsItemCopyLink;
    /// <summary>
    /// The last link from a successful fetch. It is copied into ReferralLink at the start of each
    /// activation.
    /// </summary>
    private string? _referralLinkCache;
    private string? _referralLink;
    private ReferAFriendErrorMessage _errorMessage;

    public TranslationKeys Title => TranslationKeys.SettingsReferAFriend;

    public TranslationKeys ToolTipText
    {
        get => _toolTipText;
        private set
        {
            if (_toolTipText == value)
            {
                return;
            }

            _toolTipText = value;
            NotifyOfPropertyChange();
        }
    }

    public string? ReferralLink
    {
        get => _referralLink;
        private set
        {
            // Compared ordinally because it is a URL, not display text.
            if (string.Equals(_referralLink, value, StringComparison.Ordinal))
            {
                return;
            }

            _referralLink = value;
            // CopyLinkCommand can run only with a non-blank link, so its CanExecute is re-queried
            // on each change. The cast is needed because the property is typed as ICommand.
            NotifyOfPropertyChange();
            (CopyLinkCommand as IRelayCommand)?.NotifyCanExecuteChanged();
        }
    }

    public ICommand ReferAFriendCommand { get; }

    public ICommand CopyLinkCommand { get; }

    public IAsyncRelayCommand OpenFrequentlyAskedQuestionsCommand { get; }

    public IAsyncRelayCommand OpenTermsOfServiceCommand { get; }

    public IAsyncRelayCommand<SocialMedia> ShareCommand { get; }

    public ReferAFriendErrorMessage ErrorMessage
    {
        get => _errorMessage;
        private set
        {
            if (Equals(_errorMessage, value))
            {
                return;
            }

            _errorMessage = value;
            NotifyOfPropertyChange();
        }
    }

    public ReferAFriendViewModel(
        IReferralInfoProvider referralInfoProvider,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        ISocialMediaLinkProvider socialMediaLinkProvider,
        IBrowser browser,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        ICurrentUser currentUser,
        IBridaLiaUiEvents bridaLiaUiEvents,
        ILogger<ReferAFriendViewModel> logger)
    {
        _eventFacade = eventFacade;
        _logger = logger;
        _referralInfoProvider = referralInfoProvider;
        _remoteConfig = remoteConfig;
        _socialMediaLinkProvider = socialMediaLinkProvider;
        _browser = browser;
        _currentUser = currentUser;
        _bridaLiaUiEvents = bridaLiaUiEvents;

        // Built directly rather than through the command factory because copying is synchronous.
        // The predicate keeps the button disabled until a non-blank link is known.
        CopyLinkCommand = new RelayCommand(CopyLink, () => !string.IsNullOrWhiteSpace(ReferralLink));
        // Only records analytics for the share menu opening. The actual sharing happens through
        // ShareCommand.
        ReferAFriendCommand = new RelayCommand(ReferAFriend);
        OpenFrequentlyAskedQuestionsCommand = commandFactory.Create(nameof(OpenFrequentlyAskedQuestions), OpenFrequentlyAskedQuestions);
        OpenTermsOfServiceCommand = commandFactory.Create(nameof(OpenTermsOfService), OpenTermsOfService);
        ShareCommand = commandFactory.Create<SocialMedia>(nameof(Share), Share);
    }

    public async Task OnUserChanged(User user, CancellationToken token)
    {
        // No fetch is made when nobody is logged in, so a logout leaves the current link and error
        // message in place.
        if (_currentUser.IsLoggedIn())
        {
            var referAFriendUrlResult = await _referralInfoProvider.GetReferAFriendUrl();
            UpdateReferralInfo(referAFriendUrlResult);
        }
    }

    public async Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
        => await OnUserChanged(user, cancellationToken);

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        ErrorMessage = ReferAFriendErrorMessageMapper.GetErrorMessage(DefaultErrorCode);
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Shows the cached link at once, then refreshes it in the background. The fetch is not
        // awaited, so activation does not wait for the network, and failures are handed to
        // SafeIgnore with the logger.
        ReferralLink = _referralLinkCache;
        FetchLinkAndSendDiagnostics().SafeIgnore(_logger);

        _bridaLiaUiEvents.ItemShown("settings", "refer_a_friend", UIItemType.Screen);

        return base.OnActivateAsync(cancellationToken);
    }

    private void CopyLink()
    {
        _logger.LogUserJourneyEvent("ReferralCopyLinkClicked");
        // The click is recorded before the blank check, so clicks are counted even when there is
        // nothing to copy.
        _bridaLiaUiEvents.ItemClicked("refer_a_friend", "copy_referral_link", UIItemType.Button);

        if (string.IsNullOrWhiteSpace(ReferralLink))
        {
            return;
        }

        try
        {
            // Passing true asks WPF to keep the text on the system clipboard after the application
            // exits. The clipboard can be held by another process, so failures are logged rather
            // than rethrown, and the tooltip changes only on success.
            Clipboard.SetDataObject(ReferralLink, true);
            ToolTipText = TranslationKeys.SettingsItemLinkCopied;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to copy referral link to clipboard.");
        }
    }

    private void ReferAFriend()
    {
        _bridaLiaUiEvents.ItemClicked("refer_a_friend", "share_referral_link", UIItemType.Button);
        _bridaLiaUiEvents.ItemShown("refer_a_friend", "referral_share_menu", UIItemType.Screen);
    }

    private async Task OpenFrequentlyAskedQuestions(CancellationToken token)
    {
        _logger.LogUserJourneyEvent("ReferralOpenFAQClicked");
        _bridaLiaUiEvents.ItemClicked("refer_a_friend", "learn_more", UIItemType.Link);
        // The link is read from the current remote config value on each click, so config updates
        // take effect without recreating the view model. A missing localized link makes the click
        // do nothing beyond logging.
        var link = _remoteConfig.CurrentValue.ReferAFriendFaqLink.GetCurrent();
        if (link is not null)
        {
            await _browser.Open(link);
        }
    }

    private async Task OpenTermsOfService(CancellationToken token)
    {
        _logger.LogUserJourneyEvent("ReferralTOSClicked");
        _bridaLiaUiEvents.ItemClicked("refer_a_friend", "terms_and_conditions", UIItemType.Link);
        var link = _remoteConfig.CurrentValue.ReferAFriendTermsOfServiceLink.GetCurrent();
        if(link is not null)
        {
            await _browser.Open(link);
        }
    }

    private async Task Share(SocialMedia socialMedia, CancellationToken token)
    {
        // Only null is checked here, not a blank string. The sharing links built below all embed
        // or parse the referral link.
        if (ReferralLink is null)
        {
            return;
        }

        _logger.LogUserJourneyEvent(GetSocialMediaLoggingTag(socialMedia));
        _bridaLiaUiEvents.ItemClicked("referral_share_menu", "share_via_channel", UIItemType.Button, GetSocialMediaAnalyticsLabel(socialMedia));
        var link = GetSocialMediaSharingLink(socialMedia);
        if (link is not null)
        {
            await _browser.OpenTrustedUrl(link);
        }
    }

    private async Task FetchLinkAndSendDiagnostics()
    {
        var referAFriendUrlResult = await _referralInfoProvider.GetReferAFriendUrl();
        if (!referAFriendUrlResult.Success)
        {
            // Only fetches triggered by activation publish this event. Failures after a user
            // change are reflected in the error message only.
            _eventFacade.PublishAndForget(new ReferAFriendTroubleshooterShown(referAFriendUrlResult.Error));
        }

        UpdateReferralInfo(referAFriendUrlResult);
    }

    private void UpdateReferralInfo(in LorbeRel.Core.Models.Functional.Result<ReferAFriendUrl> referAFriendUrlResult)
    {
        // The error message is remapped on every result, success included. For example, an error
        // code of 0 on success maps to the fallback no-service keys.
        ErrorMessage = ReferAFriendErrorMessageMapper.GetErrorMessage(referAFriendUrlResult.ErrorCode);
        if (referAFriendUrlResult.Success)
        {
            // The link and its cache change only on success, so a failed fetch keeps showing the
            // previous link.
            _referralLinkCache = ReferralLink = referAFriendUrlResult.Value.Url;
        }
    }

    /// <summary>
    /// Any value not listed, such as Email, gets the email tag.
    /// </summary>
    private static string GetSocialMediaLoggingTag(SocialMedia socialMedia)
        => socialMedia switch
        {
            SocialMedia.Facebook => "ShareOnFacebookClicked",
            SocialMedia.Messenger => "ShareOnMessengerClicked",
            SocialMedia.Twitter => "ShareOnXClicked",
            SocialMedia.WhatsApp => "ShareOnWhatsAppClicked",
            SocialMedia.Gmail => "ShareViaGmailClicked",
            SocialMedia.LinkedIn => "ShareOnLinkedInClicked",
            _ => "ShareViaEmailClicked"
        };

    /// <summary>
    /// Gmail has no entry here, so Gmail, Email and any unlisted value are all labelled "mail".
    /// </summary>
    private static string GetSocialMediaAnalyticsLabel(SocialMedia socialMedia)
        => socialMedia switch
        {
            SocialMedia.Facebook => "facebook",
            SocialMedia.Messenger => "messenger",
            SocialMedia.Twitter => "x",
            SocialMedia.WhatsApp => "whatsapp",
            SocialMedia.LinkedIn => "linkedin",
            _ => "mail"
        };

    private string? GetSocialMediaSharingLink(SocialMedia socialMedia)
    {
        // Both URIs are built lazily, so each is parsed only if the chosen branch uses it. The
        // referral Uri is needed only for Facebook, Messenger and LinkedIn, and the redirect Uri
        // only for Facebook and Messenger. X, WhatsApp, Email and Gmail put the raw link into a
        // translated message instead.
        Lazy<Uri> referralUri = new(() => new Uri(ReferralLink!));
        Lazy<Uri> socialMediaRedirectLink = new(() => new Uri(_remoteConfig.CurrentValue.SocialMediaRedirectUrl.GetCurrent() ?? string.Empty));
        // An unlisted value yields null, and Share then opens nothing.
        return socialMedia switch
        {
            SocialMedia.Facebook => _socialMediaLinkProvider.GetFacebookShareUri(referralUri.Value, Consts.FacebookAppId, socialMediaRedirectLink.Value),
            SocialMedia.Messenger => _socialMediaLinkProvider.GetMessengerShareUri(referralUri.Value, Consts.FacebookAppId, socialMediaRedirectLink.Value),
            SocialMedia.Twitter => _socialMediaLinkProvider.GetTwitterShareUri(TranslationKeys.XMessage.GetEnumFormattedValue(ReferralLink)),
            SocialMedia.WhatsApp => _socialMediaLinkProvider.GetWhatsAppWebShareUri(TranslationKeys.XMessage.GetEnumFormattedValue(ReferralLink)),
            SocialMedia.Email => _socialMediaLinkProvider.GetEmailShareUri(null, TranslationKeys.EmailSubject.GetEnumValue(), TranslationKeys.EmailMessage.GetEnumFormattedValue(ReferralLink)),
            SocialMedia.Gmail => _socialMediaLinkProvider.GetGmailShareUri(null, TranslationKeys.EmailSubject.GetEnumValue(), TranslationKeys.EmailMessage.GetEnumFormattedValue(ReferralLink)),
            SocialMedia.LinkedIn => _socialMediaLinkProvider.GetLinkedInShareUri(referralUri.Value),
            _ => null
        };
    }

    /// <summary>
    /// The translated title followed by a period.
    /// </summary>
    public override string ToString() => $"{Title.GetEnumValue()}.";
}
