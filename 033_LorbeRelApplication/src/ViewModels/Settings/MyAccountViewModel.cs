/*
 * Backs the My Account settings screen. It shows the signed-in user, a billing-alert
 * troubleshooter and a subscription button, and sends button clicks to events or browser pages.
 * User changes, user-status changes and language changes fetch the billing alert again and rebuild
 * the troubleshooter texts through BillingAlertMessageMapper. Activation only redraws from the
 * alert already held and reports it for analytics. The MFA and cross-sell child screens are
 * activated with this screen. The language-change subscription made in the constructor is removed
 * in Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Navigation;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Expiration;
using LorbeRel.Application.ViewModels.Settings.CrossSellVpnApplication;
using LorbeRel.Application.ViewModels.Settings.MFA;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.Expiration;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.Profile;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.BillingAlert;
using LorbeRel.Core.Interfaces.TrustPass;
using LorbeRel.Core.Models.BillingAlert;
using LorbeRel.Application.Core.ViewModels.Settings;

namespace LorbeRel.Application.ViewModels.Settings;

[SettingsScreen(SettingType.MyAccount)]
public class MyAccountViewModel : Screen, IOnUserChange, IAppEvent, IOnUserStatusChange, ISettingsBreadcrumb, IDisposable
{
    private readonly ILogger<MyAccountViewModel> _log;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly IBillingAlertProvider _billingAlertProvider;
    private readonly IEventFacade _eventFacade;
    private readonly IFeatureConfigFacade _featureConfig;
    private readonly ICurrentUser _currentUser;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ITranslationProvider _translationProvider;
    private readonly LorbeRel.Core.Interfaces.Application.IBrowser _browser;

    /// <summary>
    /// Set by SetBillingInformation only for an active card-missing-info alert. BillingAlertAction
    /// returns early while it is null.
    /// </summary>
    private BillingAlertMessage? _billingAlertMessage;
    /// <summary>
    /// Assigned together with _billingAlertMessage from the alert's AlertUrl. That is why
    /// BillingAlertAction reads it with the null-forgiving operator once the message is known to be
    /// set.
    /// </summary>
    private string? _expirationTroubleshooterButtonUrl;

    private bool _isFaulty;
    private UserViewModel _currentUserViewModel;
    private string _expirationTroubleshooterHeader;
    private string _expirationTroubleshooterDescription;
    private string _expirationTroubleshooterButtonText;
    private UserBillingAlert? _billingAlert;
    private bool _isManageSubButtonVisible;
    private IBreadcrumb? _parentCrumb;

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }
            _parentCrumb = value;
            NotifyOfPropertyChange(nameof(ParentCrumb));
        }
    }

    public MyAccountViewModel(IEventFacade eventFacade,
        CrossSellVpnApplicationViewModel crossSellVpnApplicationViewModel,
        CreditCardExpirationViewModel creditCardExpirationViewModel,
        MfaViewModel mfa,
        IRemoteConfigSettingsManager settingsManager,
        IBillingAlertProvider billingAlertProvider,
        ITrustPassUrlProvider trustPassUrlProvider,
        IFeatureConfigFacade featureConfig,
        ICurrentUser currentUser,
        ITranslationProvider translationProvider,
        LorbeRel.Core.Interfaces.Application.IBrowser browser,
        ILogger<MyAccountViewModel> log)
    {
        _eventFacade = eventFacade;
        _settingsManager = settingsManager;
        _billingAlertProvider = billingAlertProvider;
        _trustPassUrlProvider = trustPassUrlProvider;
        _featureConfig = featureConfig;
        _currentUser = currentUser;
        _translationProvider = translationProvider;
        _browser = browser;
        _log = log;

        Mfa = mfa;
        // Mfa and CrossSellVpnApplication are activated, deactivated and closed along with this
        // screen. CreditCardExpiration is only stored, not conducted.
        Mfa.ConductWith(this);
        CrossSellVpnApplication = crossSellVpnApplicationViewModel;
        CreditCardExpiration = creditCardExpirationViewModel;
        CrossSellVpnApplication.ConductWith(this);
        // Paired with the unsubscribe in Dispose.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public CrossSellVpnApplicationViewModel CrossSellVpnApplication { get; }
    public MfaViewModel Mfa { get; }

    public string AnalyticsItemName => "my_account_settings_tab";

    public string Title
    {
        // The getter always reads the current translation, so the setter stores nothing and only
        // raises a notification. HandleLanguageChanged raises that notification directly.
        get => TranslationKeys.MyAccount.GetValue();
        set
        {
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange(nameof(Title));
        }
    }

    public bool IsFaulty
    {
        get => _isFaulty;
        set
        {
            if (_isFaulty == value)
            {
                return;
            }

            _isFaulty = value;
            NotifyOfPropertyChange(nameof(IsFaulty));
        }
    }

    public UserViewModel CurrentUserViewModel
    {
        get => _currentUserViewModel;
        set
        {
            if (Equals(_currentUserViewModel, value))
            {
                return;
            }

            _currentUserViewModel = value;
            NotifyOfPropertyChange(nameof(CurrentUserViewModel));
        }
    }

    public string ExpirationTroubleshooterHeader
    {
        get => _expirationTroubleshooterHeader;
        set
        {
            if (string.Equals(_expirationTroubleshooterHeader, value, StringComparison.Ordinal))
            {
                return;
            }

            _expirationTroubleshooterHeader = value;
            NotifyOfPropertyChange(nameof(ExpirationTroubleshooterHeader));
        }
    }

    public string ExpirationTroubleshooterDescription
    {
        get => _expirationTroubleshooterDescription;
        set
        {
            if (string.Equals(_expirationTroubleshooterDescription, value, StringComparison.Ordinal))
            {
                return;
            }

            _expirationTroubleshooterDescription = value;
            NotifyOfPropertyChange(nameof(ExpirationTroubleshooterDescription));
        }
    }

    public string ExpirationTroubleshooterButtonText
    {
        get => _expirationTroubleshooterButtonText;
        set
        {
            if (string.Equals(_expirationTroubleshooterButtonText, value, StringComparison.Ordinal))
            {
                return;
            }

            _expirationTroubleshooterButtonText = value;
            NotifyOfPropertyChange(nameof(ExpirationTroubleshooterButtonText));
        }
    }

    public UserBillingAlert? BillingAlert
    {
        get => _billingAlert;
        set
        {
            if (Equals(_billingAlert, value))
            {
                return;
            }

            _billingAlert = value;
            NotifyOfPropertyChange(nameof(BillingAlert));
        }
    }

    public bool IsManageSubButtonVisible
    {
        get => _isManageSubButtonVisible;
        set
        {
            if (_isManageSubButtonVisible == value)
            {
                return;
            }

            _isManageSubButtonVisible = value;
            NotifyOfPropertyChange(nameof(IsManageSubButtonVisible));
        }
    }

    public CreditCardExpirationViewModel CreditCardExpiration { get; }

    public async Task OnUserChanged(User user, CancellationToken token)
    {
        // Both handlers ignore the passed user and read the injected current user instead.
        await CheckUserBillingAlert(_currentUser);
    }

    public async Task OnUserStatusChanged(User user, CancellationToken token)
    {
        await CheckUserBillingAlert(_currentUser);
    }

    private async Task CheckUserBillingAlert(ICurrentUser currentUser)
    {
        // When no one is logged in, nothing is updated, and the previous user, alert and button
        // state stay as they were.
        if (currentUser.IsLoggedIn())
        {
            // The user must be set before UpdateSubButtonVisibility, which reads
            // CurrentUserViewModel.UserType.
            CurrentUserViewModel = new UserViewModel(currentUser);
            await CheckUserBillingAlert();
            await UpdateSubButtonVisibility();
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Activation does not fetch. It redraws from the BillingAlert already held, which stays
        // null until a user or status change has fetched one. Until then the troubleshooter is
        // hidden and no analytics are sent.
        await base.OnActivateAsync(cancellationToken);
        SetBillingInformation();
        SendBillingAlertAnalytics();
    }

    public async Task ChangePassword()
    {
        _eventFacade.Publish(new ChangePasswordClicked()).SafeIgnore();
        // The account-settings page URL comes from remote config and is wrapped by the trust-pass
        // provider before the browser opens it.
        var url = await _trustPassUrlProvider.GetUrlWithTrustPass(await _settingsManager.GetAccountSettingsPageUrl());
        await _browser.Open(url.ToString());
    }

    public async Task DoSubscriptionAction()
    {
        _eventFacade.Publish(new SubscriptionActionClicked()).SafeIgnore();
        // A user type other than these three opens nothing, but the analytics event below is still
        // published.
        switch (CurrentUserViewModel.UserType)
        {
            case UserTypes.New:
                await ActivateFreshAccount();
                break;
            case UserTypes.Expired:
                await ActivateAccount();
                break;
            case UserTypes.Active:
                await OpenMySubscriptions();
                break;
        }
        // This is published only after the chosen action's task completes, so an exception in the
        // action skips it.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Link, "settings_tab", "manage_subscription")).SafeIgnore();
    }

    public async Task ActivateAccount()
    {
        await _eventFacade.Publish(new ActivateExpiredSubscriptionClicked("settings_my_account"));
    }

    public async Task ActivateFreshAccount()
    {
        await _eventFacade.Publish(new ActivateFreshSubscriptionClicked("settings_my_account"));
    }

    public async Task OpenMySubscriptions()
    {
        await _eventFacade.Publish(new ManageSubscriptionClicked());
    }

    public async Task BillingAlertAction()
    {
        if (_billingAlertMessage is null)
        {
            return;
        }

        var trustPassUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(_expirationTroubleshooterButtonUrl!);
        await _browser.Open(trustPassUrl.ToString());
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Link, _billingAlertMessage.ActionAnalyticsLabel,
            _billingAlertMessage.AnalyticsLabel)).SafeIgnore();
    }

    private async Task CheckUserBillingAlert()
    {
        // Each fetch gets its own token, which cancels after 30 seconds.
        BillingAlert = await _billingAlertProvider.GetBillingAlert(new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token);
        SetBillingInformation();
    }

    private void SetBillingInformation()
    {
        var billingAlert = BillingAlert;
        // The troubleshooter shows only for an active alert whose reason is CardMissingInfo. For
        // example, an active CardMissingInfo alert with identifier
        // "billing_information_expiring_soon" shows the expiring-soon texts and stores its
        // AlertUrl. An inactive or null alert, or any other reason, only sets IsFaulty to false
        // and leaves the earlier texts and URL in place.
        if (billingAlert is { IsActive: true, Reason: CreditCardInfoType.CardMissingInfo })
        {
            _billingAlertMessage = BillingAlertMessageMapper.GetAlertMessage(billingAlert.Identifier);
            IsFaulty = true;
            ExpirationTroubleshooterHeader = _billingAlertMessage.Header;
            ExpirationTroubleshooterDescription = _billingAlertMessage.Body;
            ExpirationTroubleshooterButtonText = _billingAlertMessage.LinkText;
            _expirationTroubleshooterButtonUrl = billingAlert.AlertUrl;
        }
        else
        {
            IsFaulty = false;
        }
    }

    private async Task UpdateSubButtonVisibility()
    {
        var showButton = true;
        // New, Expired and any other non-active users always see the button. Active users see it
        // only when the feature config allows it.
        if (CurrentUserViewModel.UserType == UserTypes.Active)
        {
            showButton = await _featureConfig.IsManageSubButtonShowedForActiveUser(CancellationToken.None);
        }

        IsManageSubButtonVisible = showButton;
    }

    /// <summary>
    /// This is an event handler, so it is async void. The catch logs a failed refetch instead of
    /// letting the exception escape a method nobody awaits.
    /// </summary>
    private async void HandleLanguageChanged(object? sender, EventArgs e)
    {
        try
        {
            NotifyOfPropertyChange(nameof(Title));
            if (_currentUser.IsLoggedIn())
            {
                // Refetching rebuilds the troubleshooter texts, because the mapper reads
                // translations on each call.
                await CheckUserBillingAlert();
            }
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Error while checking user billing alert");
        }
    }

    private void SendBillingAlertAnalytics()
    {
        // This check differs from the display check. Any active alert is reported unless its
        // reason is OverrideInformation, even when the reason is not CardMissingInfo and no
        // troubleshooter is shown.
        if (BillingAlert is not { IsActive: true } ||
            BillingAlert.Reason == CreditCardInfoType.OverrideInformation)
        {
            return;
        }

        _eventFacade.Publish(new MyAccountTroubleshooterShown(AnalyticsConsts.MyAccount.Troubleshooter.GetName(BillingAlert.Identifier)))
            .SafeIgnore();
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
