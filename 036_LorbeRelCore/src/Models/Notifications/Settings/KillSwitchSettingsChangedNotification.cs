namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Settings-change event with bool and string constructors. Bool values become the base's fixed
    /// on/off strings, while string values are stored unchanged.
    /// </summary>
    public class KillSwitchSettingsChangedNotification : BaseSettingsChangedNotification
    {
        public KillSwitchSettingsChangedNotification(string settingName, bool settingValue)
            : base(settingName, settingValue)
        {
        }

        public KillSwitchSettingsChangedNotification(string settingName, string settingValue)
            : base(settingName, settingValue)
        {
        }
    }
}
