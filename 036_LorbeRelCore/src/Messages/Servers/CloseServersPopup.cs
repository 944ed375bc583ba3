/*
 * Empty record notification. Here IBaseEvent resolves through the alias to the LorbeRel interface.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;
using MediatR;

namespace LorbeRel.Core.Messages.Servers;

public record CloseServersPopup : IBaseEvent, INotification { }
