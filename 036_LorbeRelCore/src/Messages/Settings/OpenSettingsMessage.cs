/*
 * Asks for settings to open at a requested SettingType, with an action string that, unlike the
 * setting, can change after construction.
 */
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Messages.Settings
{
    public struct OpenSettingsMessage
    {
        public OpenSettingsMessage(SettingType requestedSetting, string action)
        {
            RequestedSetting = requestedSetting;
            Action = action;
        }

        public SettingType RequestedSetting { get;}

        public string Action { get; set; }
    }
}
