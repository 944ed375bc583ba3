/*
 * Answers Meshnet availability, visibility and deprecation, plus file-sharing availability; only
 * IsAvailable and IsMeshnetDeprecated are async.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetAvailabilityChecker
{
    Task<bool> IsAvailable();
    bool ShouldMeshnetBeShown();
    Task<bool> IsMeshnetDeprecated();
    bool IsFileSharingAvailable();
}
