/*
 * Shows one meshnet device's details: its status, icon and OS name, and its incoming, outgoing,
 * traffic routing and local network access permissions. Assigning Device runs UpdateDeviceInfo,
 * which recomputes every derived display property from that device. The toggle actions blank their
 * bound flag and ask the device service to block or allow, based on the current Device values.
 * They then publish a switched message. Service events either replace Device with a fresh copy or
 * change only its online state and icon.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Messages.Meshnet;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;
using LorbeRel.Logging;
using LorbeRel.Shared;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;


namespace LorbeRel.Application.Core.ViewModels.Meshnet;

public class MeshnetDeviceDetailsViewModel : Screen, IBreadcrumb
{
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IEventFacade _eventFacade;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    /// <summary>
    /// Starts as an empty device so the event handlers and setters can read Device before the first
    /// assignment.
    /// </summary>
    private MeshnetDevice _device = new();
    private string _outgoingConnectionText;
    private State _outgoingConnectionState;
    private string _outgoingTrafficRoutingText;
    private string _outgoingLocalNetworkAccessText;
    private State _outgoingTrafficRoutingState;
    private State _outgoingLocalNetworkAccessState;
    private IconTypes _deviceIcon;
    private IconTypes _connectionType;
    private IconTypes _trafficRoutingType;
    private IconTypes _localNetworkType;
    private bool _isMagicDnsPrimary;

    private string _connectionTooltip;
    private string _trafficRoutingTooltip;
    private string _localNetworkAccessTooltip;
    private string _title;
    private string _statusTranslated;
    private string _translatedOs;
    private bool _showLocalNetworkAccess;
    /// <summary>
    /// Null while a toggle request is pending. UpdateDeviceInfo copies the value back from Device
    /// the next time Device is assigned.
    /// </summary>
    private bool? _allowIncomingConnections;
    private bool? _allowPeerTrafficRouting;
    private bool? _allowPeerLocalNetworkAccess;

    public bool? AllowPeerLocalNetworkAccess
    {
        get => _allowPeerLocalNetworkAccess;
        set => Set(ref _allowPeerLocalNetworkAccess, value);
    }

    public bool? AllowPeerTrafficRouting
    {
        get => _allowPeerTrafficRouting;
        set => Set(ref _allowPeerTrafficRouting, value);
    }

    public bool? AllowIncomingConnections
    {
        get => _allowIncomingConnections;
        set => Set(ref _allowIncomingConnections, value);
    }
    /// <summary>
    /// Set on activation from feature config and passed into the local network access type in
    /// UpdateDeviceInfo. A Device assigned before activation is therefore evaluated with the
    /// default false.
    /// </summary>
    public bool ShowLocalNetworkAccess
    {
        get => _showLocalNetworkAccess;
        set
        {
            Set(ref _showLocalNetworkAccess, value);
        }
    }
    
    public string TranslatedOs
    {
        get => _translatedOs;
        set => Set(ref _translatedOs, value);
    }

    public string LocalNetworkAccessTooltip
    {
        get => _localNetworkAccessTooltip;
        set => Set(ref _localNetworkAccessTooltip, value);
    }

    public string TrafficRoutingTooltip
    {
        get => _trafficRoutingTooltip;
        set => Set(ref _trafficRoutingTooltip, value);
    }

    public string ConnectionTooltip
    {
        get => _connectionTooltip;
        set => Set(ref _connectionTooltip, value);
    }

    public bool IsMagicDnsPrimary
    {
        get => _isMagicDnsPrimary;
        set => Set(ref _isMagicDnsPrimary, value);
    }

    public IconTypes TrafficRoutingType
    {
        get => _trafficRoutingType;
        set => Set(ref _trafficRoutingType, value);
    }

    public IconTypes LocalNetworkType
    {
        get => _localNetworkType;
        set => Set(ref _localNetworkType, value);
    }

    public IconTypes ConnectionType
    {
        get => _connectionType;
        set => Set(ref _connectionType, value);
    }

    public IconTypes DeviceIcon
    {
        get => _deviceIcon;
        set
        {
            Set(ref _deviceIcon, value);
            // Runs on every icon assignment, even when the icon value is unchanged. This keeps the
            // online or offline text in step with whatever last changed Device.IsOnline.
            StatusTranslated = Device.IsOnline ? TranslationKeys.MeshnetOnline.GetValue() : TranslationKeys.MeshnetOffline.GetValue();
        }
    }

    public string StatusTranslated
    {
        get => _statusTranslated;
        set => Set(ref _statusTranslated, value);
    }

    /// <summary>
    /// The Outgoing* properties have private setters because they are only derived from Device in
    /// the Set* and IsOutgoing* helpers.
    /// </summary>
    public State OutgoingTrafficRoutingState
    {
        get => _outgoingTrafficRoutingState;
        private set => Set(ref _outgoingTrafficRoutingState, value);
    }

    public State OutgoingLocalNetworkAccessState
    {
        get => _outgoingLocalNetworkAccessState;
        private set => Set(ref _outgoingLocalNetworkAccessState, value);
    }

    public string OutgoingTrafficRoutingText
    {
        get => _outgoingTrafficRoutingText;
        private set => Set(ref _outgoingTrafficRoutingText, value);
    }

    public string OutgoingLocalNetworkAccessText
    {
        get => _outgoingLocalNetworkAccessText;
        private set => Set(ref _outgoingLocalNetworkAccessText, value);
    }

    public State OutgoingConnectionState
    {
        get => _outgoingConnectionState;
        private set => Set(ref _outgoingConnectionState, value);
    }

    public string OutgoingConnectionText
    {
        get => _outgoingConnectionText;
        private set => Set(ref _outgoingConnectionText, value);
    }

    public MeshnetDevice Device
    {
        get => _device;
        set
        {
            // UpdateDeviceInfo runs even when the same instance is assigned again, for example
            // when OnMeshPeersUpdated falls back to the current Device. The explicit notification
            // then raises a change for Device regardless of whether Set saw a new reference.
            Set(ref _device, value);
            UpdateDeviceInfo();
            NotifyOfPropertyChange(() => Device);
        }
    }

    public IBreadcrumb ParentCrumb { get; set; }
    /// <summary>
    /// Filled from the device's MagicDns name in UpdateDeviceInfo.
    /// </summary>
    public string Title
    {
        get => _title;
        set => Set(ref _title, value);
    }

    public MeshnetDeviceDetailsViewModel(
        IMeshnetServiceDevices meshnetServiceDevices,
        IMeshnetService meshnetService,
        IMessageBoxesHandler messageBoxesHandler,
        IEventFacade eventFacade,
        IAppSettingsManager appSettingsManager,
        ISharedFeatureConfig sharedFeatureConfig)
    {
        // The meshnet service is used only to subscribe to these two events and is not stored.
        meshnetService.ServiceEvents.MeshPeersUpdated += OnMeshPeersUpdated;
        meshnetService.ServiceEvents.DeviceStatusChanged += DeviceStatusChanged;
        _meshnetServiceDevices = meshnetServiceDevices;
        _messageBoxesHandler = messageBoxesHandler;
        _eventFacade = eventFacade;
        _appSettingsManager = appSettingsManager;
        _sharedFeatureConfig = sharedFeatureConfig;
        // The initial value from settings; UpdateDeviceInfo reads the setting again on each Device
        // assignment.
        IsMagicDnsPrimary = _appSettingsManager.Get().IsMagicDnsPrimary;
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // Awaited before base activation, so the flag is known by the time activation completes.
        ShowLocalNetworkAccess = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(ct);
        await base.OnActivateAsync(ct);
    }

    /// <summary>
    /// The dialog texts depend on the device kind: a local device gets the delete wording and a
    /// remote one the disconnect wording. Both dialogs use the same confirm and cancel buttons. On
    /// confirmation, the removal is requested by a message carrying Device, not by a direct service
    /// call, and a second message then returns to the main meshnet window.
    /// </summary>
    public async Task UnlinkDevice()
    {
        bool isConfirmed;
        if (Device.IsLocal)
        {
            isConfirmed = await _messageBoxesHandler.ShowYesNoDialog(TranslationKeys.MeshnetDeleteDeviceConfirmationTitle.GetValue(),
                TranslationKeys.MeshnetDeleteDeviceConfirmationMessage.GetValue(), TranslationKeys.CommonDelete.GetValue(),
                TranslationKeys.MeshnetCancelRemoving.GetValue(), isTypeToConfirmOptionEnabled: false);
        }
        else
        {
            isConfirmed = await _messageBoxesHandler.ShowYesNoDialog(TranslationKeys.MeshnetDisconnectDeviceConfirmationTitle.GetValue(),
                TranslationKeys.MeshnetDisconnectDeviceConfirmationMessage.GetValue(), TranslationKeys.CommonDelete.GetValue(),
                TranslationKeys.MeshnetCancelRemoving.GetValue(), isTypeToConfirmOptionEnabled: false);
        }

        if (isConfirmed)
        {
            await _eventFacade.PublishOnUIThreadAsync(new MeshnetDeleteDeviceMessage(Device));
            await _eventFacade.PublishOnUIThreadAsync(new ShowMeshnetMainWindow());
        }
    }

    public async Task ExecuteConnectionAction()
    {
        // Blanks the bound switch to show a pending state. The direction is chosen from
        // Device.AllowIncomingConnections, not from this nullable. For example, if Device allows
        // incoming connections, the service is asked to block them and a switched message with
        // false is published without being awaited.
        AllowIncomingConnections = null;
        if (Device.AllowIncomingConnections)
        {
            await _meshnetServiceDevices.BlockIncomingConnection(new[] { Device });
            _eventFacade.Publish(new MeshnetIncomingConnectionSwitched(Device.IsLocal, false)).SafeIgnore();
        }
        else
        {
            await _meshnetServiceDevices.AllowIncomingConnection(new[] { Device });
            _eventFacade.Publish(new MeshnetIncomingConnectionSwitched(Device.IsLocal, true)).SafeIgnore();
        }
    }

    public async Task ExecuteTrafficRoutingAction()
    {
        // Same pattern as ExecuteConnectionAction, but the service takes the single device here
        // rather than an array.
        AllowPeerTrafficRouting = null;
        if (Device.AllowPeerTrafficRouting)
        {
            await _meshnetServiceDevices.BlockTrafficRouting(Device);
            _eventFacade.Publish(new MeshnetTrafficRoutingSwitched(Device.IsLocal, false)).SafeIgnore();
        }
        else
        {
            await _meshnetServiceDevices.AllowTrafficRouting(Device);
            _eventFacade.Publish(new MeshnetTrafficRoutingSwitched(Device.IsLocal, true)).SafeIgnore();
        }
    }

    public async Task ExecuteLocalNetworkAccessAction()
    {
        // Same pattern again, driven by Device.AllowPeerLocalNetworkAccess.
        AllowPeerLocalNetworkAccess = null;
        if (Device.AllowPeerLocalNetworkAccess)
        {
            await _meshnetServiceDevices.BlockLocalNetworkAccess(Device);
            _eventFacade.Publish(new MeshnetLocalNetworkAccessSwitched(Device.IsLocal, false)).SafeIgnore();
        }
        else
        {
            await _meshnetServiceDevices.AllowLocalNetworkAccess(Device);
            _eventFacade.Publish(new MeshnetLocalNetworkAccessSwitched(Device.IsLocal, true)).SafeIgnore();
        }
    }

    /// <summary>
    /// Recomputes every display property from the current Device. The traffic routing and local
    /// network access types are each computed once and reused for both the icon and the tooltip, so
    /// the two cannot disagree.
    /// </summary>
    private void UpdateDeviceInfo()
    {
        Title = Device.MagicDns;
        SetOutgoingConnectionTextAndState();
        IsOutgoingTrafficRoutingAllowed();
        IsOutgoingLocalNetworkAccessAllowed();
        ConnectionType = MeshnetDeviceHelper.ConnectionStatusIcon(Device.AllowIncomingConnections, Device.AllowOutgoingConnections);
        var trafficRoutingType = MeshnetDeviceHelper.TrafficRoutingType(Device.IsTrafficRoutingSupported,
            Device.PeerAllowsTrafficRouting, Device.AllowPeerTrafficRouting);
        var localNetworkAccessType = MeshnetDeviceHelper.LocalNetworkAccessType(Device.IsLocalNetworkAccessSupported,
            Device.PeerAllowsLocalNetworkAccess, Device.AllowPeerLocalNetworkAccess, ShowLocalNetworkAccess);
        TrafficRoutingType = MeshnetDeviceHelper.RoutingStatusIcon(trafficRoutingType);
        LocalNetworkType = MeshnetDeviceHelper.LocalNetworkStatusIcon(localNetworkAccessType);
        IsMagicDnsPrimary = _appSettingsManager.Get().IsMagicDnsPrimary;
        ConnectionTooltip = MeshnetDeviceHelper.ConnectionStatusTooltip(Device.AllowIncomingConnections, Device.AllowOutgoingConnections);
        TrafficRoutingTooltip = MeshnetDeviceHelper.TrafficRoutingStatusTooltip(trafficRoutingType);
        LocalNetworkAccessTooltip = MeshnetDeviceHelper.LocalNetworkStatusTooltip(localNetworkAccessType);
        // Setting DeviceIcon also refreshes StatusTranslated through its setter.
        DeviceIcon = MeshnetDeviceHelper.SelectIconTypeForDevice(Device.IsOnline, Device.DeviceType);
        TranslatedOs = MeshnetDeviceHelper.TranslatedOsType(Device.DeviceType);
        AllowIncomingConnections = Device.AllowIncomingConnections;
        AllowPeerTrafficRouting = Device.AllowPeerTrafficRouting;
        AllowPeerLocalNetworkAccess = Device.AllowPeerLocalNetworkAccess;
    }

    private void SetOutgoingConnectionTextAndState()
    {
        OutgoingConnectionText = Device.AllowOutgoingConnections
            ? TranslationKeys.MeshnetDeviceCardStatusAllowed.GetValue()
            : TranslationKeys.MeshnetEventDeviceDenied.GetValue();
        // A denied outgoing connection is shown as Neutral, not as an off state.
        OutgoingConnectionState = Device.AllowOutgoingConnections ? State.On : State.Neutral;
    }

    /// <summary>
    /// Resolves three cases in order. Supported and peer allows gives Allowed and On. Unsupported
    /// gives Unsupported, whatever the peer allows. Supported but peer denies gives Denied and
    /// Neutral. The final check is true whenever it is reached, because the first two checks have
    /// already failed.
    /// </summary>
    private void IsOutgoingTrafficRoutingAllowed()
    {
        if (Device.IsTrafficRoutingSupported && Device.PeerAllowsTrafficRouting)
        {
            OutgoingTrafficRoutingText = TranslationKeys.MeshnetDeviceCardStatusAllowed.GetValue();
            OutgoingTrafficRoutingState = State.On;
            return;
        }

        if (!Device.IsTrafficRoutingSupported)
        {
            OutgoingTrafficRoutingText = TranslationKeys.MeshnetDeviceCardStatusUnsupported.GetValue();
            OutgoingTrafficRoutingState = State.Unsupported;
            return;
        }

        if (!Device.PeerAllowsTrafficRouting)
        {
            OutgoingTrafficRoutingText = TranslationKeys.MeshnetEventDeviceDenied.GetValue();
            OutgoingTrafficRoutingState = State.Neutral;
        }
    }

    /// <summary>
    /// Follows the same order as the traffic routing check. When the last check is reached, local
    /// network access is supported but not allowed by the peer, so that condition holds and the
    /// result is Denied and Neutral.
    /// </summary>
    private void IsOutgoingLocalNetworkAccessAllowed()
    {
        if (Device.IsLocalNetworkAccessSupported && Device.PeerAllowsLocalNetworkAccess)
        {
            OutgoingLocalNetworkAccessText = TranslationKeys.MeshnetDeviceCardStatusAllowed.GetValue();
            OutgoingLocalNetworkAccessState = State.On;
            return;
        }

        if (!Device.IsLocalNetworkAccessSupported)
        {
            OutgoingLocalNetworkAccessText = TranslationKeys.MeshnetDeviceCardStatusUnsupported.GetValue();
            OutgoingLocalNetworkAccessState = State.Unsupported;
            return;
        }

        if (!Device.PeerAllowsTrafficRouting || !Device.PeerAllowsLocalNetworkAccess)
        {
            OutgoingLocalNetworkAccessText = TranslationKeys.MeshnetEventDeviceDenied.GetValue();
            OutgoingLocalNetworkAccessState = State.Neutral;
        }
    }

    /// <summary>
    /// Reloads the full device list and finds this device by DeviceIp. If the list is null, nothing
    /// changes. If no device matches, the current Device is kept, but Device is still reassigned so
    /// UpdateDeviceInfo runs again.
    /// </summary>
    private async void OnMeshPeersUpdated(object? sender, EventArgs e)
    {
        var devices = await _meshnetServiceDevices.Devices();
        if (devices is null) return;
        // The online state is captured before replacement and written back afterwards. The icon is
        // then recomputed, because the freshly loaded copy's IsOnline replaces the value
        // maintained by DeviceStatusChanged.
        var isDeviceOnline = Device.IsOnline;
        Device = devices.FirstOrDefault(device => device.DeviceIp == Device.DeviceIp) ?? Device;
        Device.IsOnline = isDeviceOnline;
        DeviceIcon = MeshnetDeviceHelper.SelectIconTypeForDevice(Device.IsOnline, Device.DeviceType);
    }

    /// <summary>
    /// Reacts only when the reported device has the same DeviceIp. It changes only the online flag
    /// and the icon, without rerunning UpdateDeviceInfo, so the permission properties are left as
    /// they were.
    /// </summary>
    private void DeviceStatusChanged(object? sender, MeshnetDevice device)
    {
        if (Device.DeviceIp == device?.DeviceIp)
        {
            Device.IsOnline = device.IsOnline;
            DeviceIcon = MeshnetDeviceHelper.SelectIconTypeForDevice(Device.IsOnline, Device.DeviceType);
        }
    }
}
