/*
 * Clears a user's feature configs, given their app data folder, and returns a success flag.
 */
namespace LorbeRel.Core.Interfaces.SelfHealing;

public interface ISelfHealingProxyClient
{
    Task<bool> ClearFeatureConfigsForUser(string userAppDataFolder);
}
