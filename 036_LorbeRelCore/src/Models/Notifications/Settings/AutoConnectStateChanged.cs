/*
 * Empty MediatR notification; it carries no state, only the fact of the change.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications.Settings;

public sealed class AutoConnectStateChanged : IBaseEvent, INotification
{
}
