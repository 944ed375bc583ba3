using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

public interface IThreatProtectionManager
{
    /// <summary>
    /// False when a feature could not be started.
    /// </summary>
    Task<bool> StartAllFeatures(bool demandsRequired, ThreatProtectionFeatureCallerOrigin caller, bool skipWebProtection = false);

    /// <summary>
    /// Starts every feature, then turns on all web protection categories.
    /// </summary>
    Task<bool> StartAndEnableAllSettings(bool demandsRequired, ThreatProtectionFeatureCallerOrigin caller);

    /// <summary>
    /// False when a feature could not be stopped.
    /// </summary>
    Task<bool> StopAllFeatures(ThreatProtectionFeatureCallerOrigin caller);
}
