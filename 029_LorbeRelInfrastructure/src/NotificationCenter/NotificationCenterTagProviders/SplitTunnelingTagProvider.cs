using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The split tunneling topic: "split-tunneling-on" while it is on, "split-tunneling-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class SplitTunnelingTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IAppSettingsManager _appSettingsManager;

    public SplitTunnelingTagProvider(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public Task<string[]> GetTopics()
    {
        var settings = _appSettingsManager.Get();
        return Task.FromResult(new[] { settings.IsSplitTunnelingEnabled ? "split-tunneling-on" : "split-tunneling-off" });
    }
}
