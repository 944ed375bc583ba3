/*
 * Marker with no members; the alias pins IBaseEvent to the LorbeRel interface.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Models.Notifications.Login;

public sealed class UserUnauthenthicated : IBaseEvent
{
}
