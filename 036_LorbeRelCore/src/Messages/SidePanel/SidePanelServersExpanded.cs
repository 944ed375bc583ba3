using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.SidePanel;

/// <summary>
/// A positional record; instances with equal IsExpanded compare equal.
/// </summary>
public record SidePanelServersExpanded(bool IsExpanded) : IBaseEvent, INotification;
