/*
 * Wraps a URL protection adapter, starting and stopping it and passing queries and filter changes
 * through only while it runs. SetToken must supply a token before Start, which then creates the
 * settings folder and initializes, configures and starts the adapter. Start and Stop share one
 * static semaphore, and they log and swallow any exception, so a failed start leaves IsStarted
 * false. While stopped, each query returns an empty array and each setter does nothing.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using NLog;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Models.Settings;
using ThreatProtectionService.Core.Models.UrlMonitor;

namespace ThreatProtectionService.Domain.Services.UrlProtection
{
    /// <inheritdoc />
    public class UrlProtection : IUrlProtection
    {
        /// <summary>
        /// Static, so Start and Stop are serialized across every instance, not just this one.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

        private readonly IUrlProtectionAdapter _urlProtectionAdapter;
        private readonly IThreatProtectionSettings _settings;
        private readonly ILogger _logger;

        /// <summary>
        /// Volatile because the query and setter methods read it without taking the semaphore.
        /// </summary>
        private volatile bool _started;
        /// <summary>
        /// Kept between calls so that a token set before Start is applied when the adapter starts.
        /// </summary>
        private string _accessToken;

        /// <inheritdoc />
        public bool IsStarted => _started;

        public UrlProtection(
            IUrlProtectionAdapter urlProtectionAdapter,
            IThreatProtectionSettings settings,
            ILogger logger)
        {
            _urlProtectionAdapter = urlProtectionAdapter;
            _settings = settings;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task Start()
        {
            try
            {
                await Semaphore.WaitAsync();

                if (_started)
                {
                    // The finally block still releases the semaphore on this early return, so a
                    // repeated Start call does nothing.
                    return;
                }

                _logger.Info("Starting url protection");

                if (_accessToken == null)
                {
                    // Caught below and only logged: Start completes normally and IsStarted stays
                    // false.
                    throw new InvalidOperationException("No token found");
                }

                ThreatProtectionSettings settings = _settings.Get();

                // The folder is created before Init, and the endpoint and token are set before the
                // adapter's Start. A throw at any step skips the remaining steps and leaves
                // _started false.
                Directory.CreateDirectory(settings.ThreatProtectionFolderPath);
                _urlProtectionAdapter.Init();
                _urlProtectionAdapter.SetEndpoint(settings.UrlMonitoringEndpoint);
                _urlProtectionAdapter.SetToken(_accessToken);
                _urlProtectionAdapter.Start();

                _started = true;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to start URL protection", ex);
            }
            finally
            {
                Semaphore.Release();
            }
        }

        /// <inheritdoc />
        public async Task Stop()
        {
            try
            {
                await Semaphore.WaitAsync();

                if (!_started)
                {
                    return;
                }

                _logger.Info("Stopping url protection");

                // If Stop throws, Shutdown is skipped and _started stays true, so a later Stop
                // call runs both steps again.
                _urlProtectionAdapter.Stop();
                _logger.Info("Url protection STOP finished");

                _urlProtectionAdapter.Shutdown();
                _logger.Info("Url protection SHUTDOWN finished");

                _started = false;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to stop URL protection", ex);
            }
            finally
            {
                Semaphore.Release();
            }
        }

        /// <inheritdoc />
        public void SetToken(string token)
        {
            // Always stored so that it takes effect on the next Start, and passed to the adapter
            // immediately only while running.
            _accessToken = token;

            if (_started)
            {
                _urlProtectionAdapter.SetToken(token);
            }
        }

        /// <inheritdoc />
        public Referrer[] GetReferrers(DateTime sinceDateTime)
        {
            if (!_started)
            {
                // Returns an empty array rather than null, so callers can iterate over the result
                // without a check.
                return Array.Empty<Referrer>();
            }

            return _urlProtectionAdapter.GetReferrers(sinceDateTime);
        }

        /// <inheritdoc />
        public ReferrerInfo[] GetReferrerInfo(int refId, DateTime sinceDateTime)
        {
            if (!_started)
            {
                return Array.Empty<ReferrerInfo>();
            }

            return _urlProtectionAdapter.GetReferrerInfo(refId, sinceDateTime);
        }

        /// <inheritdoc />
        public UrlCategory[] GetCategories()
        {
            if (!_started)
            {
                return Array.Empty<UrlCategory>();
            }

            return _urlProtectionAdapter.GetCategories();
        }

        /// <inheritdoc />
        public void SetCategoryEnable(int categoryId, bool enabled)
        {
            if (!_started)
            {
                return;
            }

            _urlProtectionAdapter.SetCategoryEnable(categoryId, enabled);
        }

        /// <inheritdoc />
        public void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state)
        {
            if (!_started)
            {
                return;
            }

            _urlProtectionAdapter.SetReferrerUrlFilter(referrerId, urlId, state);
        }

        /// <inheritdoc />
        public void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state)
        {
            if (!_started)
            {
                return;
            }

            _urlProtectionAdapter.SetReferrerAllUrlsFilter(referrerId, state);
        }

        /// <inheritdoc />
        public void SetReferrerFilter(int referrerId, ReferrerFilterState state)
        {
            if (!_started)
            {
                return;
            }

            _urlProtectionAdapter.SetReferrerFilter(referrerId, state);
        }

        /// <inheritdoc />
        public void ClearHistory(int referrerId)
        {
            if (!_started)
            {
                return;
            }

            // Clears both statistics and filters for one referrer, whereas ClearStats below leaves
            // filters in place.
            _urlProtectionAdapter.ClearStats(referrerId);
            _urlProtectionAdapter.ClearFilters(referrerId);
        }

        /// <inheritdoc />
        public void ClearHistory()
        {
            if (!_started)
            {
                return;
            }

            // The same pair of clears, applied to all referrers.
            _urlProtectionAdapter.ClearStats();
            _urlProtectionAdapter.ClearFilters();
        }

        /// <inheritdoc />
        public void ClearStats()
        {
            if (!_started)
            {
                return;
            }

            _urlProtectionAdapter.ClearStats();
        }

        /// <inheritdoc />
        public string NsamwVersion() => _urlProtectionAdapter.Version();
    }
}
