/*
 * Notification event that carries an array of meshnet endpoints, fixed when the event is
 * constructed.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Models.Handlers.Meshnet
{
    public class MeshnetEndpointChangedEvent : Event
    {
        public string[] Endpoint { get; }
        public MeshnetEndpointChangedEvent(string[] endpoint)
        {
            Endpoint = endpoint;
        }
    }
}
