/*
 * Marker IEvent with no data, for a deprecated view being shown.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Deprecation;

public sealed class DeprecatedViewShown : IEvent
{
}
