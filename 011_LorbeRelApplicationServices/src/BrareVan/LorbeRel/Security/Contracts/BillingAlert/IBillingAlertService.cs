/*
 * Fetches an optional billing alert, and opens a link for a given alert type and view.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using LorbeRel.Application.Services.Settings;

namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert;

public interface IBillingAlertService
{
    Task<BillingAlertModel?> GetBillingAlert();

    Task OpenLinkWithTrustPass(string link, AlertType alertType, BillingAlertViewContext view);
}
