/*
 * Maps a billing alert identifier to the texts and labels the My Account troubleshooter panel
 * shows. Three identifiers have fixed entries, and any other identifier, or a null one, gets a
 * payment-expired message.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Models.BillingAlert;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Settings;

public static class BillingAlertMessageMapper
{
    /// <summary>
    /// GetValue runs once per key here, when the static dictionary is initialised, not on each
    /// lookup. Every lookup of a known identifier therefore returns the same instance. The
    /// snake_case strings in each entry are passed as literals and are not translated.
    /// </summary>
    private static readonly Dictionary<string, BillingAlertMessage> MessageDict = new()
    {
        {
            "billing_information_expired",
            new BillingAlertMessage(TranslationKeys.TroubleshooterPaymentHeader.GetValue(),
                TranslationKeys.TroubleshooterPaymentTextBilling.GetValue(),
                TranslationKeys.TroubleshooterPaymentButton.GetValue(),
                "my_account_billing_information_expired",
                "update_billing_details")
        },
        {
            "billing_information_expiring_soon",
            new BillingAlertMessage(TranslationKeys.TroubleshooterSubscriptionEndsSoonHeader.GetValue(),
                TranslationKeys.TroubleshooterSubscriptionEndsSoonTextBilling.GetValue(),
                TranslationKeys.TroubleshooterSubscriptionEndsSoonButtonBilling.GetValue(),
                "my_account_billing_information_expiring_soon",
                "add_new_card")
        },
        {
            "recurring_disabled",
            new BillingAlertMessage(TranslationKeys.TroubleshooterCancelledSubscriptionHeader.GetValue(),
                TranslationKeys.TroubleshooterCancelledSubscriptionText.GetValue(),
                TranslationKeys.TroubleshooterCancelledSubscriptionButton.GetValue(),
                "my_account_recurring_disabled",
                "enable_auto-renewal")
        }
    };

    public static BillingAlertMessage GetAlertMessage(string identifier)
    {
        try
        {
            // A missing key makes the indexer throw KeyNotFoundException, and a null identifier
            // makes it throw ArgumentNullException; both are caught below.
            return MessageDict[identifier];
        }
        catch (Exception)
        {
            // The fallback repeats the billing_information_expired entry but is built new on each
            // call, so its texts are translated at call time. Any change to that entry has to be
            // copied here, or unknown identifiers will show different text.
            return new BillingAlertMessage(TranslationKeys.TroubleshooterPaymentHeader.GetValue(),
                TranslationKeys.TroubleshooterPaymentTextBilling.GetValue(),
                TranslationKeys.TroubleshooterPaymentButton.GetValue(),
                "my_account_billing_information_expired",
                "update_billing_details");
        }
    }
}
