using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Split tunnelling state sent while connecting.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class SplitTunnelingOnConnectingNotification : Event
    {
        /// <summary>
        /// Represens if split tunneling setting is enabled/disabled
        /// Possible values:  "0"(disabled)/"1"(enabled)
        /// </summary>
        public string SettingValue { get; }

        /// <summary>
        /// Represents the mode (inverted or regular) of split tunnel process
        /// Possible values:  "disabled","inverted","regular"
        /// </summary>
        public string Mode { get; }

        /// <summary>
        /// Represents the number of applications for the split tunnel process
        /// Possible values:  any number from [0;100]
        /// </summary>
        public int AppCount { get; }

        /// <summary>
        /// Values are stored as given; the [0;100] range is not enforced.
        /// </summary>
        public SplitTunnelingOnConnectingNotification(string settingValue, string mode, int appCount)
        {
            SettingValue = settingValue;
            Mode = mode;
            AppCount = appCount;
        }
    }
}
