/*
 * Contract that asynchronously returns ServiceUsageBlockers from the VersionCheck namespace.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Services.Resiliency.VersionCheck;

namespace LorbeRel.Application.Services.Resiliency;

public interface ISilentServiceRestartChecker
{
    Task<ServiceUsageBlockers> GetServiceUsageBlockers();
}
