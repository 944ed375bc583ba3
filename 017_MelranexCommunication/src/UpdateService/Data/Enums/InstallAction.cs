namespace Melranex.Communication.UpdateService.Data.Enums;

/// <summary>
/// Install actions for downloaded update
/// </summary>
public enum InstallAction
{
    /// <summary>
    /// Install the update
    /// </summary>
    Install,
    /// <summary>
    /// Cancel the installation
    /// </summary>
    Cancel,
    /// <summary>
    /// Install the update on the next system reboot
    /// </summary>
    PostponeTillReboot,
    /// <summary>
    /// Wait for the user to start the install (the update service's newer value)
    /// </summary>
    WaitUser
}
