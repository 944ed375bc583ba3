/*
 * Holds switches for login troubleshooting, no-net recovery and a startup API check, with delay
 * and timeout defaults in milliseconds and minutes.
 */
namespace LorbeRel.Application.ViewModels.Login;

public class LoginFeatureConfig
{
    public bool IsLoginTroubleShootingEnabled { get; set; }

    public int LoginTroubleShootingDelayInMs { get; set; } = 4000;

    public bool IsNoNetRecoveryEnabled { get; set; }

    public int NoNetRecoveryTsModalDelayInMs { get; set; } = 10000;

    public int NoNetRecoveryTimeoutInMins { get; set; } = 60;

    public bool IsStartupMelranexApiCheckEnabled { get; set; }
}
