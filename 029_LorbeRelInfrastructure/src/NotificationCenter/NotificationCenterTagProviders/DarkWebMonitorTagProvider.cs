using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The Dark Web Monitor topic (either generation of the monitor counts): "dark-web-monitor-on" while it is on, "dark-web-monitor-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class DarkWebMonitorTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IAppSettingsManager _appSettingsManager;

    public DarkWebMonitorTagProvider(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public Task<string[]> GetTopics()
    {
        var settings = _appSettingsManager.Get();
        return Task.FromResult(new[] { (settings.DarkWebMonitorEnabled || settings.UcpDarkWebMonitorEnabled) ? "dark-web-monitor-on" : "dark-web-monitor-off" });
    }
}
