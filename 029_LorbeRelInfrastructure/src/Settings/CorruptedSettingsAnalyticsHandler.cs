using System.Threading.Tasks;
using FendaTo.Core.Interfaces;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Settings;
using IAfterStartup = LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>
/// After startup, reports a settings file found corrupted at start (restored from its backup, or
/// lost and reset to defaults) as a developer analytics event, then clears the flags so it is
/// reported once.
/// </summary>
public class CorruptedSettingsAnalyticsHandler : IAfterStartup
{
    private readonly ICorruptedSettingsManager _corruptedSettingsManager;
    private readonly IDeveloperAnalytics _developerAnalytics;

    public CorruptedSettingsAnalyticsHandler(ICorruptedSettingsManager corruptedSettingsManager, IDeveloperAnalytics developerAnalytics)
    {
        _corruptedSettingsManager = corruptedSettingsManager;
        _developerAnalytics = developerAnalytics;
    }

    public Task OnAfterStartup()
    {
        if (_corruptedSettingsManager.WasRestored())
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent("SettingsRestoredFromBackup", LogLevel.Warning);
        }

        if (_corruptedSettingsManager.WasFullyCorrupted())
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent("SettingsFullyCorrupted", LogLevel.Error);
        }

        _corruptedSettingsManager.Reset();
        return Task.CompletedTask;
    }
}
