/*
 * Hosts the main window's feature tabs, keeps them in weight order as their availability changes,
 * and reacts to app-wide messages that switch tabs, open settings, show the feedback modal or
 * drive the notification bell. Tabs are injected as IMainScreenTab instances and sorted once by
 * Weight. InitTabs fills Items on first use, and UpdateMainScreenTabs later adds or removes each
 * tab when its Available flag flips. Both share one semaphore so that they never change Items at
 * the same time. The notification bell state comes from a single flag that is set by notification
 * messages and cleared when the popup opens.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.ToolTip;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.Models.Popups;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.ViewModels.BreachScanner;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;
using LorbeRel.Application.Core.ViewModels.Map;
using LorbeRel.Application.Core.ViewModels.Meshnet;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using LorbeRel.Application.Core.ViewModels.Settings;
using LorbeRel.Application.Core.ViewModels.Shell.Enums;
using LorbeRel.Application.Core.ViewModels.ThreatProtection;
using LorbeRel.Application.Core.ViewModels.UserFeedback;
using LorbeRel.Application.Core.ViewModels.UserFeedback.Form;
using LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Messages.DefaultTab;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.Map;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Shell
{
    public class MainScreenTabViewModel :
        Conductor<IMainScreenTab>.Collection.OneActive,
        IMainScreen<Screen>,
        IHandle<FeatureAvailabilityChanged>,
        IHandle<ShouldMeshnetBeShownChanged>,
        IHandle<DisplayThreatProtectionTabMessage>,
        IHandle<DisplayBreachScannerTabMessage>,
        IHandle<ShowMeshnetMainWindowConductorMessage>,
        IHandle<DisplayThreatProtectionSettingsFilesTabMessage>,
        IHandle<DisplaySecurityScoreTabMessage>,
        IHandle<NavigateToWizardMFAPageMessage>,
        IHandle<ShowFeedbackModalMessage>,
        IHandle<MapRequestMessage>,
        IHandle<DefaultTabRequestMessage>,
        IHandle<SettingsRequestMessage>,
        IHandle<OpenSettingsMessage>,
        IHandle<CloseInAppNotificationPopupMessage>,
        IHandle<NewInAppNotificationAddedMessage>,
        IHandle<SetDefaultMapTabRequestMessage>,
        IHandle<SetDefaultThreadProtectionTabRequestMessage>,
        IEventHandler<InAppNotificationUpdated>
    {
        /// <summary>
        /// Pixel sizes used only by GetMaxNotificationPanelHeight; the default applies when no main
        /// window height can be read.
        /// </summary>
        private const int TitleBarHeight = 42;
        private const int NotificationsPanelTopOffset = 50;
        private const int DefaultNotificationsPanelHeight = 610;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Sorted by Weight in the constructor and never reordered, so InsertTabByWeight can rely
        /// on Weight alone when a tab reappears.
        /// </summary>
        private readonly IMainScreenTab[] _mainScreenTabs;
        private readonly FeedbackModalViewModel _feedbackModalViewModel;
        private readonly IWindowManager _windowManager;
        private readonly IFileDialogService _fileDialogService;
        private readonly IHelpDeskService _helpDeskService;
        /// <summary>
        /// Count of one, so InitTabs and UpdateMainScreenTabs run one at a time, even when several
        /// availability messages arrive together.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private NotificationButtonState _notificationsState;
        private bool _newNotificationsAvailable;
        private readonly ICrashReporting _crashReporter;
        private FrameworkElement _notificationButtonElement;
        /// <summary>
        /// Set by the close handler when the pointer is over the bell, so that Notifications skips
        /// the one reopen that follows.
        /// </summary>
        private bool _popupClosedFromButton;
        private readonly SettingsNavigator _settingsNavigator;
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly AlreadySentWarningViewModel _alreadySentWarningViewModel;
        private readonly IInAppNotificationImageFallbackProvider _inAppNotificationImageFallbackProvider;
        private int _selectedIndex;
        /// <summary>
        /// Null until a Map or threat protection default is requested; ShowDefaultTab does nothing
        /// while it is null.
        /// </summary>
        private IMainScreenTab _defaultTab;
        private readonly IThemeManager _themeManager;
        private readonly ITranslationProvider _translationProvider;

        public MainScreenTabViewModel(IEventFacade eventFacade,
            IMainScreenTab[] mainScreenTabs,
            ICrashReporting crashReporter,
            IHelpDeskService helpDeskService,
            IFileDialogService fileDialogService,
            IWindowManager windowManager,
            FeedbackModalViewModel feedbackModalViewModel,
            SettingsNavigator settingsNavigator,
            IInAppNotificationService inAppNotificationService,
            AlreadySentWarningViewModel alreadySentWarningViewModel,
            IThemeManager themeManager,
            ITranslationProvider translationProvider,
            IInAppNotificationImageFallbackProvider inAppNotificationImageFallbackProvider)
        {
            _eventFacade = eventFacade;
            _crashReporter = crashReporter;
            _helpDeskService = helpDeskService;
            _fileDialogService = fileDialogService;
            _windowManager = windowManager;
            _feedbackModalViewModel = feedbackModalViewModel;
            _settingsNavigator = settingsNavigator;
            _inAppNotificationService = inAppNotificationService;
            _alreadySentWarningViewModel = alreadySentWarningViewModel;
            // OrderBy is stable, so tabs with equal Weight keep the order in which they were
            // injected.
            _mainScreenTabs = mainScreenTabs.OrderBy(x => x.Weight).ToArray();
            _themeManager = themeManager;
            _translationProvider = translationProvider;
            _inAppNotificationImageFallbackProvider = inAppNotificationImageFallbackProvider;
            // Items is still empty at this point, so no tab gets a language-change callback here.
            UpdateTooltips();
        }

        /// <summary>
        /// Fills the hovered tab's tooltip from its ToolTipText. If the sender is not a
        /// FrameworkElement, its DataContext is not a tab, or its ToolTip is not a ToolTip control,
        /// nothing happens.
        /// </summary>
        public void SetToolTip(object sender)
        {
            if (sender is FrameworkElement senderItem && senderItem.DataContext is IMainScreenTab tabContext &&
                senderItem.ToolTip is ToolTip toolTip)
            {
                toolTip.Content = tabContext.ToolTipText;
            }
        }

        /// <summary>
        /// Availability is refreshed before the default tab is selected, because ShowDefaultTab
        /// looks up the tab's index in the current Items.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await UpdateMainScreenTabs();
            ShowDefaultTab();
            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Caliburn runs this before the first OnActivateAsync, so Items is filled and the first
        /// tab is selected before activation applies any default tab.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await InitTabs();
            await base.OnInitializeAsync(cancellationToken);
            SelectedIndex = 0;
        }

        public NotificationButtonState NotificationsState
        {
            get => _notificationsState;
            set => Set(ref _notificationsState, value);
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set => Set(ref _selectedIndex, value);
        }

        /// <summary>
        /// If the navigator is a tab, it is activated directly. Otherwise a SettingsRequestMessage
        /// is published without being awaited; this class's own handler for it passes the same
        /// navigator to OpenSettings.
        /// </summary>
        public async Task ShowSettings()
        {
            if (_settingsNavigator is IMainScreenTab)
            {
                await OpenSettings(_settingsNavigator);
            }
            else
            {
                _eventFacade.PublishOnUIThreadAsync(new SettingsRequestMessage());
            }
        }

        public Screen Instance()
        {
            return this;
        }

        /// <summary>
        /// Opens the notifications popup from the bell button, with target as the bell element.
        /// </summary>
        public async Task Notifications(object target, object displayLocation)
        {
            // When the popup has just been closed by a click on the bell, that same click lands
            // here; the flag swallows it once, so the click closes the popup instead of reopening
            // it.
            if (_popupClosedFromButton)
            {
                _popupClosedFromButton = false;
                return;
            }

            var notificationsPopupViewModel =
                new InAppNotificationPopupViewModel(target, _eventFacade, _inAppNotificationService, _themeManager,
                    _inAppNotificationImageFallbackProvider)
                {
                    MaxHeight = GetMaxNotificationPanelHeight()
                };

            await _windowManager.ShowPopupAsync(notificationsPopupViewModel);
            // Kept so the close handler can later check whether the pointer is over the bell.
            _notificationButtonElement = (FrameworkElement)target;
            // Opening the panel counts as having seen the notifications; the flag stays false
            // until a notification message sets it again.
            _newNotificationsAvailable = false;
            NotificationsState = NotificationButtonState.NotificationsPanelOpen;
        }

        public async Task HandleAsync(FeatureAvailabilityChanged message, CancellationToken cancellationToken)
        {
            await UpdateTabs();
        }

        public async Task HandleAsync(ShouldMeshnetBeShownChanged message, CancellationToken cancellationToken)
        {
            await UpdateTabs();
        }

        public async Task HandleAsync(OpenSettingsMessage message, CancellationToken cancellationToken)
        {
            await ShowSettings();
        }

        public async Task HandleAsync(ShowMeshnetMainWindowConductorMessage message, CancellationToken cancellationToken)
        {
            // Switches by index instead of ActivateItemAsync. If the Meshnet container is not in
            // Items, the selection is left as it is.
            var meshnetTabViewModel = Items.FirstOrDefault(item => item is MeshnetMainWindowContainerViewModel);

            if (meshnetTabViewModel != null)
            {
                SelectedIndex = Items.IndexOf(meshnetTabViewModel);
            }

            await Task.CompletedTask;
        }

        public async Task HandleAsync(DefaultTabRequestMessage message, CancellationToken cancellationToken)
        {
            ShowDefaultTab();

            await Task.CompletedTask;
        }

        public async Task HandleAsync(MapRequestMessage message, CancellationToken cancellationToken)
        {
            // Unlike the SetDefaultMapTabRequestMessage handler, this records the Map tab as the
            // default and also switches to it right away.
            _defaultTab = Items.OfType<MapContainerViewModel>().FirstOrDefault();
            ShowDefaultTab();

            await Task.CompletedTask;
        }

        public async Task HandleAsync(DisplayBreachScannerTabMessage message, CancellationToken cancellationToken)
        {
            var breachScannerTab = Items.OfType<BreachScannerContainerViewModel>().FirstOrDefault();

            // The null-conditional compare skips both a missing tab and one whose Available is
            // false.
            if (breachScannerTab?.Available == true)
            {
                await ActivateItemAsync(breachScannerTab, cancellationToken);
            }
        }

        public async Task HandleAsync(DisplayThreatProtectionTabMessage message, CancellationToken cancellationToken)
        {
            var threadProtectionTab = Items.OfType<ThreatProtectionContainerViewModel>().FirstOrDefault();

            if (threadProtectionTab?.Available == true)
            {
                await ActivateItemAsync(threadProtectionTab, cancellationToken);
            }
        }

        public async Task HandleAsync(DisplayThreatProtectionSettingsFilesTabMessage message,
            CancellationToken cancellationToken)
        {
            var threadProtectionTab = Items.OfType<ThreatProtectionContainerViewModel>().FirstOrDefault();

            // Checks only that the tab is present in Items, not its Available flag, unlike the
            // plain threat protection handler.
            if (threadProtectionTab != null)
            {
                await ActivateItemAsync(threadProtectionTab, cancellationToken);
            }
        }

        public async Task HandleAsync(DisplaySecurityScoreTabMessage message, CancellationToken cancellationToken)
        {
            var securityScoreTab = Items.OfType<SecurityScoreContainerViewModel>().FirstOrDefault();

            if (securityScoreTab?.Available == true)
            {
                await ActivateItemAsync(securityScoreTab, cancellationToken);
            }
        }

        public async Task HandleAsync(SetDefaultMapTabRequestMessage message, CancellationToken cancellationToken)
        {
            // Only records the default for later calls to ShowDefaultTab; the current selection is
            // left as it is. Null is stored if no Map tab is in Items.
            _defaultTab = Items.OfType<MapContainerViewModel>().FirstOrDefault();
            await Task.CompletedTask;
        }

        public async Task HandleAsync(SetDefaultThreadProtectionTabRequestMessage message,
            CancellationToken cancellationToken)
        {
            _defaultTab = Items.OfType<ThreatProtectionContainerViewModel>().FirstOrDefault();
            await Task.CompletedTask;
        }


        /// <summary>
        /// Goes to the Security Score tab under the same availability rule as
        /// DisplaySecurityScoreTabMessage.
        /// </summary>
        public async Task HandleAsync(NavigateToWizardMFAPageMessage message, CancellationToken cancellationToken)
        {
            var securityScoreTab = Items.OfType<SecurityScoreContainerViewModel>().FirstOrDefault();

            if (securityScoreTab?.Available == true)
            {
                await ActivateItemAsync(securityScoreTab, cancellationToken);
            }
        }

        public async Task HandleAsync(ShowFeedbackModalMessage modal, CancellationToken cancellationToken)
        {
            // A second request is ignored while the modal is already showing an active form.
            if (_feedbackModalViewModel.ActiveItem?.IsActive ?? false)
            {
                return;
            }

            var feedbackFormType = modal.Type;

            // When the help desk refuses more feedback of this type, the requested form is
            // replaced by the already-sent notice. For example, a Full request that
            // CanSendFeedback rejects ends up in the FormSent case.
            if (!await _helpDeskService.CanSendFeedback(feedbackFormType))
            {
                feedbackFormType = FeedbackFormTypes.FormSent;
            }

            switch (feedbackFormType)
            {
                case FeedbackFormTypes.Full:
                    // The Full form presets the issue type to TechnicalIssue; the Short form
                    // leaves IssueType at its default.
                    var reportViewModel = new BugReportViewModel(_helpDeskService, _eventFacade, _crashReporter,
                            new SceenshotAttachmentViewModel(_fileDialogService))
                        { IssueType = BugReportIssueTypes.TechnicalIssue, IsSending = false };
                    // The modal's labels and flags are set before the form is activated inside it.
                    SetupFeedbackModalForReportAProblemView();
                    await _feedbackModalViewModel.ActivateItemAsync(reportViewModel, cancellationToken);
                    break;
                case FeedbackFormTypes.Short:
                    var shortReportViewModel = new BugReportViewModel(_helpDeskService, _eventFacade, _crashReporter,
                        new SceenshotAttachmentViewModel(_fileDialogService)) { IsSending = false };
                    SetupFeedbackModalForReportAProblemView();
                    await _feedbackModalViewModel.ActivateItemAsync(shortReportViewModel, cancellationToken);
                    break;
                case FeedbackFormTypes.FormSent:
                    SetupFeedbackModalForAlreadySentView();
                    await _feedbackModalViewModel.ActivateItemAsync(_alreadySentWarningViewModel, cancellationToken);
                    break;
                default:
                    // Throws for any FeedbackFormTypes value not handled above, so no popup
                    // message is published.
                    throw new ArgumentException(TranslationKeys.InvalidEnumValue.GetValue());
            }

            // Published without being awaited, after the modal has its content, so the popup opens
            // already filled.
            _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(_feedbackModalViewModel, false));
        }

        public async Task HandleAsync(SettingsRequestMessage message, CancellationToken cancellationToken)
        {
            await OpenSettings(_settingsNavigator);
        }

        public async Task HandleAsync(CloseInAppNotificationPopupMessage message, CancellationToken cancellationToken)
        {
            if (_notificationButtonElement != null)
            {
                // Records whether this close came from a click on the bell, which the next call to
                // Notifications reads.
                _popupClosedFromButton = _notificationButtonElement.IsMouseOver;
            }

            // Leaves the panel-open state for a bell state based on the current flag.
            NotificationsState = GetNotificationBellState();
            await Task.CompletedTask;
        }

        public Task HandleAsync(NewInAppNotificationAddedMessage message, CancellationToken cancellationToken)
        {
            return OnNotificationCountChanged();
        }

        public Task Handle(InAppNotificationUpdated message, CancellationToken token)
        {
            // The flag is recomputed from the service while excluding the notification carried by
            // the message.
            _newNotificationsAvailable = _inAppNotificationService.NewNotificationAvailableExceptProvided(message.Notification);
            NotificationsState = GetNotificationBellState();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing when the navigator is not also a tab. It passes a default token, so the
        /// activation cannot be cancelled.
        /// </summary>
        private async Task OpenSettings(SettingsNavigator settingsNavigator)
        {
            if (settingsNavigator is IMainScreenTab mainScreenTab)
            {
                await ActivateItemAsync(mainScreenTab, default);
            }
        }

        private async Task InitTabs()
        {
            await _semaphore.WaitAsync();
            // Runs only while Items is empty, so later calls through UpdateTabs just take and
            // release the semaphore.
            if (Items.Any() == false)
            {
                // All tabs initialize concurrently, and each available tab is added when its own
                // initialization finishes. The first fill is therefore ordered by completion
                // rather than by Weight.
                await Task.WhenAll(_mainScreenTabs.Select(async (tab) =>
                {
                    await tab.OnTabInitializingAsync();
                    if (tab.Available)
                    {
                        Items.Add(tab);
                    }
                }));
            }

            // Release is a plain call after the block rather than in a finally block.
            _semaphore.Release();
        }

        private async Task UpdateTabs()
        {
            // InitTabs comes first, so an empty Items is filled before availability changes are
            // applied to it.
            await InitTabs();
            await UpdateMainScreenTabs();
        }

        private async Task UpdateMainScreenTabs()
        {
            await _semaphore.WaitAsync();
            foreach (var mainScreenTab in _mainScreenTabs)
            {
                // The old value is captured before re-initializing, so only actual changes touch
                // Items. Tabs whose availability is unchanged stay where they are.
                var oldMainScreenAvailable = mainScreenTab.Available;
                await mainScreenTab.OnTabInitializingAsync();

                if (mainScreenTab.Available && !oldMainScreenAvailable)
                {
                    InsertTabByWeight(mainScreenTab);
                }
                else if (!mainScreenTab.Available && oldMainScreenAvailable)
                {
                    Items.Remove(mainScreenTab);
                }
                
                // Registers, through the translation provider, a property-change notification
                // keyed by the tab's ToolTipText, once for each tab on each pass.
                _translationProvider.ExecuteOnLanguageChanged(() =>
                {
                    NotifyOfPropertyChange(mainScreenTab.ToolTipText);
                });

            }

            _semaphore.Release();
        }
        
        /// <summary>
        /// Inserts before the first tab with a strictly greater Weight, so equal weights go after
        /// existing ones. For example, inserting weight 4 into weights 1, 3, 5 places it at index
        /// 2, ahead of 5; inserting 7 appends it.
        /// </summary>
        private void InsertTabByWeight(IMainScreenTab tab)
        {
            for (var i = 0; i < Items.Count; i++)
            {
                if (Items[i].Weight > tab.Weight)
                {
                    Items.Insert(i, tab);
                    return;
                }
            }

            Items.Add(tab);
        }

        /// <summary>
        /// Fits the notifications panel below the title bar. For example, a window ActualHeight of
        /// 800 gives 800 - 50 - 42 = 708. Without an application main window, or on any exception,
        /// it returns 610.
        /// </summary>
        private double GetMaxNotificationPanelHeight()
        {
            try
            {
                var mainWindow = System.Windows.Application.Current?.MainWindow;
                if (mainWindow == null)
                {
                    return DefaultNotificationsPanelHeight;
                }

                return mainWindow.ActualHeight - NotificationsPanelTopOffset - TitleBarHeight;
            }
            catch
            {
                return DefaultNotificationsPanelHeight;
            }
        }
        
        /// <summary>
        /// Covers only the tabs already in Items when it runs.
        /// </summary>
        private void UpdateTooltips()
        {
            foreach (var mainScreenTab in Items)
            {
                _translationProvider.ExecuteOnLanguageChanged(() =>
                {
                    NotifyOfPropertyChange(mainScreenTab.ToolTipText);
                });
            }
        }

        /// <summary>
        /// Sets IsLarge to false. The report-a-problem setup leaves IsLarge untouched, so it keeps
        /// whatever value it had before.
        /// </summary>
        private void SetupFeedbackModalForAlreadySentView()
        {
            _feedbackModalViewModel.IsSending = false;
            _feedbackModalViewModel.IsLarge = false;
            _feedbackModalViewModel.ShowErrorInfoBar = false;
            // The button captions here and in the report-a-problem setup are fixed literals, while
            // the heading text comes from translation keys.
            _feedbackModalViewModel.Message = "Close";
            _feedbackModalViewModel.Text = TranslationKeys.LorbeRel_View_Feedback_formstatus_heading.GetValue();
            _feedbackModalViewModel.IsSecondaryButtonVisible = false;
        }

        private void SetupFeedbackModalForReportAProblemView()
        {
            _feedbackModalViewModel.IsSending = false;
            _feedbackModalViewModel.ShowErrorInfoBar = false;
            _feedbackModalViewModel.Message = "Send";
            _feedbackModalViewModel.IsSecondaryButtonVisible = true;
            _feedbackModalViewModel.Text = TranslationKeys.LorbeRel_View_Feedback_modal_tagline.GetValue();
        }

        /// <summary>
        /// Maps the single flag onto the two resting bell states. NotificationsPanelOpen is set
        /// only by Notifications.
        /// </summary>
        private NotificationButtonState GetNotificationBellState()
        {
            if (!_newNotificationsAvailable)
            {
                return NotificationButtonState.NoNewNotifications;
            }

            return NotificationButtonState.NewNotificationsAvailable;
        }

        /// <summary>
        /// If the stored default tab is no longer in Items, IndexOf yields -1, and that value is
        /// assigned to SelectedIndex as it is.
        /// </summary>
        private void ShowDefaultTab()
        {
            if (_defaultTab != null)
            {
                SelectedIndex = Items.IndexOf(_defaultTab);
            }
        }

        /// <summary>
        /// Unlike the update handler, this recomputes the flag over all notifications with no
        /// exclusion.
        /// </summary>
        private Task OnNotificationCountChanged()
        {
            _newNotificationsAvailable = _inAppNotificationService.NewNotificationAvailable();
            NotificationsState = GetNotificationBellState();

            return Task.CompletedTask;
        }
    }
}
