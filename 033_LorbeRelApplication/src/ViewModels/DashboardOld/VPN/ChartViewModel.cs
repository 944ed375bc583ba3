/*
 * Builds seven days of chart series for VPN use, Meshnet use, unused time and missing data from
 * audit calculations. The constructor subscribes to AuditCalculationsMessage. OnInitializeAsync
 * first fills NoData with placeholder days, then publishes a request for calculations. Each
 * incoming message is handled under an async lock. The handler rebuilds all four bindable
 * collections from scratch. Separately, ViewModelStateChanged events toggle IsVisible depending on
 * whether the servers list inside the VPN view is expanded.
 */
using Caliburn.Micro;
using Melranex.Communication.Ipc.Discovery.PubSub;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Audit.Calculation;
using BrareVan.LorbeRel.Audit.Models;
using LorbeRel.Application.ViewModels.DashboardOld.Messages;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN;

public class ChartViewModel :
    Screen,
    LorbeRel.Core.Interfaces.Messaging.IUiEventHandler<ViewModelStateChanged>
{
    private readonly IPublisher _publisher;
    private readonly ILogger _logger;

    public BindableCollection<TrafficUsageDataModel> VpnUsage { get; } = new();
    public BindableCollection<TrafficUsageDataModel> MeshnetUsage { get; } = new();
    public BindableCollection<TrafficUsageDataModel> NoUsage { get; } = new();
    public BindableCollection<TrafficUsageDataModel> NoData { get; } = new();
    /// <summary>
    /// Serializes Handle, so two messages arriving together cannot interleave their Clear and
    /// AddRange calls on the shared collections.
    /// </summary>
    private readonly AsyncLock _lock = new();

    private DateTime Today => DateTime.Today;
    private string _name = "Charts";
    private bool _showIcon;

    public string Name
    {
        get => _name;
        set
        {
            if (string.Equals(_name, value, StringComparison.Ordinal))
            {
                return;
            }

            _name = value;
            NotifyOfPropertyChange(() => Name);
        }
    }

    public bool ShowIcon
    {
        get => _showIcon;
        set
        {
            if (_showIcon == value)
            {
                return;
            }

            _showIcon = value;
            NotifyOfPropertyChange(() => ShowIcon);
        }
    }

    private bool _isVisible;
    public bool IsVisible
    {
        get => _isVisible;
        set
        {
            if (_isVisible == value)
            {
                return;
            }

            _isVisible = value;
            NotifyOfPropertyChange(() => IsVisible);
        }
    }

    public ChartViewModel(
        ISubscriber subscriber,
        IPublisher publisher,
        ILoggerFactory loggerFactory)
    {
        _publisher = publisher;
        _logger = loggerFactory.CreateLogger("AuditHandleLogger");
        // The subscription is made here, before OnInitializeAsync publishes the request, so a
        // reply to that request has a handler waiting.
        subscriber.Subscribe<AuditCalculationsMessage>(Handle);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Placeholders go in before the request is sent, so the chart has seven grey days to show
        // until the first message replaces them in UpdateTimings.
        InitializeData();
        await _publisher.Publish(new AuditCalculationsRequest());
    }

    public async Task Handle(AuditCalculationsMessage notification)
    {
        using (await _lock.LockAsync())
        {
            _logger.LogInformation("Received calculations message: {notification}", notification);
            _logger.LogInformation("Updating timings...");
            UpdateTimings(notification.Calculations.ToArray());
            _logger.LogInformation("Timings updated!");
        }
    }

    private void InitializeData()
    {
        // The range is inclusive at both ends: six days back through today gives seven entries,
        // each with a dummy value of 1.
        for (var date = Today.Subtract(TimeSpan.FromDays(6)); date <= Today; date = date.AddDays(1))
        {
            NoData.Add(new TrafficUsageDataModel(1, date));
        }
    }

    private void UpdateTimings(AuditCalculation[] calculations)
    {
        var noUsages = new List<TrafficUsageDataModel>();
        var vpnUsages = new List<TrafficUsageDataModel>();
        var meshnetUsages = new List<TrafficUsageDataModel>();
        var noData = new List<TrafficUsageDataModel>();

        for (var date = Today.Subtract(TimeSpan.FromDays(6));
            date <= Today;
            date = date.AddDays(1))
        {
            // Only the first calculation matching a day and target is used; later duplicates for
            // the same day and target are ignored.
            var vpnCalculation = calculations.FirstOrDefault(x => x.Created.Date == date && x.Target == AuditTarget.Vpn);
            var meshnetCalculation = calculations.FirstOrDefault(x => x.Created.Date == date && x.Target == AuditTarget.Meshnet);
            var daytimeCalculation = calculations.FirstOrDefault(x => x.Created.Date == date && x.Target == AuditTarget.Daytime);

            // A missing calculation counts as 0 minutes, which keeps that day out of the matching
            // series.
            var vpn = vpnCalculation?.SessionDuration.TotalMinutes ?? 0;
            var meshnet = meshnetCalculation?.SessionDuration.TotalMinutes ?? 0;
            var daytime = daytimeCalculation?.SessionDuration.TotalMinutes ?? 0;
            // Unused time is the rest of the daytime total. For example, 600 daytime minutes, 120
            // VPN and 30 Meshnet give 450. If VPN plus Meshnet exceed daytime, the result is
            // negative and the day is left out of NoUsage.
            var noUsage = daytime - vpn - meshnet;

            if (vpn > 0)
            {
                vpnUsages.Add(new TrafficUsageDataModel(vpn, date));
            }

            if (meshnet > 0)
            {
                meshnetUsages.Add(new TrafficUsageDataModel(meshnet, date));
            }

            if (noUsage > 0)
            {
                noUsages.Add(new TrafficUsageDataModel(noUsage, date));
            }

            // A day with nothing positive in any series gets a placeholder value of 1, so every
            // one of the seven days still draws something.
            if (vpn <= 0 && meshnet <= 0 && noUsage <= 0)
            {
                noData.Add(new TrafficUsageDataModel(1, date));
            }
        }

        // The new values are computed into local lists first. The bound collections are cleared
        // only once all seven days are done, then refilled.
        VpnUsage.Clear();
        MeshnetUsage.Clear();
        NoUsage.Clear();
        NoData.Clear();

        VpnUsage.AddRange(vpnUsages);
        MeshnetUsage.AddRange(meshnetUsages);
        NoUsage.AddRange(noUsages);
        NoData.AddRange(noData);
    }

    public async Task Handle(ViewModelStateChanged notification, CancellationToken cancellationToken)
    {
        // Reacts only to a ServersViewModel whose parent is a VPNViewModel: the chart hides while
        // that servers list is expanded and shows when it collapses.
        if (notification.ViewModel is ServersViewModel serversViewModel && serversViewModel.Parent is VPNViewModel)
        {
            IsVisible = !serversViewModel.IsServersExpanded;
        }

        await Task.CompletedTask;
    }
}
