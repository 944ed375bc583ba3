/*
 * Query message TokenClient sends over the pipe, carrying the force-renewal flag.
 */
namespace ThreatProtectionService.Infrastructure.Token;

internal record struct GetAccessToken(bool ForceRenewal);
