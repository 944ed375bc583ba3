/*
 * Declares one asynchronous call that takes a user app-data folder path and returns a bool.
 */
namespace LorbeRel.ServiceProxy.SelfHealing
{
    public interface ISelfHealingGrpc
    {
        Task<bool> ClearFeatureConfigsForUser(string userAppDataFolder);
    }
}
