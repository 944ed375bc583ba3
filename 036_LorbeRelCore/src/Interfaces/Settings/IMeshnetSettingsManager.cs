/*
 * Sets the multi-user turn-off setting and checks for several active OS users, alone or with that
 * setting.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IMeshnetSettingsManager
{
    void SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled);
    Task<bool> IsMultiOsUsersActive();
    Task<bool> IsMultiOsUsersActiveAndSettingEnabled();
}
