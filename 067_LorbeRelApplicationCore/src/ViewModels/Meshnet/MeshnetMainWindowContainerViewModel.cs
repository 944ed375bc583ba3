/*
 * Hosts the meshnet section as a main-screen tab: a one-active conductor that switches between the
 * meshnet conductor and the device-details screen, and exposes them as breadcrumbs. The
 * constructor links the details screen's parent crumb to the conductor and ties the conductor's
 * lifecycle to this tab. It also reads the magic DNS setting. Bus messages drive the screens:
 * device-details messages activate the details view, show-main-window messages navigate back to
 * the conductor, and DNS priority changes re-read settings. OnNavigationRequested waits until
 * SetReady has run before raising NavigationRequested, so the host must call SetReady once its
 * breadcrumbs exist.
 */
using Caliburn.Micro;
using MediatR;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using static Melranex.UI.Controls.Controls.State;
using static LorbeRel.Resources.TranslationKeys;
using static LorbeRel.Application.Core.Extensions.TranslationKeysExtensions;
using static LorbeRel.Core.Models.Meshnet.MeshnetState;
using MeshnetDeviceDetailsViewModel = LorbeRel.Application.ViewModels.Meshnet.MeshnetDeviceDetailsViewModel;

namespace LorbeRel.Application.Core.ViewModels.Meshnet;

public class MeshnetMainWindowContainerViewModel : Conductor<Screen>.Collection.OneActive, IMainScreenTab,
    IHandle<ShowMeshnetDeviceDetailsMessage>,
    IHandle<MeshnetStateChangedMessage>,
    IHandle<ShowMeshnetMainWindow>,
    IHandle<MeshnetMagicDnsPriorityChangedMessage>,
    IBreadcrumbHost,
    LorbeRel.Application.ViewModels.Shell.ModularZones.Main.INavigateableByUri
{
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IMediator _mediator;
    private bool _available;
    private string _automationId;
    private IconTypes _iconType = IconTypes.Meshnet;
    private State _state = State.Disabled;
    private bool _isMagicDnsPrimary = true;

    /// <summary>
    /// Completed by SetReady and awaited by OnNavigationRequested; SetReady must run only once,
    /// because a second SetResult on the same source throws InvalidOperationException.
    /// </summary>
    private readonly TaskCompletionSource _breadcrumbsIsReady = new();

    public MeshnetConductorViewModel Conductor { get; }
    public MeshnetDeviceDetailsViewModel MeshnetDeviceDetailsViewModel { get; }

    public MeshnetMainWindowContainerViewModel(
        MeshnetConductorViewModel conductor,
        MeshnetDeviceDetailsViewModel meshnetDeviceDetailsViewModel,
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        IAppSettingsManager appSettingsManager,
        IMediator mediator)
    {
        Conductor = conductor;
        MeshnetDeviceDetailsViewModel = meshnetDeviceDetailsViewModel;
        // This link lets ShowMeshnetMainWindow navigate from the details screen back to the
        // conductor through ActiveCrumb.ParentCrumb.
        MeshnetDeviceDetailsViewModel.ParentCrumb = Conductor;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
        _appSettingsManager = appSettingsManager;
        _mediator = mediator;
        Weight = 2;
        AutomationId = "MeshnetMenuItem";
        // Caliburn.Micro's ConductWith makes the conductor activate and deactivate together with
        // this tab.
        conductor.ConductWith(this);
        // Seeded from stored settings; the MeshnetMagicDnsPriorityChangedMessage handler refreshes
        // it later.
        IsMagicDnsPrimary = appSettingsManager.Get().IsMagicDnsPrimary;
    }

    // The main screen's tab reached by the "meshnet" route.
    public BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation.NavigationOptions NavigationOptions { get; } = (BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri.NavigationUri)"/Main/meshnet";
    public int Weight { get; set; }
    public bool IsButton => false;

    public bool IsMagicDnsPrimary
    {
        get => _isMagicDnsPrimary;
        // Caliburn.Micro's Set stores the value and raises change notification only when the value
        // actually differs.
        set => Set(ref _isMagicDnsPrimary, value);
    }

    public bool Available
    {
        get => _available;
        set => Set(ref _available, value);
    }

    public string AutomationId
    {
        get => _automationId;
        set => Set(ref _automationId, value);
    }


    public IconTypes IconType
    {
        get => _iconType;
        set => Set(ref _iconType, value);
    }

    public State State
    {
        get => _state;
        set => Set(ref _state, value);
    }

    public string ToolTipText => MESHNET_TM_PAGE_TITLE.GetValue();

    public void SetReady()
    {
        _breadcrumbsIsReady.SetResult();
    }

    /// <summary>
    /// Assigning a non-null crumb also activates it as a screen, so setting Conductor or the
    /// details view switches what the tab shows; null only clears the field.
    /// </summary>
    public IBreadcrumb ActiveCrumb
    {
        get => _activeCrumb;
        set
        {
            Set(ref _activeCrumb, value);
            if (value != null)
            {
                ActivateItemAsync(value as Screen);
            }
        }
    }

    public event EventHandler<IBreadcrumb>? NavigationRequested;

    private IBreadcrumb _activeCrumb;

    public Dock Docking => Dock.Top;

    public async Task OnTabInitializingAsync()
    {
        // Availability is read from the checker once, when the tab initializes.
        Available = _meshnetAvailabilityChecker.ShouldMeshnetBeShown();
        await Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        {
            await base.OnActivateAsync(cancellationToken);
            // Every activation resets to the conductor, so reopening the tab starts from the
            // device list rather than a previously open details view.
            ActiveCrumb = Conductor;
        }
    }

    public async Task HandleAsync(MeshnetStateChangedMessage message, CancellationToken token)
    {
        // Meshnet counts as on when it is on, or when it is running and being refreshed.
        UpdateDisplayIcon(message.State == MeshnetState.On || (message.State == Running && message.IsMeshnetBeingRefreshed));
        await Task.CompletedTask;
    }

    public async Task OnNavigationRequested()
    {
        // Blocks until SetReady completes the source, then asks the host to navigate to the
        // conductor crumb.
        await _breadcrumbsIsReady.Task;
        NavigationRequested?.Invoke(this, Conductor);
    }

    private void UpdateDisplayIcon(bool meshnetEnabled)
    {
        // No part holds the tray logo icons; the tab shows the Meshnet icon either way.
        IconType = IconTypes.Meshnet;
    }

    public async Task HandleAsync(ShowMeshnetDeviceDetailsMessage message, CancellationToken cancellationToken)
    {
        // The message's device is wrapped and handed to the details screen before activation, so
        // the screen has its data when it appears.
        MeshnetDeviceDetailsViewModel.SetDevice(new LorbeRel.Application.ViewModels.Meshnet.Models.MeshnetDeviceModel(message.Device, false));
        await ActivateItemAsync(MeshnetDeviceDetailsViewModel, cancellationToken);
        // The notification carries whether the device is local; it is not awaited, so the handler
        // returns without waiting for subscribers.
        _mediator.Publish(new MeshnetManageSettingsClicked(message.Device.IsLocal), cancellationToken).SafeIgnore();
    }

    public Task HandleAsync(ShowMeshnetMainWindow message, CancellationToken cancellationToken)
    {
        // The event fires before ActiveCrumb is reset, so it receives the parent of the crumb
        // being left, which is the conductor when details were showing.
        NavigationRequested?.Invoke(this, ActiveCrumb.ParentCrumb);
        ActiveCrumb = Conductor;

        return Task.CompletedTask;
    }
  
    public async Task HandleAsync(MeshnetMagicDnsPriorityChangedMessage message, CancellationToken cancellationToken)
    {
        // The value is re-read from settings rather than taken from the message.
        IsMagicDnsPrimary = _appSettingsManager.Get().IsMagicDnsPrimary;
    }
}
