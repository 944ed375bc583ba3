namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

/// <summary>
/// The screen a billing alert link was opened from.
/// </summary>
public enum BillingAlertViewContext
{
    Home,
    Settings
}
