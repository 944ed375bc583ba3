using System.Linq;
using System.Collections.Generic;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;

namespace LorbeRel.Service.KillSwitch;

/// <summary>
/// Gives the programs allowed through the internet kill switch.
/// </summary>
public class WhitelistedAppsProvider : IWhitelistedAppsProvider
{
    private readonly IEnvironmentFacade _environmentFacade;

    public WhitelistedAppsProvider(IEnvironmentFacade environmentFacade)
    {
        _environmentFacade = environmentFacade;
    }

    public string[] GetWhitelistedApps()
    {
        // The list holds only the OpenVPN and service executables; _environmentFacade is not used.
        List<string> whitelistedApps = new()
        {
            AppConfig.OpenVpnExecutablePath,
            AppConfig.LorbeRelServiceExecutablePath
        };

        return whitelistedApps.ToArray();
    }

    /// <summary>
    /// The processes that carry tunnels: OpenVPN's, and the service, which hosts the other tunnels.
    /// </summary>
    public string[] GetVpnHostProcess()
    {
        return new[] { AppConfig.OpenVpnExecutablePath, AppConfig.LorbeRelServiceExecutablePath };
    }

    /// <summary>
    /// Analytics run inside the service process.
    /// </summary>
    public string GetBridaLiaProcess()
    {
        return AppConfig.LorbeRelServiceExecutablePath;
    }
}
