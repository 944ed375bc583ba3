using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The internet kill switch topic: "internet-killswitch-on" while it is on, "internet-killswitch-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class InternetKillSwitchTagProvider : SwitchTagProvider
{
    public InternetKillSwitchTagProvider(IAppSettingsManager appSettingsManager)
        : base(appSettingsManager, "internet-killswitch", s => s.InternetKillSwitch)
    {
    }
}
