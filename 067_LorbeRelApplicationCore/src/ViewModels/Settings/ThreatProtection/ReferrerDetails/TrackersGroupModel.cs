/*
 * Holds one category group of detected trackers for the referrer details lists: a key for matching
 * groups, a display name, the trackers and an expanded flag. The flag starts out true and notifies
 * the view whenever it is toggled.
 */
using System.Collections.ObjectModel;
using Caliburn.Micro;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.ReferrerDetails
{
    public class TrackersGroupModel : PropertyChangedBase
    {
        private bool _groupExpanded = true;
        public string GroupKey { get; set; }
        public string GroupName { get; set; }

        public bool GroupExpanded
        {
            get => _groupExpanded;
            set => Set(ref _groupExpanded, value);
        }

        public ObservableCollection<DetectedUrl> Trackers { get; set; } = new ObservableCollection<DetectedUrl>();
    }   
}
