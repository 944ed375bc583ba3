/*
 * Immutable invitation data; ExpiresAt keeps the caller's raw string without parsing it, and Os
 * defaults to DeviceType.Unknown when omitted.
 */
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Core.Models.Meshnet;

public class MeshnetInvitation
{
    public MeshnetInvitation(string email, string token, string expiresAt, DeviceType os = DeviceType.Unknown)
    {
        Email = email;
        Token = token;
        ExpiresAt = expiresAt;
        Os = os;
    }

    public string Email { get; }
    public string Token { get; }
    public string ExpiresAt { get; }
    public DeviceType Os { get; }
}
