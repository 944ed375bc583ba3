/*
 * Pairs a tracker type with its display text; both setters use Caliburn.Micro's Set, which raises
 * a property-change notification only when the new value differs.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.ReferrerDetails
{
    public class TrackerTypeWithDisplayName : PropertyChangedBase
    {
        private string _displayName;
        private TrackersTypes _type;

        public TrackersTypes Type
        {
            get => _type;
            set => Set(ref _type, value);
        }

        public string DisplayName
        {
            get => _displayName;
            set => Set(ref _displayName, value);
        }
    }
}
