/*
 * Maps a process item's name, display name, path, startup arguments, icon and app type into a new
 * AppInfo.
 */
using LorbeRel.Application.ViewModels.Settings.AppSelect;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Settings.KillSwitch;

public static class ProcessItemViewModelExtensions
{
    public static AppInfo ToAppInfo(this ProcessItemViewModel processItemVm) => new(processItemVm.Name,
        processItemVm.DisplayName,
        processItemVm.Path,
        processItemVm.StartupArgs,
        processItemVm.Icon,
        processItemVm.AppType);
}
