/*
 * Fetches the user's billing alert, turns it into display data, and opens an alert's link in the
 * browser. GetBillingAlert waits up to 30 seconds for the provider and drops invalid alerts. It
 * keeps only OnHold and TurnRecurringOn alerts that have a URL and logs a warning for the rest.
 * Each kept type maps to fixed translation keys and analytics labels. OpenLinkWithTrustPass adds
 * UTM tags to the link, wraps it in a TrustPass URL and opens that.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.BillingAlert;
using LorbeRel.Core.Interfaces.TrustPass;
using LorbeRel.Core.Models.BillingAlert;
using IBillingAlertService = BrareVan.LorbeRel.Shell.Abstractions.IBillingAlertService;

namespace LorbeRel.Application.Services.Settings;

public sealed class BillingAlertService(
    IBillingAlertProvider provider,
    ITrustPassUrlProvider trustPassUrlProvider,
    IBillingAlertUtmDecorator utmDecorator,
    IBrowser browser,
    ILogger<BillingAlertService> logger) : IBillingAlertService
{
    private readonly TimeSpan _timeout = TimeSpan.FromSeconds(30);

    public async Task<BillingAlertModel?> GetBillingAlert()
    {
        // The source cancels itself after 30 seconds and is disposed when the method returns.
        using var cts = new CancellationTokenSource(_timeout);
        var userBillingAlert = await provider.GetBillingAlert(cts.Token).ConfigureAwait(false);

        if (!userBillingAlert.IsValid)
        {
            return null;
        }

        // Both conditions must hold: an OnHold alert with an empty AlertUrl, or an Error alert
        // with a URL, falls through to the warning and yields null.
        if (!string.IsNullOrEmpty(userBillingAlert.AlertUrl) && userBillingAlert.Type is AlertType.OnHold or AlertType.TurnRecurringOn)
        {
            return ConvertToBillingAlertModel(userBillingAlert);
        }

        logger.LogWarning(
            "Skipping alert with type [{Type}] and url [{AlertUrl}]",
            userBillingAlert.Type,
            userBillingAlert.AlertUrl);

        return null;
    }

    public async Task OpenLinkWithTrustPass(string link, AlertType alertType, BillingAlertViewContext view)
    {
        // Tags are added first, so they sit on the inner link that the TrustPass URL is built
        // from.
        var decoratedLink = utmDecorator.AppendUtmTags(link, alertType, view);
        var urlWithTrustPass = await trustPassUrlProvider.GetUrlWithTrustPass(decoratedLink);
        await browser.Open(urlWithTrustPass.ToString());
    }

    private BillingAlertModel? ConvertToBillingAlertModel(UserBillingAlert alert)
    {
        // Both handled cases use the alert's URL as ButtonLink. OnHold uses payment_method for
        // both analytics labels; TurnRecurringOn uses auto_renewal_off and turn_on_auto_renewal.
        switch (alert.Type)
        {
            case AlertType.OnHold:
                var headerKeyExpired = TranslationKeys.payment_alert_error_title;
                var bodyKeyExpired = TranslationKeys.payment_alert_error_message;
                logger.LogInformation(
                    "Showing alert type [{Type}] with TranslationKeys: [Header:{HeaderKey}] [Body:{BodyKey}]",
                    alert.Type,
                    headerKeyExpired,
                    bodyKeyExpired);
                return new BillingAlertModel(
                    headerKeyExpired,
                    bodyKeyExpired,
                    TranslationKeys.payment_alert_update_billing_information,
                    alert.AlertUrl,
                    "payment_method",
                    "payment_method",
                    alert.Type);

            case AlertType.TurnRecurringOn:
                var headerKeyRecurring = TranslationKeys.payment_alert_recurring_title;
                var bodyKeyRecurring = TranslationKeys.payment_alert_recurring_message;
                logger.LogInformation(
                    "Showing alert type [{Type}] with TranslationKeys: [Header:{HeaderKey}] [Body:{BodyKey}]",
                    alert.Type,
                    headerKeyRecurring,
                    bodyKeyRecurring);
                return new BillingAlertModel(
                    headerKeyRecurring,
                    bodyKeyRecurring,
                    TranslationKeys.payment_alert_turn_on_auto_renewal,
                    alert.AlertUrl,
                    "auto_renewal_off",
                    "turn_on_auto_renewal",
                    alert.Type);

            // GetBillingAlert passes only OnHold and TurnRecurringOn here, so any other type ends
            // in a warning and null.
            default:
                logger.LogWarning("Filtered out alert type [{Type}]. Wont show alert.", alert.Type);
                return null;
        }
    }
}
