/*
 * Event class with no members, so subscribers get no payload beyond the type itself.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.MFA;

public sealed class MfaStatusUpdated : IBaseEvent
{
}
