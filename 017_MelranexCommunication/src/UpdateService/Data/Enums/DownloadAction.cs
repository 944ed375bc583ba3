namespace Melranex.Communication.UpdateService.Data.Enums;

/// <summary>
/// Download actions for update
/// </summary>
public enum DownloadAction
{
    /// <summary>
    /// Download the update
    /// </summary>
    Download,
    /// <summary>
    /// Cancel the download
    /// </summary>
    Cancel,
    /// <summary>
    /// Download the update and install it on the next system reboot
    /// </summary>
    PostponeTillReboot,
    /// <summary>
    /// Ask the user before downloading (the update service's newer value)
    /// </summary>
    AskConfirmation
}
