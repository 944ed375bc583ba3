/*
 * Persists actions queued for retry through the actions manager client. An upsert serializes the
 * action with a type envelope and stores it under the action's Guid, so upserting the same Guid
 * again replaces that entry. Reading back hands whatever the client returns to the store helper
 * for deserializing, and removal goes straight to the client by Guid.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Actions;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Infrastructure.EventSourcing.Validation;

namespace LorbeRel.Infrastructure.ActionSourcing;

/// <summary>
/// Keeps the actions waiting for a retry in the service, as type-enveloped JSON keyed by each
/// action's Guid, so they outlive the app.
/// </summary>
public class ActionsStoreRepository : IActionsStoreRepository
{
    private readonly IActionsManagerClient _actionsManagerClient;
    private readonly IEventSerializer _eventSerializer;
    private readonly IActionsStoreHelper _actionsStoreHelper;

    public ActionsStoreRepository(
        IActionsManagerClient actionsManagerClient,
        IEventSerializer eventSerializer,
        IActionsStoreHelper actionsStoreHelper)
    {
        _actionsManagerClient = actionsManagerClient;
        _eventSerializer = eventSerializer;
        _actionsStoreHelper = actionsStoreHelper;
    }

    public Task UpsertAction(ActionToRetry action) =>
        _actionsManagerClient.UpsertAction(_eventSerializer.SerializeWithTypeEnvelope(action), action.Guid);

    /// <summary>
    /// A null result from the client becomes an empty array, so the helper is never handed null.
    /// </summary>
    public async Task<ActionToRetry[]> GetActions() =>
        _actionsStoreHelper.DeserializeActions(await _actionsManagerClient.GetActions().ConfigureAwait(false) ?? []);

    public Task RemoveAction(Guid actionGuid) => _actionsManagerClient.RemoveAction(actionGuid);
}
