using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The split tunneling topic: "split-tunneling-on" while it is on, "split-tunneling-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class SplitTunnelingTagProvider : SwitchTagProvider
{
    public SplitTunnelingTagProvider(IAppSettingsManager appSettingsManager)
        : base(appSettingsManager, "split-tunneling", s => s.IsSplitTunnelingEnabled)
    {
    }
}
