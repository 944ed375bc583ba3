/*
 * Renews an access token by asking the main application over the pipe through ITokenClient, with a
 * stored WCM credential as an optional fallback. RenewAccessToken runs RunRenewalFlow, which
 * records its progress in a TokenRenewalFlow, and then sends that record as a developer analytics
 * event. The flow returns a StatusCode as an int. Ok means a new token went to the setter,
 * TokensAreTheSame means even a forced renewal gave back the old token, Failed means no token was
 * found, and Error means an exception. On Failed, a background loop retries the app query and
 * hands any token it gets to the fallback setter.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Interfaces;
using BrareVan.Liberation.CredentialManager.Credential;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Extensions;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Token;

public class TokenService : ITokenService
{
    private readonly ILogger<TokenService> _logger;
    private readonly ITokenClient _tokenClient;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly ICredentialManagerWrapper _credentialManagerWrapper;

    /// <summary>
    /// Background retry schedule: up to five app queries, each preceded by a delay that starts at
    /// 5000 ms and grows by 1.5, truncated to int: 5000, 7500, 11250, 16875 and 25312 ms.
    /// </summary>
    private const int MaxAttempts = 5;
    private const int InitialDelayMs = 5000;
    private const double ExponentialBackOffFactor = 1.5;

    private const string RenewalFlowFinishedMessage = "Token renewal flow finished";

    public TokenService(
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        ICredentialManagerWrapper credentialManagerWrapper,
        ITokenClient tokenClient,
        ILogger<TokenService> logger,
        IDeveloperAnalytics developerAnalytics)
    {
        _logger = logger;
        _tokenClient = tokenClient;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
        _credentialManagerWrapper = credentialManagerWrapper;
    }

    /// <summary>
    /// callbackSetToken receives a token found during the call; fallbackSetToken receives one found
    /// later by the background retries.
    /// </summary>
    public int RenewManglerAccessToken(int statusCode, string oldToken, Action<string> callbackSetToken, Action<string> fallbackSetToken)
    {
        return RenewAccessToken(oldToken, callbackSetToken, fallbackSetToken);
    }

    public RenewTokenState RenewPrineVanAccessToken(string oldToken, Action<string> setToken)
    {
        return (RenewTokenState)RenewAccessToken(oldToken, setToken, setToken);
    }

    private int RenewAccessToken(string oldToken, Action<string> setToken, Action<string> fallbackSetToken)
    {
        var flow = new TokenRenewalFlow();
        var result = RunRenewalFlow(flow, oldToken, setToken, fallbackSetToken);

        try
        {
            SendRenewalFlowFinished(flow, result);
        }
        catch (Exception e)
        {
            // Diagnostics are best-effort and must never change the renewal result.
            _logger.LogError(e, "Unable to report the token renewal flow");
        }

        return result;
    }

    private int RunRenewalFlow(TokenRenewalFlow flow, string oldToken, Action<string> setToken, Action<string> fallbackSetToken)
    {
        try
        {
            // StepReached marks progress for analytics: 1 app query, 2 WCM fallback, 3 no token, 4
            // forced renewal, 5 success.
            flow.StepReached = 1;

            var appQuery = TryToGetTokenFromApplication(false);
            flow.AppQuery = appQuery;
            var token = appQuery.Token;

            // The WCM fallback is tried only after the app gave no token and only while the
            // feature flag is on; CurrentValue is read on every renewal.
            if (string.IsNullOrEmpty(token) && _featureConfig.CurrentValue.UseAccessTokenFromWcmEnabled)
            {
                flow.StepReached = 2;

                token = TryGetTokenFromWcm();
                flow.WcmFallbackUsed = true;
                flow.WcmHadToken = !string.IsNullOrEmpty(token);
            }

            if (string.IsNullOrEmpty(token))
            {
                flow.StepReached = 3;

                return UnableToGetToken(fallbackSetToken);
            }

            // The app returned the token the caller already has, so the app is asked once more
            // with forceRenewal set.
            if (string.Equals(oldToken, token, StringComparison.Ordinal))
            {
                flow.StepReached = 4;
                flow.TokensSame = true;

                _logger.LogWarning("Old and new tokens are the same. Force renewal. Step: {Step}", flow.StepReached);

                var forceAppQuery = TryToGetTokenFromApplication(true);
                flow.ForceAppQuery = forceAppQuery;
                token = forceAppQuery.Token;
                if (string.IsNullOrEmpty(token))
                {
                    return UnableToGetToken(fallbackSetToken);
                }
            }

            // Also reached when the forced query returned the old token again; StepReached stays 4
            // and no setter is called.
            if (string.Equals(oldToken, token, StringComparison.Ordinal))
            {
                _logger.LogWarning("Old and new tokens are the same. Step: {Step}", flow.StepReached);

                return (int)StatusCode.TokensAreTheSame;
            }

            flow.StepReached = 5;

            _logger.LogInformation("Token has been successfully renewed. Step: {Step}", flow.StepReached);
            // token is non-empty here, because both empty cases returned above.
            setToken(token!);
            return (int)StatusCode.Ok;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(new TokenRenewalException("Unable to renew token", e).StampStackTrace(), "Unable to renew token");
            return (int)StatusCode.Error;
        }
    }

    private void SendRenewalFlowFinished(TokenRenewalFlow flow, int state)
    {
        var values = new Dictionary<string, object>
        {
            { "message", RenewalFlowFinishedMessage },
            { "level", LogLevel.Information },
            { "value", flow.StepReached },
            { "outcome", state },
            { "wcmFallbackUsed", flow.WcmFallbackUsed },
            { "wcmHadToken", flow.WcmHadToken },
            { "tokensSame", flow.TokensSame }
        };

        // Outcome and elapsed-time keys are added only for queries that ran, with elapsed time
        // truncated to whole milliseconds.
        if (flow.AppQuery is { } appQuery)
        {
            values["appQueryOutcome"] = (int)appQuery.Outcome;
            values["appQueryElapsedMs"] = (int)appQuery.Elapsed.TotalMilliseconds;
        }

        if (flow.ForceAppQuery is { } forceAppQuery)
        {
            values["forceAppQueryOutcome"] = (int)forceAppQuery.Outcome;
            values["forceAppQueryElapsedMs"] = (int)forceAppQuery.Elapsed.TotalMilliseconds;
        }

        _developerAnalytics.SendDeveloperAnalyticsEvent(values);
    }

    /// <summary>
    /// Renewal runs synchronously at these call sites; the pipe answer is waited for.
    /// </summary>
    private AppTokenQueryResult TryToGetTokenFromApplication(bool forceRenewal)
    {
        // Blocks the calling thread until TokenClient returns. With CancellationToken.None the
        // call cannot be cancelled, and TokenClient reports failures as outcomes, so this normally
        // returns a result.
        var result = _tokenClient.GetAccessToken(forceRenewal, CancellationToken.None).GetAwaiter().GetResult();

        LogAppTokenQueryOutcome(result, forceRenewal);

        return result;
    }

    private string? TryGetTokenFromWcm()
    {
        _logger.LogInformation("Fetching token from WCM.");

        var credential = GetWcmAccessToken();

        if (credential?.Secret == null)
        {
            _logger.LogError("Could not find access token in WCM.");
            // An empty string stands for a missing secret, so the caller's IsNullOrEmpty check
            // treats it the same as no token.
            return string.Empty;
        }
        _logger.LogInformation("Access token found in WCM.");
        return credential.Secret;
    }

    private Credential GetWcmAccessToken()
    {
        return _credentialManagerWrapper.Get("LorbeRel/AccessToken");
    }

    private int UnableToGetToken(Action<string> setTokenFunc)
    {
        // Retries start on a thread-pool task that is not awaited, so this returns Failed at once
        // while the retries keep running.
        Task.Run(() => RenewTokenWithBackOff(setTokenFunc)).SafeIgnore(false);

        return (int)StatusCode.Failed;
    }

    private async Task RenewTokenWithBackOff(Action<string> setToken)
    {
        await RenewTokenWithBackOff(setToken, 1, InitialDelayMs, CancellationToken.None).ConfigureAwait(false);
    }

    private async Task RenewTokenWithBackOff(Action<string> setToken, int attempt, int delay, CancellationToken ct)
    {
        // Attempts are numbered from 1, so attempt 6 ends the chain after five queries.
        if (attempt > MaxAttempts)
        {
            _logger.LogWarning("Unable to get token, retry attempts exhausted");
            return;
        }

        // The delay comes before each query, the first one included, so the first retry runs about
        // 5 seconds after the failure.
        await Task.Delay(delay, ct).ConfigureAwait(false);

        _logger.LogInformation("Attempting to renew token with exponential back-off, attempt: {attemptNum}", attempt);

        var result = await _tokenClient.GetAccessToken(false, ct).ConfigureAwait(false);

        LogAppTokenQueryOutcome(result, false);

        // Any non-empty token ends the chain, even one equal to the old token, since nothing
        // compares them here.
        if (!string.IsNullOrEmpty(result.Token))
        {
            _logger.LogInformation("Token successfully acquired");
            setToken(result.Token!);
            return;
        }

        _logger.LogWarning("Unable to get token, retrying");
        // Recursion carries the next attempt number and 1.5 times the delay; for example, 7500 ms
        // becomes 11250 ms.
        await RenewTokenWithBackOff(setToken, attempt + 1, (int)(delay * ExponentialBackOffFactor), ct).ConfigureAwait(false);
    }

    private void LogAppTokenQueryOutcome(AppTokenQueryResult result, bool forceRenewal)
    {
        var elapsedMs = (int)result.Elapsed.TotalMilliseconds;

        if (result.Outcome == AppTokenQueryOutcome.Delivered && !string.IsNullOrEmpty(result.Token))
        {
            _logger.LogInformation(
                "App answered the access token query in {ElapsedMs} ms. Force renewal: {ForceRenewal}",
                elapsedMs,
                forceRenewal);
            return;
        }

        var message = $"App did not provide an access token. Outcome: {result.Outcome}, force renewal: {forceRenewal}";

        // Outcomes without an exception, such as EmptyToken, are logged as a warning; those with
        // one are reported as an error wrapped in TokenException.
        if (result.Failure is not { } failure)
        {
            _logger.LogWarning("{Message}, elapsed: {ElapsedMs} ms", message, elapsedMs);
            return;
        }

        _logger.LogErrorReport(new TokenException(message, failure).StampStackTrace(), $"{message}, elapsed: {elapsedMs} ms");
    }
}
