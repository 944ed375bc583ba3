/*
 * Accepts IP information, and an ISP name and ASN, for analytics.
 */
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Core.Interfaces.IP;

public interface IIpInfoAnalytics
{
    void SetAnalyticInfo(IpInfo ipInfo);
    void SetIspInfo(string isp, string ispAsn);
}
