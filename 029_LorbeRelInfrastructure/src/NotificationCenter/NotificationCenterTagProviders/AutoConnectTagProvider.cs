using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The auto-connect topic: "autoconnect-on" while it is on, "autoconnect-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class AutoConnectTagProvider : SwitchTagProvider
{
    public AutoConnectTagProvider(IAppSettingsManager appSettingsManager)
        : base(appSettingsManager, "autoconnect", s => s.AutoConnect)
    {
    }
}
