/*
 * Provides the shared behaviour of the connected-state panels: properties bound by the view, five
 * asynchronous commands, and IP text that follows an injected IP/ISP info object. The command
 * factory builds the commands once in the constructor. They route to methods that mostly publish
 * analytics and request events through EventFacade or the messaging bus rather than acting on the
 * connection directly; only pausing returns the pause service's task. Subclasses add display
 * properties and configure an instance through chained With methods that return the same object.
 * IP text is kept current by a property-changed subscription made in the constructor and removed
 * in Dispose.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MediatR;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications.Ip;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Localization.Extensions;
using System.ComponentModel;

namespace LorbeRel.Application.ViewModels.Connection.States.Connected;

public abstract class BaseConnectedViewModel : Screen, IEventHandler<IpInsightsChanged>, ICarryIpIspInfo, IDisposable
{
    private readonly IVpnConnectionPauseService _vpnConnectionPauseService;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly IConnectionPauseTimerService _connectionPauseTimerService;
    private readonly ILogger<BaseConnectedViewModel> _logger;
    private readonly IMessagingBus _messagingBus;
    protected readonly IEventFacade EventFacade;

    /// <summary>
    /// Holds the most recent pause operation and is replaced on each Pause call. It starts as an
    /// already completed task so that CanPause returns true before any pause has run.
    /// </summary>
    private Task _pauseTask = Task.CompletedTask;
    private string _serverNumber = string.Empty;
    private VpnProtocol? _protocol;

    public bool IsProtocolDisplayEnabled
    {
        // The value is read through the options monitor on every access, so a reloaded
        // configuration value is seen the next time the view reads it. No change notification is
        // raised for it here.
        get => _featureConfig.CurrentValue.IsProtocolDisplayEnabled;
    }
    
    public string ServerNumber
    {
        get => _serverNumber;
        private set
        {
            // Ordinal comparison means a value that differs only in case still counts as a change
            // and raises a notification. An equal value is ignored, so bindings are not refreshed
            // needlessly.
            if (string.Equals(_serverNumber, value, StringComparison.Ordinal))
            {
                return;
            }

            _serverNumber = value;
            NotifyOfPropertyChange(nameof(ServerNumber));
        }
    }
    
    public VpnProtocol? Protocol
    {
        get => _protocol;
        private set
        {
            if (_protocol == value)
            {
                return;
            }

            _protocol = value;
            NotifyOfPropertyChange(nameof(Protocol));
        }
    }

    private VpnServerQuery _query;

    public VpnServerQuery Query
    {
        get => _query;
        set
        {
            // Query is the server selection sent with the auto-connect request, and subclasses
            // fill it through their WithServerQuery methods.
            if (Equals(_query, value))
            {
                return;
            }

            _query = value;
            NotifyOfPropertyChange(nameof(Query));
        }
    }

    public IIPAndIspInfo IPAndIspInfo { get; }
    public IAsyncRelayCommand DisconnectCommand { get; }
    public IAsyncRelayCommand PauseCommand { get; }
    public IAsyncRelayCommand ReconnectCommand { get; }
    public IAsyncRelayCommand SetAutoConnectCommand { get; }
    public IAsyncRelayCommand ManageAutoConnectCommand { get; }
    
    public string IpAltText
    {
        get
        {
            if (string.IsNullOrEmpty(IPAndIspInfo.IpAddress))
            {
                return IPAndIspInfo.IsWaitingForIpData
                    ? TranslationKeys.SidepanelConnectedIpLoading.GetEnumValue()
                    : TranslationKeys.IpAddressNotAvailable.GetEnumValue();
            }

            return TranslationKeys.IpAddress.GetEnumFormattedValue(IPAndIspInfo.IpAddress);
        }
    }

    protected BaseConnectedViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        IMessagingBus messagingBus,
        IIPAndIspInfo ipAndIspInfo,
        ICommandFactory commandFactory,
        ILogger<BaseConnectedViewModel> logger)
    {
        _vpnConnectionPauseService = vpnConnectionPauseService;
        _featureConfig = featureConfig;
        EventFacade = eventFacade;
        _connectionPauseTimerService = connectionPauseTimerService;
        _messagingBus = messagingBus;
        IPAndIspInfo = ipAndIspInfo;
        _logger = logger;

        // Each command unwraps its nullable ConnectionSource parameter with Value, so callers must
        // supply a source. A null parameter makes Value throw InvalidOperationException.
        DisconnectCommand = commandFactory.Create<ConnectionSource?>(nameof(DisconnectCommand),
            (source, ct) => Disconnect(source!.Value, ct));

        // A null pause parameter completes without doing anything, but a parameter whose Source is
        // null throws when Value is read.
        PauseCommand = commandFactory.Create<PauseCommandParameter>(nameof(PauseCommand),
            (param, ct) => param == null
                ? Task.CompletedTask
                : Pause(param.Source!.Value, param.Duration, ct));

        ReconnectCommand = commandFactory.Create<ConnectionSource?>(nameof(ReconnectCommand),
            (source, ct) => Reconnect(source!.Value, ct));

        SetAutoConnectCommand = commandFactory.Create<ConnectionSource?>(nameof(SetAutoConnectCommand),
            (source, ct) => SetAutoConnect(source!.Value, ct));

        ManageAutoConnectCommand = commandFactory.Create<ConnectionSource?>(nameof(ManageAutoConnectCommand),
            (source, ct) => ManageAutoConnect(source!.Value, ct));

        // The weak event manager listens only for IpAddress changes, so IpAltText is re-raised
        // whenever the address arrives or clears. Dispose removes this handler.
        PropertyChangedEventManager.AddHandler(IPAndIspInfo, OnIpChanged, nameof(IIPAndIspInfo.IpAddress));
    }

    public Task Handle(IpInsightsChanged notification, CancellationToken cancellationToken)
    {
        // IsActive comes from the Caliburn screen lifecycle, so insights that arrive while the
        // panel is inactive are dropped rather than stored.
        if (IsActive)
        {
            IPAndIspInfo.UpdateIspInformation(notification.IpInsightsInformation);
        }

        return Task.CompletedTask;
    }

    public Task LoadIpIspInfo(bool silently, CancellationToken cancellationToken)
    {
        // A silent reload is skipped while a load is already pending, which keeps background
        // refreshes from stacking. A non-silent call always starts a load.
        if (silently && IPAndIspInfo.IsWaitingForIpData)
        {
            return Task.CompletedTask;
        }
        return IPAndIspInfo.LoadIpIspInformation(cancellationToken, silently);
    }

    public Task Reconnect(ConnectionSource source, CancellationToken ct)
    {
        // The click event and the reconnect request are both published without awaiting, so the
        // method returns at once and never waits for the reconnect itself. The analytics data
        // marks the origin as Reconnect and names the UI source.
        EventFacade.PublishAndForget(new DashboardsReconnectClicked(), ct);
        VpnReconnectRequested request = new VpnReconnectRequested
        {
            DisconnectAnalyticsData = new DisconnectAnalyticsData
            {
                Origin = DisconnectOrigin.Reconnect,
                AnalyticsItemName = source.ConnectionSourceToString()
            }
        };
        EventFacade.PublishAndForget(new LegacyReconnectRequested(request), ct);

        return Task.CompletedTask;
    }

    public bool CanPause(int _)
    {
        // The int argument is ignored. Pausing is allowed only once the previous pause task has
        // completed.
        return _pauseTask.IsCompleted;
    }

    /// <summary>
    /// Handles pausing the VPN connection.
    /// </summary>
    public async Task Pause(ConnectionSource source, int minutes, CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("SidePanelPauseConnectionClicked");
        // The task is stored before it is awaited, which is what makes CanPause report false while
        // this pause runs. For example, minutes = 15 becomes a TimeSpan of 00:15:00.
        _pauseTask = PauseConnection(TimeSpan.FromMinutes(minutes), source);
        await _pauseTask;
    }

    public virtual async Task Disconnect(ConnectionSource source, CancellationToken ct)
    {
        // The click event's task is handed to SafeIgnore instead of being awaited, so the
        // disconnect request goes out without waiting for that publish. Subclasses may override
        // this method.
        NotifyOfDisconnectClick().SafeIgnore();
        await InitiateDisconnect(source);
    }

    public BaseConnectedViewModel WithServerNumber(string serverNumber)
    {
        // Returns this instance so that setup calls can be chained. The setter raises a change
        // only when the number differs.
        ServerNumber = serverNumber;
        return this;
    }

    public BaseConnectedViewModel WithProtocol(VpnProtocol? protocol)
    {
        Protocol = protocol;
        return this;
    }

    protected Task NotifyOfDisconnectClick()
    {
        return EventFacade.PublishAsync(new DashboardsDisconnectClicked(), CancellationToken.None);
    }

    protected Task InitiateDisconnect(ConnectionSource source)
    {
        // The UI origin separates a panel disconnect from the Reconnect origin used by Reconnect.
        // The request is published without awaiting, so the returned task is already complete.
        DisconnectAnalyticsData disconnectData = new DisconnectAnalyticsData
        {
            Origin = DisconnectOrigin.UI,
            AnalyticsItemName = source.ConnectionSourceToString()
        };

        EventFacade.PublishAndForget(new LegacyDisconnectRequested(disconnectData), CancellationToken.None);

        return Task.CompletedTask;
    }

    private Task PauseConnection(TimeSpan time, ConnectionSource source)
    {
        // The analytics event, the timer start and the two bus notifications are all started
        // without being awaited. Only the pause service's task is returned, so the caller's wait
        // and CanPause depend on that call alone.
        EventFacade.PublishAndForget(
            new UiConnectionClicked(source.GetAnalyticsDescription(), "Snooze", time));

        _connectionPauseTimerService.TimerStart(time).SafeIgnore();
        _messagingBus.RaiseEvent(new UiDisconnectIntentNotification()).SafeIgnore();
        _messagingBus.RaiseEvent(new ConnectionPauseNotification(time)).SafeIgnore();

        return _vpnConnectionPauseService.Pause(time);
    }

    private Task SetAutoConnect(ConnectionSource source, CancellationToken cancellationToken)
    {
        // Unlike ManageAutoConnect, this request is awaited, so the command stays busy until the
        // request is handled. It carries the current Query set by the subclass.
        EventFacade.PublishAndForget(new UiConnectionClicked(source.GetAnalyticsDescription(), "set_auto_connect"), cancellationToken);
        
        return EventFacade.PublishAsync(new AutoConnectFromConnectionPanelRequested(source, Query), cancellationToken);
    }

    private Task ManageAutoConnect(ConnectionSource source, CancellationToken cancellationToken)
    {
        EventFacade.PublishAndForget(new UiConnectionClicked(source.GetAnalyticsDescription(), "manage_auto_connect"), cancellationToken);

        // Opens the connection settings page at the given section key instead of changing
        // auto-connect here.
        EventFacade.PublishAndForget(new OpenSettings(SettingType.Connection,
            "ShowAutoConnectSettings"), cancellationToken);

        return Task.CompletedTask;
    }

    private void OnIpChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // IpAltText is derived from IpAddress, so any address change requires the view to re-read
        // it.
        NotifyOfPropertyChange(() => IpAltText);
    }

    public override string ToString()
    {
        // Returns an empty string instead of the default type name.
        return string.Empty;
    }

    public void Dispose()
    {
        // Detaches this instance from the IP info object's IpAddress notifications, undoing the
        // subscription made in the constructor.
        GC.SuppressFinalize(this);
        PropertyChangedEventManager.RemoveHandler(IPAndIspInfo, OnIpChanged, nameof(IIPAndIspInfo.IpAddress));
    }
}
