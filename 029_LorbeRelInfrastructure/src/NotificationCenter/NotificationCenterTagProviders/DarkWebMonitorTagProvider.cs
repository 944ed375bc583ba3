using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The Dark Web Monitor topic (either generation of the monitor counts): "dark-web-monitor-on" while it is on, "dark-web-monitor-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class DarkWebMonitorTagProvider : SwitchTagProvider
{
    public DarkWebMonitorTagProvider(IAppSettingsManager appSettingsManager)
        : base(appSettingsManager, "dark-web-monitor", s => s.DarkWebMonitorEnabled || s.UcpDarkWebMonitorEnabled)
    {
    }
}
