namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

/// <summary>
/// Kind of billing alert the account shows.
/// </summary>
public enum AlertType
{
    Warning,
    Error,
    OnHold,
    TurnRecurringOn
}
