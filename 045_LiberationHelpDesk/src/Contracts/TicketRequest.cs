/*
 * Caller-facing ticket input that the client validates and then maps onto the wire request;
 * attachments and tags default to empty lists.
 */
using System.Collections.Generic;

namespace Liberation.HelpDesk.Contracts
{
    public class TicketRequest
    {
        public string Subject { get; set; }
        public string Message { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public List<Attachment> Attachments { get; set; } = new List<Attachment>();
        public List<string> Tags { get; set; } = new List<string>();
    }
}
