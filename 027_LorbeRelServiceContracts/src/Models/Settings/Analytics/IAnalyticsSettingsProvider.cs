/*
 * Returns the MelranexAnalyticsSettings in a single call with no arguments.
 */
namespace LorbeRel.Service.Contracts.Models.Settings.Analytics
{
    public interface IAnalyticsSettingsProvider
    {
        MelranexAnalyticsSettings Get();
    }
}
