/*
 * Holds failed actions in memory as JSON keyed by Guid; one lock guards every read and write, and
 * GetActions returns a list copied inside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Service.Actions
{
    public class ActionsManager
    {
        private readonly object _instanceLock = new object();
        private readonly Dictionary<Guid, string> _failedActions;

        public ActionsManager()
        {
            _failedActions = new Dictionary<Guid, string>();
        }

        public void UpsertAction(string actionJson, Guid actionGuid)
        {
            lock (_instanceLock)
            {
                // Indexer assignment inserts or overwrites, so a repeated Guid keeps only its
                // latest JSON.
                _failedActions[actionGuid] = actionJson;
            }
        }

        public IEnumerable<string> GetActions()
        {
            lock (_instanceLock)
            {
                return _failedActions.Values.ToList();
            }
        }

        public void RemoveAction(Guid actionGuid)
        {
            lock (_instanceLock)
            {
                // Removing an unknown Guid does nothing.
                _failedActions.Remove(actionGuid);
            }
        }
    }
}
