using System.Collections.Generic;

namespace LorbeRel.Service.InternetKillSwitch;

/// <summary>
/// Blocks the internet outside the tunnel, except for the whitelisted apps and interfaces.
/// </summary>
public interface IInternetKillSwitchManager
{
    void DisableInternet(IEnumerable<string> appsToWhitelist,
        IEnumerable<string> whitelistedInterfaces,
        bool forceUpdateKillSwitch,
        bool disableAllowIncomingConnection = false);

    void EnableInternet();
}
