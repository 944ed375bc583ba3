/*
 * Update lifecycle, from up to date through to restart required.
 */
namespace LorbeRel.Application.Core.ViewModels.Settings;

public enum UpdateState
{
    UpToDate,
    UpdateAvailable,
    UpdateInProgress,
    UpdateRestartRequired
}
