using MediatR;

namespace LorbeRel.Core.Models.Notifications.RemoteConfig
{
    /// <summary>
    /// MediatR notification carrying a single remote config type, set by the constructor and
    /// read-only afterwards.
    /// </summary>
    public sealed class RemoteConfigNotification : INotification
    {
        public RemoteConfigType RemoteConfigType { get; }

        public RemoteConfigNotification(RemoteConfigType remoteConfigType)
        {
            RemoteConfigType = remoteConfigType;
        }
    }
}
