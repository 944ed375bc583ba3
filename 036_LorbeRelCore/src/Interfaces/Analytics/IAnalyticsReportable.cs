/*
 * Exposes the item name an object reports to analytics.
 */
namespace LorbeRel.Core.Interfaces.Analytics;

public interface IAnalyticsReportable
{
    string AnalyticsItemName { get; }
}
