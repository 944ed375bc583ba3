namespace LorbeRel.Core.Models.Notifications.Login
{
    /// <summary>Event triggered when the user token is invalid</summary>
    public sealed class UserTokenInvalid : Event
    {
    }
}
