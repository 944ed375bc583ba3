/*
 * Declares renewal for two access tokens. Each takes the old token plus callbacks that receive the
 * new value; one returns an int, the other a RenewTokenState.
 */
using System;
using ThreatProtectionService.Core.Enums;

namespace ThreatProtectionService.Infrastructure.Interfaces
{
    public interface ITokenService
    {
        int RenewManglerAccessToken(int statusCode, string oldToken, Action<string> callbackSetToken, Action<string> fallbackSetToken);

        RenewTokenState RenewPrineVanAccessToken(string oldToken, Action<string> setToken);
    }
}
