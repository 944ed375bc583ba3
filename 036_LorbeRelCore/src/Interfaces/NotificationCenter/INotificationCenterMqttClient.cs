/*
 * Notification center client that connects with opt-in data and an app user id, raises
 * NotificationCenterMessageReceived for incoming messages, and keeps a History. Acknowledgements
 * are sent by message id: delivery acks take only the id, while user acks also take an
 * AckTrackTypes value. Both ack methods return void rather than a Task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    public interface INotificationCenterMqttClient
    {
        event EventHandler<NotificationCenterMessageReceivedArgs> NotificationCenterMessageReceived;
        INotificationCenterHistory History { get; }
        bool IsConnected { get; }

        Task ConnectAsync(OptIn optInData, string appUserId, CancellationToken cancellationToken);
        Task DisconnectAsync();
        void SendUserAck(string messageId, AckTrackTypes trackType);
        void SendDeliveryAck(string messageId);
        void SetReconnectHandler(Func<Task> reconnectHandler);
    }
}
