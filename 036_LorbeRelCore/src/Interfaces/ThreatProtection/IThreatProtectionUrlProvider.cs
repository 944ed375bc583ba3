/*
 * One asynchronous call that returns the URL as a string.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionUrlProvider
    {
        Task<string> GetMonitoringUrl();
    }
}
