
namespace LorbeRel.Core.Models.Authentication;

/// <summary>
/// Stands for "nobody signed in": no subscriptions, not logged in.
/// </summary>
public sealed class UnknownUser : User
{
    public UnknownUser() : base(0, null, string.Empty)
    {
    }

    public override bool IsLoggedIn() => false;

    public override bool IsAuthenticated() => false;

    public override bool IsSubscriptionActive() => false;

    public override bool IsNew() => false;

    public override bool IsPasswordExpired() => false;
}
