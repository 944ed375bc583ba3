/*
 * Decides at startup whether the app can go on with a stored session by checking for internet and,
 * optionally, the Melranex API. It returns true, letting startup continue, when the no-net
 * recovery flag is off or no session is stored. Otherwise false means the device has no internet
 * or the API is unreachable, and each such failure sends a developer analytics event.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

public class InternetCheckHandler : IStartupViewHandler
{
    private readonly LorbeRel.Core.Interfaces.Network.IInternetConnectivityService _internetConnectivityService;
    private readonly ITokenService _tokenService;
    private readonly global::FendaTo.Core.Interfaces.IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<LorbeRel.Application.ViewModels.Login.LoginFeatureConfig> _loginFeatureConfig;
    private readonly ILogger<InternetCheckHandler> _logger;

    public InternetCheckHandler(
        LorbeRel.Core.Interfaces.Network.IInternetConnectivityService internetConnectivityService,
        ITokenService tokenService,
        global::FendaTo.Core.Interfaces.IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<LorbeRel.Application.ViewModels.Login.LoginFeatureConfig> loginFeatureConfig,
        ILogger<InternetCheckHandler> logger)
    {
        _internetConnectivityService = internetConnectivityService;
        _tokenService = tokenService;
        _developerAnalytics = developerAnalytics;
        _loginFeatureConfig = loginFeatureConfig;
        _logger = logger;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        // With no-net recovery off, no check runs and startup always continues.
        if (!_loginFeatureConfig.CurrentValue.IsNoNetRecoveryEnabled)
        {
            return true;
        }

        // A session counts as stored if either the access token or its renewal token is valid. So
        // an expired access token with a valid renewal token still leads to the network checks.
        if (!await HasStoredSession(cancellationToken))
        {
            _logger.LogInformation("Skipping the startup internet check, the user is not logged in.");
            return true;
        }

        // With no internet this returns at once, without trying the API check.
        if (!await _internetConnectivityService.GetConnectionStatus(cancellationToken))
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                "no_net_recovery_internet_check_failed",
                LogLevel.Information);
            return false;
        }

        return await HasReachableMelranexApi(cancellationToken);
    }

    private async Task<bool> HasReachableMelranexApi(CancellationToken ct)
    {
        // With this flag off, internet alone is enough to pass.
        if (!_loginFeatureConfig.CurrentValue.IsStartupMelranexApiCheckEnabled)
        {
            return true;
        }

        var isMelranexApiUp = await _internetConnectivityService.GetMelranexApiStatus(ct);
        if (!isMelranexApiUp)
        {
            _logger.LogInformation("The device has internet, but the Melranex API is not reachable.");
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                "no_net_recovery_melranex_api_check_failed",
                LogLevel.Information);
        } 
        return isMelranexApiUp;
    }

    private async Task<bool> HasStoredSession(CancellationToken ct)
    {
        var token = await _tokenService.GetCurrent(ct).ConfigureAwait(false);
        return token.IsValid || token.IsRenewValid;
    }
}
