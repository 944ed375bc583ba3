/*
 * Holds one named group of detected URLs with an expand flag that notifies bound views; GroupKey
 * and GroupName raise no change notification when reassigned.
 */
using LorbeRel.Core.Models.ThreatProtection;
using System.Collections.ObjectModel;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.ReferrerDetails
{
    public class TrackersGroupModel : Caliburn.Micro.PropertyChangedBase
    {
        public string GroupKey { get; set; }
        public string GroupName { get; set; }

        /// <summary>
        /// Groups start expanded.
        /// </summary>
        private bool _groupExpanded = true;
        public bool GroupExpanded
        {
            get => _groupExpanded;
            set => Set(ref _groupExpanded, value);
        }

        public ObservableCollection<DetectedUrl> Trackers { get; set; } = new ObservableCollection<DetectedUrl>();
    }
}
