/*
 * Converts the settings model's AppType to the process library's AppType. Map is written by hand
 * as an explicit switch, and each of the four known values maps to the member of the same name.
 * Any other value, such as an undefined integer cast to the enum, throws
 * ArgumentOutOfRangeException.
 */
using System;
using Liberation.OS.Processing;
using LorbeRel.Service.KillSwitch;
using Riok.Mapperly.Abstractions;

namespace LorbeRel.Service.KillSwitch;

[Mapper(EnumMappingStrategy = EnumMappingStrategy.ByName)]
static internal partial class KillSwitchMapper
{
    public static AppType Map(LorbeRel.Core.Models.Settings.AppType settingsAppType)
    {
        return settingsAppType switch
        {
            LorbeRel.Core.Models.Settings.AppType.Native => AppType.Native,
            LorbeRel.Core.Models.Settings.AppType.HostedService => AppType.HostedService,
            LorbeRel.Core.Models.Settings.AppType.AppxPackage => AppType.AppxPackage,
            LorbeRel.Core.Models.Settings.AppType.Pwa => AppType.Pwa,
            _ => throw new ArgumentOutOfRangeException(nameof(settingsAppType), settingsAppType,
                "The value of enum AppType is not supported")
        };
    }
}
