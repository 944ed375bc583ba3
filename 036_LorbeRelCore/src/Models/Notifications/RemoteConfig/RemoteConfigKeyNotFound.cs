/*
 * Immutable IEvent naming the remote configuration key that was looked up and not found.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.RemoteConfig
{
    public sealed class RemoteConfigKeyNotFound : IEvent
    {
        public string RemoteConfigKey { get; }

        public RemoteConfigKeyNotFound(string remoteConfigKey) => RemoteConfigKey = remoteConfigKey;
    }
}
