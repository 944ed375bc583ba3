/*
 * Maintains a seven-day bar chart of protection usage, one ProtectionUsageData per day from six
 * days before today through today, kept in ascending date order. On initialization it fills
 * placeholder days and publishes an AuditCalculationsRequest. The AuditCalculationsMessage reply,
 * received through the subscription made in the constructor, either fills VPN and unused minutes
 * per day or, when empty, only ensures the current week's days exist. After each update the
 * surplus oldest days are dropped and First and Last are notified again. The chart is hidden while
 * the servers list of the VPN panel is expanded.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Ipc.Discovery.PubSub;
using IPublisher = Melranex.Communication.Ipc.Discovery.PubSub.IPublisher;
using BrareVan.LorbeRel.Audit.Calculation;
using BrareVan.LorbeRel.Audit.Models;
using LorbeRel.Application.ViewModels.DashboardOld.Messages;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN
{
    public class SimpleChartViewModel : Screen,
        IUiEventHandler<ViewModelStateChanged>
    {
        /// <summary>
        /// The number of days before today that are shown; the chart therefore holds
        /// DaysBackHistory + 1 = 7 bars.
        /// </summary>
        private const int DaysBackHistory = 6;
        private const double Zero = 0.0;

        private readonly IPublisher _publisher;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ILogger _logger;
        /// <summary>
        /// _lock serialises whole message handling across awaits, while _padlock guards the
        /// synchronous rebuild of Bars in UpdateTimings.
        /// </summary>
        private readonly object _padlock = new();
        private readonly AsyncLock _lock = new();
        private bool _showIcon;
        private bool _isVisible;
        private string _name = @"Charts";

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
                NotifyOfPropertyChange(nameof(Name));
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
                NotifyOfPropertyChange(nameof(ShowIcon));
            }
        }

        public BindableCollection<ProtectionUsageData> Bars { get; } = new();

        /// <summary>
        /// With no bars, this returns a detached placeholder dated six days before now, so the axis
        /// start still has a value; the placeholder is not added to Bars.
        /// </summary>
        public ProtectionUsageData First
        {
            get
            {
                var firstDay = Bars.FirstOrDefault();
                if (firstDay is null)
                {
                    firstDay = new ProtectionUsageData();
                    firstDay.Day = DateTime.Now.AddDays(-DaysBackHistory);
                }

                return firstDay;
            }
        }

        /// <summary>
        /// Like First, this falls back to a detached bar dated now when Bars is empty.
        /// </summary>
        public ProtectionUsageData Last
        {
            get
            {
                var lastDay = Bars.LastOrDefault();
                if (lastDay is null)
                {
                    lastDay = new ProtectionUsageData();
                    lastDay.Day = DateTime.Now;
                }

                return lastDay;
            }
        }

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
                NotifyOfPropertyChange(nameof(IsVisible));
            }
        }

        public SimpleChartViewModel(
            ISubscriber subscriber,
            IPublisher publisher,
            ILoggerFactory loggerFactory,
            IDateTimeProvider dateTimeProvider)
        {
            _publisher = publisher;
            _dateTimeProvider = dateTimeProvider;
            _logger = loggerFactory.CreateLogger("AuditHandleLogger");

            // Registers Handle for audit results at construction; the request that triggers them
            // is only sent in OnInitializeAsync.
            subscriber.Subscribe<AuditCalculationsMessage>(Handle);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Placeholder bars go in first, so the chart shows seven empty days before any reply
            // arrives.
            InitializeData();

            await _publisher.Publish(new AuditCalculationsRequest());
        }

        public async Task Handle(AuditCalculationsMessage notification)
        {
            using (await _lock.LockAsync())
            {
                _logger.LogInformation("Received calculations message: {notification}", notification);
                _logger.LogInformation("Updating timings...");

                // The sequence is read into an array once, so it can be tested for emptiness and
                // then searched per day without enumerating it again.
                var calculationsForBarGraphs = notification.Calculations.ToArray();
                if (calculationsForBarGraphs.Any())
                {
                    UpdateTimings(calculationsForBarGraphs);
                }
                else
                {
                    // An empty result keeps the existing values but still adds missing days and
                    // trims old ones, which moves the window forward once the date has changed.
                    EnsureCurrentWeek();
                }

                _logger.LogInformation("Timings updated!");
            }
        }

        private void InitializeData()
        {
            // Runs only on an empty collection, so a second initialization never duplicates days.
            if (Bars.Count != 0)
            {
                return;
            }

            // daysAgo counts down from 6 to 0, adding the oldest day first so Bars starts in
            // ascending order.
            for (var daysAgo = DaysBackHistory; daysAgo >= 0; daysAgo--)
            {
                Bars.Add(new ProtectionUsageData { Day = _dateTimeProvider.Today.AddDays(-daysAgo) });
            }
        }

        private void EnsureCurrentWeek()
        {
            for (var date = _dateTimeProvider.Today.Subtract(TimeSpan.FromDays(DaysBackHistory));
                 date <= _dateTimeProvider.Today;
                 date = date.AddDays(1.0))
            {
                InsertEmptyDataPoint(date);
            }

            TakeTopRecords();
            NotifyOfPropertyChange(nameof(First));
            NotifyOfPropertyChange(nameof(Last));
        }

        private void UpdateTimings(AuditCalculation[] calculations)
        {
            _logger.LogInformation("Bars data before new traffic data: {records}", Bars);

            lock (_padlock)
            {
                _logger.LogInformation("Will be using {date} date time to filter the records",
                    _dateTimeProvider.Today);
                // Each day of the window is first made sure to exist and then overwritten from the
                // calculations; days older than the window are left for TakeTopRecords.
                for (var date = _dateTimeProvider.Today.Subtract(TimeSpan.FromDays(DaysBackHistory));
                     date <= _dateTimeProvider.Today;
                     date = date.AddDays(1.0))
                {
                    InsertEmptyDataPoint(date);
                    UpdateDataPoint(calculations, date);
                }

                _logger.LogInformation("Bars data before cleanup: {records}", Bars);
                TakeTopRecords();

                NotifyOfPropertyChange(nameof(First));
                NotifyOfPropertyChange(nameof(Last));
            }
        }

        private void UpdateDataPoint(AuditCalculation[] calculations, DateTime date)
        {
            // Array.Find returns the first calculation for that date and target, so any later
            // duplicates are ignored.
            var vpnRecord =
                Array.Find(calculations, x => x.Created.Date == date.Date && x.Target == AuditTarget.Vpn);
            var osRecord =
                Array.Find(calculations, x => x.Created.Date == date.Date && x.Target == AuditTarget.Os);
            // VPN minutes round up, and unused minutes are the remaining OS time rounded down.
            // Example: OS 200.5 and VPN 90.2 give VPN 91 and NoUsage floor(109.5) = 109. A missing
            // record counts as 0 and overwrites any earlier value for that day.
            var vpnValue = Math.Ceiling(vpnRecord?.SessionDuration.TotalMinutes ?? 0.0);
            var osValue = Math.Floor((osRecord?.SessionDuration.TotalMinutes ?? 0.0) - vpnValue);

            // Rounding VPN up can push the difference below zero. Example: OS 90.5 and VPN 90.2
            // give 90.5 - 91 = -0.5, which floors to -1; the result is logged and clamped to 0.
            if (osValue < 0)
            {
                _logger.LogError(
                    "VPN times are longer than OS times. VPN record: {vpnRecord} and OS time record: {osRecord}",
                    vpnRecord,
                    osRecord);
                osValue = 0;
            }

            var timeVpn = new TrafficUsageDataModel(vpnValue, date);
            var timeOs = new TrafficUsageDataModel(osValue, date);
            _logger.LogInformation("VPN record used for barchart: {records}", timeVpn);
            _logger.LogInformation("OS record used for barchart: {records}", timeOs);
            // Meshnet is never assigned here, so it stays 0 in every bar this class creates.
            UpdateWithSpecificData(timeVpn, (cd, data) => cd.VPN = data.TimeInMinutes);
            UpdateWithSpecificData(timeOs, (cd, data) => cd.NoUsage = data.TimeInMinutes);
        }

        public async Task Handle(ViewModelStateChanged notification, CancellationToken cancellationToken)
        {
            // Only a ServersViewModel whose Parent is a VPNViewModel affects visibility;
            // VPNViewModel sets that Parent explicitly.
            var serversViewModel = notification.ViewModel as ServersViewModel;

            if (serversViewModel is not null && notification.ViewModel.Parent is VPNViewModel)
            {
                IsVisible = !serversViewModel.IsServersExpanded;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Keeps the last DaysBackHistory + 1 bars in collection order, which are the newest
        /// because insertion keeps dates ascending. Example: on a new day the window appends an
        /// eighth bar, and the oldest bar is removed here.
        /// </summary>
        private void TakeTopRecords()
        {
            var chartsData = Bars
                .Reverse()
                .Take(DaysBackHistory + 1)
                .Reverse()
                .ToList();

            // ProtectionUsageData does not override Equals, so Except compares by reference and
            // removes exactly the bar instances that were not kept.
            var excessiveChartsData = Bars
                .Except(chartsData)
                .ToList();

            Bars.RemoveRange(excessiveChartsData);
        }

        private void UpdateWithSpecificData(
            TrafficUsageDataModel trafficUsage,
            Action<ProtectionUsageData, TrafficUsageDataModel> updateAction)
        {
            if (trafficUsage is null)
            {
                return;
            }

            // Matches on the calendar date only; when no bar exists for that day, the update is
            // dropped.
            var chartData = Bars.FirstOrDefault(b => b.Day.Date == trafficUsage.Day.Date);
            if (chartData is not null)
            {
                updateAction.Invoke(chartData, trafficUsage);
            }
        }

        private void InsertEmptyDataPoint(DateTime currentDate)
        {
            // Skips dates that are already present, so repeated passes over the same window add
            // nothing.
            var dateExists = Bars.Any(x => x.Day == currentDate.Date);

            if (dateExists)
            {
                return;
            }

            var newPoint = new ProtectionUsageData { Day = currentDate.Date };
            // Inserts before the first later day, or appends when no day is later, keeping Bars in
            // ascending date order.
            var next = Bars.FirstOrDefault(bar => bar.Day > newPoint.Day);
            var index = next is null ? Bars.Count : Bars.IndexOf(next);

            Bars.Insert(index, newPoint);
        }
    }
}
