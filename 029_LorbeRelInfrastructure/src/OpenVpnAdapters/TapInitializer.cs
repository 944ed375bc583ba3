/*
 * Before startup, installs the TAP driver and then the TAP adapter, unless the config lets the
 * Windows build decide and the build supports DCO. All work is synchronous, and the returned task
 * is always already completed.
 */
#nullable enable
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

public class TapInitializer : IBeforeStartup
{
    private readonly ITapDriverInstaller _tapDriverInstaller;
    private readonly ITapAdapterInstaller _tapAdapterInstaller;
    private readonly IEnvironmentFacade _environmentFacade;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public TapInitializer(ITapDriverInstaller tapDriverInstaller,
        ITapAdapterInstaller tapAdapterInstaller,
        IEnvironmentFacade environmentFacade,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig)
    {
        _tapDriverInstaller = tapDriverInstaller;
        _tapAdapterInstaller = tapAdapterInstaller;
        _environmentFacade = environmentFacade;
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    public Task OnBeforeStartup()
    {
        // Both conditions must hold to skip the TAP install. With the flag off, TAP is installed
        // on every Windows build.
        if (_connectionFeatureConfig.CurrentValue.IsTapInstallationDecidedByWindowsVersion &&
            _environmentFacade.WindowsBuildNumber >= Consts.DcoMinSupportedWindowsBuild)
        {
            // no need to install Tap drivers, DCO exists
            return Task.CompletedTask;
        }

        // The adapter is created only after the driver step returns true, which includes the case
        // where no driver install was needed.
        if (!_tapDriverInstaller.InstallDriver())
        {
            return Task.CompletedTask;
        }

        _tapAdapterInstaller.InstallTapAdapter();

        return Task.CompletedTask;
    }
}
