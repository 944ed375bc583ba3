using System.Text.Json;
using LorbeRel.Core.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession;

/// <summary>
/// The signed-in user's context as the state registry holds it (key "user!.context"): who is
/// signed in and whether the VPN subscription is active, as JSON.
/// </summary>
public sealed record UserContextStateValue(int UserId, bool IsLoggedIn, bool IsVpnSubscriptionActive)
{
    public static UserContextStateValue From(User user) =>
        new(user.Id, user.IsLoggedIn(), user.IsSubscriptionActive());

    public string Serialize() => JsonSerializer.Serialize(this);
}
