using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.DalroFen.Common;

/// <summary>
/// The stored transfers changed; views showing them reload.
/// </summary>
public sealed class FileShareRefreshViewsEvent : IEvent
{
}
