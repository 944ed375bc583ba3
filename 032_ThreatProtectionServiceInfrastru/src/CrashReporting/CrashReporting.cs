/*
 * Sends one exception to every registered crash reporting client. First it checks logging consent,
 * tags the feature, and merges gathered additional info with the exception's string-keyed Data.
 * Each client call runs inside Task.Run with its own catch, so a failing client is logged without
 * stopping the others, and WhenAll waits for all of them. The fatal path gives info gathering half
 * the timeout and passes clients an absolute deadline; it also catches and logs any error of its
 * own.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Interfaces.CrashReporting;

namespace ThreatProtectionService.Infrastructure.CrashReporting
{
    public class CrashReporting : ICrashReporting
    {
        internal const string Feature = "feature-tp";

        private readonly IReadOnlyList<ICrashReportingClient> _clients;
        private readonly IAdditionalReportingInfoGatherer _additionalReportingInfoGatherer;
        private readonly ILogger<CrashReporting> _logger;
        private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;

        public CrashReporting(
            IEnumerable<ICrashReportingClient> clients,
            IAdditionalReportingInfoGatherer additionalReportingInfoGatherer,
            ILogger<CrashReporting> logger,
            IOptionsMonitor<ThreatProtectionSettings> settings)
        {
            // Copied into a list once, so every call reaches the same clients in the same order.
            _clients = clients.ToList();
            _additionalReportingInfoGatherer = additionalReportingInfoGatherer;
            _logger = logger;
            _settings = settings;
        }

        public async Task SendException(Exception exception)
        {
            // Without consent nothing is gathered or sent, and the returned task completes at
            // once.
            if (!_settings.CurrentValue.LoggingConsentEnabled) return;
            exception.TryAddFeature(_ => Feature);

            var additionalInfo = await _additionalReportingInfoGatherer.Gather(CancellationToken.None);

            AddExceptionData(exception, additionalInfo);

            // Wait for all clients to send notifications
            await Task.WhenAll(_clients.Select(client => SendException(client, exception, additionalInfo)));
        }

        public async Task SendFatalException(Exception exception, TimeSpan timeout)
        {
            try
            {
                if (!_settings.CurrentValue.LoggingConsentEnabled) return;

                // Taken before gathering, so gathering time counts against the clients' budget.
                // For example, with a 10 s timeout, gathering is cancelled at 5 s and the clients
                // get whatever remains until 10 s.
                DateTimeOffset deadline = DateTimeOffset.UtcNow + timeout;

                exception.TryAddFeature(_ => Feature);

                using CancellationTokenSource cts = new(timeout / 2);
                // If Gather throws, the outer catch logs it and no client is called.
                var additionalInfo = await _additionalReportingInfoGatherer.Gather(cts.Token);

                AddExceptionData(exception, additionalInfo);

                // Wait for all clients to send notifications
                await Task.WhenAll(_clients.Select(client => SendFatalException(client, exception, additionalInfo, deadline)));
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
            }
        }

        /// <summary>
        /// Gathered values win on key clashes, Data entries with non-string keys are skipped, and
        /// null values become empty strings. The dictionary passed in is changed in place and
        /// shared by all clients.
        /// </summary>
        private static void AddExceptionData(Exception exception, Dictionary<string, object> additionalInfo)
        {
            foreach (DictionaryEntry data in exception.Data)
            {
                if (data.Key is string key && !additionalInfo.ContainsKey(key))
                {
                    additionalInfo[key] = data.Value ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Task.Run also catches exceptions a client throws synchronously, before it returns a
        /// task, and turns them into the logged failure.
        /// </summary>
        private Task SendException(ICrashReportingClient client, Exception exception, Dictionary<string, object> additionalInfo)
        {
            return Task.Run(async () =>
            {
                try
                {
                    await client.SendException(exception, additionalInfo);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Crash reporting client '{Client}' failed", client.GetType().Name);
                }
            });
        }

        private Task SendFatalException(
            ICrashReportingClient client,
            Exception exception,
            Dictionary<string, object> additionalInfo,
            DateTimeOffset deadline)
        {
            return Task.Run(async () =>
            {
                try
                {
                    await client.SendFatalException(exception, additionalInfo, deadline);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Crash reporting client '{Client}' failed to report fatal exception", client.GetType().Name);
                }
            });
        }
    }
}
