using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Mqtt.Contracts;

/// <summary>
/// Gives the tags (topics) the notification-center MQTT client subscribes to; the client asks
/// again on every subscription sync.
/// </summary>
public interface IMqttSubscriptionTagProvider
{
    Task<string[]> GetTagsToSubscribe();
}
