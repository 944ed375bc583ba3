/*
 * Shows one referrer's detected trackers in a popup window, grouped by threat category, with a
 * filter for all or only allowlisted trackers. InitWithReferer stores the referrer and starts
 * Update. Update has the URL protection service fill the referrer's trackers, copies them into
 * Items, refreshes the derived flags and the Allowed dropdown label, then rebuilds DetectedItems
 * through FilterByDropDown. Toggling one tracker or all of them writes through the service and
 * reruns Update, and single toggles also notify the referrer list and analytics. Filter-state
 * messages from the main list update Enabled for the matching referrer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using LorbeRel.Application.Core.Models.ThreatProtection;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources.Properties;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.ReferrerDetails
{
    public class ReferrersDetailsOldViewModel : Screen, IHandle<ThreatProtectionReferrerFilterStateChangedFromMainList>
    {
        /// <summary>
        /// Set only by InitWithReferer. ItemName, MarkAllItems, deactivation and the message
        /// handler all read it, so InitWithReferer must run before any of them.
        /// </summary>
        private Referrer _referrerModel;

        private bool _enabled;
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;
        private readonly IUrlProtectionService _service;
        private TrackersTypes _trackersType;

        /// <summary>
        /// The grouped list is rebuilt right away, even when the value does not change, because
        /// FilterByDropDown runs after Set whatever Set returns.
        /// </summary>
        public TrackersTypes TrackersType
        {
            get => _trackersType;
            set
            {
                Set(ref _trackersType, value);
                FilterByDropDown();
            }
        }
        /// <summary>
        /// These flags and the count read Items, the full unfiltered list, so they do not depend on
        /// the selected filter. The view sees new values only when Update raises their change
        /// notifications.
        /// </summary>
        public bool IsAnyBlocked => Items.Any(x => x.IsAllowlisted == false);
        public bool IsAnyAllowed => Items.Any(x => x.IsAllowlisted);
        /// <summary>
        /// The Allowed filter only makes sense when at least one tracker is allowlisted, so the
        /// dropdown also requires Enabled.
        /// </summary>
        public bool IsDropdownEnabled => Enabled && IsAnyAllowed;
        public int AllowedCount => Items.Count(x => x.IsAllowlisted);

        public bool CanMarkAllAsUnblocked => IsAnyBlocked;
        public bool CanMarkAllAsBlocked => IsAnyAllowed;
        public List<TrackerTypeWithDisplayName> Types { get; set; }
       
        public Referrer Referrer { get; private set; }
        /// <summary>
        /// Replaces the referrer whose trackers are listed but leaves _referrerModel as it is, then
        /// starts Update without awaiting it.
        /// </summary>
        public async Task SetReferer(Referrer referrer)
        {
            Referrer = referrer;
            Update();
        }
        public string ItemName => _referrerModel.Name;

        public bool Enabled
        {
            get => _enabled;
            set => Set(ref _enabled, value);
        }

        /// <summary>
        /// Holds every tracker of the referrer. DetectedItems holds the grouped, filtered view that
        /// the UI binds to.
        /// </summary>
        public BindableCollection<DetectedUrl> Items = new BindableCollection<DetectedUrl>();
        public ObservableCollection<TrackersGroupModel> DetectedItems { get; } = new ObservableCollection<TrackersGroupModel>();

        public ReferrersDetailsOldViewModel(
                IMessagingBus messagingBus,
                IEventFacade eventFacade,
                IUrlProtectionService service)
        {
            _messagingBus = messagingBus;
            _eventFacade = eventFacade;
            _service = service;

            // Update looks up the Allowed entry by type to append its count, so that entry must
            // stay in this list for the count to appear.
            Types = new List<TrackerTypeWithDisplayName>
            {
                new TrackerTypeWithDisplayName {Type = TrackersTypes.All, DisplayName = Translations.ShowAll},
                new TrackerTypeWithDisplayName {Type = TrackersTypes.Allowed, DisplayName = Translations.Allowed}
            };

            // Subscribes to the event facade so HandleAsync receives filter-state changes from the
            // main referrer list.
            _eventFacade.Subscribe(this);
        }
        public async Task InitWithReferer(Referrer referrer)
        {
            _referrerModel = referrer;
            // Here Enabled mirrors the referrer's blocked flag. HandleAsync later sets it to the
            // inverse of the message's Allowed flag.
            Enabled = _referrerModel.IsBlocked;
            SetReferer(_referrerModel);
        }
       
        public void Close()
        {
            TryCloseAsync();
        }
        protected override Task OnDeactivateAsync(bool close, System.Threading.CancellationToken cancellationToken)
        {
            // Tells listeners that the popup for this referrer id has closed. It reads
            // _referrerModel, so InitWithReferer must have run first.
            _eventFacade.PublishOnUIThreadAsync(new WebPopupCloseMessage { Id = _referrerModel.Id });
            return base.OnDeactivateAsync(close, cancellationToken);
        }
        public async Task MarkAllAsBlocked()
        {
            await MarkAllItems(false);
        }

        public async Task MarkAllAsUnblocked()
        {
            await MarkAllItems(true);
        }
        /// <summary>
        /// Passing true allowlists every tracker of the referrer and passing false blocks them all.
        /// The list is then reloaded from the service without awaiting the reload.
        /// </summary>
        public async Task MarkAllItems(bool isAllowlisted)
        {
            await _service.SetAllTrackersState(_referrerModel, isAllowlisted);
            Update();
        }

        private async Task Update()
        {
            await _service.FillWithDetectedUrls(Referrer);

            Items.Clear();
            Items.AddRange(Referrer.DetectedTrackers);

            NotifyOfPropertyChange(nameof(IsAnyBlocked));
            NotifyOfPropertyChange(nameof(IsAnyAllowed));
            NotifyOfPropertyChange(nameof(IsDropdownEnabled));
            NotifyOfPropertyChange(nameof(CanMarkAllAsBlocked));
            NotifyOfPropertyChange(nameof(CanMarkAllAsUnblocked));

            // With 3 allowlisted trackers the label becomes "Allowed (3)", and with none it falls
            // back to the plain translation. TrackerTypeWithDisplayName raises change
            // notification, so the dropdown shows the new text.
            var allowed = Types.FirstOrDefault(x => x.Type == TrackersTypes.Allowed);

            if (allowed != null)
            {
                allowed.DisplayName = AllowedCount > 0 
                    ? $"{Translations.Allowed} ({AllowedCount})" 
                    : Translations.Allowed;
            }

            FilterByDropDown();

            // If the last allowlisted tracker goes away while the Allowed filter is active, the
            // filter falls back to All. The TrackersType setter then rebuilds the groups again, so
            // the list is not left empty.
            if (!IsAnyAllowed && TrackersType != TrackersTypes.All)
            {
                TrackersType = TrackersTypes.All;
                NotifyOfPropertyChange(nameof(TrackersType));
            }
        }

        private void FilterByDropDown()
        {
            var filtered = new List<DetectedUrl>();
            switch (TrackersType)
            {
                case TrackersTypes.All:
                    filtered = Items.ToList();
                    break;

                case TrackersTypes.Allowed:
                    filtered = Items.Where(l => l.IsAllowlisted).ToList();
                    break;
            }

            // Groups are ordered by category key, and trackers inside a group by descending Id.
            // For example, three filtered trackers, two in one category and one in another, give
            // two groups named "<category>: 2" and "<category>: 1".
            var items = filtered.GroupBy(l => l.ThreatCategory).OrderBy(l => l.Key);

            DetectedItems.Clear();

            foreach (var item in items)
            {
                var group = new TrackersGroupModel();
                foreach (var t in item.OrderByDescending(x => x.Id))
                {
                    group.Trackers.Add(t);
                }

                group.GroupName = $"{item.Key}: {group.Trackers.Count}";

                DetectedItems.Add(group);
            }
        }


        public async Task SwitchState(DetectedUrl url)
        {
            // The local flag is flipped first and then persisted with its new value. Update then
            // reloads the list from the service.
            url.IsAllowlisted = !url.IsAllowlisted;
            await _service.SetAllowlistedState(url, url.IsAllowlisted);

            await Update();
            // The referrer list is told to refresh after the local reload. Analytics then receives
            // the new state together with the tracker's category description.
            await _eventFacade.PublishOnUIThreadAsync(new UpdateReferrersListMessage());

            await _messagingBus.RaiseEvent(new ThreatProtectionReferrerDetailsNotification(url.IsAllowlisted ? AnalyticsTranslations.Enabled : AnalyticsTranslations.Disabled, url.ThreatCategory.GetAnalyticsDescription()));
        }

        public Task HandleAsync(ThreatProtectionReferrerFilterStateChangedFromMainList message, System.Threading.CancellationToken token)
        {
            if (_referrerModel != null && message.Id == _referrerModel.Id)
            {
                // Writes the field directly and raises the notification by hand. Enabled becomes
                // the opposite of the message's Allowed flag, and messages for other referrer ids
                // are ignored.
                _enabled = !message.Allowed;
                NotifyOfPropertyChange(nameof(Enabled));
            }

            return Task.CompletedTask;
        }

        public void Focus()
        {
            // Brings the popup window to the front. Nothing happens when the view is not a Window.
            var view = GetView() as Window;
            view?.Activate();
        }
    }
}
