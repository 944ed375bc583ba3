/*
 * Records analytics events through App Center, either with the message alone or with the message
 * plus a single "Product" property. Any exception thrown while tracking is logged, and App Center
 * is then switched off, so later events are no longer collected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Interfaces;

namespace UpdaterWindowsService.Diagnostics
{
    public class AppCenterAnalyticsClient : IAppCenterAnalyticsClient
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        public async Task SendEvent(string message)
        {
            await TrySendEvent(message);
        }

        public async Task SendEvent(string message, string product)
        {
            Dictionary<string, string> additionalInfo = new Dictionary<string, string>
            {
                    { "Product", product },
            };

            await TrySendEvent(message, additionalInfo);
        }

        /// <summary>
        /// additionalInfo defaults to null, which is what the single-argument SendEvent passes on.
        /// Every tracking failure triggers the disable call, not only the first.
        /// </summary>
        private async Task TrySendEvent(
                string message, Dictionary<string, string> additionalInfo = null)
        {
            try
            {
                Analytics.TrackEvent(message, additionalInfo);
            }
            catch (Exception e)
            {
                _logger.Error("Failed to send event to appcenter: ", e);
                await AppCenter.SetEnabledAsync(false);
            }
        }
    }
}
