/*
 * Guards firewall calls so that blocking and unblocking internet access run only when the
 * firewall's current state needs changing, unless blocking is forced.
 */
using System.Collections.Generic;
using System.Linq;
using Liberation.Native.Firewall.Net;

namespace LorbeRel.Service.InternetKillSwitch
{
    public class FirewallInternetKillSwitch
    {
        private readonly Firewall _firewall;

        public FirewallInternetKillSwitch(Firewall firewall)
        {
            _firewall = firewall;
        }

        public void DisableInternet(IEnumerable<string> appsToWhitelist, string whitelistedInterface, bool forceUpdateKillSwitch)
        {
            // Forcing calls DisableInternet again while internet access is already off, so a
            // changed app list or interface is passed to the firewall.
            if (!_firewall.IsInternetEnabled() && !forceUpdateKillSwitch)
                return;

            _firewall.DisableInternet(appsToWhitelist.ToList(), new[] { whitelistedInterface });
        }

        public void EnableInternet()
        {
            if (_firewall.IsInternetEnabled())
                return;

            _firewall.EnableInternet();
        }
    }
}
