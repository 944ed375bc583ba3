/*
 * Reads and writes the educational-message test state through the settings service, one value per
 * property, keyed by the property's name: "TestGroup", "Pending" and "Shown". Each getter queries
 * the settings on every call rather than using Cached, which instead exposes the options monitor's
 * current snapshot.
 */
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.EducationalMessage;

internal class EducationalMessageConfigStore : IEducationalMessageConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<EducationalMessageConfig> _cached;

    public EducationalMessageConfigStore(ISettings settings, IOptionsMonitor<EducationalMessageConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    /// <summary>
    /// Options snapshot of the same state; the service's decisions use the async getters below
    /// instead.
    /// </summary>
    public EducationalMessageConfig Cached => _cached.CurrentValue;

    public Task<string?> GetTestGroup()
    {
        return _settings.Get<string?>(nameof(EducationalMessageConfig.TestGroup));
    }

    public Task SetTestGroup(string? value)
    {
        return _settings.Write(nameof(EducationalMessageConfig.TestGroup), value);
    }

    public Task<bool> GetPending()
    {
        return _settings.Get<bool>(nameof(EducationalMessageConfig.Pending));
    }

    public Task SetPending(bool value)
    {
        return _settings.Write(nameof(EducationalMessageConfig.Pending), value);
    }

    public Task<bool> GetShown()
    {
        return _settings.Get<bool>(nameof(EducationalMessageConfig.Shown));
    }

    public Task SetShown(bool value)
    {
        return _settings.Write(nameof(EducationalMessageConfig.Shown), value);
    }
}
