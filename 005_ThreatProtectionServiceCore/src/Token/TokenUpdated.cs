/*
 * Immutable record of an access token, possibly null, and its expiry.
 */
namespace ThreatProtectionService.Core.Token;

public sealed record TokenUpdated(
    string? AccessToken,
    DateTimeOffset ExpirationDate
);
