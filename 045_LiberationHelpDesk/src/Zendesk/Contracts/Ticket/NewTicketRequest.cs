/*
 * Body of a new ticket: who is asking, the subject, and the opening comment with its attachments.
 */
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Ticket
{    
    public class NewTicketRequest
    {
        [JsonProperty("requester")]
        public Requester Requester { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("comment")]
        public Comment Comment { get; set; }
    }
}
