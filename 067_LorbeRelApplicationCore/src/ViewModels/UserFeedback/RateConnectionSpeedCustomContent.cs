/*
 * In-app notification content that asks the user to rate connection speed using five rating
 * elements. Hovering highlights the elements up to the pointer, and leaving restores the highlight
 * to the last clicked rating. A click stores the rating and enables the notification's action. The
 * OnShow, OnIgnore, OnActionClick and OnCloseClick overrides raise analytics notifications tagged
 * with the formatted server name.
 */
using System;
using System.Collections.ObjectModel;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.ServerSpeedRating;
using LorbeRel.Core.Models.UserFeedback;
using CustomInAppNotificationContent = LorbeRel.Core.Models.InAppNotifications.CustomInAppNotificationContent;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback
{
    public class RateConnectionSpeedCustomContent : CustomInAppNotificationContent
    {
        private const int RatingElementCount = 5;

        private readonly IMessagingBus _messagingBus;
        private readonly string _serverDomainName;

        private int _selectedIndex;

        public ObservableCollection<RatingElementViewModel> StarList { get; }

        public RateConnectionSpeedCustomContent(string serverDomainName, IMessagingBus messagingBus)
        {
            _serverDomainName = serverDomainName;
            _messagingBus = messagingBus;
            StarList = new ObservableCollection<RatingElementViewModel>();
            ActionEnabled = false;

            // Elements are indexed 1 to 5, so an element's Index equals the rating it stands for
            // and the number of elements to highlight.
            for (var i = 1; i <= RatingElementCount; i++)
            {
                StarList.Add(new RatingElementViewModel { Index = i, UserFeedbackRatingElementAutomationId = $"UserFeedbackRatingElement{i}_unmarked" });
            }

            // The events are subscribed on the RatingElementViewModel type, not on the elements
            // built above, so the handlers identify the element by the RatingIndex in the event
            // arguments.
            RatingElementViewModel.MouseEntered += OnMouseEnterRatingElement;
            RatingElementViewModel.MouseLeft += OnMouseLeaveRatingElement;
            RatingElementViewModel.MouseClicked += (_, args) => OnClick(args.RatingIndex);
        }

        public override event EventHandler<bool> ActionEnabledChanged;

        public override void OnShow()
        {
            _messagingBus.RaiseEvent(new RateSpeedShownNotification(AnalyticsParameters.FormatServerName(_serverDomainName)));
        }

        public override void OnIgnore()
        {
            _messagingBus.RaiseEvent(new RateSpeedIgnoredNotification(AnalyticsParameters.FormatServerName(_serverDomainName)));
        }

        public override void OnActionClick()
        {
            // Sends whatever _selectedIndex holds, which is 0 if no element was clicked.
            _messagingBus.RaiseEvent(new ServerSpeedRatingRatedNotification(_selectedIndex, _serverDomainName));
            _messagingBus.RaiseEvent(new RateSpeedRatedNotification(_selectedIndex, AnalyticsParameters.FormatServerName(_serverDomainName)));
        }

        public override void OnCloseClick()
        {
            _messagingBus.RaiseEvent(new ServerSpeedRatingDismissedNotification());
            _messagingBus.RaiseEvent(new RateSpeedClosedNotification(AnalyticsParameters.FormatServerName(_serverDomainName)));
        }

        private void OnMouseEnterRatingElement(object sender, RatingElementEventArgs eventArgs)
        {
            // StarList is 0-based while RatingIndex is 1-based, so hovering rating 3 lights
            // positions 0, 1 and 2 and clears 3 and 4.
            for (var j = 0; j < RatingElementCount; j++)
            {
                var element = j < eventArgs.RatingIndex;
                StarList[j].RatingElement_OnHover = element;
            }
        }

        private void OnMouseLeaveRatingElement(object sender, RatingElementEventArgs eventArgs)
        {
            for (var j = 0; j < RatingElementCount; j++)
            {
                // Before any click _selectedIndex is 0, so leaving clears every element.
                var element = j < _selectedIndex;
                StarList[j].RatingElement_OnHover = element;
            }
        }

        private void OnClick(int count)
        {
            ActionEnabled = true;
            ActionEnabledChanged?.Invoke(this, ActionEnabled);
            _selectedIndex = count;
        }
    }
}
