/*
 * Converts a process item into an AppInfo, copying name, display name, path, startup arguments,
 * icon and app type, but not the display path or selection.
 */
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Settings.AppSelect;

public static class ProcessItemViewModelExtensions
{
    public static AppInfo ToAppInfo(this ProcessItemViewModel processItemVm)
    {
        return new AppInfo(
            processItemVm.Name,
            processItemVm.DisplayName,
            processItemVm.Path,
            processItemVm.StartupArgs,
            processItemVm.Icon,
            processItemVm.AppType);
    }
}
