/*
 * Three feature managers answer the started checks, an availability check gates vulnerability
 * detection, and the general manager handles the start-all request; this class only combines their
 * answers. Each check is awaited before the next one starts, so they never run in parallel.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.UIServices.Dashboards
{
    /// <summary>
    /// The dashboard card's view of threat protection: a feature is on while its manager reports it
    /// started, the card is on while any feature is (vulnerability detection only where it is
    /// available), and turning it on starts every feature as the card's caller.
    /// </summary>
    public class DashboardThreatProtectionStateManager : IDashboardThreatProtectionStateManager
    {
        private readonly IWebProtectionManager _webProtectionManager;
        private readonly IFileProtectionManager _fileProtectionManager;
        private readonly IVulnerabilityDetectionManager _vulnerabilityDetectionManager;
        private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
        private readonly IThreatProtectionManager _threatProtectionManager;

        public DashboardThreatProtectionStateManager(
            IWebProtectionManager webProtectionManager,
            IFileProtectionManager fileProtectionManager,
            IVulnerabilityDetectionManager vulnerabilityDetectionManager,
            IThreatProtectionAvailabilityCheck availabilityCheck,
            IThreatProtectionManager threatProtectionManager)
        {
            _webProtectionManager = webProtectionManager;
            _fileProtectionManager = fileProtectionManager;
            _vulnerabilityDetectionManager = vulnerabilityDetectionManager;
            _availabilityCheck = availabilityCheck;
            _threatProtectionManager = threatProtectionManager;
        }

        public async Task<bool> IsFeatureOn()
        {
            // Web protection is asked first; file protection only if web is off, and vulnerability
            // detection only if both are off.
            if (await _webProtectionManager.IsStarted() || await _fileProtectionManager.IsStarted())
            {
                return true;
            }

            // Availability is checked before the started state, so an unavailable feature reads as
            // off even if its manager reports it started.
            return await _availabilityCheck.IsVulnerabilityDetectionAvailable()
                   && await _vulnerabilityDetectionManager.IsStarted();
        }

        /// <summary>
        /// Any type other than web or file protection falls to the vulnerability detection manager,
        /// including an unlisted value. Unlike IsFeatureOn, availability is not checked here.
        /// </summary>
        public Task<bool> IsSubFeatureOn(ThreatProtectionFeatureType featureType) => featureType switch
        {
            ThreatProtectionFeatureType.WebProtection => _webProtectionManager.IsStarted(),
            ThreatProtectionFeatureType.FileProtection => _fileProtectionManager.IsStarted(),
            _ => _vulnerabilityDetectionManager.IsStarted(),
        };

        /// <summary>
        /// The true argument and the ApplicationCard origin are passed to the manager unchanged.
        /// </summary>
        public Task StartAllFeatures() =>
            _threatProtectionManager.StartAllFeatures(true, ThreatProtectionFeatureCallerOrigin.ApplicationCard);
    }
}
