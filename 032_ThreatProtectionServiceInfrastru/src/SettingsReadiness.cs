/*
 * Reports whether every configuration key marked as required at startup has a non-empty value.
 * Readiness is a one-way flag backed by a TaskCompletionSource. It is checked once at construction
 * and again on each configuration reload until it completes. WhenReady lets callers await that
 * moment with a timeout.
 */
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Interfaces;

namespace ThreatProtectionService.Infrastructure;

public sealed class SettingsReadiness : ISettingsReadiness, IDisposable
{
    /// <summary>
    /// Computed once per process from the settings type's attributes, so adding a required property
    /// needs no change here.
    /// </summary>
    private static readonly string[] RequiredKeys = GetRequiredKeys(typeof(ThreatProtectionSettings));

    private readonly IConfiguration _configuration;
    private readonly ILogger<SettingsReadiness> _log;
    /// <summary>
    /// Continuations run asynchronously, so awaiting callers do not resume inline on the reload
    /// callback that completes the task.
    /// </summary>
    private readonly TaskCompletionSource _ready = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly IDisposable? _reloadSubscription;

    public SettingsReadiness(IConfiguration configuration, ILogger<SettingsReadiness> log)
    {
        _configuration = configuration;
        _log = log;
        // Subscribing before the first check means a reload arriving right after construction is
        // still seen. The returned registration is released in Dispose.
        _reloadSubscription = ChangeToken.OnChange(configuration.GetReloadToken, CheckReady);
        CheckReady();
    }

    public bool IsReady => _ready.Task.IsCompleted;

    public async Task WhenReady(TimeSpan timeout, CancellationToken cancellationToken = default)
    {
        if (IsReady)
        {
            return;
        }

        _log.LogWarning("Settings not available yet (missing: {MissingKeys})", string.Join(", ", GetMissingKeys()));
        // Throws TimeoutException if the keys are still missing after the timeout, or
        // OperationCanceledException when the token is cancelled.
        await _ready.Task.WaitAsync(timeout, cancellationToken).ConfigureAwait(false);
    }

    public void Dispose() => _reloadSubscription?.Dispose();

    private void CheckReady()
    {
        if (IsReady)
        {
            return;
        }

        // TrySetResult returns false if another reload callback already completed the task, so the
        // "available" message is logged at most once.
        if (!GetMissingKeys().Any() && _ready.TrySetResult())
        {
            _log.LogInformation("Settings are available");
        }
    }

    private IEnumerable<string> GetMissingKeys() =>
        RequiredKeys.Where(key => string.IsNullOrEmpty(_configuration[key]));

    /// <summary>
    /// A key comes from ConfigurationKeyName when present, otherwise from the "Service:" section;
    /// e.g. a required property named ApiUrl without that attribute maps to "Service:ApiUrl".
    /// </summary>
    private static string[] GetRequiredKeys(Type settingsType) => settingsType
        .GetProperties()
        .Where(property => property.IsDefined(typeof(RequiredAtStartupAttribute)))
        .Select(property
            => property.GetCustomAttribute<Microsoft.Extensions.Configuration.ConfigurationKeyNameAttribute>()?.Name ??
               $"Service:{property.Name}")
        .ToArray();
}
