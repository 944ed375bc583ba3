/*
 * Fields read from the ticket-creation reply; the client uses only Id, which it passes to the tag
 * call and returns to the caller.
 */
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Ticket
{
    public class CreatedTicketResponse
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
