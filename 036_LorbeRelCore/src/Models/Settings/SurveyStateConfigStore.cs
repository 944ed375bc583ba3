/*
 * Gives survey state two separate sources. Cached reads the bound configuration through the
 * options monitor, so it reflects the monitor's current value. GetState and SetState read and
 * write the persisted setting named "State" in the prefixed settings instead.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

internal class SurveyStateConfigStore : ISurveyStateConfigStore
{
    private readonly ISettings _settings;

    private readonly IOptionsMonitor<SurveyStateConfig> _cached;

    public SurveyStateConfigStore(ISettings settings, IOptionsMonitor<SurveyStateConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public SurveyStateConfig Cached => _cached.CurrentValue;

    public Task<string> GetState() =>
        _settings.Get<string>(nameof(Cached.State));

    /// <summary>
    /// Writing here does not change Cached, which comes only from configuration.
    /// </summary>
    public Task SetState(string value) =>
        _settings.Write(nameof(Cached.State), value);
}
