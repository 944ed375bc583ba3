/*
 * Drives the My Account settings page: user details, the billing troubleshooter panel,
 * multi-factor authentication state, and the subscription and password actions. When a user logs
 * in, OnUserChanged stores the user and fetches the billing alert with a 30-second timeout. It
 * maps that alert to troubleshooter texts, fetches MFA status if the MFA flag is already true, and
 * then decides whether the manage-subscription button shows. OnActivateAsync reads the MFA flag,
 * reports an already-loaded alert to analytics and loads MFA status while it is still NotSet.
 * Button actions publish events or open browser pages, and most URLs pass through the trust-pass
 * provider first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Settings.CrossSellVpnApplication;
using LorbeRel.Application.Core.ViewModels.Settings.MFA;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.BillingAlert;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.TrustPass;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.BillingAlert;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings;

[SettingsPage(SettingType.MyAccount)]
public class MyAccountViewModel : Screen, IOnUserChange, IAppEvent, ISettingsBreadcrumb, IAnalyticsReportable
{
    private readonly IRemoteConfigSettingsManager _settingsManager;

    private readonly IAnalyticsClient _analyticsClient;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IBillingAlertProvider _billingAlertProvider;
    private readonly IBrowser _browser;
    private readonly IEventFacade _eventFacade;
    private readonly IFeatureConfigFacade _featureConfig;
    private readonly IMessagingBus _messagingBus;
    private readonly IMfaInformationProvider _mfaInformationProvider;
    private readonly IMFAUrlProvider _mfaUrlProvider;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ITranslationProvider _translationProvider;

    /// <summary>
    /// This is set only when GetUserBillingAlert maps an active alert. BillingAlertAction
    /// dereferences it, so that action depends on such a mapping having happened.
    /// </summary>
    private BillingAlertMessage? _billingAlertMessage;
    private UserViewModel? _currentUser;
    private string? _expirationTroubleshooterButtonText;
    private string? _expirationTroubleshooterButtonUrl;
    private string? _expirationTroubleshooterDescription;
    private string? _expirationTroubleshooterHeader;
    /// <summary>
    /// This stays false until OnActivateAsync reads the feature flag, so an OnUserChanged that runs
    /// before the first activation skips the MFA status fetch.
    /// </summary>
    private bool _mfaEnabled;
    /// <summary>
    /// This starts at the enum's default value. InitMFAStatus fetches a status only while this
    /// equals NotSet.
    /// </summary>
    private MultifactorAuthenticationStatus _multifactorAuthenticationStatus;
    private UserBillingAlert? _userBillingAlert;
    private bool _isManageSubButtonVisible;
    private bool _isFaulty;

    public IBreadcrumb? ParentCrumb { get; set; }

    public MyAccountViewModel(IEventFacade eventFacade,
        IMessagingBus messagingBus,
        CrossSellVpnApplicationViewModel crossSellVpnApplicationViewModel,
        MFAViewModel mfa,
        IRemoteConfigSettingsManager settingsManager,
        IBridaLiaAnalytics analytics,
        IBillingAlertProvider billingAlertProvider,
        IAnalyticsClient analyticsClient,
        ITrustPassUrlProvider trustPassUrlProvider,
        IMfaInformationProvider mfaInformationProvider,
        IMFAUrlProvider mfaUrlProvider,
        IBrowser browser,
        IFeatureConfigFacade featureConfig,
        ITranslationProvider translationProvider)
    {
        _eventFacade = eventFacade;
        _messagingBus = messagingBus;
        _settingsManager = settingsManager;
        _billingAlertProvider = billingAlertProvider;
        _analyticsClient = analyticsClient;
        _analytics = analytics;
        _trustPassUrlProvider = trustPassUrlProvider;
        _mfaInformationProvider = mfaInformationProvider;
        _mfaUrlProvider = mfaUrlProvider;
        _browser = browser;
        _featureConfig = featureConfig;
        _translationProvider = translationProvider;
        Mfa = mfa;
        CrossSellVpnApplication = crossSellVpnApplicationViewModel;
        // ConductWith ties the child screen's activation, deactivation and closing to this screen.
        // Mfa is attached the same way below.
        CrossSellVpnApplication.ConductWith(this);

        // Title is raised again because its getter translates on every read. The stored alert is
        // re-mapped, which also sends the TroubleshooterShown analytics event again whenever that
        // alert is active.
        _translationProvider.ExecuteOnLanguageChanged(() =>
        {
            NotifyOfPropertyChange(nameof(Title));
            GetUserBillingAlert(BillingAlert);
        });

        Mfa.ConductWith(this);
    }

    public CrossSellVpnApplicationViewModel CrossSellVpnApplication { get; }
    public MFAViewModel Mfa { get; }

    /// <summary>
    /// The getter translates on every read, and the empty setter discards any assignment.
    /// </summary>
    public string Title
    {
        get => TranslationKeys.MenuMyAccount.GetValue();
        set { }
    }

    public bool IsFaulty
    {
        get => _isFaulty;
        set => Set(ref _isFaulty, value);
    }

    public UserViewModel? CurrentUser
    {
        get => _currentUser;
        private set => Set(ref _currentUser, value);
    }

    public bool MFAEnabled
    {
        get => _mfaEnabled;
        set => Set(ref _mfaEnabled, value);
    }

    public string? ExpirationTroubleshooterHeader
    {
        get => _expirationTroubleshooterHeader;
        private set => Set(ref _expirationTroubleshooterHeader, value);
    }

    public string? ExpirationTroubleshooterDescription
    {
        get => _expirationTroubleshooterDescription;
        private set => Set(ref _expirationTroubleshooterDescription, value);
    }

    public string? ExpirationTroubleshooterButtonText
    {
        get => _expirationTroubleshooterButtonText;
        private set => Set(ref _expirationTroubleshooterButtonText, value);
    }

    public string? ExpirationTroubleshooterButtonUrl
    {
        get => _expirationTroubleshooterButtonUrl;
        private set => Set(ref _expirationTroubleshooterButtonUrl, value);
    }

    public UserBillingAlert? BillingAlert
    {
        get => _userBillingAlert;
        private set => Set(ref _userBillingAlert, value);
    }

    public MultifactorAuthenticationStatus MultifactorAuthenticationStatus
    {
        get => _multifactorAuthenticationStatus;
        private set => Set(ref _multifactorAuthenticationStatus, value);
    }

    public bool IsManageSubButtonVisible
    {
        get => _isManageSubButtonVisible;
        set => Set(ref _isManageSubButtonVisible, value);
    }

    public string AnalyticsItemName => "my_account_settings_tab";

    public async Task OnUserChanged(User user, CancellationToken token)
    {
        // For a logged-out user nothing changes: CurrentUser, the alert and the troubleshooter
        // texts keep their earlier values.
        if (user.IsLoggedIn())
        {
            CurrentUser = new UserViewModel(user);
            // This source is separate from the token parameter, so cancelling that token does not
            // stop the alert fetch; only the 30-second timeout does.
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(value: 30));
            BillingAlert = await _billingAlertProvider.GetBillingAlert(cts.Token);
            // The alert is stored first, so both this mapping and later language-change re-maps
            // work from the same BillingAlert value.
            GetUserBillingAlert(BillingAlert);

            if (MFAEnabled)
            {
                MultifactorAuthenticationStatus = await _mfaInformationProvider.GetMfaAuthenticationStatus();
            }

            // This comes after CurrentUser is set above, because UpdateSubButtonVisibility
            // dereferences CurrentUser.
            await UpdateSubButtonVisibility();
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken = default)
    {
        MFAEnabled = await _featureConfig.IsMFAEnabled(cancellationToken);
        await base.OnActivateAsync(cancellationToken);

        // This reports only an alert that OnUserChanged has already loaded. An alert that arrives
        // later is reported by GetUserBillingAlert through its own TroubleshooterShown trigger.
        SendBillingAlertAnalytics();

        if (MFAEnabled)
        {
            // Each activation raises the MFA-shown event, but the status is fetched only while it
            // is still NotSet.
            await InitMFAStatus();
        }
    }

    public async Task ToggleMFA()
    {
        // Only the Saving state makes the toggle do nothing; any other status acts, including a
        // retry after Failed.
        if (MultifactorAuthenticationStatus is not MultifactorAuthenticationStatus.Saving)
        {
            // The event flag is true only for Failed, which tells a retry after a failure apart
            // from a first try.
            _messagingBus.RaiseEvent(new MfaActionExecutedMessagingBusEvent(MultifactorAuthenticationStatus ==
                                                                            MultifactorAuthenticationStatus.Failed));
            // The MFA URL is opened directly, without the trust-pass wrapping that the password
            // and billing actions use.
            var url = await _mfaUrlProvider.GetMFAUrl();
            await _browser.Open(url.ToString());
        }
    }

    public async Task ChangePassword()
    {
        // The click event is not awaited. The remote-config account page URL is wrapped by the
        // trust-pass provider and then sent as a UI-thread browser message.
        _eventFacade.Publish(new PasswordChangeClicked()).SafeIgnore();
        var validatedRedirectionUrl =
            await _trustPassUrlProvider.GetUrlWithTrustPass(await _settingsManager.GetAccountSettingsPageUrl());
        await _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(validatedRedirectionUrl.ToString()),
            nameof(ChangePassword));
    }

    public async Task DoSubscriptionAction()
    {
        // CurrentUser must already be set by OnUserChanged for a logged-in user. A UserType
        // outside these three cases does nothing here, but the analytics call below still fires.
        switch (CurrentUser!.UserType)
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

        _analytics.HyperlinkClicked("settings_tab", "manage_subscription", null);
    }

    public async Task ActivateAccount()
    {
        await _eventFacade.Publish(new ActivateExpiredSubscriptionClicked(ClickLocation: null), CancellationToken.None);
    }

    public async Task ActivateFreshAccount()
    {
        await _eventFacade.Publish(new ActivateFreshSubscriptionClicked(ClickLocation: null), CancellationToken.None);
    }

    public async Task OpenMySubscriptions()
    {
        await _eventFacade.Publish(new ManageSubscriptionClicked(), CancellationToken.None);
    }

    public async Task BillingAlertAction()
    {
        // ExpirationTroubleshooterButtonUrl holds the alert's own AlertUrl, not a value from the
        // mapper.
        var url = await _trustPassUrlProvider.GetUrlWithTrustPass(ExpirationTroubleshooterButtonUrl);
        await _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(url.ToString()), nameof(BillingAlertAction));
        // BillingAlert and _billingAlertMessage must both be set, which holds once an active alert
        // has been mapped. After the browser opens, three analytics reports follow: a button
        // trigger, a facade event and a hyperlink click.
        _analyticsClient.TriggerEvent(new AnalyticsParameters(AnalyticsConsts.TroubleshooterProps.PropertyNameKey,
            BillingAlert!.Identifier,
            AnalyticsConsts.Buttons.ButtonName)).SafeIgnore();
        _eventFacade.Publish(new MyAccountTroubleshooterButtonClicked(AnalyticsConsts.MyAccount.Troubleshooter.GetName(BillingAlert.Identifier), _billingAlertMessage!.AnalyticsLabel)).SafeIgnore();
        _analytics.HyperlinkClicked(_billingAlertMessage.AnalyticsLabel, _billingAlertMessage.ActionAnalyticsLabel);
    }

    private void GetUserBillingAlert(UserBillingAlert? billingAlert)
    {
        // A null or inactive alert only clears IsFaulty. The header, texts and URL from an earlier
        // alert stay in their properties.
        if (billingAlert != null && billingAlert.IsActive)
        {
            // An identifier outside the mapper's three entries still yields a message, the
            // payment-expired fallback.
            _billingAlertMessage = BillingAlertMessageMapper.GetAlertMessage(billingAlert.Identifier);
            IsFaulty = true;
            ExpirationTroubleshooterHeader = _billingAlertMessage.Header;
            ExpirationTroubleshooterDescription = _billingAlertMessage.Body;
            ExpirationTroubleshooterButtonText = _billingAlertMessage.LinkText;
            ExpirationTroubleshooterButtonUrl = billingAlert.AlertUrl;
            _analyticsClient.TriggerEvent(new AnalyticsParameters(
                AnalyticsConsts.TroubleshooterProps.PropertyNameKey,
                billingAlert.Identifier,
                AnalyticsConsts.TroubleshooterProps.TroubleshooterShown));
            return;
        }

        IsFaulty = false;
    }

    private void SendBillingAlertAnalytics()
    {
        if (BillingAlert != null && BillingAlert.IsActive)
        {
            _analyticsClient.TriggerEvent(new AnalyticsParameters(
                AnalyticsConsts.TroubleshooterProps.PropertyNameKey,
                BillingAlert.Identifier,
                AnalyticsConsts.TroubleshooterProps.TroubleshooterShown)).SafeIgnore();
            _eventFacade.Publish(new MyAccountTroubleshooterShown(AnalyticsConsts.MyAccount.Troubleshooter.GetName(BillingAlert.Identifier))).SafeIgnore();
        }
    }

    private async Task InitMFAStatus()
    {
        _messagingBus.RaiseEvent(new MFfaShownMessagingBusEvent());

        // Once a status other than NotSet is stored, later activations keep it. OnUserChanged
        // re-fetches it without this check whenever MFAEnabled is true.
        if (MultifactorAuthenticationStatus == MultifactorAuthenticationStatus.NotSet)
        {
            MultifactorAuthenticationStatus = await _mfaInformationProvider.GetMfaAuthenticationStatus();
        }
    }

    private async Task UpdateSubButtonVisibility()
    {
        // The button shows by default, so New and Expired users always see it. For Active users
        // the feature config decides; for example, an Active user with the flag false gets the
        // button hidden.
        var isVisible = true;
        if (CurrentUser!.UserType == UserTypes.Active)
        {
            isVisible = await _featureConfig.IsManageSubButtonShowedForActiveUser();
        }

        IsManageSubButtonVisible = isVisible;
    }
}
