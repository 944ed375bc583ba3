using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications.Login;

/// <summary>
/// Has no payload.
/// </summary>
public sealed class UserUnauthenthicated : IBaseEvent
{
}
