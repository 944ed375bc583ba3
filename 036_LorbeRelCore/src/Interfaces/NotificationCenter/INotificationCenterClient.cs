/*
 * Declares the notification center client: a message history, an event for each received message,
 * acknowledgement by message id, MQTT connect, disconnect and subscription sync, and a token
 * revocation attempt.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.NotificationCenter;

namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    public interface INotificationCenterClient
    {
        INotificationCenterHistory History { get; }

        void SendUserAck(string messageId, AckTrackTypes trackType);
        Task SyncSubscriptions();
        Task DisconnectMqtt();
        Task ConnectMqtt();
        Task TryRevokeToken();

        event EventHandler<NotificationCenterMessageReceivedArgs> NotificationCenterMessageReceived;
    }
}
