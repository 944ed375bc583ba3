/*
 * Stores the multi-user Meshnet turn-off option in both the local app settings and the service
 * settings. It combines that option with the number of signed-in Windows users to decide whether
 * the multi-user condition applies.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.UIServices.Settings;

public class MeshnetSettingsManager : IMeshnetSettingsManager
{
    private readonly IAppSettingsManager _appSettings;
    private readonly IServiceSettingsManager _settingsManager;
    private readonly IMeshnetService _service;

    public MeshnetSettingsManager(IAppSettingsManager appSettings, IServiceSettingsManager settingsManager, IMeshnetService service)
    {
        _appSettings = appSettings;
        _settingsManager = settingsManager;
        _service = service;
    }

    public void SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled)
    {
        _appSettings.Save(x => x.IsMeshnetWindowsMultiUserTurnOffEnabled = meshnetWindowsMultiUserTurnOffEnabled);
        // The service call's task is not awaited, so the method returns once the local save has
        // been made.
        _settingsManager.SetMeshnetWindowsMultiUserTurnOffEnabled(meshnetWindowsMultiUserTurnOffEnabled)
            .ConfigureAwait(false);
    }

    public async Task<bool> IsMultiOsUsersActive()
    {
        var users = await _service.GetWindowsLoggedInUsers();
        // A null array makes the lifted comparison false; for example, two users give true and one
        // user gives false.
        return users?.Length > 1;
    }

    public async Task<bool> IsMultiOsUsersActiveAndSettingEnabled()
    {
        var isMeshnetWindowsMultiUserTurnOffEnabled = _appSettings.Get().IsMeshnetWindowsMultiUserTurnOffEnabled;
        // Users are queried only when the option is on. With it off, the method returns false
        // without calling the service.
        if (isMeshnetWindowsMultiUserTurnOffEnabled)
        {
            isMeshnetWindowsMultiUserTurnOffEnabled = await IsMultiOsUsersActive();
        }

        return isMeshnetWindowsMultiUserTurnOffEnabled;
    }
}
