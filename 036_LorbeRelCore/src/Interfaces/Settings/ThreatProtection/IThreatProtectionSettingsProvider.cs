using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Settings.ThreatProtection
{
    /// <summary>
    /// Builds the settings the app sends the threat protection service.
    /// </summary>
    public interface IThreatProtectionSettingsProvider
    {
        Task<ThreatProtectionSettings> Get();
    }
}
