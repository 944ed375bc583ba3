/*
 * Async checks for whether the V2 and the old dashboard are enabled.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Dashboard;

public interface IDashboardAvailabilityProvider
{
    Task<bool> IsDashboardV2Enabled();
    Task<bool> IsDashboardOldEnabled();
}
