/*
 * An empty UI event: its type alone is the message, and it carries no data.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;

public sealed class DisplayThreatProtectionTab : IUiEvent
{
}
