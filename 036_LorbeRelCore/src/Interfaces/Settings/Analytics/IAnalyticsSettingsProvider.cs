/*
 * Returns the current analytics settings as one MelranexAnalyticsSettings object.
 */
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Settings.Analytics;

public interface IAnalyticsSettingsProvider
{
    MelranexAnalyticsSettings Get();
}
