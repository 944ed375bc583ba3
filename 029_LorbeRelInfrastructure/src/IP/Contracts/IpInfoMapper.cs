/*
 * Mapperly generates Map, which copies properties with matching names from the lookup response
 * into IpInfo.
 */
using LorbeRel.Core.Models.IP;
using Riok.Mapperly.Abstractions;

namespace LorbeRel.Infrastructure.IP.Contracts;

[Mapper]
public static partial class IpInfoMapper
{
    public static partial IpInfo Map(IpInsightsResponse ipInfo);
}
