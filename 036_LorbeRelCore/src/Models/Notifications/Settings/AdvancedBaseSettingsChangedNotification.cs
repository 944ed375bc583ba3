/*
 * Settings-change event for advanced settings. Both constructors defer to the base, where a bool
 * value is turned into a fixed on/off string and a string value passes through.
 */
namespace LorbeRel.Core.Models.Notifications.Settings
{
    public sealed class AdvancedBaseSettingsChangedNotification : BaseSettingsChangedNotification
    {
        public AdvancedBaseSettingsChangedNotification(string settingName, bool settingValue)
            : base(settingName, settingValue)
        {
        }

        public AdvancedBaseSettingsChangedNotification(string settingName, string settingValue)
            : base(settingName, settingValue)
        {
        }
    }
}
