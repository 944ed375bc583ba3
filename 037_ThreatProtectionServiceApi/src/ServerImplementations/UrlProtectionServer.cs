/*
 * Serves the URL protection gRPC contract on top of the core URL protection service. Commands run
 * through DefaultCommandResponseHelper.ExecuteAsTask: start, stop, category and referrer filter
 * changes, and removing one referrer's history. Referrer and category queries run through
 * SafeExecute.AsTask with a fallback that builds an empty response when the body throws. Both
 * helpers receive the logger and crash reporting. GetUrlProtectionState, ClearHistory and
 * ClearStats call the core service directly, so their exceptions are not caught here.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using gRPCContracts;
using gRPCContracts.Common;
using NLog;
using ThreatProtectionService.Core.Helpers;
using ThreatProtectionService.Api.Helpers;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;

namespace ThreatProtectionService.Api.ServerImplementations
{
    public class UrlProtectionServer : UrlProtection.UrlProtectionBase
    {
        private readonly ILogger _logger;
        private readonly IUrlProtection _urlProtection;
        private readonly IMapper _mapper;
        private readonly ICrashReporting _crashReporting;

        public UrlProtectionServer(
            ILogger logger,
            IMapper mapper,
            IUrlProtection urlProtection,
            ICrashReporting crashReporting)
        {
            _logger = logger;
            _mapper = mapper;
            _urlProtection = urlProtection;
            _crashReporting = crashReporting;
        }

        public override Task<DefaultCommandResponse> Start(Empty request, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(async () =>
            {
                await _urlProtection.Start();
            }, _logger, _crashReporting);
        }

        public override Task<DefaultCommandResponse> Stop(Empty request, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(async () =>
            {
                await _urlProtection.Stop();
            }, _logger, _crashReporting);
        }

        public override Task<UrlProtectionState> GetUrlProtectionState(Empty request, ServerCallContext context)
        {
            // Reflects only whether the core service is started.
            return Task.FromResult(
                new UrlProtectionState()
                {
                    Enabled = _urlProtection.IsStarted
                });
        }

        public override Task<GetReferrerInfoResponse> GetReferrerInfo(GetReferrerInfoRequest request, ServerCallContext context)
        {
            return SafeExecute.AsTask(
                () =>
                {
                    _logger.Info($"Returning details for Referrer '{request.ReferrerId}'");

                    // TimeFrom is a protobuf Timestamp, and ToDateTime turns it into a UTC
                    // DateTime. If a client omits TimeFrom, the call on null throws inside the
                    // lambda, and the fallback returns an empty response.
                    var referrers = _urlProtection.GetReferrerInfo(request.ReferrerId, request.TimeFrom.ToDateTime());
                    var response = new GetReferrerInfoResponse();
                    // The mapped array is appended in one call, so an empty core array gives an
                    // empty Referrers list.
                    response.Referrers.Add(_mapper.Map<Core.Models.UrlMonitor.ReferrerInfo[], ReferrerInfo[]>(referrers));
                    return response;
                }, 
                ex => new GetReferrerInfoResponse(),
                _logger, _crashReporting);
        }

        public override Task<GetReferrersResponse> GetReferrers(GetReferrersRequest request, ServerCallContext context)
        {
            return SafeExecute.AsTask(
                () =>
                {
                    // Same Timestamp conversion as GetReferrerInfo; an omitted TimeFrom also ends
                    // in the empty fallback response.
                    var referrers = _urlProtection.GetReferrers(request.TimeFrom.ToDateTime());
                    _logger.Debug($"Referrers found: {referrers.Length}");

                    var response = new GetReferrersResponse();
                    response.Referrers.Add(_mapper.Map<Core.Models.UrlMonitor.Referrer[], Referrer[]>(referrers));
                    return response;
                },
                ex => new GetReferrersResponse(),
                _logger, _crashReporting);
        }

        public override Task<GetUrlCategoriesResponse> GetUrlCategories(Empty request, ServerCallContext context)
        {
            return SafeExecute.AsTask(
                () =>
                {
                    _logger.Debug("Returning known URL categories");

                    var categories = _urlProtection.GetCategories();
                    var response = new GetUrlCategoriesResponse();
                    response.UrlCategories.Add(_mapper.Map<Core.Models.UrlMonitor.UrlCategory[], UrlCategory[]>(categories));
                    return response;
                },
                ex => new GetUrlCategoriesResponse(),
                _logger, _crashReporting);
        }

        public override Task<DefaultCommandResponse> SetUrlCategoryEnabled(SetUrlCategoryRequest request, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(
                () =>
                {
                    // Logged before the change, so the log records the requested change even if
                    // SetCategoryEnable then throws.
                    _logger.Info($"Changing category '{request.CategoryId}' enabled state to {request.Enabled}");
                    _urlProtection.SetCategoryEnable(request.CategoryId, request.Enabled);
                }, _logger, _crashReporting);
        }

        public override Task<DefaultCommandResponse> SetReferrerUrlFilter(SetReferrerUrlFilterRequest request, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(
                () =>
                {
                    _logger.Info($"Changing Referrer '{request.ReferrerId}' URL '{request.UrlId}' filter to {request.Filter}");
                    // The contract's FilterState is mapped to the core ReferrerFilterState. The
                    // three referrer filter commands differ only in scope: one URL under the
                    // referrer, all of its URLs, or the referrer itself.
                    _urlProtection.SetReferrerUrlFilter(request.ReferrerId, request.UrlId, _mapper.Map<FilterState, ReferrerFilterState>(request.Filter));
                }, _logger, _crashReporting);
        }

        public override Task<DefaultCommandResponse> SetReferrerAllUrlsFilter(SetReferrerFilterRequest request, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(
                () =>
                {
                    _logger.Info($"Changing Referrer '{request.ReferrerId}' All URLs filter to {request.Filter}");
                    _urlProtection.SetReferrerAllUrlsFilter(request.ReferrerId, _mapper.Map<FilterState, ReferrerFilterState>(request.Filter));
                }, _logger, _crashReporting);
        }

        public override Task<DefaultCommandResponse> SetReferrerFilter(SetReferrerFilterRequest request, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(
                () =>
                {
                    _logger.Info($"Changing Referrer '{request.ReferrerId}' filter to {request.Filter}");
                    _urlProtection.SetReferrerFilter(request.ReferrerId, _mapper.Map<FilterState, ReferrerFilterState>(request.Filter));
                }, _logger, _crashReporting);
        }

        public override Task<DefaultCommandResponse> RemoveFromHistory(RemoveFromHistoryRequest request, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(
                () =>
                {
                    _logger.Info($"Clearing stats and defaulting filters for Referrer '{request.ReferrerId}'");
                    // The overload with a referrer id clears that one referrer. The parameterless
                    // overload used by ClearHistory below clears all of them.
                    _urlProtection.ClearHistory(request.ReferrerId);
                }, _logger, _crashReporting);
        }

        public override Task<DefaultCommandResponse> ClearHistory(Empty request, ServerCallContext context)
        {
            // Unlike RemoveFromHistory, this method and ClearStats call the service directly. They
            // return Success whenever the call returns, and an exception propagates to gRPC as a
            // failed call.
            _logger.Info("Clearing all stats and defaulting all filters");
            _urlProtection.ClearHistory();
            return Task.FromResult(DefaultCommandResponseHelper.Success());
        }

        public override Task<DefaultCommandResponse> ClearStats(Empty request, ServerCallContext context)
        {
            _logger.Info("Clearing all stats");
            _urlProtection.ClearStats();
            return Task.FromResult(DefaultCommandResponseHelper.Success());
        }
    }
}
