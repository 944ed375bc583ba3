/*
 * Tells which WinDivert installation is present by combining the registered service from
 * IWinDivertLocator with the install-directory check. Detect reads the service descriptor and the
 * install path, then uses the path to choose a result.
 */
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.WinDivert.Utils.Interfaces;
using LorbeRel.WinDivert.Utils.Model;
using ILorbeRelWinDivertLocator = LorbeRel.Core.Interfaces.WinDivert.ILorbeRelWinDivertLocator;

namespace LorbeRel.Infrastructure.WinDivert
{
    public class LorbeRelWinDivertLocator : ILorbeRelWinDivertLocator
    {
        private readonly IWinDivertLocator _winDivertLocator;
        private readonly ILorbeRelDirectoryDetector _lorbeRelDirectoryDetector;

        public LorbeRelWinDivertLocator(
            IWinDivertLocator winDivertLocator,
            ILorbeRelDirectoryDetector lorbeRelDirectoryDetector)
        {
            _winDivertLocator = winDivertLocator;
            _lorbeRelDirectoryDetector = lorbeRelDirectoryDetector;
        }

        public ServiceDescriptor GetInstalledWinDivert()
        {
            return _winDivertLocator.GetAsService();
        }

        public string? GetInstallDirectory()
        {
            return _winDivertLocator.GetCurrentInstallDirectory();
        }

        /// <summary>
        /// A path inside a directory that IsMelranexDirectory accepts gives LorbeRelWinDivert, and
        /// any other path gives Even. With no path, a registered service gives Even and no service
        /// gives NotInstalled.
        /// </summary>
        public WinDivertType Detect()
        {
            // Both helpers give MelranexWinDivert for a directory accepted by IsMelranexDirectory
            // and UnknownWinDivert for any other non-blank path. They differ only when the path is
            // blank: a registered service gives UnknownWinDivert, and no service gives NotFound.
            ServiceDescriptor installedWinDivertService = GetInstalledWinDivert();
            string? installPath = GetInstallDirectory();
            // An empty descriptor means no service is registered. For example, no service and a
            // null path give NotFound, and no service with a path outside the accepted directory
            // gives UnknownWinDivert.
            return installedWinDivertService.IsEmpty
                ? NotRunnigWinDivertDetection(installPath)
                : RunningWinDivertDetection(installPath);
        }

        private WinDivertType RunningWinDivertDetection(string? installPath)
        {
            // A running service with no known directory cannot be attributed, so it counts as
            // unknown.
            if (string.IsNullOrWhiteSpace(installPath))
            {
                return WinDivertType.UnknownWinDivert;
            }

            return _lorbeRelDirectoryDetector.IsMelranexDirectory(installPath)
                ? WinDivertType.MelranexWinDivert
                : WinDivertType.UnknownWinDivert;
        }

        private WinDivertType NotRunnigWinDivertDetection(string? installPath)
        {
            // With neither a service nor a path, nothing is installed.
            if (string.IsNullOrWhiteSpace(installPath))
            {
                return WinDivertType.NotFound;
            }

            return _lorbeRelDirectoryDetector.IsMelranexDirectory(installPath)
                ? WinDivertType.MelranexWinDivert
                : WinDivertType.UnknownWinDivert;
        }
    }
}
