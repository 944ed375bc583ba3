/*
 * Startup view handler that asks the kill switch settings manager to restore the internet kill
 * switch.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

internal class KillSwitchReEnableHandler(
    ILogger<KillSwitchReEnableHandler> log,
    IKillSwitchSettingsManager killSwitchSettingsManager)
    : IStartupViewHandler
{
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        log.LogInformation("Starting Executing {name}", GetType().Name);

        await killSwitchSettingsManager.RestoreInternetKillSwitch();

        log.LogInformation("Finished Executing {name}", GetType().Name);
        // Reports success whenever the restore call completes. A thrown exception propagates
        // instead of producing false.
        return true;
    }
}
