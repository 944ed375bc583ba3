/*
 * Top-level JSON envelope for ticket creation, nesting the ticket under a "request" key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Ticket
{
    public class NewTicketRequestDto
    {
        /// <summary>
        /// Builds the whole nested object in one call; the token list is stored by reference, not
        /// copied, and a null list leaves Uploads null.
        /// </summary>
        public static NewTicketRequestDto Create(string subject, string body, string name, string email,
            List<string> uploadTokens)
        {
            return new NewTicketRequestDto {Request = new NewTicketRequest()
            {
                Requester = new Requester
                {
                    Name = name,
                    Email = email
                },
                Subject = subject,
                Comment = new Comment() {Body = body, Uploads = uploadTokens}}
            };
        }

        [JsonProperty("request")] 
        public NewTicketRequest Request { get; set; }
    }
}
