/*
 * Declares an async update of ISP information that can force the IP to be resolved again.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.IP
{
    public interface IIspInformationProvider
    {
        Task UpdateIspInformation(bool forceResolveIp);
    }
}
