/*
 * Declares a single asynchronous query that yields a ServiceUsageState.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Services.Resiliency.VersionCheck;

namespace LorbeRel.Application.Services.Resiliency;

public interface IOldPipesServiceRestartChecker
{
    Task<ServiceUsageState> GetServiceUsageState();
}
