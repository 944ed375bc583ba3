/*
 * A notification with an action button: ExecuteAction sends this very instance over the messaging
 * bus in a clicked event, the event type InAppNotificationManager subscribes to for handling the
 * interaction.
 */
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Notifications.Other;

namespace LorbeRel.Application.Core.ViewModels.Header
{
    public class InteractiveInAppNotification : InAppNotification
    {
        private readonly IMessagingBus _messagingBus;
        public string ActionText { get; }

        public InteractiveInAppNotification(string title, string description, string actionText, IMessagingBus messagingBus, string imagePath) : base(title, description, imagePath)
        {
            _messagingBus = messagingBus;
            ActionText = actionText;
        }

        public virtual void ExecuteAction()
        {
            _messagingBus.RaiseEvent(new InAppInteractiveNotificationClickedNotification(this));
        }
    }
}
