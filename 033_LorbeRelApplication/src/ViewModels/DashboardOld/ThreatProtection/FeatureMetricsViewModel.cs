/*
 * Dashboard panel showing how many ads and trackers, malicious files and vulnerable apps were
 * found, plus an enabled flag and a paused flag for each protection sub-feature.
 * ThreatProtectionStatistics messages replace the three counters with space-grouped number
 * strings. A file or web protection state event sets the paused flag from the event's state, then
 * asks the state manager whether the sub-feature is on. The enabled flag is true only when the
 * sub-feature is on and not paused. Vulnerability detection is never treated as paused: its
 * enabled flag comes straight from the manager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Application.Localization;
using LorbeRel.Application.UIServices.Dashboards;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.ThreatProtection.Statistics;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.ViewModels.DashboardOld.ThreatProtection
{
    public class FeatureMetricsViewModel : Screen,
        IUiEventHandler<ThreatProtectionStatistics>,
        IEventHandler<FileProtectionStateChanged>,
        IEventHandler<WebProtectionStateChanged>,
        IEventHandler<VulnerabilityDetectionStateChanged>

    {
        private readonly IDashboardThreatProtectionStateManager _threatProtectionStateManager;
        /// <summary>
        /// Counters start at "0", so the panel shows zero until the first statistics message
        /// arrives.
        /// </summary>
        private string _adsActivity = "0";
        private string _filesActivity = "0";
        private string _vulnerabilitiesActivity = "0";
        private bool _isWebProtectionOnEnabled;
        private bool _isFileProtectionOnEnabled;
        private bool _isVulnerabilityDetectionOnEnabled;
        private bool _isWebProtectionPaused;
        private bool _isFileProtectionPaused;
        private bool _isVulnerabilityDetectionPaused;
        /// <summary>
        /// True when at least one app was reported as vulnerable; set only by the statistics
        /// handler.
        /// </summary>
        private bool _isVulnerable;

        public string AdsAndTrackersActivity
        {
            get => _adsActivity;
            set
            {
                if (string.Equals(_adsActivity, value, StringComparison.Ordinal))
                {
                    return;
                }

                _adsActivity = value;
                NotifyOfPropertyChange();
            }
        }

        public string MaliciousFilesActivity
        {
            get => _filesActivity;
            set
            {
                if (string.Equals(_filesActivity, value, StringComparison.Ordinal))
                {
                    return;
                }

                _filesActivity = value;
                NotifyOfPropertyChange();
            }
        }
        public string VulnerabilitiesActivity
        {
            get => _vulnerabilitiesActivity;
            set
            {
                if (string.Equals(_vulnerabilitiesActivity, value, StringComparison.Ordinal))
                {
                    return;
                }

                _vulnerabilitiesActivity = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsWebProtectionOnEnabled
        {
            get => _isWebProtectionOnEnabled;
            set
            {
                if (_isWebProtectionOnEnabled == value)
                {
                    return;
                }

                _isWebProtectionOnEnabled = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Bindings use the property name, which differs from the name of its backing field.
        /// </summary>
        public bool IsFileProtectionEnabled
        {
            get => _isFileProtectionOnEnabled;
            set
            {
                if (_isFileProtectionOnEnabled == value)
                {
                    return;
                }

                _isFileProtectionOnEnabled = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsVulnerabilityDetectionEnabled
        {
            get => _isVulnerabilityDetectionOnEnabled;
            set
            {
                if (_isVulnerabilityDetectionOnEnabled == value)
                {
                    return;
                }

                _isVulnerabilityDetectionOnEnabled = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsWebProtectionPaused
        {
            get => _isWebProtectionPaused;
            set
            {
                if (_isWebProtectionPaused == value)
                {
                    return;
                }
                _isWebProtectionPaused = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsFileProtectionPaused
        {
            get => _isFileProtectionPaused;
            set
            {
                if (_isFileProtectionPaused == value)
                {
                    return;
                }
                _isFileProtectionPaused = value;
                NotifyOfPropertyChange();
            }
        }
        public bool IsVulnerabilityDetectionPaused
        {
            get => _isVulnerabilityDetectionPaused;
            set
            {
                if (_isVulnerabilityDetectionPaused == value)
                {
                    return;
                }
                _isVulnerabilityDetectionPaused = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsVulnerable
        {
            get => _isVulnerable;
            set
            {
                if (_isVulnerable == value)
                {
                    return;
                }
                _isVulnerable = value;
                NotifyOfPropertyChange();
            }
        }

        public FeatureMetricsViewModel(IDashboardThreatProtectionStateManager threatProtectionStateManager)
        {
            _threatProtectionStateManager = threatProtectionStateManager;
        }

        public async Task Handle(ThreatProtectionStatistics message, CancellationToken cancellationToken)
        {
            // Each count is formatted by SpaceSeparatedNumberString; for example, 1234567 becomes
            // "1 234 567".
            AdsAndTrackersActivity = SpaceSeparatedNumberString(message.WebProtectionCount);
            MaliciousFilesActivity = SpaceSeparatedNumberString(message.FileProtectionCount);
            VulnerabilitiesActivity = SpaceSeparatedNumberString(message.VulnerabilityDetectionAppsCount);
            // A count of zero clears the flag; any positive count sets it.
            IsVulnerable = message.VulnerabilityDetectionAppsCount > 0;

            // The method does no asynchronous work; this await only completes the async signature.
            await Task.CompletedTask;
        }

        private static string SpaceSeparatedNumberString(int number)
        {
            // Formats with the app culture's number settings, but with the group separator
            // replaced by a space. The separator is assigned on the culture's NumberFormat object
            // itself, not on a copy made here.
            var listItemFormatInfo = AppCultureProvider.Culture.NumberFormat;
            listItemFormatInfo.NumberGroupSeparator = " ";
            // "N0" inserts group separators and shows no decimal digits.
            return number.ToString("N0", listItemFormatInfo);
        }

        public async Task Handle(FileProtectionStateChanged notification, CancellationToken cancellationToken)
        {
            // The paused flag comes from the event's state before the manager is queried. Example:
            // with DisabledTemporaryByUser, paused is true, so enabled ends up false even if the
            // manager reports the sub-feature on.
            IsFileProtectionPaused = IsSubFeaturePaused(notification.State);
            var isSubfeatureOn = await _threatProtectionStateManager.IsSubFeatureOn(ThreatProtectionFeatureType.FileProtection);
            IsFileProtectionEnabled = isSubfeatureOn && !IsFileProtectionPaused;
        }

        public async Task Handle(WebProtectionStateChanged notification, CancellationToken cancellationToken)
        {
            IsWebProtectionPaused = IsSubFeaturePaused(notification.State);
            var isSubfeatureOn = await _threatProtectionStateManager.IsSubFeatureOn(ThreatProtectionFeatureType.WebProtection);
            IsWebProtectionOnEnabled= isSubfeatureOn && !IsWebProtectionPaused;
        }

        public async Task Handle(VulnerabilityDetectionStateChanged notification, CancellationToken cancellationToken)
        {
            // The event's state is ignored here. The paused flag is always cleared and the enabled
            // flag mirrors the manager alone.
            IsVulnerabilityDetectionPaused = false;
            IsVulnerabilityDetectionEnabled = await _threatProtectionStateManager.IsSubFeatureOn(ThreatProtectionFeatureType.VulnerabilityDetection);
        }

        /// <summary>
        /// Only the two temporary-disable states count as paused; Enabled, Disabled and any other
        /// state return false.
        /// </summary>
        private static bool IsSubFeaturePaused(ThreatProtectionFeatureState state)
        {
            return state
                is ThreatProtectionFeatureState.DisabledTemporaryByUser
                or ThreatProtectionFeatureState.DisabledTemporaryByTillReenable;
        }
    }
}
