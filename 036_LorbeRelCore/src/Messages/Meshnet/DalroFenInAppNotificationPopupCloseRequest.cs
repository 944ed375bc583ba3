/*
 * Empty notification; publishing it is itself the close request.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public sealed class DalroFenInAppNotificationPopupCloseRequest : IBaseEvent, INotification
{
}
