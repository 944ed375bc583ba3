/*
 * Event carrying the new MFA status, which MfaService publishes only when a fresh read differs
 * from its cached value.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.Services.Mfa;

public sealed class MfaStatusChanged(MultiFactorAuthenticationStatus mfaStatus) : IBaseEvent
{
    public MultiFactorAuthenticationStatus MfaStatus { get; } = mfaStatus;
}
