using System;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Obsolete sealed Event carrying an error name string. The constructor fixes it, and it is
    /// read-only afterwards.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public sealed class SplitTunnelingTroubleshooterShowedNotification : Event
    {
        public string ErrorName { get; }

        public SplitTunnelingTroubleshooterShowedNotification(string errorName)
        {
            ErrorName = errorName;
        }
    }
}
