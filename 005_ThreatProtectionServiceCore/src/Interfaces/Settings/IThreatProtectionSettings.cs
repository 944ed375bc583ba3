using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.Core.Interfaces.Settings
{
    /// <summary>
    /// The settings the app last sent.
    /// </summary>
    public interface IThreatProtectionSettings
    {
        ThreatProtectionSettings Get();
    }
}
