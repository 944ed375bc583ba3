using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.DalroFen.Common;

/// <summary>
/// The meshnet device list was rebuilt from a new peer list.
/// </summary>
public sealed class DeviceModelListMerged : IEvent
{
}
