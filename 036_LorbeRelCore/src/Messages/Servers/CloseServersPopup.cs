using BrareVan.Communication.InProcess;
using MediatR;

namespace LorbeRel.Core.Messages.Servers;

/// <summary>
/// A record with no members, so all instances compare equal.
/// </summary>
public record CloseServersPopup : IBaseEvent, INotification { }
