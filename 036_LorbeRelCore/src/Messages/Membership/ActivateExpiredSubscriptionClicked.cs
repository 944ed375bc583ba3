/*
 * Record event carrying a click location string; records compare equal when the locations match.
 */
namespace LorbeRel.Core.Messages.Membership;

using LorbeRel.Core.Interfaces.Messaging;

public record ActivateExpiredSubscriptionClicked(string ClickLocation) : IEvent;
