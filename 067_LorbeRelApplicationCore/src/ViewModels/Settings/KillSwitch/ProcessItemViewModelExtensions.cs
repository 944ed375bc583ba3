/*
 * Converts a process item view model into the AppInfo form that kill switch manager calls take,
 * copying its name, display name, path, startup args, icon and app type.
 */
using LorbeRel.Core.Models.Settings;
using LorbeRel.Application.Core.ViewModels.Settings.AppSelect;

namespace LorbeRel.Application.Core.ViewModels.Settings.KillSwitch
{
    public static class ProcessItemViewModelExtensions
    {
        public static AppInfo ToAppInfo(this ProcessItemViewModel processItemVm)
        {
            return new AppInfo(processItemVm.Name, processItemVm.DisplayName, processItemVm.Path, processItemVm.StartupArgs, processItemVm.Icon, processItemVm.AppType);
        }
    }
}
