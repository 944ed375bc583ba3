namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Settings-change event that accepts only bool values, which the base turns into its on/off
    /// strings. The parameterless form leaves both properties null.
    /// </summary>
    public sealed class GeneralSettingsChangedNotification : BaseSettingsChangedNotification
    {
        public GeneralSettingsChangedNotification()
        {
        }

        public GeneralSettingsChangedNotification(string settingName, bool settingValue)
            : base(settingName, settingValue)
        {
        }
    }
}
