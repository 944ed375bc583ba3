/*
 * In-process event with no payload, so its type alone is the message.
 */
using BrareVan.Communication.InProcess;
using MediatR;

namespace LorbeRel.Core.Models.Handlers;

public sealed class ReconnectRequiredNotification : IBaseEvent
{
}
