/*
 * Popup view model for one web referrer. It shows the referrer's detected tracker URLs grouped by
 * threat category and lets the user allow or block single URLs, all trackers, or the whole
 * referrer. InitWithReferer must run first. Each state change goes through IWebProtectionService,
 * after which Update refills the URLs, syncs AllItems and rebuilds ItemsGroups. Rebuilds add
 * trackers one at a time with short delays, and a version counter stops a rebuild that a newer one
 * has overtaken.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Localization;
using LorbeRel.Resources;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection.WebProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.ThreatProtection.ReferrerDetails
{
    public class ReferrersDetailsViewModel : Screen, IDisposable
    {
        private readonly IEventFacade _eventFacade;

        private readonly IWebProtectionService _service;

        private readonly ITranslationProvider _translationProvider;

        /// <summary>
        /// Holds the negation of the referrer's IsBlocked flag; while it is true, groups cannot be
        /// expanded or collapsed.
        /// </summary>
        private bool _isWhitelisted;

        private Referrer _referrer;

        /// <summary>
        /// Set only by InitWithReferer. ItemName, OnDeactivateAsync, MarkAllAsBlocked and the allow
        /// and block actions all read it, so they need that call to have run.
        /// </summary>
        private Referrer _referrerModel;

        /// <summary>
        /// Incremented at the start of each FilterByCategory run; a run that later sees a different
        /// value stops adding trackers.
        /// </summary>
        private int _filterVersion;

        public bool IsWhitelisted
        {
            get => _isWhitelisted;
            set
            {
                if (_isWhitelisted == value)
                {
                    return;
                }

                _isWhitelisted = value;
                NotifyOfPropertyChange(nameof(IsWhitelisted));
            }
        }

        /// <summary>
        /// The getter reads the translation directly and the setter only raises a notification;
        /// HandleLanguageChanged raises it after a language switch.
        /// </summary>
        public string ShowingLastText
        {
            get => TranslationKeys.WebProtectionDetailPopupListShowingLastItems.GetValue();
            set
            {
                if (string.Equals(ShowingLastText, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange(nameof(ShowingLastText));
            }
        }

        public Referrer Referrer
        {
            get => _referrer;
            private set
            {
                if (Equals(_referrer, value))
                {
                    return;
                }

                _referrer = value;
                NotifyOfPropertyChange(nameof(Referrer));
            }
        }

        public string ItemName => _referrerModel.Name;

        /// <summary>
        /// Recomputed on every read. Update raises its notification after refreshing AllItems,
        /// because a collection change alone does not notify this property.
        /// </summary>
        public bool IsAnyAllowed => AllItems.Any(x => x.IsAllowlisted);

        public BindableCollection<DetectedUrl> AllItems = new BindableCollection<DetectedUrl>();

        public BindableCollection<TrackersGroupModel> ItemsGroups { get; } = new BindableCollection<TrackersGroupModel>();

        public ReferrersDetailsViewModel(
            IEventFacade eventFacade,
            IWebProtectionService service,
            ITranslationProvider translationProvider)
        {
            _eventFacade = eventFacade;
            _service = service;
            _translationProvider = translationProvider;
            // Applies the current language once at construction, then subscribes for later
            // changes; Dispose removes the subscription.
            HandleLanguageChanged(this, EventArgs.Empty);
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Publishes WebPopupClose with the referrer Id without awaiting it, so deactivation is
            // not held up by subscribers.
            _ = _eventFacade.PublishOnUIThreadAsync(new WebPopupClose { Id = _referrerModel.Id });
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        public async Task InitWithReferer(Referrer referrer)
        {
            _referrerModel = referrer;
            // Whitelisted state comes from the model's IsBlocked at init. After that, only
            // UpdateState and ToggleReferrer change it.
            IsWhitelisted = !_referrerModel.IsBlocked;
            await SetReferer(_referrerModel);
        }

        public async Task SetReferer(Referrer referrer)
        {
            Referrer = referrer;
            await Update();
        }

        public void Close()
        {
            _eventFacade.Publish(new WebProtectionDetailsCloseClicked()).SafeIgnore();
            TryCloseAsync();
        }

        public async Task MarkAllAsBlocked()
        {
            _eventFacade.Publish(new WebProtectionBlockAllowedItemsClicked()).SafeIgnore();
            await _service.SetAllTrackersState(_referrerModel, false);
            await Update();
        }

        public void ToggleExpanded(TrackersGroupModel targetGroup)
        {
            // Group expansion is frozen while the referrer is allowlisted.
            if (IsWhitelisted)
            {
                return;
            }

            foreach (TrackersGroupModel groupItem in ItemsGroups)
            {
                // Matches by GroupKey rather than by reference and toggles every group with that
                // key.
                if (groupItem.GroupKey == targetGroup.GroupKey)
                {
                    groupItem.GroupExpanded = !groupItem.GroupExpanded;
                }
            }
        }

        public async Task SwitchState(DetectedUrl url)
        {
            // The flag is flipped locally before the service call, so the event matches the new
            // state. Turning allowlisting on publishes the allow event; turning it off publishes
            // the block event.
            url.IsAllowlisted = !url.IsAllowlisted;
            if (url.IsAllowlisted)
            {
                _eventFacade.Publish(new WebProtectionAllowURLClicked()).SafeIgnore();
            }
            else
            {
                _eventFacade.Publish(new WebProtectionBlockURLClicked()).SafeIgnore();
            }

            await _service.SetAllowlistedState(url, url.IsAllowlisted);
            await Update();
            // Other views are told to refresh the referrer list only after the detail groups have
            // been rebuilt.
            await _eventFacade.PublishOnUIThreadAsync(new UpdateReferrersList());
        }

        public void UpdateState(bool isBlocked)
        {
            IsWhitelisted = !isBlocked;
        }

        public async Task AllowReferrer()
        {
            _eventFacade.Publish(new WebProtectionAllowEverythingClicked()).SafeIgnore();
            await ToggleReferrer(allow: true);
        }

        public async Task BlockReferrer()
        {
            _eventFacade.Publish(new WebProtectionBlockEverythingClicked()).SafeIgnore();
            await ToggleReferrer(allow: false);
        }

        private async Task ToggleReferrer(bool allow)
        {
            if (allow)
            {
                await _service.AllowReferrer(_referrerModel.Id);
            }
            else
            {
                await _service.BlockReferrer(_referrerModel.Id);
            }

            // Reads IsBlocked from the model given to InitWithReferer once the service call
            // finishes, then refreshes the lists and asks the referrer list to update.
            IsWhitelisted = !_referrerModel.IsBlocked;
            await Update();
            await _eventFacade.PublishOnUIThreadAsync(new UpdateReferrersList());
        }

        private async Task Update()
        {
            // The service fills Referrer first, and AllItems is then updated from its
            // DetectedTrackers, so the grouping below sees the refreshed list.
            await _service.FillWithDetectedUrls(Referrer);
            AllItems.Update(Referrer.DetectedTrackers);
            NotifyOfPropertyChange(nameof(IsAnyAllowed));
            await FilterByCategory();
        }

        private async Task FilterByCategory()
        {
            var version = ++_filterVersion;
            // Works on a snapshot, so changes to AllItems during the awaited delays do not disturb
            // this run's enumeration.
            var allItems = AllItems.ToList();

            // Remembers each group's expanded state by key before clearing. A rebuild therefore
            // keeps collapsed groups collapsed, and new keys get the model default.
            var expandedStates = ItemsGroups.ToDictionary(x => x.GroupKey, y => y.GroupExpanded);
            ItemsGroups.Clear();

            // One group per ThreatCategory, ordered by category value.
            var items = from l in allItems
                        group l by l.ThreatCategory
                into g
                        orderby g.Key
                        select g;

            foreach (var categoryGroup in items)
            {
                TrackersGroupModel groupVm = new TrackersGroupModel();
                groupVm.GroupKey = categoryGroup.Key.ToString();
                // The None category uses the default translation; every other category uses its
                // plural form.
                var categoryName = categoryGroup.Key == BlockableCategory.None
                    ? LorbeRel.Core.Extensions.TranslationKeysExtensions.GetTranslation(categoryGroup.Key)
                    : LorbeRel.Core.Extensions.TranslationKeysExtensions.GetTranslation(categoryGroup.Key, GroupNameTranslationType.Plural);
                if (expandedStates.ContainsKey(groupVm.GroupKey))
                {
                    groupVm.GroupExpanded = expandedStates[groupVm.GroupKey];
                }

                // Groups of 100 or more show the ShowingLastText label instead of a count. For
                // example, 150 trackers in a category give the name, a colon and that text, while
                // 40 give "Name: 40". The None category always shows its count.
                if (categoryGroup.Count() >= 100 && categoryGroup.Key != BlockableCategory.None)
                {
                    groupVm.GroupName = $"{categoryName}: {ShowingLastText}";
                }
                else
                {
                    groupVm.GroupName = $"{categoryName}: {categoryGroup.Count()}";
                }

                ItemsGroups.Add(groupVm);

                var groupRef = ItemsGroups.First(x => x.GroupKey == groupVm.GroupKey);

                // Trackers are added highest Id first, one per iteration, with a 1 ms delay that
                // yields between additions. If another FilterByCategory starts meanwhile,
                // _filterVersion moves on and this run returns. By then the newer run has already
                // cleared and is refilling ItemsGroups.
                foreach (var trackerItem in categoryGroup.OrderByDescending(x => x.Id))
                {
                    groupRef.Trackers.Add(trackerItem);
                    await Task.Delay(1);
                    if (version != _filterVersion)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only the ShowingLastText binding is refreshed; existing group names keep their old text
        /// until the next Update rebuilds them.
        /// </summary>
        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(ShowingLastText));
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
