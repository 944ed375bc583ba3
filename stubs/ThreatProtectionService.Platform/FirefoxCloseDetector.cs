// Stand-in for the Windows check whether a user's Firefox must close to take the new certificate policy:
// no Firefox session is watched here, so none must close.
using ThreatProtectionService.Core.Interfaces;

namespace ThreatProtectionService.Platform
{
    public class FirefoxCloseDetector : IFirefoxCloseDetector
    {
        public bool CloseIsRequired(string userName, string domainName) => false;
    }
}
