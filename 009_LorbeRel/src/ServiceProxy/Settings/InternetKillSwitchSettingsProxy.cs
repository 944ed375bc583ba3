/*
 * Internet kill switch settings; WhitelistApps defaults to an empty array, not null.
 */
using System;

namespace LorbeRel.ServiceProxy.Settings
{
    public class InternetKillSwitchSettingsProxy
    {
        public bool Enabled { get; set; }
        public string[] WhitelistApps { get; set; } = Array.Empty<string>();
    }
}
