using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Infrastructure.Api;

namespace LorbeRel.Infrastructure.Authentication;

/// <summary>
/// The signed-in user's access token. The renew token is kept in the app settings
/// (RenewalToken), so a session outlives a restart; the access token itself is kept in memory and
/// renewed through the account API when it is missing, about to expire or a fresh one is asked
/// for. With no renew token there is no session, and the token is null.
/// </summary>
public class PersistentUserTokenProvider : IUserTokenProvider
{
    /// <summary>
    /// A token this close to its expiry is renewed before use.
    /// </summary>
    private static readonly TimeSpan ExpiryMargin = TimeSpan.FromMinutes(5);

    private readonly IBareLorbeRelApiClient _apiClient;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly ILogger<PersistentUserTokenProvider> _logger;
    private readonly AsyncLock _lock = new();
    private AccessToken? _token;

    public PersistentUserTokenProvider(
        IBareLorbeRelApiClient apiClient,
        IAppSettingsManager appSettingsManager,
        ILogger<PersistentUserTokenProvider> logger)
    {
        _apiClient = apiClient;
        _appSettingsManager = appSettingsManager;
        _logger = logger;
    }

    public event EventHandler<string>? TokenUpdated;

    public async Task<string> GetCurrentTokenAsync(bool force = false, CancellationToken cancellationToken = default)
    {
        AccessToken? renewed;
        using (await _lock.LockAsync(cancellationToken).ConfigureAwait(false))
        {
            if (!force && _token != null && _token.ExpiresAt.ToUniversalTime() - ExpiryMargin > DateTime.UtcNow)
            {
                return _token.Token;
            }

            var renewToken = _token?.RenewToken;
            if (string.IsNullOrEmpty(renewToken))
            {
                renewToken = _appSettingsManager.Get().RenewalToken;
            }

            if (string.IsNullOrEmpty(renewToken))
            {
                return null!;
            }

            try
            {
                renewed = await _apiClient.RenewToken(renewToken, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e) when (e is not OperationCanceledException and not OutOfMemoryException)
            {
                _logger.LogWarning(e, "Failed to renew the access token");
                return _token?.Token!;
            }

            if (renewed == null || string.IsNullOrEmpty(renewed.Token))
            {
                return _token?.Token!;
            }

            Store(renewed);
        }

        TokenUpdated?.Invoke(this, renewed.Token);
        return renewed.Token;
    }

    public async Task RemoveTokenInfoAsync()
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            _token = null;
            _appSettingsManager.Save(settings => settings.RenewalToken = null!);
        }
    }

    public async Task OverrideTokenAsync(AccessToken token)
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            Store(token);
        }

        TokenUpdated?.Invoke(this, token.Token);
    }

    private void Store(AccessToken token)
    {
        _token = token;
        if (!string.IsNullOrEmpty(token.RenewToken))
        {
            _appSettingsManager.Save(settings => settings.RenewalToken = token.RenewToken);
        }
    }
}
