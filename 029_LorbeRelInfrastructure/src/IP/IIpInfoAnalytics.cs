/*
 * Declares setters that pass IP details and ISP name and ASN to analytics.
 */
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Infrastructure.IP
{
    public interface IIpInfoAnalytics
    {
        void SetAnalyticInfo(IpInfo ipInfo);

        void SetIspInfo(string isp, string ispAsn);
    }
}
