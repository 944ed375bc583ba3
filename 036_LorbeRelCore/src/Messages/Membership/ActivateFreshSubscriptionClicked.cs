/*
 * Record event holding a click location string; two instances compare equal when the locations
 * match.
 */
namespace LorbeRel.Core.Messages.Membership;

using LorbeRel.Core.Interfaces.Messaging;

public record ActivateFreshSubscriptionClicked(string ClickLocation) : IEvent;
