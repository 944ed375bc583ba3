using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.DalroFen.Common;

/// <summary>
/// The user cleared a device's transfer history.
/// </summary>
public sealed class FileShareHistoryCleared : IEvent
{
}
