using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Obsolete Event carrying an action string and an optional label. The label defaults to null
    /// when the caller leaves it out.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class ThreatProtectionSettingsNotification : Event
    {
        public string Action { get; }
        public string Label { get; }

        public ThreatProtectionSettingsNotification(string action, string label = null)
        {
            Action = action;
            Label = label;
        }
    }
}
