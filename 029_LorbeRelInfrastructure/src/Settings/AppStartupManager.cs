/*
 * Keeps the stored start-on-startup flag and the system registration behind IAppStartup in
 * agreement. SetAutoStart saves the flag and then applies it. SetAutoStartFromSettings applies the
 * saved value again without changing it.
 */
using System.Threading.Tasks;
using Liberation.OS.Startup;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>
/// Keeps the start-with-Windows setting and the logon registration in step.
/// </summary>
public class AppStartupManager : IAppStartupManager
{
    private readonly IAppStartup _appStartup;
    private readonly IAppSettingsManager _appSettingsManager;

    public AppStartupManager(IAppStartup appStartup, IAppSettingsManager appSettingsManager)
    {
        _appStartup = appStartup;
        _appSettingsManager = appSettingsManager;
    }

    public Task SetAutoStart(bool value)
    {
        // The value is saved before it is applied, so if Enable or Disable throws, the setting
        // already holds the new value.
        _appSettingsManager.Save(settings => settings.StartOnStartup = value);
        Apply(value);
        return Task.CompletedTask;
    }

    public bool IsAutoStartEnabled() => _appSettingsManager.Get().StartOnStartup;

    public void SetAutoStartFromSettings() => Apply(IsAutoStartEnabled());

    private void Apply(bool enabled)
    {
        if (enabled)
        {
            _appStartup.Enable();
        }
        else
        {
            _appStartup.Disable();
        }
    }
}
