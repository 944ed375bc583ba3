/*
 * Account settings tab that groups child view models for card expiration, MFA, VPN cross-sell,
 * subscription actions, billing alerts, user actions and the app version, plus the card-expiration
 * alert controller. The constructor stores each child and conducts six of them with this screen,
 * so they activate, deactivate and close along with it. AppVersionViewModel and the alert
 * controller are only exposed for binding. The remaining members supply the tab's settings
 * metadata: journey event, title key, icon, sort order and automation id.
 */
using Caliburn.Micro;
using LorbeRel.Application.UIServices.Expiration;
using LorbeRel.Application.ViewModels.Expiration;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using Melranex.UI.Controls.Controls.Icons;
using static Melranex.UI.Controls.Controls.Icons.IconTypes;

namespace LorbeRel.Application.ViewModels.Settings.Account;

public sealed class AccountSettingsViewModel : Screen, ISettingsTab
{
    public AccountSettingsViewModel(
        CreditCardExpirationViewModel creditCardExpirationViewModel,
        MfaViewModel mfaViewModel,
        CrossSellVpnApplicationViewModel crossSellViewModel,
        SubscriptionActionViewModel subscriptionActionViewModel,
        BillingAlertViewModel billingAlertViewModel,
        UserActionViewModel userActionViewModel,
        AppVersionViewModel appVersionViewModel,
        ICreditCardExpirationAlertController alertController)
    {
        CreditCardExpirationViewModel = creditCardExpirationViewModel;
        CreditCardExpirationViewModel.AnalyticsIdentifier = "settings"; // For Account & general settings screens, the AnalyticsIdentifier is settings
        MfaViewModel = mfaViewModel;
        CrossSellViewModel = crossSellViewModel;
        SubscriptionActionViewModel = subscriptionActionViewModel;
        BillingAlertViewModel = billingAlertViewModel;
        UserActionViewModel = userActionViewModel;
        AppVersionViewModel = appVersionViewModel;
        AlertController = alertController;

        CreditCardExpirationViewModel.ConductWith(this);
        MfaViewModel.ConductWith(this);
        CrossSellViewModel.ConductWith(this);
        SubscriptionActionViewModel.ConductWith(this);
        BillingAlertViewModel.ConductWith(this);
        UserActionViewModel.ConductWith(this);
    }

    public CreditCardExpirationViewModel CreditCardExpirationViewModel { get; }

    public MfaViewModel MfaViewModel { get; }

    public CrossSellVpnApplicationViewModel CrossSellViewModel { get; }

    public SubscriptionActionViewModel SubscriptionActionViewModel { get; }

    public BillingAlertViewModel BillingAlertViewModel { get; }

    public UserActionViewModel UserActionViewModel { get; }

    public AppVersionViewModel AppVersionViewModel { get; }

    public ICreditCardExpirationAlertController AlertController { get; }

    /// <summary>
    /// This is a literal, whereas the general and connection tabs take their journey event from
    /// UserJourney.Settings.
    /// </summary>
    public string UserJourneyEvent => "AccountSettingsSelected";

    public TranslationKeys Title => TranslationKeys.SideMenuSettingAccount;

    public IconTypes Icon => SilverCoin;

    /// <summary>
    /// Order values across these tabs are General 10, Account 20 and Connection 30.
    /// </summary>
    public int Order => 20;

    public string AutomationId => "MyAccountSettings";

    /// <summary>
    /// Renders the title key's GetEnumValue result followed by a period.
    /// </summary>
    public override string ToString() => $"{Title.GetEnumValue()}.";
}
