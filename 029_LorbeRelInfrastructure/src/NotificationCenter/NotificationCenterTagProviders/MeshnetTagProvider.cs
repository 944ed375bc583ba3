using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The Meshnet topic: "meshnet-on" while it is on, "meshnet-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class MeshnetTagProvider : SwitchTagProvider
{
    public MeshnetTagProvider(IAppSettingsManager appSettingsManager)
        : base(appSettingsManager, "meshnet", s => s.IsMeshnetEnabled)
    {
    }
}
