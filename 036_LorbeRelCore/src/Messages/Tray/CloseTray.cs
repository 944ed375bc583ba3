using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Tray;

/// <summary>
/// Asks the tray to close; marker event with no payload.
/// </summary>
public sealed class CloseTray : IBaseEvent
{
}
