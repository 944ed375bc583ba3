/*
 * Empty record notification; its type alone is the signal, and it carries no data.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.EvriLix;

public record DisplayEvriLixTab : IBaseEvent, INotification { }
