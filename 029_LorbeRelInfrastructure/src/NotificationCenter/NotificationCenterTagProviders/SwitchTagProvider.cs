using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// A topic that follows one on/off setting: "&lt;topic&gt;-on" or "&lt;topic&gt;-off", read from the saved
/// settings on every subscription sync.
/// </summary>
public abstract class SwitchTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly string _topic;
    private readonly Func<SettingsDto, bool> _isOn;

    protected SwitchTagProvider(IAppSettingsManager appSettingsManager, string topic, Func<SettingsDto, bool> isOn)
    {
        _appSettingsManager = appSettingsManager;
        _topic = topic;
        _isOn = isOn;
    }

    public Task<string[]> GetTopics()
    {
        return Task.FromResult(new[] { _topic + (_isOn(_appSettingsManager.Get()) ? "-on" : "-off") });
    }
}
