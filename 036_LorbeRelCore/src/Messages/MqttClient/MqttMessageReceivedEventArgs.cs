/*
 * Holds one received MQTT message as its topic and payload, both plain strings fixed at
 * construction.
 */
namespace LorbeRel.Core.Messages.MqttClient
{
    public class MqttMessageReceivedEventArgs
    {
        public MqttMessageReceivedEventArgs(string topic, string payload)
        {
            Topic = topic;
            Payload = payload;
        }

        public string Topic { get; }
        public string Payload { get; }
    }
}
