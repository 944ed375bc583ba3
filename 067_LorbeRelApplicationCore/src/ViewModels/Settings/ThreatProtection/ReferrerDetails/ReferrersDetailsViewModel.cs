/*
 * Shows one referrer's detected trackers in a popup, grouped by threat category in collapsible
 * groups. The user can allow or block the whole referrer or individual trackers. InitWithReferer
 * stores the referrer, derives IsWhitelisted from its blocked flag and starts Update. Update has
 * the URL protection service fill the trackers, copies them into AllItems and rebuilds
 * ItemsGroups. Changes go through the service, then reload or re-derive state and publish
 * UpdateReferrersListMessage so the main list refreshes. Filter-state messages from the main list
 * keep IsWhitelisted in step for the same referrer id.
 */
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
    public class ReferrersDetailsViewModel : Screen, IHandle<ThreatProtectionReferrerFilterStateChangedFromMainList>
    {
        private Referrer _referrerModel;

        /// <summary>
        /// True when the whole referrer is allowed. While it is true, ToggleExpanded leaves every
        /// group as it is.
        /// </summary>
        private bool _isWhitelisted;
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;
        private readonly IUrlProtectionService _service;
        public Referrer Referrer { get; private set; }
        public bool IsWhitelisted
        {
            get => _isWhitelisted;
            set => Set(ref _isWhitelisted, value);
        }

        public string ItemName => _referrerModel.Name;
         

        /// <summary>
        /// Reads AllItems. The view sees a new value only when Update raises its notification.
        /// </summary>
        public bool IsAnyAllowed => AllItems.Any(x => x.IsAllowlisted);

        public BindableCollection<DetectedUrl> AllItems = new BindableCollection<DetectedUrl>();

        public ObservableCollection<TrackersGroupModel> ItemsGroups { get; } = new ObservableCollection<TrackersGroupModel>();

        public ReferrersDetailsViewModel(
            IMessagingBus messagingBus,
            IEventFacade eventFacade,
            IUrlProtectionService service)
        {
            _messagingBus = messagingBus;
            _eventFacade = eventFacade;
            _service = service;

            _eventFacade.Subscribe(this);
        }

        protected override Task OnDeactivateAsync(bool close, System.Threading.CancellationToken cancellationToken)
        {
            // Tells listeners that this referrer's popup closed. It reads _referrerModel, so
            // InitWithReferer must have run first.
            _eventFacade.PublishOnUIThreadAsync(new WebPopupCloseMessage { Id = _referrerModel.Id });
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        public async Task InitWithReferer(Referrer referrer)
        {
            _referrerModel = referrer;
            // IsWhitelisted is the inverse of the referrer's blocked flag.
            IsWhitelisted = !_referrerModel.IsBlocked;
            SetReferer(_referrerModel);
        }
        public async Task SetReferer(Referrer referrer)
        {
            Referrer = referrer;
            Update();
        }
        public void Close()
        {
            TryCloseAsync();
        }
        public async Task MarkAllAsBlocked()
        {
            // Blocks every tracker of the referrer, then reloads the list without awaiting the
            // reload.
            await _service.SetAllTrackersState(_referrerModel, false);
            Update();
        }

        public void ToggleExpanded(TrackersGroupModel targetGroup)
        {
            if (_isWhitelisted)
            {
                return;
            }
            foreach (var group in ItemsGroups)
            {
                // Groups are matched by GroupKey, the category's string form, rather than by
                // instance, so a group passed in from an earlier rebuild still finds its
                // replacement.
                if (group.GroupKey == targetGroup.GroupKey)
                {
                    group.GroupExpanded = !group.GroupExpanded;
                }
            }
        }

        public async Task SwitchState(DetectedUrl url)
        {
            url.IsAllowlisted = !url.IsAllowlisted;
            await _service.SetAllowlistedState(url, url.IsAllowlisted);

            await Update();
            await _eventFacade.PublishOnUIThreadAsync(new UpdateReferrersListMessage());

            await _messagingBus.RaiseEvent(new ThreatProtectionReferrerDetailsNotification(url.IsAllowlisted ? AnalyticsTranslations.Enabled : AnalyticsTranslations.Disabled, url.ThreatCategory.GetAnalyticsDescription()));
        }

        public Task HandleAsync(ThreatProtectionReferrerFilterStateChangedFromMainList message, System.Threading.CancellationToken token)
        {
            if (_referrerModel != null && message.Id == _referrerModel.Id)
            {
                // Here IsWhitelisted takes the message's Allowed flag directly. Messages for other
                // referrer ids are ignored.
                _isWhitelisted = message.Allowed;
                NotifyOfPropertyChange(nameof(IsWhitelisted));
            }

            return Task.CompletedTask;
        }

        public void Focus()
        {
            var view = GetView() as Window;
            view?.Activate();
        }

        public async Task AllowReferrer()
        {
            await ToggleReferrer(true);
        }
        public async Task BlockReferrer()
        {
            await ToggleReferrer(false);
        }

        private async Task ToggleReferrer(bool allow)
        {
            if (allow)
            {
                await _service.AllowReferrer(_referrerModel);
            }
            else
            {
                await _service.BlockReferrer(_referrerModel);
            }

            // Re-reads the blocked flag after the service call, so the toggle shows whatever state
            // the service left on the referrer.
            IsWhitelisted = !_referrerModel.IsBlocked;

            await _eventFacade.PublishOnUIThreadAsync(new UpdateReferrersListMessage());
        }


        private async Task Update()
        {
            await _service.FillWithDetectedUrls(Referrer);

            AllItems.Clear();
            AllItems.AddRange(Referrer.DetectedTrackers);

            NotifyOfPropertyChange(nameof(IsAnyAllowed));

            FilterByCategory();
        }

        private void FilterByCategory()
        {
            var filtered = AllItems.ToList(); 
                
            ItemsGroups.Clear();
            var items = filtered.GroupBy(l => l.ThreatCategory).OrderBy(l => l.Key).ToList();
            foreach (var item in items)
            {
                var group = new TrackersGroupModel();
                foreach (var t in item.OrderByDescending(x => x.Id))
                {
                    group.Trackers.Add(t);
                }

                // GroupKey is what ToggleExpanded compares when it looks for the group to flip.
                group.GroupKey = item.Key.ToString();
                // A group of 150 trackers is named "<category>: Showing latest 100 threats", and a
                // group of 40 is named "<category>: 40".
                if (group.Trackers.Count > 100)
                {
                    group.GroupName = $"{item.Key}: Showing latest 100 threats";
                }
                else
                {
                    group.GroupName = $"{item.Key}: {group.Trackers.Count}";
                }

                ItemsGroups.Add(group);
            }
        }
    }
}
