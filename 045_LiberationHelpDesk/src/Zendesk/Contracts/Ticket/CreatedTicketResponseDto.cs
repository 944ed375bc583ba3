/*
 * Wraps the creation reply, whose JSON key "request" maps to Response.
 */
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Ticket
{
    public class CreatedTicketResponseDto
    {
        [JsonProperty("request")]
        public CreatedTicketResponse Response { get; set; }
    }
}
