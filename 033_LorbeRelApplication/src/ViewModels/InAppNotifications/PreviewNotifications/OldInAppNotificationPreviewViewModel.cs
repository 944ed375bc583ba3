/*
 * Turns an interactive in-app notification into a bindable preview. The constructor first lets the
 * fallback provider patch the notification data, then copies the title, body, icon, action text
 * and action availability into properties that raise change notifications. ExecuteAction starts
 * the notification's action without waiting and publishes a clear message carrying the message id.
 * ChangeStateToShown runs the close action before awaiting the change to Shown. ToString combines
 * a translated prefix with the title and message.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Application.ViewModels.InAppNotifications.Models;
using Caliburn.Micro;
using LorbeRel.Core.Models.InAppNotifications;
using System;
using LorbeRel.Resources;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;
using IInAppNotificationImageFallbackProvider = LorbeRel.Application.Core.ViewModels.InAppNotifications.IInAppNotificationImageFallbackProvider;

namespace LorbeRel.Application.ViewModels.InAppNotifications.PreviewNotifications;

public class OldInAppNotificationPreviewViewModel : PropertyChangedBase
{
    private readonly InteractiveInAppNotification _interactiveInAppNotification;
    private readonly IEventFacade _eventFacade;
    private string _image;
    private bool _isImageSvg;
    private string _title;
    private string _message;
    private bool _actionAvailable;
    private string _actionButtonText;
    private bool _actionEnabled;

    public OldInAppNotificationPreviewViewModel(InteractiveInAppNotification interactiveInAppNotification, IInAppNotificationImageFallbackProvider imageFallbackProvider, IEventFacade eventFacade)
    {
        _interactiveInAppNotification = interactiveInAppNotification;
        _eventFacade = eventFacade;
        // This is called before the icon is read below, so an icon the provider places into
        // NotificationData is the one that ends up displayed.
        imageFallbackProvider.ReplaceIconWithFallbackIfMissing(_interactiveInAppNotification.NotificationData);

        Title = _interactiveInAppNotification.Title;
        Message = _interactiveInAppNotification.Body;
        // If AppNotification or its icon is missing, the image becomes an empty string rather than
        // null.
        Image = _interactiveInAppNotification.NotificationData.AppNotification?.Icon ?? "";
        IsImageSvg = _interactiveInAppNotification.NotificationData.AppNotification?.IsImageSvg ?? false;
        ActionButtonText = _interactiveInAppNotification.ActionText ?? "";
        ActionEnabled = true;

        // The lifted comparison gives false when AppNotification or Actions is null. The action is
        // available only with one or more entries: a null list or a Count of 0 both yield false.
        ActionAvailable = _interactiveInAppNotification.NotificationData.AppNotification?.Actions?.Count > 0;
    }

    public string Image
    {
        get => _image;
        set
        {
            if (string.Equals(_image, value, StringComparison.Ordinal))
            {
                return;
            }

            _image = value;
            NotifyOfPropertyChange(nameof(Image));
        }
    }

    public bool IsImageSvg
    {
        get => _isImageSvg;
        set
        {
            if (_isImageSvg == value)
            {
                return;
            }

            _isImageSvg = value;
            NotifyOfPropertyChange(nameof(IsImageSvg));
        }
    }

    public string Title
    {
        get => _title;
        set
        {
            if (string.Equals(_title, value, StringComparison.Ordinal))
            {
                return;
            }

            _title = value;
            NotifyOfPropertyChange(nameof(Title));
        }
    }

    public string Message
    {
        get => _message;
        set
        {
            if (string.Equals(_message, value, StringComparison.Ordinal))
            {
                return;
            }

            _message = value;
            NotifyOfPropertyChange(nameof(Message));
        }
    }

    public bool ActionAvailable
    {
        get => _actionAvailable;
        set
        {
            if (_actionAvailable == value)
            {
                return;
            }

            _actionAvailable = value;
            NotifyOfPropertyChange(nameof(ActionAvailable));
        }
    }

    public string ActionButtonText
    {
        get => _actionButtonText;
        set
        {
            if (string.Equals(_actionButtonText, value, StringComparison.Ordinal))
            {
                return;
            }

            _actionButtonText = value;
            NotifyOfPropertyChange(nameof(ActionButtonText));
        }
    }

    public bool ActionEnabled
    {
        get => _actionEnabled;
        set
        {
            if (_actionEnabled == value)
            {
                return;
            }

            _actionEnabled = value;
            NotifyOfPropertyChange(nameof(ActionEnabled));
        }
    }

    public void ExecuteAction(InAppInteractiveNotificationClickedSource type)
    {
        // Without an available action, a click is ignored: nothing runs and no clear message goes
        // out.
        if (!ActionAvailable)
        {
            return;
        }

        // The task is handed to SafeIgnore rather than awaited, so the clear message below is
        // published before the action completes.
        _interactiveInAppNotification.ExecuteNotificationAction(type).SafeIgnore();
        _eventFacade.PublishAndForget(new InAppNotificationPreviewClearMessage(_interactiveInAppNotification.NotificationData.MessageId));
    }

    public async Task ChangeStateToShown()
    {
        // The close action runs synchronously first, and the state change to Shown is awaited
        // after it.
        _interactiveInAppNotification.ExecuteNotificationCloseAction();
        await _interactiveInAppNotification.ChangeNotificationState(InAppNotificationState.Shown);
    }

    public override string ToString()
    {
        // With prefix P, title "Saved" and message "Done", this returns "P Saved, Done.". A null
        // title or message becomes empty text.
        return NotificationAutomation.GetNameCore(Title, Message);
    }

    private static class NotificationAutomation
    {
        public static string GetNameCore(string title, string message)
        {
            return $"{TranslationKeys.NotificationAutomationNamePrefix.GetEnumValue()} {title}, {message}.";
        }
    }
}
