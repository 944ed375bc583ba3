/*
 * Builds a seven-day usage chart from audit calculations. The constructor subscribes to
 * calculation messages, initialization publishes a request for them, and each reply reaches
 * Handle, which splits each day's minutes into VPN, Meshnet, idle and empty series. Replies are
 * handled one at a time under an async lock, so two of them never interleave their
 * clear-and-refill of the bound collections. The day window is anchored to the date captured when
 * the view model was created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Discovery.PubSub;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using BrareVan.LorbeRel.Audit.Calculation;
using BrareVan.LorbeRel.Audit.Models;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;
using LorbeRel.Core.Concurrency;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Dashboard.VPN;

public class ChartViewModel : Screen
{
    private readonly IPublisher _publisher;

    /// <summary>
    /// Serializes Handle so that only one message at a time rebuilds the four collections.
    /// </summary>
    private readonly AsyncLock _lock = new AsyncLock();
    /// <summary>
    /// Captured once, so later messages still chart the seven days ending on this date, even after
    /// midnight.
    /// </summary>
    private readonly DateTime _today = DateTime.Today;

    private readonly Melranex.Logging.Abstractions.ILog _log = LogProvider.GetLogger("AuditHandleLogger");

    private string name = "Charts";
    private bool showIcon;

    public string Name
    {
        get => name;
        set
        {
            // Ordinal comparison; an equal value returns early and raises no change notification.
            if (string.Equals(name, value, StringComparison.Ordinal))
            {
                return;
            }

            name = value;
            NotifyOfPropertyChange(nameof(Name));
        }
    }

    public bool ShowIcon
    {
        get => showIcon;
        set
        {
            if (showIcon == value)
            {
                return;
            }

            showIcon = value;
            NotifyOfPropertyChange(nameof(ShowIcon));
        }
    }

    public BindableCollection<TrafficUsageDataModel> VpnUsage { get; } = new();
    public BindableCollection<TrafficUsageDataModel> MeshnetUsage { get; } = new();
    public BindableCollection<TrafficUsageDataModel> NoUsage { get; } = new();
    public BindableCollection<TrafficUsageDataModel> NoData { get; } = new();

    public ChartViewModel(ISubscriber subscriber, IPublisher publisher)
    {
        _publisher = publisher;

        // Handle is registered here, before initialization publishes the request, so the
        // subscription exists when the reply arrives.
        subscriber.Subscribe<AuditCalculationsMessage>(Handle);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        await _publisher.Publish(new AuditCalculationsRequest());
    }

    public async Task Handle(AuditCalculationsMessage notification)
    {
        using (await _lock.LockAsync())
        {
            _log.Info("Received calculations message: {notification}", notification);

            _log.Info("Updating timings...");
            UpdateTimings(notification.Calculations.ToArray());
            _log.Info("Timings updated!");
        }
    }

    /// <summary>
    /// For each day from six days ago through today, takes the first calculation per target on that
    /// date; later duplicates for the same day and target are ignored.
    /// </summary>
    private void UpdateTimings(AuditCalculation[] calculations)
    {
        var noUsageData = new List<TrafficUsageDataModel>();

        var vpnData = new List<TrafficUsageDataModel>();
        var meshnetData = new List<TrafficUsageDataModel>();
        var noChartDataToShowData = new List<TrafficUsageDataModel>();
        for (var date = _today.Subtract(TimeSpan.FromDays(6)); date <= _today; date = date.AddDays(1))
        {
            var vpn = calculations.FirstOrDefault(x => x.Created.Date == date && x.Target == AuditTarget.VPN);
            var meshnet =
                calculations.FirstOrDefault(x => x.Created.Date == date && x.Target == AuditTarget.Meshnet);
            var cyberSec =
                calculations.FirstOrDefault(x => x.Created.Date == date && x.Target == AuditTarget.Cybersec);
            var vpnDuration = vpn?.SessionDuration.TotalMinutes ?? 0;
            var meshnetDuration = meshnet?.SessionDuration.TotalMinutes ?? 0;
            // Idle time is the Cybersec session minus the VPN and Meshnet minutes, so 90, 30 and
            // 20 give 40. A missing Cybersec entry makes this zero or negative, and the day then
            // adds no idle point.
            var noActionDuration = (cyberSec?.SessionDuration.TotalMinutes ?? 0) - vpnDuration -
                                   meshnetDuration;
            if (vpnDuration > 0)
            {
                vpnData.Add(new TrafficUsageDataModel(vpnDuration, date));
            }

            if (meshnetDuration > 0)
            {
                meshnetData.Add(new TrafficUsageDataModel(meshnetDuration, date));
            }

            if (noActionDuration > 0)
            {
                noUsageData.Add(new TrafficUsageDataModel(noActionDuration, date));
            }

            // A day with no positive value gets a placeholder of 1 so the chart still shows that
            // date.
            if (vpnDuration <= 0 && meshnetDuration <= 0 && noActionDuration <= 0)
            {
                noChartDataToShowData.Add(new TrafficUsageDataModel(1, date));
            }
        }

        // The collections are cleared only after all lists are built, then each is filled with one
        // AddRange.
        VpnUsage.Clear();
        MeshnetUsage.Clear();
        NoUsage.Clear();
        NoData.Clear();

        VpnUsage.AddRange(vpnData);
        MeshnetUsage.AddRange(meshnetData);
        NoUsage.AddRange(noUsageData);
        NoData.AddRange(noChartDataToShowData);
    }
}
