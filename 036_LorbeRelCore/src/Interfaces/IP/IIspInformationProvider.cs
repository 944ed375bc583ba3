/*
 * Refreshes ISP information and can force the IP to be resolved again.
 */
namespace LorbeRel.Core.Interfaces.IP;

public interface IIspInformationProvider
{
    Task UpdateIspInformation(bool forceResolveIp);
}
