using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using LorbeRel.Core.Messages.Expiration;

namespace LorbeRel.Core.Models.BillingAlert;

/// <summary>
/// Describes a billing alert, or with Inactive an empty one that has no alert to show.
/// </summary>
public class UserBillingAlert
{
    public string Identifier { get; }
    public string ActionPath { get; }
    public string Project { get; }

    public string AlertUrl { get; }

    public bool IsActive { get; }

    /// <summary>
    /// The kind of alert; the billing alert service shows only OnHold and TurnRecurringOn.
    /// </summary>
    public AlertType Type { get; init; }

    /// <summary>
    /// What is wrong with the payment card; My Account shows its banner only for CardMissingInfo.
    /// </summary>
    public CreditCardInfoType Reason { get; init; }

    /// <summary>
    /// Only an alert built from data holds something to show; the empty Inactive one is not valid.
    /// </summary>
    public bool IsValid => IsActive;

    /// <summary>
    /// Any alert built from data is active, even if some of its values are null or empty.
    /// </summary>
    public UserBillingAlert(string identifier, string actionPath, string project, string alertUrl)
    {
        Identifier = identifier;
        ActionPath = actionPath;
        Project = project;
        AlertUrl = alertUrl;
        IsActive = true;
    }

    /// <summary>
    /// Private so that the only way to get an inactive alert is through Inactive, which leaves
    /// every string null.
    /// </summary>
    private UserBillingAlert()
    {
        IsActive = false;
    }

    /// <summary>
    /// Returns a new instance on each call; callers should check IsActive rather than compare
    /// references.
    /// </summary>
    public static UserBillingAlert Inactive()
    {
        return new UserBillingAlert();
    }
}
