/*
 * Empty record event whose type alone signals a launch following an update.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates
{
    public sealed record AppLaunchedAfterUpdate : IEvent;
}
