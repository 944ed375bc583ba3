/*
 * Obsolete Event carrying a label. The parameterless constructor stores an empty string, so Label
 * is not null on that path.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Other
{
    [Obsolete("Remove once Google analytics are phased out")] 
    public sealed class HelpCenterNotification : Event
    {
        public string Label { get; }

        public HelpCenterNotification()
        {
            Label = string.Empty;
        }

        public HelpCenterNotification(string label)
        {
            Label = label;
        }
    }
}
