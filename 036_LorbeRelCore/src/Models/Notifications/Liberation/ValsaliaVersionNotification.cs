/*
 * Event reporting a version string with its ValsaLiaImplementationType; both are set once in the
 * constructor and read-only afterwards.
 */
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.Notifications.Liberation
{
    public class ValsaliaVersionNotification : Event
    {
        public string Version { get; }
        public ValsaLiaImplementationType Implementation { get; }

        public ValsaliaVersionNotification(string version, ValsaLiaImplementationType implementation)
        {
            Version = version;
            Implementation = implementation;
        }
    }
}
