/*
 * After init, checks whether this launch runs a different app version than the one recorded in
 * settings. OnAfterInit first reads the entry assembly version, then compares it with
 * LastRunAppVersion. A mismatch marks the restart state AfterSuccessfulUpdate and sets
 * LaunchedAfterUpdate. BackgroundUpdateReminder reads the state and calls Clear after publishing
 * its notice.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Models.Settings;
using Liberation.Configuration;

namespace LorbeRel.Application.Services.Updates;

public class RestartStateProvider : IRestartStateProvider, IAfterInit
{
    /// <summary>
    /// Static, so all instances in the process share one state; Clear and CheckIfAppAfterUpdate
    /// both write it.
    /// </summary>
    private static RestartState _restartState;
    private readonly IAppSettingsManager _settingsManager;
    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private Version _currentAppVersion;

    public RestartState State => _restartState;
    public bool LaunchedAfterUpdate { get; private set; }

    public RestartStateProvider(IAppSettingsManager settingsManager,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
    {
        _settingsManager = settingsManager;
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
    }

    private void Init()
    {
        _currentAppVersion = _sandboxAssembliesCacheProvider.EntryAssemblyVersionObject();
    }

    public void Clear()
    {
        SetState(RestartState.NotRestarting);
    }

    private void SetState(RestartState state)
    {
        _restartState = state;
    }

    private void CheckIfAppAfterUpdate()
    {
        // Without an entry assembly version nothing is compared and the state is left as it is.
        if (_currentAppVersion == null)
        {
            return;
        }

        var lastRunVersion = _settingsManager.Get().LastRunAppVersion;
        if (string.IsNullOrWhiteSpace(lastRunVersion))
        {
            // When no version is recorded yet, the current one is stored and the state is left
            // unchanged.
            _settingsManager.Save((SettingsDto s) => { s.LastRunAppVersion = _currentAppVersion.ToString(); });
            return;
        }

        Version.TryParse(lastRunVersion, out var lastRunAppVersion);
        if (_currentAppVersion == lastRunAppVersion)
        {
            return;
        }

        _restartState = RestartState.AfterSuccessfulUpdate;
        LaunchedAfterUpdate = true;
    }

    public Task OnAfterInit()
    {
        Init();
        CheckIfAppAfterUpdate();

        return Task.CompletedTask;
    }
}
