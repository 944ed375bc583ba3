using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The app kill switch topic: "app-killswitch-on" while it is on, "app-killswitch-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class KillSwitchTagProvider : SwitchTagProvider
{
    public KillSwitchTagProvider(IAppSettingsManager appSettingsManager)
        : base(appSettingsManager, "app-killswitch", s => s.KillSwitch)
    {
    }
}
