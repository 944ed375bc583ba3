/*
 * Sends analytics events and visits, and UpdateCanSendAnalytics switches whether sending is
 * allowed at all.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Core.Interfaces.Analytics
{
    public interface IAnalyticsClient
    {
        Task TriggerEvent(AnalyticsParameters parameters);
        Task TriggerVisit();
        void UpdateCanSendAnalytics(bool canSendAnalytics);
    }
}
