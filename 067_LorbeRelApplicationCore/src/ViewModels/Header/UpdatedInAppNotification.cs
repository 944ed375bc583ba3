/*
 * An update-installed notification with fixed translated texts and image; when clicked, the
 * manager's handler removes the newest entry and sends the interaction message but returns false
 * for this type.
 */
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Header
{
    public sealed class UpdatedInAppNotification : InteractiveInAppNotification
    {
        public UpdatedInAppNotification(IMessagingBus messagingBus): this(Translations.UpdateInstalledNotificationTitle,
            Translations.UpdateInstalledNotificationDescription, Translations.UpdateInstalledNotificationActionText, messagingBus, @"\..\Resources\Assets\Images\Updated.png")
        {
        }

        private UpdatedInAppNotification(string title, string description, string actionText, IMessagingBus messagingBus, string imagePath) : base(title, description, actionText, messagingBus, imagePath)
        {
        }
    }
}
