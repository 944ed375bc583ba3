/*
 * Immutable text for a billing alert: header, body and link text, plus two analytics labels, one
 * for the alert and one for its action.
 */
namespace LorbeRel.Core.Models.BillingAlert;

public class BillingAlertMessage
{
    public string Body { get; }
    public string LinkText { get; }
    public string Header { get; }
    public string AnalyticsLabel { get; }
    public string ActionAnalyticsLabel { get; }

    public BillingAlertMessage(string header, string body, string linkText, string analyticsLabel, string actionAnalyticsLabel)
    {
        Header = header;
        Body = body;
        LinkText = linkText;
        AnalyticsLabel = analyticsLabel;
        ActionAnalyticsLabel = actionAnalyticsLabel;
    }
}
