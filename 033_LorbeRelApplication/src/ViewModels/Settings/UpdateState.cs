/*
 * States of the app update flow; UpToDate, being first, is the default value.
 */
namespace LorbeRel.Application.ViewModels.Settings;

public enum UpdateState
{
    UpToDate,
    UpdateAvailable,
    UpdateInProgress,
    UpdateRestartRequired
}
