using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using LorbeRel.Application.Services.Settings;

namespace BrareVan.LorbeRel.Shell.Abstractions;

/// <summary>
/// The billing alert shown on the account page, and its link.
/// </summary>
public interface IBillingAlertService
{
    /// <summary>
    /// Null when the user has no alert.
    /// </summary>
    Task<BillingAlertModel?> GetBillingAlert();

    Task OpenLinkWithTrustPass(string link, AlertType alertType, BillingAlertViewContext view);
}
