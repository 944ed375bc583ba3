/*
 * View model for the window header. It tracks back and settings button visibility, the title,
 * which of two tab buttons is highlighted, and the notification bell with its new-item bubble. It
 * subscribes itself to event-facade messages on construction, and those messages set the
 * visibility and the title. The bubble shows only when the bell is visible and the notification
 * service reports something new. That flag is refreshed from the service on several events and
 * cleared locally when the popup opens. Each opening creates a new popup view model as the
 * conductor's active item, and a close message deactivates and closes it.
 */
using MainScreenTabViewModel = LorbeRel.Application.ViewModels.Shell.MainScreenTabViewModel;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;
using LorbeRel.Application.Core.ViewModels.Settings;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Application.Core.ViewModels.Shell.Messages;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.Map;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Header
{
    public class HeaderBarViewModel : Conductor<InAppNotificationPopupViewModel>.Collection.OneActive,
                                      IHandle<SetHeaderBackButtonVisibilityMessage>,
                                      IHandle<SetSettingsButtonVisibilityMessage>,
                                      IHandle<SetHeaderTitleMessage>,
                                      IHandle<CloseInAppNotificationPopupMessage>,
                                      IHandle<ShowInAppNotificationsBell>,
                                      IHandle<NewInAppNotificationAddedMessage>,
                                      IEventHandler<InAppNotificationUpdated>
    {
        /// <summary>
        /// Foreground for the inactive tab button, while White marks the active one.
        /// </summary>
        private const string LightBlue = "#7493c2";
        private const string White = "white";
        private readonly IEventFacade _eventFacade;
        private readonly IInAppNotificationService _inAppNotificationService;
        private string _serversForeground;
        private string _settingsForeground;
        private bool _showBackButton;
        private bool _showSettingsOption;
        private string _titleText;
        private bool _notificationButtonToggled;
        /// <summary>
        /// Element passed to the last Notifications call, used as the close command target and for
        /// the mouse-over check when the popup closes.
        /// </summary>
        private FrameworkElement _targetElement;
        /// <summary>
        /// Set when the popup closes while the mouse is over that element. The next Notifications
        /// call consumes it and then does nothing.
        /// </summary>
        private bool _closingFromHeaderButton;
        private bool _showNotificationsBell;
        private readonly IThemeManager _themeManager;
        private readonly IInAppNotificationImageFallbackProvider _inAppNotificationImageFallbackProvider;
        /// <summary>
        /// Local copy of the service's new-notification flag. Each change is followed by a
        /// notification for ShowNotificationBubble, because that property has no field of its own.
        /// </summary>
        private bool _newNotificationsAvailable = false;

        public HeaderBarViewModel(
            IEventFacade eventFacade,
            IInAppNotificationService inAppNotificationService,
            IThemeManager themeManager,
            IInAppNotificationImageFallbackProvider inAppNotificationImageFallbackProvider)
        {
            _eventFacade = eventFacade;
            _inAppNotificationService = inAppNotificationService;
            _eventFacade = eventFacade;
            _themeManager = themeManager;
            _inAppNotificationImageFallbackProvider = inAppNotificationImageFallbackProvider;
            _eventFacade?.Subscribe(this);
            // Seeds the flag so the bubble is correct before any event arrives.
            _newNotificationsAvailable = _inAppNotificationService.NewNotificationAvailable();
        }

        public bool ShowBackButton
        {
            get => _showBackButton;
            set => Set(ref _showBackButton, value);
        }

        public bool ShowSettingsOption
        {
            get => _showSettingsOption;
            set => Set(ref _showSettingsOption, value);
        }

        public string ServersForeground
        {
            get => _serversForeground;
            set => Set(ref _serversForeground, value);
        }

        public string SettingsForeground
        {
            get => _settingsForeground;
            set => Set(ref _settingsForeground, value);
        }

        public string TitleText
        {
            get => _titleText;
            set => Set(ref _titleText, value);
        }

        public bool NotificationButtonToggled
        {
            get => _notificationButtonToggled;
            set => Set(ref _notificationButtonToggled, value);
        }

        public bool ShowNotificationsBell
        {
            get => _showNotificationsBell;
            set
            {
                Set(ref _showNotificationsBell, value);

                // Re-reads the service whenever the bell visibility is assigned, even when the
                // value is unchanged, then notifies the computed bubble property.
                _newNotificationsAvailable = _inAppNotificationService.NewNotificationAvailable();
                NotifyOfPropertyChange(nameof(ShowNotificationBubble));
            }
        }

        /// <summary>
        /// For example, with new notifications but the bell hidden this is false, and it turns true
        /// only once both hold.
        /// </summary>
        public bool ShowNotificationBubble => _newNotificationsAvailable && ShowNotificationsBell;

        public void ActivateButtonByViewModelType(Type type)
        {
            // Only the main tab and settings tab types change the colors, and any other type
            // leaves both as they were.
            if (type == typeof(MainScreenTabViewModel))
            {
                ServersForeground = White;
                SettingsForeground = LightBlue;
                return;
            }

            if (type == typeof(SettingsTabViewModel))
            {
                ServersForeground = LightBlue;
                SettingsForeground = White;
            }
        }

        public async Task Close()
        {
            await _eventFacade.PublishOnUIThreadAsync(new ApplicationFocusChangedMessage(null, false, false));
            // Executes the routed close-window command with the element from the last
            // Notifications call as target, which is null if the popup was never opened.
            SystemCommands.CloseWindowCommand.Execute(this, _targetElement);
        }

        public async Task Back()
        {
            await _eventFacade.PublishOnUIThreadAsync(new MapRequestMessage());
        }

        public async Task Settings()
        {
            await _eventFacade.PublishOnUIThreadAsync(new SettingsRequestMessage());
        }

        public async Task Notifications(object target, object displayLocation)
        {
            // A click that lands on the header element just as the popup closed is swallowed once
            // here, so it does not reopen the popup right away.
            if (_closingFromHeaderButton)
            {
                _closingFromHeaderButton = false;
                return;
            }

            _targetElement = (FrameworkElement)target;
            NotificationButtonToggled = true;
            // Opening the popup clears the bubble locally without asking the service.
            _newNotificationsAvailable = false;
            NotifyOfPropertyChange(nameof(ShowNotificationBubble));
            // A fresh popup view model is built for every opening rather than reused.
            await ActivateItemAsync(
                new InAppNotificationPopupViewModel(
                    target,
                    _eventFacade,
                    _inAppNotificationService,
                    _themeManager,
                    _inAppNotificationImageFallbackProvider));
        }

        public async Task HandleAsync(SetHeaderBackButtonVisibilityMessage message, CancellationToken cancellationToken)
        {
            ShowBackButton = message.Visible;
            await Task.CompletedTask;
        }

        public async Task HandleAsync(SetSettingsButtonVisibilityMessage message, CancellationToken cancellationToken)
        {
            ShowSettingsOption = message.Visible;
            await Task.CompletedTask;
        }

        public async Task HandleAsync(SetHeaderTitleMessage message, CancellationToken cancellationToken)
        {
            TitleText = message.Title;
            await Task.CompletedTask;
        }

        public async Task HandleAsync(CloseInAppNotificationPopupMessage message, CancellationToken cancellationToken)
        {
            if (_targetElement != null)
            {
                // Without a stored element, the flag is left as it was.
                _closingFromHeaderButton = _targetElement.IsMouseOver;
            }

            // Closes the popup rather than only deactivating it, then clears the toggle state.
            await DeactivateItemAsync(ActiveItem, true, cancellationToken);
            NotificationButtonToggled = false;
        }

        public async Task HandleAsync(ShowInAppNotificationsBell message, CancellationToken cancellationToken)
        {
            ShowNotificationsBell = message.Show;

            NotifyOfPropertyChange(nameof(ShowNotificationBubble));

            await Task.CompletedTask;
        }

        public Task Handle(InAppNotificationUpdated message, CancellationToken token)
        {
            // Recomputes the flag through the service's dedicated query, leaving out the
            // notification that was just updated.
            _newNotificationsAvailable = _inAppNotificationService.NewNotificationAvailableExceptProvided(message.Notification);
            NotifyOfPropertyChange(nameof(ShowNotificationBubble));

            return Task.CompletedTask;
        }

        public Task HandleAsync(NewInAppNotificationAddedMessage message, CancellationToken cancellationToken)
        {
            OnNotificationCountChanged();

            return Task.CompletedTask;
        }

        private void OnNotificationCountChanged()
        {
            // Used by the new-notification handler, and unlike the update handler it considers all
            // notifications.
            _newNotificationsAvailable = _inAppNotificationService.NewNotificationAvailable();
            NotifyOfPropertyChange(nameof(ShowNotificationBubble));
        }
    }
}
