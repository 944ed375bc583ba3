/*
 * Common base for settings-change events. It holds a setting name and the value as a string, and
 * both have private setters, so only these constructors can assign them.
 */
namespace LorbeRel.Core.Models.Notifications.Settings
{
    public abstract class BaseSettingsChangedNotification : Event
    {
        public string SettingName { get; private set; }
        public string SettingValue { get; private set; }

        /// <summary>
        /// Leaves both SettingName and SettingValue null.
        /// </summary>
        public BaseSettingsChangedNotification()
        {
        }

        protected BaseSettingsChangedNotification(string settingName, bool settingValue)
        {
            SettingName = settingName;
            SettingValue = FormatSettingIsOnOff(settingValue);
        }

        protected BaseSettingsChangedNotification(string settingName, string settingValue)
        {
            SettingName = settingName;
            SettingValue = settingValue;
        }

        /// <summary>
        /// True maps to the first literal and false to the second, so bool settings reach handlers
        /// as one of two fixed strings.
        /// </summary>
        private string FormatSettingIsOnOff(bool isOn) => isOn ? "526jtwy176" : "594ugyv895";
    }
}
