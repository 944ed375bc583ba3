using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Obsolete Event with an action, an optional label and an optional integer value. Label and
    /// value default to null when omitted. Value alone keeps a public setter and can change after
    /// construction.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class ThreatProtectionReferrerDetailsNotification : Event
    {
        public string Action { get; }
        public string Label { get; }
        public int? Value { get; set; }

        public ThreatProtectionReferrerDetailsNotification(string action, string label = null, int? value = null)
        {
            Action = action;
            Label = label;
            Value = value;
        }
    }
}
