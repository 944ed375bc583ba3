namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Event used to execute logic from UserAccountViewModel when the switch from KillSwitchSettingsViewModel is toggled.
    /// </summary>
    public class InternetKillSwitchSettingsChangedMessagingBusEvent : Event
    { }
}
