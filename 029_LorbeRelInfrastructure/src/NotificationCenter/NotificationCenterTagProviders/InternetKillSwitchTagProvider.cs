using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The internet kill switch topic: "internet-killswitch-on" while it is on, "internet-killswitch-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class InternetKillSwitchTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IAppSettingsManager _appSettingsManager;

    public InternetKillSwitchTagProvider(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public Task<string[]> GetTopics()
    {
        var settings = _appSettingsManager.Get();
        return Task.FromResult(new[] { settings.InternetKillSwitch ? "internet-killswitch-on" : "internet-killswitch-off" });
    }
}
