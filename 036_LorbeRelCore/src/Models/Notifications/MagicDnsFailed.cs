/*
 * Event holding an error string captured from its constructor parameter.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications;
public sealed class MagicDnsFailed(string resultError) : IEvent
{
    public string ResultError { get; } = resultError;
}
