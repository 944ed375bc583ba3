using BrareVan.LorbeRel.Shell.Abstractions.Settings;

namespace LorbeRel.Application.ViewModels.Settings.Account;

/// <summary>
/// What the account icon marks: an available update and an informational (billing) alert.
/// </summary>
public class AccountIconState : IAccountIconState
{
    public bool IsUpdateAvailable { get; private set; }

    public bool IsInformationalAlertAvailable { get; private set; }

    public void SetUpdateAvailable(bool isAvailable) => IsUpdateAvailable = isAvailable;

    public void SetInformationalAlertAvailable(bool isAvailable) => IsInformationalAlertAvailable = isAvailable;
}
