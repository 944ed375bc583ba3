using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages.Onboarding;

/// <summary>
/// Onboarding could not switch threat protection on.
/// </summary>
public sealed class ThreatProtectionSavingFailed : IEvent
{
}
