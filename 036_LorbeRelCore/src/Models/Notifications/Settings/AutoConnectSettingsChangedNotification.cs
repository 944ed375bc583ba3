/*
 * Settings-change event that adds a settable Auto string to the base name and value pair.
 */
namespace LorbeRel.Core.Models.Notifications.Settings
{
    public sealed class AutoConnectSettingsChangedNotification : BaseSettingsChangedNotification
    {
        public string Auto { get; set; }

        /// <summary>
        /// Leaves Auto, SettingName and SettingValue all null, unlike the other two constructors.
        /// </summary>
        public AutoConnectSettingsChangedNotification()
        {
        }

        public AutoConnectSettingsChangedNotification(string settingName, bool settingValue)
            : base(settingName, settingValue)
        {
            // Starts as an empty string, not null, whenever the event is built from a setting.
            Auto = string.Empty;
        }

        public AutoConnectSettingsChangedNotification(string settingName, string settingValue)
            : base(settingName, settingValue)
        {
            Auto = string.Empty;
        }
    }
}
