/*
 * Hosts the file-sharing tab of the main screen as a conductor with one active child. That child
 * is either the regular file-sharing view or a deprecation view, chosen when the availability
 * checker reports Meshnet deprecated. Activation runs OnNavigationRequested to pick the child,
 * while tab initialization runs OnAvailabilityChange, which refreshes IsAvailable and resolves
 * DirectoryRoot. Transfer and DalroFen events recompute the tab icon from pending sessions, and
 * Meshnet state events decide the downloads-location banner. The two commands dismiss that banner
 * or open the Meshnet settings page, and several paths share the one Icon instance and the
 * persisted app settings.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Zones;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Icons;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.Utilities;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Application.ViewModels.MeshnetShared;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.DalroFen.Common;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using Icon = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState.Icon;

namespace LorbeRel.Application.ViewModels.FileSharing
{
    /// <summary>
    /// Conductor&lt;Screen&gt;.Collection.OneActive keeps at most one child active at a time, and
    /// GetNext hands that child to navigation as the next target.
    /// </summary>
    public class FileSharingContainerViewModel : Conductor<Screen>.Collection.OneActive,
        IIconState,
        ITooltip,
        IAvailabilityState,
        IAvailabilityChangeAware,
        IOverrideNextNavigatable,
        IEventHandler<FileShareRequestedEvent>,
        IEventHandler<FileShareStartedEvent>,
        IEventHandler<FileShareFinishedEvent>,
        IEventHandler<DalroFenStarted>,
        IEventHandler<DalroFenStopped>,
        IEventHandler<MeshnetStateEvent>,
        IEventHandler<MeshnetDownloadsLocationChanged>,
        ISubscribedUiEventHandler<ShouldMeshnetBeShownChanged>,
        ITabClickAware,
        LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab,
        LorbeRel.Application.ViewModels.Shell.ModularZones.Main.INavigateableByUri
    {
        private readonly IEventFacade _eventFacade;
        private readonly ITransfersEntities _transferEntities;
        private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
        private readonly IMeshnetDocumentationUrlsHandler _meshnetDocumentationUrlsHandler;
        /// <summary>
        /// Default child, assigned as ActiveItem in the constructor and restored by
        /// OnNavigationRequested whenever Meshnet is not deprecated.
        /// </summary>
        private readonly FileSharingViewModel _fileSharingViewModel;
        /// <summary>
        /// Child shown instead of the file-sharing view when IsMeshnetDeprecated returns true.
        /// </summary>
        private readonly MeshnetDeprecatedComponentViewModel _fileSharingDeprecatedViewModel;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly ISharedFeatureConfig _sharedFeatureConfig;
        private readonly ILogger<FileSharingContainerViewModel> _logger;
        private readonly INavigator _navigator;

        public FileSharingContainerViewModel(
            FileSharingViewModel fileSharingViewModel,
            IEventFacade eventFacade,
            ITransfersEntities transferEntities,
            IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
            MeshnetDeprecatedComponentViewModel fileSharingDeprecatedViewModel,
            IMeshnetDocumentationUrlsHandler meshnetDocumentationUrlsHandler,
            IAppSettingsManager appSettingsManager,
            ICommandFactory commandFactory,
            ISharedFeatureConfig sharedFeatureConfig,
            ILogger<FileSharingContainerViewModel> logger,
            INavigator navigator)
        {
            // A single Icon instance lives for the whole view model; UpdateIcon changes its Type
            // in place and IconType and State read through it, so it is built before any handler
            // can run.
            Icon = new Icon
            {
                Type = global::Melranex.UI.Controls.Controls.Icons.IconTypes.FolderDefault,
                State = global::Melranex.UI.Controls.Controls.State.None,
                Active = global::BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.FilesharingStartDefaultActive,
                Inactive = global::BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.FilesharingStartDefaultInactive
            };

            _fileSharingViewModel = fileSharingViewModel;
            _eventFacade = eventFacade;
            _transferEntities = transferEntities;
            _fileSharingDeprecatedViewModel = fileSharingDeprecatedViewModel;
            _meshnetDocumentationUrlsHandler = meshnetDocumentationUrlsHandler;
            _appSettingsManager = appSettingsManager;
            _sharedFeatureConfig = sharedFeatureConfig;
            _logger = logger;
            _navigator = navigator;
            _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
            // Assigning ActiveItem directly makes the file-sharing view the starting child before
            // any activation; OnNavigationRequested may swap it later.
            ActiveItem = _fileSharingViewModel;

            // Each command wraps a private method taking a CancellationToken: one opens settings,
            // the other dismisses the downloads-location banner.
            NavigateToSettingsCommand = commandFactory.Create(nameof(NavigateToSettingsCommand), NavigateToSettings);
            SetUserSettingsValueCommand = commandFactory.Create(nameof(SetUserSettingsValueCommand), SetDownloadsLocationBannerShownValueAndSendAnalytics);
            this.EnableActiveItemSynchronization();
        }

        /// <summary>
        /// Starts true, so the tab counts as available until the first RefreshAvailability result
        /// replaces it.
        /// </summary>
        private bool _isAvailable = true;
        public Icon Icon { get; }

        // The main screen's tab (after Meshnet's weight 2), reached by the "fileSharing" route.
        public BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation.NavigationOptions NavigationOptions { get; } = (NavigationUri)"/Main/fileSharing";
        public int Weight => 3;
        public bool Available => IsAvailable;
        public string AutomationId => "FileSharingMenuItem";
        public System.Windows.Controls.Dock Docking => System.Windows.Controls.Dock.Top;
        public bool IsButton => false;
        public global::Melranex.UI.Controls.Controls.Icons.IconTypes IconType => Icon.Type;
        public global::Melranex.UI.Controls.Controls.State State => Icon.State;
        public string ToolTipText => TooltipText;
        /// <summary>
        /// Tab initialization reuses the availability path, so IsAvailable and DirectoryRoot are
        /// resolved before the tab first shows; no token is passed because OnAvailabilityChange
        /// does not use it.
        /// </summary>
        public Task OnTabInitializingAsync() => OnAvailabilityChange(CancellationToken.None);

        public bool IsAvailable
        {
            get { return _isAvailable; }
            private set
            {
                // Equal values return early so bindings are only notified on a real change;
                // IsDeprecated and IsDownloadsLocationBannerVisible use the same guard.
                if (_isAvailable == value)
                {
                    return;
                }

                _isAvailable = value;
                NotifyOfPropertyChange();
            }
        }

        private bool _isDeprecated;

        public bool IsDeprecated
        {
            get { return _isDeprecated; }
            private set
            {
                if (_isDeprecated == value)
                {
                    return;
                }

                _isDeprecated = value;
                NotifyOfPropertyChange();
            }
        }

        public string TooltipText => TranslationKeys.FileSharing.GetEnumValue();

        public IAsyncRelayCommand NavigateToSettingsCommand { get; }

        public IAsyncRelayCommand SetUserSettingsValueCommand { get; }

        private bool _isDownloadsLocationBannerVisible;

        public bool IsDownloadsLocationBannerVisible
        {
            get { return _isDownloadsLocationBannerVisible; }
            private set
            {
                if (_isDownloadsLocationBannerVisible == value)
                {
                    return;
                }
                _isDownloadsLocationBannerVisible = value;
                NotifyOfPropertyChange();
            }
        }

        private string _DirectoryRoot;

        public string DirectoryRoot
        {
            get { return _DirectoryRoot; }
            set
            {
                // Ordinal comparison is case-sensitive, so C:\Downloads replacing c:\downloads
                // still counts as a change and raises a notification.
                if (string.Equals(_DirectoryRoot, value, StringComparison.Ordinal))
                {
                    return;
                }

                _DirectoryRoot = value;
                NotifyOfPropertyChange();
            }
        }

        public string UserJourneyEvent => "FileSharingTabClicked";

        public Task OnAvailabilityChange(CancellationToken ct)
        {
            // RefreshAvailability finishes synchronously and returns Task.CompletedTask, so
            // calling it without awaiting still updates IsAvailable before DirectoryRoot is set.
            RefreshAvailability();
            var currentMeshnetDownloadsLocation = _appSettingsManager.Get().CurrentMeshnetDownloadsLocation;
            // Fallback order is the saved Meshnet location, then KnownFolders.DownloadsFolder,
            // then DefaultDownloadsFolder, with null and empty treated alike at each step; e.g. an
            // empty saved value and a resolved Downloads folder give that folder.
            DirectoryRoot = !string.IsNullOrEmpty(currentMeshnetDownloadsLocation) ? currentMeshnetDownloadsLocation
                : !string.IsNullOrEmpty(KnownFolders.DownloadsFolder) ? KnownFolders.DownloadsFolder
                : KnownFolders.DefaultDownloadsFolder;
            return Task.CompletedTask;
        }

        public Task OnTabClicked(CancellationToken ct)
        {
            // PublishAndForget sends the analytics event without awaiting it, so the click handler
            // completes at once.
            _eventFacade.PublishAndForget(
                new AnalyticsEvent(UIAnalyticItemType.Button, "file_sharing_screen"), ct);
            return Task.CompletedTask;
        }

        public object GetNext() => ActiveItem;
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The child is chosen before base activation so the base conductor activates whichever
            // child OnNavigationRequested selected.
            await OnNavigationRequested();

            await base.OnActivateAsync(cancellationToken);
        }

        public async Task OnNavigationRequested()
        {
            // The deprecation check is asked again on every activation, so the shown child follows
            // the current answer rather than the one from construction.
            if (await _meshnetAvailabilityChecker.IsMeshnetDeprecated())
            {
                IsDeprecated = true;
                await ActivateItemAsync(_fileSharingDeprecatedViewModel);
            }
            else
            {
                IsDeprecated = false;
                // The ActivityStart event is only sent on the non-deprecated path; its task is
                // handed to SafeIgnore with the logger instead of being awaited.
                _eventFacade.PublishAsync(
                    new AnalyticsEvent(UIAnalyticItemType.ActivityStart, "file_sharing_screen"), default).SafeIgnore(_logger);
                // Passing false keeps the previous child, such as the deprecation view, open
                // instead of closing it, so both children can be activated again later.
                await ChangeActiveItemAsync(_fileSharingViewModel, false);
            }

            await Task.CompletedTask;
        }

        public async Task HyperlinkClicked()
        {
            // The analytics publish is not awaited, so the documentation page opens without
            // waiting for it.
            _eventFacade.PublishAsync(
                new AnalyticsEvent(
                    UIAnalyticItemType.ToggleButton,
                    "learn_more",
                    "file_sharing_view",
                    "overview"),
                default).SafeIgnore(_logger);
            _logger.LogUserJourneyEvent("FileSharingHeaderLearnMoreHyperlinkClicked");
            await _meshnetDocumentationUrlsHandler.OpenBenefitsOfSharingFilesPage();
        }

        /// <summary>
        /// The folder icon shows the download glyph while at least one pending session is incoming.
        /// Outgoing-only or no pending sessions revert it to the default folder. It is recomputed
        /// from the full pending list on every transfer or DalroFen event, so no counter can
        /// drift.
        /// </summary>
        private Task UpdateIcon()
        {
            var allPendingSessions = _transferEntities.GetAllPendingSessions();

            var hasPendingIncomingSessions = allPendingSessions.Any(x => x.Direction == InOut.Incoming);
            // Only Type changes here; State, Active and Inactive keep the values set in the
            // constructor.
            Icon.Type = hasPendingIncomingSessions
                ? Icon.Type = global::Melranex.UI.Controls.Controls.Icons.IconTypes.FolderDownload
                : global::Melranex.UI.Controls.Controls.Icons.IconTypes.FolderDefault;

            return Task.CompletedTask;
        }

        private Task SetDownloadsLocationBannerShownValueAndSendAnalytics(CancellationToken ct)
        {
            // This persists the dismissal first so the next MeshnetStateEvent leaves the banner
            // hidden. It also clears IsDownloadsLocationBannerVisible here, so the banner hides
            // at once.
            _appSettingsManager.Save(settings => settings.FileSharingDownloadsLocationBannerShown = true);
            IsDownloadsLocationBannerVisible = false;
            // Analytics is fired after the setting and the visible flag change and is not awaited,
            // so the dismissal never waits on it.
            _eventFacade.PublishAndForget(
                new AnalyticsEvent(
                    UIAnalyticItemType.Button,
                    "close_settings_banner",
                    "transfer_review"),
                ct);

            return Task.CompletedTask;
        }

        private async Task NavigateToSettings(CancellationToken ct)
        {
            _logger.LogUserJourneyEvent("ChangeDownloadLocationClicked");
            _eventFacade.PublishAndForget(
                new AnalyticsEvent(
                    UIAnalyticItemType.Button,
                    "go_to_settings",
                    "transfer_review"),
                ct);
            // Opens the settings tab at the "meshnet" route; only this navigation is awaited, the
            // analytics before it is fire-and-forget.
            await _navigator.NavigateToSettingsTab((NavigationUri)"meshnet", ct);
        }

        private Task RefreshAvailability()
        {
            // The check is synchronous; returning a Task lets the ShouldMeshnetBeShownChanged
            // handler return this call directly.
            IsAvailable = _meshnetAvailabilityChecker.IsFileSharingAvailable();

            return Task.CompletedTask;
        }

        /// <summary>
        /// This handler and the next four ignore their payload and only recompute the icon from the
        /// current pending sessions.
        /// </summary>
        public Task Handle(FileShareRequestedEvent notification, CancellationToken ct)
        {
            return UpdateIcon();
        }

        public Task Handle(FileShareStartedEvent notification, CancellationToken ct)
        {
            return UpdateIcon();
        }

        public Task Handle(FileShareFinishedEvent notification, CancellationToken ct)
        {
            return UpdateIcon();
        }

        public Task Handle(DalroFenStarted notification, CancellationToken ct)
        {
            return UpdateIcon();
        }

        public Task Handle(DalroFenStopped notification, CancellationToken ct)
        {
            return UpdateIcon();
        }

        public async Task Handle(MeshnetStateEvent? notification, CancellationToken ct)
        {
            // The banner needs Meshnet On and the feature flag; a null notification counts as not
            // On, and && then skips the feature-config call. E.g. On, flag true and banner not yet
            // dismissed gives a visible banner; any other state hides it.
            bool showLocation = notification?.State == MeshnetState.On
                                && await _sharedFeatureConfig.FileSharingChangeDownloadsLocationEnabled(ct);

            IsDownloadsLocationBannerVisible = showLocation &&
                                               !_appSettingsManager.Get().FileSharingDownloadsLocationBannerShown;
        }

        public Task Handle(MeshnetDownloadsLocationChanged notification, CancellationToken ct)
        {
            // Takes KnownFolders.DownloadsFolder directly, without the saved-location and default
            // fallbacks used in OnAvailabilityChange.
            DirectoryRoot = KnownFolders.DownloadsFolder;

            return Task.CompletedTask;
        }

        public Task Handle(ShouldMeshnetBeShownChanged notification, CancellationToken cancellationToken)
        {
            // A visibility change only re-evaluates IsAvailable; DirectoryRoot keeps its last
            // value.
            return RefreshAvailability();
        }
    }
}
