/*
 * Writes IP-derived details into the injected context's current state, either the location (city,
 * country code and region) or the ISP name and ASN, with one setter call per value.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Models.IP;
using LorbeRel.Infrastructure.IP;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Infrastructure.IP;

public class IpInfoAnalytics : IIpInfoAnalytics
{
    private readonly IBridaLiaContext _context;

    public IpInfoAnalytics(IBridaLiaContext context)
    {
        _context = context;
    }
    
    public void SetAnalyticInfo(IpInfo ipInfo)
    {
        // Protected IP info causes an early return, so none of the three location values are
        // written.
        if (ipInfo.Protected)
        {
            return;
        }

        _context.CurrentStateLocationCity(ipInfo.City);
        _context.CurrentStateLocationCountry(ipInfo.CountryCode);
        _context.CurrentStateLocationRegion(ipInfo.Region);
    }
    
    public void SetIspInfo(string isp, string ispAsn)
    {
        _context.CurrentStateIsp(isp);
        _context.CurrentStateIspAsn(ispAsn);
    }
}
