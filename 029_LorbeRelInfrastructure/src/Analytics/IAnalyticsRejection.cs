/*
 * Contract with one switch that turns rejection of all analytics on or off.
 */
namespace LorbeRel.Infrastructure.Analytics;

public interface IAnalyticsRejection
{
    void RejectAll(bool reject);
}
