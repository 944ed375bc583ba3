/*
 * Declares cancellable async lookups that return ISP information as IpInfo and IP insights
 * information.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Infrastructure.IP
{
    public interface IIpProvider
    {
        Task<IpInfo> GetIspInformation(CancellationToken token);

        Task<IpInsightsInformation> GetIpInsightsInformation(CancellationToken token);
    }
}
