using MediatR;

namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// Base of the client's own messages: an in-process event that MediatR can also publish (the service's facade does).
/// </summary>
public interface IBaseEvent : BrareVan.Communication.InProcess.IBaseEvent, INotification
{
}
