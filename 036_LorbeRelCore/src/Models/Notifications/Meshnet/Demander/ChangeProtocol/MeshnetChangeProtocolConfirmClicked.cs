using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.Demander.ChangeProtocol;

/// <summary>
/// A marker event with no data: the user confirmed the Meshnet demand dialog.
/// </summary>
public sealed class MeshnetChangeProtocolConfirmClicked : IEvent
{
}
