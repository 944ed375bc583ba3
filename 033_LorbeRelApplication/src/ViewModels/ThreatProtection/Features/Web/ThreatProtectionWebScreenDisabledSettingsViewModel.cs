/*
 * Exposes four feature-availability flags for the web protection screen, each read from the threat
 * protection feature config. CheckFeaturesAvailabilities queries all four one after another; each
 * Check method can also be called alone to refresh a single flag. A flag raises a change
 * notification only when its value actually differs, and all four read false until checked.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Web
{
    public class ThreatProtectionWebScreenDisabledSettingsViewModel : Screen
    {
        private readonly IThreatProtectionFeatureConfig _featureConfig;

        /// <summary>
        /// These backing fields start at false, so the view treats every feature as unavailable
        /// until a check completes.
        /// </summary>
        private bool _scamDetectionAvailable;
        private bool _preemptiveScanAvailable;
        private bool _tlsNotificationsAvailable;
        private bool _cookiesConsentHiderAvailable;

        public bool ScamDetectionAvailable
        {
            get => _scamDetectionAvailable;
            set
            {
                if (_scamDetectionAvailable == value)
                {
                    return;
                }
                _scamDetectionAvailable = value;
                NotifyOfPropertyChange(nameof(ScamDetectionAvailable));
            }
        }

        public bool PreemptiveScanAvailable
        {
            get => _preemptiveScanAvailable;
            set
            {
                if (_preemptiveScanAvailable == value)
                {
                    return;
                }
                _preemptiveScanAvailable = value;
                NotifyOfPropertyChange(nameof(PreemptiveScanAvailable));
            }
        }

        public bool TLSNotificationsAvailable
        {
            get => _tlsNotificationsAvailable;
            set
            {
                if (_tlsNotificationsAvailable == value)
                {
                    return;
                }
                _tlsNotificationsAvailable = value;
                NotifyOfPropertyChange(nameof(TLSNotificationsAvailable));
            }
        }

        public bool CookiesConsentHiderAvailable
        {
            get => _cookiesConsentHiderAvailable;
            set
            {
                if (_cookiesConsentHiderAvailable == value)
                {
                    return;
                }
                _cookiesConsentHiderAvailable = value;
                NotifyOfPropertyChange(nameof(CookiesConsentHiderAvailable));
            }
        }

        public ThreatProtectionWebScreenDisabledSettingsViewModel(
            IThreatProtectionFeatureConfig featureConfig)
        {
            _featureConfig = featureConfig;
        }

        /// <summary>
        /// The four queries run in sequence, so each flag is set before the next query starts. If
        /// one query throws, the later flags keep their old values.
        /// </summary>
        public async Task CheckFeaturesAvailabilities()
        {
            await CheckScamDetectionAvailability();
            await CheckPreemptiveScanAvailability();
            await CheckTLSNotificationsAvailability();
            await CheckCookiesConsentHiderAvailability();
        }

        /// <summary>
        /// Awaits the config query and then assigns the result. Setting the same value again raises
        /// no notification.
        /// </summary>
        public async Task CheckScamDetectionAvailability()
        {
            var available = await _featureConfig.IsScamDetectionEnabled();
            ScamDetectionAvailable = available;
        }

        public async Task CheckPreemptiveScanAvailability()
        {
            var available = await _featureConfig.IsPreemptiveScanEnabled();
            PreemptiveScanAvailable = available;
        }

        public async Task CheckTLSNotificationsAvailability()
        {
            var available = await _featureConfig.IsTLSNotificationsEnabled();
            TLSNotificationsAvailable = available;
        }

        public async Task CheckCookiesConsentHiderAvailability()
        {
            var available = await _featureConfig.IsCookiesConsentHiderEnabled();
            CookiesConsentHiderAvailable = available;
        }
    }
}
