/*
 * Drives the Meshnet screen by keeping a three-way toggle state in a nullable bool, showing the
 * device's IP address and MagicDNS name, and conducting four child view models that share its
 * lifetime. User clicks go through ToggleMeshnet, which stops or starts Meshnet through the state
 * controller. If onboarding was never completed, it shows the onboarding popup instead, and that
 * popup's finish event saves the flag and calls ToggleMeshnet again. State reports arrive as
 * MeshnetStateChanged or MeshnetStateEvent and are mapped onto the toggle; an On report also
 * refreshes user info and may open a pending accept-invite modal. MagicDNS priority lives in app
 * settings and is re-read on activation and on change messages.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.ViewModels.Meshnet.Enums;
using LorbeRel.Application.Core.ViewModels.Meshnet.Lists;
using LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.OnBoarding;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;
using MeshnetDeviceDetailsViewModel = LorbeRel.Application.ViewModels.Meshnet.MeshnetDeviceDetailsViewModel;
using MeshnetTabContainerViewModel = LorbeRel.Application.ViewModels.Meshnet.MeshnetTabContainerViewModel;

namespace LorbeRel.Application.Core.ViewModels.Meshnet
{
    public class MeshnetViewModel : ThemeAwareScreen,
        IHandle<MeshnetMagicDnsPriorityChangedMessage>,
        IHandle<ShowMeshnetAcceptInviteModalAfterEnablingMeshnetMessage>,
        LorbeRel.Core.Interfaces.Messaging.IEventHandler<MeshnetStateChanged>,
        LorbeRel.Core.Interfaces.Messaging.IEventHandler<MeshnetStateEvent>,
        IHandle<EnableMeshnetMessage>,
        LorbeRel.Core.Interfaces.Messaging.IEventHandler<MeshnetPeersUpdated>,
        IDisposable
    {
        /// <summary>
        /// null means a transition is in progress; true and false mean enabled and disabled, as
        /// mapped by Status.
        /// </summary>
        private bool? _meshnetEnabled;
        private string _magicDns = string.Empty;
        private string _deviceIp = string.Empty;
        private bool _showInvitationPendingSection;
        private readonly IMeshnetService _meshnetService;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IEventFacade _eventFacade;
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IMeshnetPopupHandler _popupHandler;
        private readonly IMeshnetStateController _meshnetStateController;
        private int _selectedOnboardingExpanderIndex = 1;
        private readonly MeshnetOnboardingScreenContainerViewModel _meshnetOnboardingScreenContainerViewModel;
        private readonly IRemoteConfigSettingsManager _settingsManager;
        private bool _isMagicDnsPrimary;
        /// <summary>
        /// This flag and the invite pair below are set together by the
        /// ShowMeshnetAcceptInviteModalAfterEnablingMeshnetMessage handler and cleared together by
        /// ResetShowMeshnetAcceptInvite.
        /// </summary>
        private bool _showMeshnetAcceptInviteWindowAfterEnablingMeshnet;
        private (string Email, string InviteToken) _acceptInviteInformation = (string.Empty, string.Empty);
        private string _magicDnsPriorityText;

        public MeshnetViewModel(MeshnetTabContainerViewModel meshnetTabContainerViewModel,
            MeshnetTrafficRoutingListViewModel meshnetTrafficRoutingListViewModel,
            MeshnetDeprecatedViewModel meshnetDeprecatedViewModel,
            MeshnetDeviceDetailsViewModel meshnetDeviceDetailsViewModel,
            IMeshnetService meshnetService,
            IAppSettingsManager appSettingsManager,
            IEventFacade eventFacade,
            IInAppNotificationService inAppNotificationService,
            IMeshnetStateController meshnetStateController,
            IMeshnetPopupHandler popupHandler,
            MeshnetOnboardingScreenContainerViewModel meshnetOnboardingScreenContainerViewModel,
            IRemoteConfigSettingsManager settingsManager)
        {
            _appSettingsManager = appSettingsManager;
            _meshnetService = meshnetService;
            _eventFacade = eventFacade;
            _meshnetStateController = meshnetStateController;
            _inAppNotificationService = inAppNotificationService;
            _popupHandler = popupHandler;
            _meshnetOnboardingScreenContainerViewModel = meshnetOnboardingScreenContainerViewModel;
            _settingsManager = settingsManager;
            MeshnetDeviceDetailsViewModel = meshnetDeviceDetailsViewModel;
            MeshnetTabContainerViewModel = meshnetTabContainerViewModel;
            MeshnetTrafficRoutingListViewModel = meshnetTrafficRoutingListViewModel;
            MeshnetDeprecatedViewModel = meshnetDeprecatedViewModel;

            // ConductWith ties each child's activation, deactivation and closing to this screen's
            // own.
            meshnetTabContainerViewModel.ConductWith(this);
            meshnetTrafficRoutingListViewModel.ConductWith(this);
            meshnetDeprecatedViewModel.ConductWith(this);
            meshnetDeviceDetailsViewModel.ConductWith(this);
            // When onboarding finishes, the user's original turn-on request continues in
            // OnOnboardingFinished.
            _meshnetOnboardingScreenContainerViewModel.OnboardingFinished += async (s, e) => await OnOnboardingFinished(s, e);

            // The screen starts as Disabled rather than InProgress (null), so a first click tries
            // to turn Meshnet on; the real state arrives later through the state handlers.
            MeshnetEnabled = false;
        }

        public bool ShowInvitationPendingSection
        {
            get => _showInvitationPendingSection;
            set => Set(ref _showInvitationPendingSection, value);
        }

        public int SelectedOnboardingExpanderIndex
        {
            get => _selectedOnboardingExpanderIndex;
            set => Set(ref _selectedOnboardingExpanderIndex, value);
        }

        public string MagicDnsPriorityText
        {
            get => _magicDnsPriorityText;
            set => Set(ref _magicDnsPriorityText, value);
        }

        public bool ShouldTrafficRoutingExplanationBeShowed => true;

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // The pending-invitation section depends on Status, so it reflects whatever state
            // report was handled before activation.
            IsMagicDnsPrimary = _appSettingsManager.Get().IsMagicDnsPrimary;
            SetUserMeshnetInformation(await _meshnetService.CurrentMeshUser());
            SetShowInvitationPendingSection();
            SetMagicDnsPriorityText();
        }

        public MeshnetToggleState Status
        {
            // Example: MeshnetEnabled null gives InProgress and false gives Disabled; in the
            // setter, any value other than Enabled or Disabled stores null.
            get =>
                !MeshnetEnabled.HasValue ? MeshnetToggleState.InProgress :
                MeshnetEnabled.Value ? MeshnetToggleState.Enabled : MeshnetToggleState.Disabled;
            set
            {
                switch (value)
                {
                    case MeshnetToggleState.Enabled:
                        MeshnetEnabled = true;
                        break;
                    case MeshnetToggleState.Disabled:
                        MeshnetEnabled = false;
                        break;
                    default:
                        MeshnetEnabled = null;
                        break;
                }
            }
        }

        public bool? MeshnetEnabled
        {
            get => _meshnetEnabled;
            set => Set(ref _meshnetEnabled, value);
        }

        public string MagicDns
        {
            get => _magicDns;
            set => Set(ref _magicDns, value);
        }

        public string DeviceIp
        {
            get => _deviceIp;
            set => Set(ref _deviceIp, value);
        }

        public bool IsMagicDnsPrimary
        {
            get => _isMagicDnsPrimary;
            set => Set(ref _isMagicDnsPrimary, value);
        }

        public MeshnetTabContainerViewModel MeshnetTabContainerViewModel { get; }

        public MeshnetTrafficRoutingListViewModel MeshnetTrafficRoutingListViewModel { get; }
        public MeshnetDeprecatedViewModel MeshnetDeprecatedViewModel { get; }

        public MeshnetDeviceDetailsViewModel MeshnetDeviceDetailsViewModel { get; }

        public async Task ToggleMeshnet()
        {
            // Clicks are ignored during a transition, including after an Error report, until a
            // later state report changes Status.
            if (Status == MeshnetToggleState.InProgress)
            {
                return;
            }
            if (Status == MeshnetToggleState.Enabled)
            {
                await _eventFacade.Publish(new MeshnetTurnOffClicked());
                // Status is not changed here; it flips only when the controller's state report
                // comes back through Handle(MeshnetStateChanged).
                await _meshnetStateController.Stop("Toggled off by user", true);
            }
            else
            {
                await _eventFacade.Publish(new MeshnetTurnOnClicked());
                // On the first turn-on without completed onboarding, the onboarding popup is shown
                // instead of starting Meshnet. OnOnboardingFinished saves the flag and calls
                // ToggleMeshnet again, which then takes the Start branch because Status is still
                // Disabled.
                if (!_appSettingsManager.Get().MeshnetOnboardingCompleted)
                {
                    _eventFacade.Publish(new MeshnetOnBoardingWelcomeViewShown()).SafeIgnore();
                    await _meshnetOnboardingScreenContainerViewModel.ShowFirstPage();
                    _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(_meshnetOnboardingScreenContainerViewModel)).SafeIgnore();
                }
                else
                {
                    await _meshnetStateController.Start(true);
                }
            }
        }

        public async Task HandleAsync(MeshnetMagicDnsPriorityChangedMessage message, CancellationToken cancellationToken)
        {
            // Only IsMagicDnsPrimary is refreshed; the label is recomputed by
            // ChangeMagicDnsPriority and on activation.
            IsMagicDnsPrimary = _appSettingsManager.Get().IsMagicDnsPrimary;
        }

        public async Task HandleAsync(ShowMeshnetAcceptInviteModalAfterEnablingMeshnetMessage message, CancellationToken cancellationToken)
        {
            // This only records the request; the modal opens on the next MeshnetState.On report,
            // in ShowAcceptInviteModalIfNeeded.
            _showMeshnetAcceptInviteWindowAfterEnablingMeshnet = true;
            _acceptInviteInformation = (message.Email, message.InviteToken);
            await Task.CompletedTask;
        }

        public async Task InviteDevice()
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowMeshnetInviteModalMessage());
        }

        public void Dispose()
        {
            _eventFacade.Unsubscribe(this);
        }

        private void SetUserMeshnetInformation(MeshnetUser meshUser)
        {
            DeviceIp = meshUser.IpAddress;
            MagicDns = meshUser.MagicDns;
            IsMagicDnsPrimary = _appSettingsManager.Get().IsMagicDnsPrimary;
        }

        private async Task ShowAcceptInviteModalIfNeeded()
        {
            // The modal needs the flag plus a non-empty email and token. Once the message is
            // published, the stored pair is cleared, so each request opens the modal at most once.
            bool parametersExists = !_acceptInviteInformation.Email.IsNullOrEmpty() && !_acceptInviteInformation.InviteToken.IsNullOrEmpty();
            if (_showMeshnetAcceptInviteWindowAfterEnablingMeshnet && parametersExists)
            {
                await _eventFacade.PublishOnUIThreadAsync(new ShowMeshnetAcceptInviteModalMessage(_acceptInviteInformation.Email, _acceptInviteInformation.InviteToken));
                ResetShowMeshnetAcceptInvite();
            }
        }

        public void ResetShowMeshnetAcceptInvite()
        {
            _showMeshnetAcceptInviteWindowAfterEnablingMeshnet = false;
            _acceptInviteInformation = (string.Empty, string.Empty);
        }

        // The service publishes MeshnetPeersUpdated where it once raised the current-user update too.
        public Task Handle(MeshnetPeersUpdated message, CancellationToken cancellationToken) => OnCurrentMeshUserUpdated(this, EventArgs.Empty);

        private async Task OnCurrentMeshUserUpdated(object sender, EventArgs e)
        {
            // The mesh user is fetched again rather than read from the message, so any peer update
            // refreshes the shown IP and MagicDNS name.
            SetUserMeshnetInformation(await _meshnetService.CurrentMeshUser());
        }

        private void SetShowInvitationPendingSection()
        {
            // The section shows only while Meshnet is off and an in-app notification of type
            // MeshnetInvitationPending exists; for example, Status Enabled hides it whatever the
            // notifications are.
            ShowInvitationPendingSection = Status == MeshnetToggleState.Disabled
                                           && _inAppNotificationService.GetNotifications().Any(notification => notification.InAppNotificationType == InAppNotificationEventType.MeshnetInvitationPending);
        }

        public async Task Handle(MeshnetStateChanged message, CancellationToken cancellationToken)
        {
            switch (message.State)
            {
                case MeshnetState.On:
                    // User info is loaded and the accept-invite modal possibly shown before Status
                    // becomes Enabled.
                    SetUserMeshnetInformation(await _meshnetService.CurrentMeshUser());
                    await ShowAcceptInviteModalIfNeeded();
                    Status = MeshnetToggleState.Enabled;
                    break;
                case MeshnetState.Off:
                    Status = MeshnetToggleState.Disabled;
                    // Turning off resets the tab container to its first tab.
                    MeshnetTabContainerViewModel.SelectedIndex = 0;
                    break;
                case MeshnetState.InProgress:
                    // An in-progress report shows as InProgress when coming from off, or when it
                    // is not a refresh. Example: with Status Enabled and IsMeshnetBeingRefreshed
                    // true, the toggle stays Enabled.
                    if (Status == MeshnetToggleState.Disabled || !message.IsMeshnetBeingRefreshed)
                        Status = MeshnetToggleState.InProgress;
                    break;
                case MeshnetState.Error:
                    Status = MeshnetToggleState.InProgress;
                    break;
            }

            // The banner is recomputed after every state, since it depends on Status.
            SetShowInvitationPendingSection();
        }

        // The service's own state reports (MeshnetStatusChangedGrpc, a turn-off at its shutdown) come as MeshnetStateEvent.
        public Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken) => Handle(new MeshnetStateChanged(message.State, false), cancellationToken);

        public Task LaunchDebug()
        {
            return _popupHandler.LaunchDebug();
        }

        public async Task HandleAsync(EnableMeshnetMessage message, CancellationToken cancellationToken)
        {
            // The request acts only when Meshnet is off; the onboarding check in ToggleMeshnet
            // still applies.
            if (Status != MeshnetToggleState.Disabled)
            {
                return;
            }
            await ToggleMeshnet();
        }

        public void ChangeMagicDnsPriority()
        {
            // The stored flag is flipped first, so the label below is built from the saved value;
            // IsMagicDnsPrimary itself is updated by the MeshnetMagicDnsPriorityChangedMessage
            // handler.
            _appSettingsManager.Save(s => s.IsMagicDnsPrimary = !s.IsMagicDnsPrimary);
            SetMagicDnsPriorityText();
            _eventFacade.PublishOnUIThreadAsync(new MeshnetMagicDnsPriorityChangedMessage());
        }

        public void CopyDeviceIp()
        {
            Clipboard.SetDataObject(DeviceIp);
        }

        public void CopyMagicDns()
        {
            Clipboard.SetDataObject(MagicDns);
        }

        public async Task OpenMoreAboutPage()
        {
            // The link is read from the remote configuration settings rather than being fixed
            // here.
            string url = await _settingsManager.GetMeshnetUrl();
            _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(url)).SafeIgnore();
            _eventFacade.Publish(new MeshnetLearMoreClicked()).SafeIgnore();
        }

        private void SetMagicDnsPriorityText()
        {
            // A primary MagicDNS selects the "only use" text; otherwise the "use first" text is
            // used.
            MagicDnsPriorityText = _appSettingsManager.Get().IsMagicDnsPrimary ? TranslationKeys.MeshnetSettingsMeshnetOnlyUse.GetValue() : TranslationKeys.MeshnetSettingsMeshnetUseFirst.GetValue();
        }

        private async Task OnOnboardingFinished(object sender, EventArgs e)
        {
            // The completed flag is saved before toggling, so the re-entered ToggleMeshnet starts
            // Meshnet instead of showing onboarding again.
            _appSettingsManager.Save(settings => settings.MeshnetOnboardingCompleted = true);
            await _meshnetOnboardingScreenContainerViewModel.TryCloseAsync();
            await ToggleMeshnet();
        }
    }
}
