/*
 * Value record pairing a connection id with an expected and an actual handling step, each
 * nullable.
 */
using System;

namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public record struct HandlingMisfire(Guid ConnectionId, ConnectionHandlingStep? Expected, ConnectionHandlingStep? Actual);
