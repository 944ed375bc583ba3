/*
 * A restart-to-update notification with fixed translated texts and install image; the manager
 * restarts the service and app when this type is clicked, and the popup reports when it is shown.
 */
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Header
{
    public sealed class RestartToUpdateInAppNotification : InteractiveInAppNotification
    {
        public RestartToUpdateInAppNotification(IMessagingBus messagingBus): this(Translations.RestartForUpdateNotificationTitle,
             Translations.RestartForUpdateNotificationDescription, Translations.RestartForUpdateNotificationActionText, messagingBus, @"\..\Resources\Assets\Images\install-update.png")
        {
        }
        
        private RestartToUpdateInAppNotification(string title, string description, string actionText, IMessagingBus messagingBus, string imagePath): base(title, description, actionText, messagingBus, imagePath)
        {
        }
    }
}
