/*
 * Turns a billing-alert identifier into the translated header, body and button text shown for it,
 * plus two fixed analytics labels.
 */
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;
using LorbeRel.Core.Models.BillingAlert;

namespace LorbeRel.Application.ViewModels.Settings;

public static class BillingAlertMessageMapper
{
    public static BillingAlertMessage GetAlertMessage(string identifier)
    {
        // Two identifiers have their own texts. Any other identifier, including an unknown or
        // empty one, falls back to the default expired-billing message. Translations are read on
        // each call, so calling again after a language change returns text in the new language.
        // For example, "recurring_disabled" yields the auto-renewal-disabled header, body and
        // button text.
        return identifier switch
        {
            "billing_information_expiring_soon" => new BillingAlertMessage(
                TranslationKeys.MyAccountExpirationTroubleshooterExpiringSoonHeader.GetValue(),
                TranslationKeys.MyAccountExpirationTroubleshooterExpiringSoonData.GetValue(),
                TranslationKeys.MyAccountExpirationTroubleshooterExpiringSoonButtonText.GetValue(),
                "my_account_billing_information_expiring_soon",
                "add_new_card"
            ),
            "recurring_disabled" => new BillingAlertMessage(
                TranslationKeys.MyAccountExpirationTroubleshooterAutorenewalDisabledHeader.GetValue(),
                TranslationKeys.MyAccountExpirationTroubleshooterAutorenewalDisabledData.GetValue(),
                TranslationKeys.MyAccountExpirationTroubleshooterAutorenewalDisabledButtonText.GetValue(),
                "my_account_recurring_disabled",
                "enable_auto-renewal"
            ),
            _ => new BillingAlertMessage(
                TranslationKeys.BillingAlertDefaultTitle.GetValue(),
                TranslationKeys.MyAccountExpirationTroubleshooterDefaultData.GetValue(),
                TranslationKeys.MyAccountExpirationTroubleshooterDefaultButtonText.GetValue(),
                "my_account_billing_information_expired",
                "update_billing_details"
            )
        };
    }
}
