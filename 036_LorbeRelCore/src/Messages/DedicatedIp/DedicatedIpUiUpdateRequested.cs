using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DedicatedIp;

/// <summary>
/// Marker with no data; the type alone requests a dedicated IP UI refresh.
/// </summary>
public sealed class DedicatedIpUiUpdateRequested : IBaseEvent;
