/*
 * Ensures an update channel is stored in settings. It runs as an after-init startup step at the
 * weight taken from SequentialAppEventWeight.
 */
using LorbeRel.Application.Services.Updates;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Startup.Ordering;
using IUpdateChannelWeighted = LorbeRel.Core.Interfaces.Updates.IUpdateChannelWeighted;

namespace LorbeRel.Application.Services.Settings;

public class UpdateChannelInitializer : IUpdateChannelInitializer, IAfterInit, IOrderedStep
{
    private readonly IAppSettingsManager _settings;
    private readonly IUpdateChannelWeighted _randomChannel;

    public int Weight => SequentialAppEventWeight.UpdateChannelInitializer;

    public UpdateChannelInitializer(
        IAppSettingsManager settings,
        IUpdateChannelWeighted randomChannel)
    {
        _settings = settings;
        _randomChannel = randomChannel;
    }

    public void Initialize()
    {
        // A channel that is already saved is kept. The weighted pick happens only while the
        // setting is null or empty, so later runs change nothing.
        if (_settings.Get().UpdateChannel.IsNullOrEmpty())
        {
            _settings.Save(s => s.UpdateChannel = _randomChannel.Name());
        }
    }

    public Task OnAfterInit()
    {
        // The work is synchronous, so completion is reported at once.
        Initialize();
        return Task.CompletedTask;
    }
}
