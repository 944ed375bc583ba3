using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.SidePanel;

/// <summary>
/// A record with no members, so all instances compare equal.
/// </summary>
public record SidePanelActivated : IBaseEvent, INotification { }
