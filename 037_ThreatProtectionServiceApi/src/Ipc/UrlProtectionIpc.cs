/*
 * Serves the app's URL protection calls over the pipe by forwarding each to IUrlProtection, with
 * AutoMapper turning service models into DTOs on the way out and DTO filter states into
 * ReferrerFilterState on the way in. Commands go through Execute, which turns any exception into
 * an Error answer after logging it and sending it to crash reporting. Queries such as the state,
 * referrers, categories and version are not wrapped, so their exceptions reach the caller as they
 * are.
 */
using AutoMapper;
using Melranex.Communication.Ipc.Annotations;
using NLog;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Core.Models.UrlMonitor;

namespace ThreatProtectionService.Api.Ipc;

/// <summary>
/// The URL (web) protection calls the app makes over the service's pipe; the same work
/// UrlProtectionServer does over gRPC. A failed command answers with its error instead of throwing.
/// </summary>
public class UrlProtectionIpc : IUrlProtectionIpc, IGrpcService<IUrlProtectionIpc>
{
    private readonly IUrlProtection _urlProtection;
    private readonly IMapper _mapper;
    private readonly ILogger _logger;
    private readonly ICrashReporting _crashReporting;

    public UrlProtectionIpc(IUrlProtection urlProtection, IMapper mapper, ILogger logger, ICrashReporting crashReporting)
    {
        _urlProtection = urlProtection;
        _mapper = mapper;
        _logger = logger;
        _crashReporting = crashReporting;
    }

    /// <summary>
    /// Start and Stop run synchronously inside Execute; for example, if Stop throws with message
    /// "x", the caller gets State Error with Error "x".
    /// </summary>
    public Task<CommandResponseDto> Start() => Execute(() => _urlProtection.Start());

    public Task<CommandResponseDto> Stop() => Execute(() => _urlProtection.Stop());

    /// <summary>
    /// Reads IsStarted at the moment of the call; the state can change right after the answer is
    /// sent.
    /// </summary>
    public Task<bool> GetUrlProtectionState() => Task.FromResult(_urlProtection.IsStarted);

    /// <summary>
    /// Only entries at or after timeFrom are asked of the protection component; the resulting array
    /// is mapped element by element to DTOs.
    /// </summary>
    public Task<ReferrerDto[]> GetReferrers(DateTime timeFrom) =>
        Task.FromResult(_mapper.Map<Referrer[], ReferrerDto[]>(_urlProtection.GetReferrers(timeFrom)));

    public Task<ReferrerInfoDto[]> GetReferrerInfo(int referrerId, DateTime from) =>
        Task.FromResult(_mapper.Map<ReferrerInfo[], ReferrerInfoDto[]>(_urlProtection.GetReferrerInfo(referrerId, from)));

    public Task<UrlCategoryDto[]> GetUrlCategories() =>
        Task.FromResult(_mapper.Map<UrlCategory[], UrlCategoryDto[]>(_urlProtection.GetCategories()));

    public Task<CommandResponseDto> SetUrlCategoryEnabled(int categoryId, bool enabled) =>
        Execute(() => _urlProtection.SetCategoryEnable(categoryId, enabled));

    /// <summary>
    /// The filter DTO is mapped inside the lambda, so a mapping failure is also caught by Execute
    /// and answered as an error.
    /// </summary>
    public Task<CommandResponseDto> SetReferrerUrlFilter(int referrerId, int urlId, FilterStateDto filter) =>
        Execute(() => _urlProtection.SetReferrerUrlFilter(referrerId, urlId, _mapper.Map<FilterStateDto, ReferrerFilterState>(filter)));

    public Task<CommandResponseDto> SetReferrerAllUrlsFilter(int referrerId, FilterStateDto filter) =>
        Execute(() => _urlProtection.SetReferrerAllUrlsFilter(referrerId, _mapper.Map<FilterStateDto, ReferrerFilterState>(filter)));

    public Task<CommandResponseDto> SetReferrerFilter(int referrerId, FilterStateDto filter) =>
        Execute(() => _urlProtection.SetReferrerFilter(referrerId, _mapper.Map<FilterStateDto, ReferrerFilterState>(filter)));

    /// <summary>
    /// Clears one referrer's stats and puts its filters back to default.
    /// </summary>
    public Task<CommandResponseDto> RemoveFromHistory(int referrerId) => Execute(() => _urlProtection.ClearHistory(referrerId));

    public Task<CommandResponseDto> ClearHistory() => Execute(() => _urlProtection.ClearHistory());

    public Task<CommandResponseDto> ClearStats() => Execute(() => _urlProtection.ClearStats());

    /// <summary>
    /// Returns whatever version text NsamwVersion gives, without mapping.
    /// </summary>
    public Task<string> GetLibmanglerVersion() => Task.FromResult(_urlProtection.NsamwVersion());

    /// <summary>
    /// Wraps a synchronous action as a task-returning one, so both overloads share the single
    /// try/catch below; a throw inside action happens within that try.
    /// </summary>
    private Task<CommandResponseDto> Execute(Action action) => Execute(() =>
    {
        action();
        return Task.CompletedTask;
    });

    /// <summary>
    /// Every command answer is built here, so success and error replies keep one shape.
    /// </summary>
    private async Task<CommandResponseDto> Execute(Func<Task> action)
    {
        try
        {
            await action();
            return new CommandResponseDto { State = ResponseState.Success };
        }
        catch (Exception ex)
        {
            // Logged first, so the error is recorded even if crash reporting fails.
            _logger.Error(ex);
            // The report's task is discarded, so the answer is not delayed by sending it and its
            // outcome is not observed here.
            _ = _crashReporting.SendException(ex);
            // Only the message travels back; the exception type and stack stay in the log and the
            // crash report.
            return new CommandResponseDto { State = ResponseState.Error, Error = ex.Message };
        }
    }
}
