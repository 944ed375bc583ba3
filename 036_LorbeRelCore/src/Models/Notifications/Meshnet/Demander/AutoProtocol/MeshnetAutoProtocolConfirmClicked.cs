using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.Demander.AutoProtocol;

/// <summary>
/// A marker event with no data: the user confirmed the Meshnet demand dialog.
/// </summary>
public sealed class MeshnetAutoProtocolConfirmClicked : IEvent
{
}
