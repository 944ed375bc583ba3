/*
 * Takes a url, an alert type and a view, and returns the url to use.
 */
namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

public interface IBillingAlertUtmDecorator
{
    string AppendUtmTags(string url, AlertType type, BillingAlertViewContext view);
}
