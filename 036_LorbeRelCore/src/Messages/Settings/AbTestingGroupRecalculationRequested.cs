/*
 * Record event without data, so any two instances compare equal by value.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Settings;

public record AbTestingGroupRecalculationRequested : IEvent;
