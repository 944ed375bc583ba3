using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The app kill switch topic: "app-killswitch-on" while it is on, "app-killswitch-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class KillSwitchTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IAppSettingsManager _appSettingsManager;

    public KillSwitchTagProvider(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public Task<string[]> GetTopics()
    {
        var settings = _appSettingsManager.Get();
        return Task.FromResult(new[] { settings.KillSwitch ? "app-killswitch-on" : "app-killswitch-off" });
    }
}
