/*
 * Keeps a seven-day bar chart of VPN and OS session minutes, ordered from oldest to newest day. On
 * initialization it seeds empty bars and requests calculations; each AuditCalculationsMessage then
 * fills missing days, writes minutes into the matching bars and trims the chart back to seven. An
 * async lock serializes seeding and message handling, so both never modify Bars at once.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Audit.Calculation;
using BrareVan.LorbeRel.Audit.Models;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Connection.Charts;

public class SimpleChartViewModel : Screen
{
    /// <summary>
    /// Six days back plus today gives seven bars, the same count RemoveOldBars keeps.
    /// </summary>
    private const int DaysBackHistory = 6;
    private const double Zero = 0;
    private readonly IEventSource _eventSource;
    private readonly IDateTimeProvider _dateTimeProvider;
    private readonly AsyncLock _barsLock = new();
    private readonly ILogger _logger;

    public BindableCollection<ProtectionUsageData> Bars { get; } = [];

    public SimpleChartViewModel(
        IEventTarget eventTarget,
        IEventSource eventSource,
        ILoggerFactory loggerFactory,
        IDateTimeProvider dateTimeProvider)
    {
        _eventSource = eventSource;
        _dateTimeProvider = dateTimeProvider;
        _logger = loggerFactory.CreateLogger("AuditHandleLogger");
        // Handle is subscribed in the constructor, so a message can arrive before initialization;
        // the lock and the duplicate check in InsertEmptyDataPoint keep bars consistent either
        // way.
        eventTarget.Subscribe<AuditCalculationsMessage>(Handle);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        await InitializeData();
        // The request goes out after the bars are seeded and is not awaited; its reply comes back
        // through Handle.
        _eventSource.Publish<AuditCalculationsRequest>(new(), cancellationToken).SafeIgnore();
        await base.OnInitializeAsync(cancellationToken);
    }

    public async Task Handle(AuditCalculationsMessage notification)
    {
        using var _ = await _barsLock.LockAsync();

        _logger.LogInformation("Received calculations message: {notification}", notification);
        _logger.LogDebug("Updating timings...");
        var calculations = notification.Calculations.ToArray();
        // An empty message only ensures every day of the window has a bar, leaving existing values
        // as they are.
        if (calculations.Any())
        {
            UpdateTimings(calculations);
        }
        else
        {
            EnsureCurrentWeek();
        }

        _logger.LogDebug("Timings updated!");
    }

    private async Task InitializeData()
    {
        using var _ = await _barsLock.LockAsync();

        if (Bars.Count == 0)
        {
            // Counting i down from 6 to 0 adds bars oldest first, for example today minus 6 days
            // up to today.
            for (var i = DaysBackHistory; i >= 0; i--)
            {
                Bars.Add(new ProtectionUsageData { Day = _dateTimeProvider.Today.AddDays(-i) });
            }
        }
    }

    private void EnsureCurrentWeek()
    {
        for (var date = _dateTimeProvider.Today.Subtract(TimeSpan.FromDays(DaysBackHistory));
             date <= _dateTimeProvider.Today;
             date = date.AddDays(1))
        {
            InsertEmptyDataPoint(date);
        }

        RemoveOldBars();
    }

    private void UpdateTimings(AuditCalculation[] calculations)
    {
        _logger.LogInformation("Bars data before new traffic data: {records}", Bars);
        _logger.LogDebug("Will be using {date} date time to filter the records", _dateTimeProvider.Today);
        for (var date = _dateTimeProvider.Today.Subtract(TimeSpan.FromDays(DaysBackHistory));
             date <= _dateTimeProvider.Today;
             date = date.AddDays(1))
        {
            InsertEmptyDataPoint(date);
            UpdateDataPoint(calculations, date);
        }

        _logger.LogDebug("Bars data before cleanup: {records}", Bars);
        RemoveOldBars();
    }

    /// <summary>
    /// Only the first record for each date and target is used; a missing record counts as zero
    /// minutes.
    /// </summary>
    private void UpdateDataPoint(AuditCalculation[] calculations, DateTime date)
    {
        var vpnRecord = Array.Find(
            calculations,
            x => x.Created.Date == date.Date && x.Target == AuditTarget.Vpn);

        var osRecord = Array.Find(
            calculations,
            x => x.Created.Date == date.Date && x.Target == AuditTarget.OsTime);

        var vpnRecordMinutes = vpnRecord?.SessionDuration.TotalMinutes ?? 0;
        // VPN minutes round up and OS minutes round down, so 30.2 VPN and 30.9 OS give 31 and 30.
        var vpnBarValue = Math.Ceiling(vpnRecordMinutes);
        var osBarValue = Math.Floor(osRecord?.SessionDuration.TotalMinutes ?? 0);

        // Comparing against the raw VPN minutes, the case above (30 < 30.2) logs an error and
        // lifts OS to 31, so the OS bar is never shorter than the VPN bar.
        if (osBarValue < vpnRecordMinutes)
        {
            _logger.LogError(
                "VPN times are longer than OS times. VPN record: {vpnRecord} and OS time record: {osRecord}",
                vpnRecord,
                osRecord);
            osBarValue = vpnBarValue;
        }

        var vpnTrafficUsage = new TrafficUsageDataModel(vpnBarValue, date);
        var osTrafficUsage = new TrafficUsageDataModel(osBarValue, date);
        _logger.LogInformation("VPN record used for barchart: {records}", vpnTrafficUsage);
        _logger.LogInformation("Os record used for barchart: {records}", osTrafficUsage);
        UpdateWithSpecificData(vpnTrafficUsage, (cd, data) => cd.VpnTime = data.TimeInMinutes);
        UpdateWithSpecificData(osTrafficUsage, (cd, data) => cd.OsTime = data.TimeInMinutes);
    }

    /// <summary>
    /// Bars are kept in ascending date order, so skipping the newest seven from the end selects the
    /// oldest surplus bars for removal.
    /// </summary>
    private void RemoveOldBars() => Bars.RemoveRange(Bars.Reverse().Skip(7));

    private void UpdateWithSpecificData(
        TrafficUsageDataModel trafficUsage,
        Action<ProtectionUsageData, TrafficUsageDataModel> updateAction)
    {
        if (trafficUsage is null)
        {
            return;
        }

        // A date with no bar is ignored, so values never create new bars here.
        var issue = Bars.FirstOrDefault(b => b.Day.Date == trafficUsage.Day.Date);
        if (issue is not null)
        {
            updateAction.Invoke(issue, trafficUsage);
        }
    }

    private void InsertEmptyDataPoint(DateTime currentDate)
    {
        // An existing day returns early, so repeated messages never duplicate a bar.
        if (Bars.Any(x => x.Day == currentDate.Date))
        {
            return;
        }

        var newPoint = new ProtectionUsageData { Day = currentDate.Date };
        // Inserting before the first later day keeps ascending order; with no later day the bar is
        // appended.
        var nextRecord = Bars.FirstOrDefault(bar => bar.Day > newPoint.Day);
        var nextIndex = nextRecord is null ? Bars.Count : Bars.IndexOf(nextRecord);
        Bars.Insert(nextIndex, newPoint);
    }
}

/// <summary>
/// Carries one day's minutes for a single target into the bar update.
/// </summary>
public class TrafficUsageDataModel : PropertyChangedBase
{
    public double TimeInMinutes { get; set => Set(ref field, value); }

    public DateTime Day { get; set => Set(ref field, value); }

    public TrafficUsageDataModel(double timeInMinutes, in DateTime day)
    {
        TimeInMinutes = timeInMinutes;
        Day = day;
    }

    public override string ToString() => $"{{{Day}, {TimeInMinutes}}}";
}
