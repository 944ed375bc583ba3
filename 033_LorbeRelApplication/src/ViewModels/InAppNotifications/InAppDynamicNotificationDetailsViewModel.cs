/*
 * Shows an in-app notification whose body is built from dynamic content, and turns clicks on its
 * dynamic buttons into analytics events and close requests. The content is mapped once at
 * initialization. A handler for InAppNotificationsDynamicButtonClicked is subscribed on activation
 * and removed on deactivation. A click publishes a
 * NotificationCenterInteractiveNotificationButtonClicked event carrying the time since
 * construction. When the button asks for it, the click also sets _shouldClose and requests a
 * container close, so the deactivation that follows does not also publish
 * InAppNotificationDetailsClosed. The fixed primary and secondary action members always report no
 * actions.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Popups;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;
using LorbeRel.Application.ViewModels.InAppNotifications.DynamicModels;


namespace LorbeRel.Application.ViewModels.InAppNotifications;

    public class InAppDynamicNotificationDetailsViewModel : Screen, IInAppNotificationDetails
    {
        private readonly IEventFacade _eventFacade;
        private readonly IDateTimeProvider _dateTimeProvider;
        /// <summary>
        /// Captured once in the constructor from the injected provider, so every time gap is
        /// measured from construction, not from each activation.
        /// </summary>
        private readonly DateTime? _activationTime;
        /// <summary>
        /// Set only when a dynamic button closes the window and never reset, so no later
        /// deactivation of this screen publishes a closed event.
        /// </summary>
        private bool _shouldClose;

        [Obsolete("Cannot yet remove, because it is required by an interface, which is used in old implementation as well.")]
        public InAppNotificationData NotificationData { get; }

        private DynamicContent? mainBodyContent;
        public DynamicContent? DynamicContent
        {
            get => mainBodyContent;
            private set
            {
                // Skips the change notification when the mapped content equals the current one.
                if (Equals(mainBodyContent, value))
                {
                    return;
                }
                mainBodyContent = value;
                NotifyOfPropertyChange(nameof(DynamicContent));
            }
        }

        /// <summary>
        /// With both flags false the container's FooterLayoutType evaluates to NONE, so dynamic
        /// notifications get no CTA footer.
        /// </summary>
        public bool PrimaryActionExists => false;

        public bool SecondaryActionExists => false;

        public InAppNotificationAction? PrimaryAction => null;

        public InAppNotificationAction? SecondaryAction => null;

        /// <summary>
        /// No-op, because dynamic notifications have no fixed actions; their buttons arrive as
        /// InAppNotificationsDynamicButtonClicked events handled below.
        /// </summary>
        public Task RaisePrimaryActionEvent()
        {
            return Task.CompletedTask;
        }

        public Task RaiseSecondaryActionEvent()
        {
            return Task.CompletedTask;
        }

        public InAppDynamicNotificationDetailsViewModel(InAppNotificationData notificationData, IEventFacade eventFacade, IDateTimeProvider dateTimeProvider)
        {
            NotificationData = notificationData;
            _eventFacade = eventFacade;
            _dateTimeProvider = dateTimeProvider;
            _activationTime = _dateTimeProvider.UtcNow;
            _shouldClose = false;
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // A missing AppNotification passes null to the mapper. Mapping here rather than in the
            // constructor means it runs on the first activation of the screen only.
            DynamicContent = DynamicTypesMapper.MapDynamicContent(NotificationData.AppNotification?.DynamicMainBodyContent, _eventFacade);
            return base.OnInitializeAsync(cancellationToken);
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The subscription starts on every activate and ends on every deactivate, so a screen
            // activated again handles dynamic buttons again.
            _eventFacade.Subscribe<InAppNotificationsDynamicButtonClicked>(Handle);
            return base.OnActivateAsync(cancellationToken);
        }

        protected async override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            _eventFacade.Unsubscribe<InAppNotificationsDynamicButtonClicked>(Handle);
            if (!_shouldClose)
            {
                // Skipped when a dynamic button already closed the window, so a CTA close reports
                // only the click and not a plain close as well.
                await _eventFacade.PublishAsync(new InAppNotificationDetailsClosed(NotificationData, GetActiveTimeGap()), cancellationToken);
            }
        }

        private TimeSpan GetActiveTimeGap()
        {
            // Subtraction binds before ??, so this is (now minus activation) ?? zero, and the
            // result is null only if _activationTime were null. Example: activation at 10:00:00
            // and now 10:00:45 give 45 seconds.
            return _dateTimeProvider.UtcNow - _activationTime ?? default;
        }

        public async Task Handle(InAppNotificationsDynamicButtonClicked notification, CancellationToken cancellationToken)
        {
            // The button text fills both text fields of the action and the third field is empty;
            // the action type marks it as a dynamic button.
            await _eventFacade.PublishAsync(
                new NotificationCenterInteractiveNotificationButtonClicked(
                    notification.AnalyticsKey,
                    NotificationData,
                    InAppInteractiveNotificationClickedSource.Cta,
                    GetActiveTimeGap(),
                    new InAppNotificationAction(
                        notification.ButtonText,
                        notification.ButtonText,
                        string.Empty,
                        notification.DeepLink,
                        InAppNotificationActionType.DynamicNotificationButton
                ))
            , cancellationToken);

            if (notification.CloseWindowAfterExecution)
            {
                // Must be set before the request: PublishAndForget does not wait, and the close it
                // triggers deactivates this screen, which reads the flag.
                _shouldClose = true;
                _eventFacade.PublishAndForget(new InAppnotificationDetailsContainerCloseRequest(), cancellationToken);
            }
        }
    }
