/*
 * Reports whether the system lists any antivirus product other than Windows Defender. It returns
 * true when at least one product's name lacks the WindowsDefender constant, so an empty or
 * Defender-only list gives false.
 */
using System.Linq;
using LorbeRel.Core.Common;
using LorbeRel.Infrastructure.AntivirusDetector;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection
{
    public class ThreatProtectionAntivirusDetector : IThreatProtectionAntivirusDetector
    {
        private readonly AntivirusListProvider _antivirusListProvider;

        public ThreatProtectionAntivirusDetector(AntivirusListProvider antivirusListProvider)
        {
            _antivirusListProvider = antivirusListProvider;
        }

        public bool IsAntivirusFound()
        {
            return _antivirusListProvider.GetAntivirusListFromSystem().Any(a => !a.Name.Contains(Consts.WindowsDefender));
        }
    }
}
