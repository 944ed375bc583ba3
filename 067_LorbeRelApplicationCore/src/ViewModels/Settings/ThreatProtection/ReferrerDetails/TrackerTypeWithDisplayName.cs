/*
 * Pairs a tracker filter type with the label shown in the filter dropdown. Both raise change
 * notification, so a label that is rewritten at run time, such as one with an appended count,
 * updates in the view.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.ReferrerDetails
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
