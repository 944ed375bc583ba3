/*
 * Contract for rebuilding ActionToRetry objects from their serialized string forms.
 */
using LorbeRel.Core.Models.MessageQueue;

namespace LorbeRel.Infrastructure.ActionSourcing;

public interface IActionsStoreHelper
{
    ActionToRetry[] DeserializeActions(string[] serializedActions);
}
