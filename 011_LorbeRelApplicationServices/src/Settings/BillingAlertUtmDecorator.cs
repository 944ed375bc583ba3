/*
 * Adds campaign tracking parameters to a billing alert link, naming the campaign after the view
 * that shows the alert and the alert's type.
 */
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Settings;

public sealed class BillingAlertUtmDecorator : IBillingAlertUtmDecorator
{
    private const string Medium = "app";
    private const string Source = "lorberel-windows";
    private const string HomePrefix = "home";
    private const string SettingsPrefix = "settings";

    public string AppendUtmTags(string url, AlertType type, BillingAlertViewContext view)
    {
        // An empty or null link, or an alert type with no identifier, is returned unchanged.
        if (string.IsNullOrEmpty(url))
        {
            return url;
        }

        var identifier = GetIdentifier(type);

        if (identifier is null)
        {
            return url;
        }

        // Example: the Home view with an OnHold alert gives home-billing_information_expired; any
        // view other than Home uses the settings prefix.
        var viewName = $"{GetPrefix(view)}-{identifier}";

        // The same medium, source and campaign values are added twice, under the utm_ names and
        // under the short nm, ns and nc names.
        return url.AddNonEmptyParameterToLink("utm_medium", Medium)
            .AddNonEmptyParameterToLink("utm_source", Source)
            .AddNonEmptyParameterToLink("utm_campaign", viewName)
            .AddNonEmptyParameterToLink("nm", Medium)
            .AddNonEmptyParameterToLink("ns", Source)
            .AddNonEmptyParameterToLink("nc", viewName);
    }

    private static string GetPrefix(BillingAlertViewContext view) =>
        view switch
        {
            BillingAlertViewContext.Home => HomePrefix,
            _ => SettingsPrefix,
        };

    private static string? GetIdentifier(AlertType type) =>
        type switch
        {
            AlertType.Error => "billing_critical_payment_error",
            AlertType.Warning => "service_expiring_soon",
            AlertType.OnHold => "billing_information_expired",
            AlertType.TurnRecurringOn => "recurring_disabled",

            _ => null,
        };
}
