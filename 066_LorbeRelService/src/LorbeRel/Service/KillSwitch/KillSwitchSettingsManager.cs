using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using LorbeRel.Service.Settings;
using ContractModels = LorbeRel.Service.Contracts.Models;
using StoredModels = LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Service.KillSwitch;

/// <summary>
/// The app kill switch: stores its apps and, while it is enabled and not paused, ends them when
/// the tunnel goes down.
/// </summary>
public class KillSwitchSettingsManager
{
    private readonly ISettingsManager _settingsManager;
    private readonly ILogger<KillSwitchSettingsManager> _log;
    private bool _isPaused;

    public KillSwitchSettingsManager(ISettingsManager settingsManager, ILogger<KillSwitchSettingsManager> log)
    {
        _settingsManager = settingsManager;
        _log = log;
    }

    public void SetKillSwitchSettings(ContractModels.KillSwitchSettings settings)
    {
        _settingsManager.SetKillSwitchSettings(new StoredModels.KillSwitchSettings
        {
            IsEnabled = settings.IsEnabled,
            Apps = settings.Apps.Select(app => new StoredModels.AppInfo
            {
                Name = app.Name,
                Path = app.Path,
                StartupArgs = app.StartupArgs,
                AppType = app.AppType
            }).ToArray()
        });
    }

    public void Pause() => _isPaused = true;

    public void Unpause() => _isPaused = false;

    public void TerminateAppsIfEnabled()
    {
        var settings = _settingsManager.GetKillSwitchSettings();
        if (!settings.IsEnabled || _isPaused)
        {
            return;
        }

        foreach (var app in settings.Apps.Where(app => !string.IsNullOrEmpty(app.Path)))
        {
            TerminateApp(app.Path);
        }
    }

    /// <summary>
    /// Ends every process started from the app's executable path.
    /// </summary>
    private void TerminateApp(string path)
    {
        foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(path)))
        {
            try
            {
                if (string.Equals(process.MainModule?.FileName, path, StringComparison.OrdinalIgnoreCase))
                {
                    _log.LogInformation("Kill switch ends {path}", path);
                    process.Kill(true);
                }
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Kill switch failed to end {path}", path);
            }
            finally
            {
                process.Dispose();
            }
        }
    }
}
