/*
 * Turns serialized strings into ActionToRetry objects. Each string goes through the injected
 * serializer's envelope-aware deserialization, and the output array keeps the input order
 * one-to-one.
 */
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Infrastructure.EventSourcing.Validation;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.ActionSourcing;

public class ActionsStoreRepositoryHelper : IActionsStoreHelper
{
    private readonly IEventSerializer _eventSerializer;

    public ActionsStoreRepositoryHelper(IEventSerializer eventSerializer)
    {
        _eventSerializer = eventSerializer;
    }

    public ActionToRetry[] DeserializeActions(string[] serializedActions)
    {
        return serializedActions.SelectToArray(_eventSerializer.DeserializeWithEnvelope<ActionToRetry>);
    }
}
