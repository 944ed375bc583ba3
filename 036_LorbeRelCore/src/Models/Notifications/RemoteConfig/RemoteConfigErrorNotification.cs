using MediatR;

namespace LorbeRel.Core.Models.Notifications.RemoteConfig
{
    /// <summary>
    /// MediatR notification pairing a remote config type with an exception message string. Both are
    /// fixed at construction, and it does not derive from Event.
    /// </summary>
    public sealed class RemoteConfigErrorNotification : INotification
    {
        public RemoteConfigType RemoteConfigType { get; }
        public string ExceptionMessage {get;}

        public RemoteConfigErrorNotification(RemoteConfigType remoteConfigType, string exceptionMessage)
        {
            RemoteConfigType = remoteConfigType;
            ExceptionMessage = exceptionMessage;
        }
    }
}
