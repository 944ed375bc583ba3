/*
 * Classifies which WinDivert installation is present. It combines the service descriptor and
 * install directory reported by IWinDivertLocator with a check of that directory through
 * ILorbeRelDirectoryDetector. Detect chooses between two rule sets depending on whether the
 * service descriptor is empty.
 */
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.WinDivert;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.WinDivert.Utils.Interfaces;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Infrastructure.Windows.WinDivert
{
    public class LorbeRelWinDivertLocator : ILorbeRelWinDivertLocator
    {
        private readonly IWinDivertLocator _winDivertLocator;
        private readonly ILorbeRelDirectoryDetector _lorbeRelDirectoryDetector;

        public LorbeRelWinDivertLocator(IWinDivertLocator winDivertLocator, ILorbeRelDirectoryDetector lorbeRelDirectoryDetector)
        {
            _winDivertLocator = winDivertLocator;
            _lorbeRelDirectoryDetector = lorbeRelDirectoryDetector;
        }

        public ServiceDescriptor GetInstalledWinDivert()
        {
            return _winDivertLocator.GetAsService();
        }

        public string GetInstallDirectory()
        {
            return _winDivertLocator.GetCurrentInstallDirectory();
        }

        public WinDivertType Detect()
        {
            var service = GetInstalledWinDivert();
            var directory = GetInstallDirectory();
            // A non-empty descriptor selects the first rule set. The two sets differ only for a
            // blank directory: NothingInstalled when a service exists, NotInstalled when none
            // does.
            if (!service.IsEmpty)
            {
                return RunningWinDivertDetection(directory);
            }
            else
            {
                return NotRunnigWinDivertDetection(directory);
            }
        }

        private WinDivertType RunningWinDivertDetection(string installPath)
        {
            // Example: a service found with directory "" gives NothingInstalled, while a service
            // found with a directory the detector accepts gives LorbeRelInstalled.
            if (string.IsNullOrWhiteSpace(installPath))
            {
                return WinDivertType.NothingInstalled;
            }

            if (!_lorbeRelDirectoryDetector.IsMelranexDirectory(installPath))
            {
                return WinDivertType.NothingInstalled;
            }
            else
            {
                return WinDivertType.LorbeRelInstalled;
            }
        }

        private WinDivertType NotRunnigWinDivertDetection(string installPath)
        {
            if (string.IsNullOrWhiteSpace(installPath))
            {
                return WinDivertType.NotInstalled;
            }

            // Any other non-blank directory gives NothingInstalled, the same as in the first rule
            // set.
            if (!_lorbeRelDirectoryDetector.IsMelranexDirectory(installPath))
            {
                return WinDivertType.NothingInstalled;
            }

            return WinDivertType.LorbeRelInstalled;
        }
    }
}
