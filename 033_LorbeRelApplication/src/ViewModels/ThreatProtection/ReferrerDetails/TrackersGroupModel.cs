/*
 * Bindable group of detected tracker URLs: a key, a display name, an expanded flag and the
 * trackers list. Each property raises a change notification only when its value actually changes.
 * ReferrersDetailsViewModel creates these while grouping, matches them by GroupKey to keep the
 * expanded state, and fills Trackers one item at a time.
 */
using System.Collections.ObjectModel;

namespace LorbeRel.Application.ViewModels.ThreatProtection.ReferrerDetails
{
    using Caliburn.Micro;

    using LorbeRel.Core.Models.ThreatProtection;

    public class TrackersGroupModel : PropertyChangedBase
    {
        private string _groupKey;
        private string _groupName;
        /// <summary>
        /// New groups start expanded unless an earlier state for the same key is restored.
        /// </summary>
        private bool _groupExpanded = true;
        private ObservableCollection<DetectedUrl> _trackers = new ObservableCollection<DetectedUrl>();
        public string GroupKey
        {
            get => _groupKey;
            set
            {
                // Ordinal comparison, so keys that differ only in case count as different.
                if (string.Equals(_groupKey, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _groupKey = value;
                NotifyOfPropertyChange(nameof(GroupKey));
            }
        }

        public string GroupName
        {
            get => _groupName;
            set
            {
                if (string.Equals(_groupName, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _groupName = value;
                NotifyOfPropertyChange(nameof(GroupName));
            }
        }

        public bool GroupExpanded
        {
            get => _groupExpanded;
            set
            {
                if (_groupExpanded == value)
                {
                    return;
                }

                _groupExpanded = value;
                NotifyOfPropertyChange(nameof(GroupExpanded));
            }
        }

        /// <summary>
        /// Replacing the whole collection raises this notification; adding to it raises only the
        /// collection's own change events.
        /// </summary>
        public ObservableCollection<DetectedUrl> Trackers
        {
            get => _trackers;
            set
            {
                if (Equals(_trackers, value))
                {
                    return;
                }

                _trackers = value;
                NotifyOfPropertyChange(nameof(Trackers));
            }
        }
    }
}
