/*
 * Two cancellable asynchronous queries: one for ISP information and one for IP insights.
 */
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Core.Interfaces.IP;

public interface IIpProvider
{
    Task<IpInfo> GetIspInformation(CancellationToken token);
    Task<IpInsightsInformation> GetIpInsightsInformation(CancellationToken token);
}
