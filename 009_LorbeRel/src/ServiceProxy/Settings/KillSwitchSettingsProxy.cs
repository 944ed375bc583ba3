/*
 * Pairs an enabled flag with the application entries it covers.
 */
namespace LorbeRel.ServiceProxy.Settings
{
    public class KillSwitchSettingsProxy
    {
        public bool Enabled { get;  set; }

        /// <summary>
        /// Defaults to an empty array, so it is not null unless set to null.
        /// </summary>
        public KillSwitchApplicationProxy[] Applications { get;  set; } = [];
    }
}
