/*
 * Identifies the person raising the ticket by name and email address.
 */
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Ticket
{
    public class Requester
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
