/*
 * Sends web protection requests to the threat protection service through the base class's helpers:
 * Call for requests with a reply and Command for those without one. Replies are mapped to core
 * models with AutoMapper. Each public method is exactly one service call. The only local logic is
 * logging a failed start and turning an allowed flag into a filter state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using Microsoft.Extensions.Options;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc
{
    /// <summary>
    /// Web (URL) protection in the threat protection service over its IUrlProtectionIpc. Lists are
    /// asked for from the start of the history; allowed states go as the Allowed or Blocked filter.
    /// </summary>
    public class WebProtectionIpcClient : ThreatProtectionIpcClientBase<IUrlProtectionIpc>, IWebProtectionIpcClient
    {
        private readonly IMapper _mapper;

        public WebProtectionIpcClient(IOptions<ThreatProtectionServerIpcCallsSettings> settings, IMapper mapper) : base(settings)
        {
            _mapper = mapper;
        }

        public Task<bool> IsStarted()
        {
            return Call(c => c.GetUrlProtectionState());
        }

        public async Task<bool> Start()
        {
            // Start replies with a result object. Its error is logged as a warning, and only
            // IsSuccess goes back to the caller.
            var response = await Call(c => c.Start()).ConfigureAwait(false);
            if (!response.IsSuccess)
            {
                Log.Warn(response.Error);
            }

            return response.IsSuccess;
        }

        public Task Stop()
        {
            return Command(c => c.Stop());
        }

        public async Task<IEnumerable<ReferrerInfo>> GetReferrerDetails(int refererId)
        {
            // Uses the same earliest time as GetReferrers, so the details and the referrer list
            // cover one span.
            var details = await Call(c => c.GetReferrerInfo(refererId, DateTime.MinValue)).ConfigureAwait(false);
            return _mapper.Map<IEnumerable<ReferrerInfo>>(details);
        }

        public async Task<IEnumerable<ReferrerModel>> GetReferrers()
        {
            var referrers = await Call(c => c.GetReferrers(DateTime.MinValue)).ConfigureAwait(false);
            return _mapper.Map<IEnumerable<ReferrerModel>>(referrers);
        }

        public async Task<IEnumerable<UrlCategory>> GetUrlCategories()
        {
            var categories = await Call(c => c.GetUrlCategories()).ConfigureAwait(false);
            return _mapper.Map<IEnumerable<UrlCategory>>(categories);
        }

        public Task SetUrlCategoryEnabled(int categoryId, bool enabled)
        {
            return Command(c => c.SetUrlCategoryEnabled(categoryId, enabled));
        }

        public Task SetTrackerAllowedState(int referrerId, int urlId, bool isAllowed)
        {
            // Filters one tracker URL under one referrer: true is sent as Allowed, false as
            // Blocked.
            return Command(c => c.SetReferrerUrlFilter(referrerId, urlId, ToFilter(isAllowed)));
        }

        public Task SetAllTrackersAllowedState(int referrerId, bool isAllowed)
        {
            // Applies one filter state to every URL of the referrer in a single call, not one call
            // per URL.
            return Command(c => c.SetReferrerAllUrlsFilter(referrerId, ToFilter(isAllowed)));
        }

        public Task SetReferrerAllowedState(int referrerId, bool isAllowed)
        {
            // Filters the referrer itself, using a different service call from the two URL filters
            // above.
            return Command(c => c.SetReferrerFilter(referrerId, ToFilter(isAllowed)));
        }

        public Task ClearHistory()
        {
            return Command(c => c.ClearHistory());
        }

        public Task ClearStats()
        {
            return Command(c => c.ClearStats());
        }

        public Task RemoveFromHistory(int referrerId)
        {
            return Command(c => c.RemoveFromHistory(referrerId));
        }

        public Task<string> GetLibmanglerVersion()
        {
            // Returns the version string reported by the service unchanged.
            return Call(c => c.GetLibmanglerVersion());
        }

        /// <summary>
        /// Maps the allowed flag onto FilterStateDto; only Allowed and Blocked are ever sent from
        /// this class.
        /// </summary>
        private static FilterStateDto ToFilter(bool isAllowed)
        {
            return isAllowed ? FilterStateDto.Allowed : FilterStateDto.Blocked;
        }
    }
}
