using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Settings;

/// <summary>
/// The kill switch preference was changed; ChangeId identifies this change, IsEnabled is the new
/// preference.
/// </summary>
public sealed class KillSwitchSettingsChanged(string changeId, bool isEnabled) : IEvent
{
    public string ChangeId { get; } = changeId;

    public bool IsEnabled { get; } = isEnabled;
}
