/*
 * Fallback content for the notification popup: the public constructor gives the translated
 * no-new-notifications text with a bell image, while subclasses pass their own text and image.
 */
namespace LorbeRel.Application.Core.ViewModels.Header
{
    public class DefaultInAppNotification
    {
        public DefaultInAppNotification()
        {
            Description = LorbeRel.Resources.Properties.Translations.NoNewNotificationsText;
            ImagePath = @"\..\..\Resources\Assets\Images\bell.png";
        }

        protected DefaultInAppNotification(string description, string imagePath)
        {
            Description = description;
            ImagePath = imagePath;
        }

        public string ImagePath { get; }
        public string Description { get; }
    }
}
