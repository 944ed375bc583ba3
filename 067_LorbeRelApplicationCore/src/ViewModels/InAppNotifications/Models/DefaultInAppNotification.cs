/*
 * Serves as a bindable placeholder item holding a description and an image path. The public
 * constructor fills it with the translated no-notifications text and a bell image. The protected
 * constructor lets subclasses supply their own text and image.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Resources;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications.Models;

public class DefaultInAppNotification : PropertyChangedBase
{
    public DefaultInAppNotification()
    {
        Description = TranslationKeys.NoNotifications.GetValue();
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
