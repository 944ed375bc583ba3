/*
 * Forwards threat protection analytics context (settings, blockable categories and location) to a
 * settings IPC client. Location arrives through LocationUpdated events and is cached. It is sent
 * at once only while the named service is running; otherwise UpdateAnalyticsLocation sends the
 * cached values later. UpdateAnalyticsLocation sends nothing until at least one LocationUpdated
 * event has been handled.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class ThreatProtectionAnalyticsSettingsManager
        : IThreatProtectionAnalyticsSettingsManager,
          IEventHandler<LocationUpdated>
    {
        private readonly IThreatProtectionSettingsIpcClient _settingsIpcClient;
        private readonly IServiceInformationProvider _serviceInformationProvider;
        private readonly ILogger<ThreatProtectionAnalyticsSettingsManager> _logger;
        /// <summary>
        /// Becomes true on the first LocationUpdated and never resets. It marks the three location
        /// fields as filled.
        /// </summary>
        private bool _ispInfoReceived;
        private string? _city, _region, _country;

        public ThreatProtectionAnalyticsSettingsManager(
            IThreatProtectionSettingsIpcClient settingsIpcClient,
            IServiceInformationProvider serviceInformationProvider,
            ILogger<ThreatProtectionAnalyticsSettingsManager> logger)
        {
            _settingsIpcClient = settingsIpcClient;
            _logger = logger;
            _serviceInformationProvider = serviceInformationProvider;
        }

        public async Task Init(ThreatProtectionSettings settings) =>
            await _settingsIpcClient.InitializeContext(settings);

        public async Task UpdateAnalyticsLocation()
        {
            if (_ispInfoReceived)
            {
                // The null-forgiving operators lean on _ispInfoReceived being set in the same
                // handler that fills the fields.
                await SetLocationContext(_city!, _region!, _country!);
            }
        }

        public async Task SetAnalyticsBlockableCategory(
            BlockableCategory category, bool enabled) =>
            await _settingsIpcClient.SetBlockableCategoryContext(category, enabled);

        public async Task Handle(LocationUpdated notification, CancellationToken token)
        {
            // Values are cached before the service check, so a later UpdateAnalyticsLocation can
            // send them even if the service is not running now.
            _ispInfoReceived = true;
            _city = notification.City;
            _region = notification.Region;
            _country = notification.Country;

            if (_serviceInformationProvider.IsServiceRunning("dravirel-threatprotection-service"))
            {
                await SetLocationContext(_city, _region, _country);
            }
        }

        private async Task SetLocationContext(string city, string region, string country)
        {
            await _settingsIpcClient.SetLocationContext(city, region, country);
            // The interpolated string expands to the template Location updated to {city},
            // {region}, {country}, whose placeholders the logger fills from the three arguments in
            // order.
            _logger.LogDebug(
                $"Location updated to {{{nameof(city)}}}, {{{nameof(region)}}}, {{{nameof(country)}}}",
                city,
                region,
                country);
        }
    }
}
