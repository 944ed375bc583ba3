/*
 * MQTT client contract: connect with opt-in data and an app user id, subscribe, publish objects to
 * topics, and receive messages through MqttMessageReceived. IsConnected reports the connection
 * state, and SetReconnectHandler registers the async callback for reconnection.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Messages.MqttClient;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Interfaces.MqttClient
{
    public interface IMqttClient
    {
        bool IsConnected { get; }
        Task ConnectAsync(OptIn optInData, string appUserId, CancellationToken cancellationToken);
        Task DisconnectAsync();
        Task PublishAsync(string topic, object message);
        Task SubscribeAsync();
        void SetReconnectHandler(Func<Task> reconnectHandler);
        event EventHandler<MqttMessageReceivedEventArgs> MqttMessageReceived;
    }
}
