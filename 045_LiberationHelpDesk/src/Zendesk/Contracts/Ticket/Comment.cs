/*
 * The first comment of a new ticket: its text and the upload tokens that attach previously
 * uploaded files.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Ticket
{
    public class Comment
    {
        [JsonProperty("body")]
        public string Body { get; set; }
        
        [JsonProperty("uploads")]
        public List<string> Uploads { get; set; } = new List<string>();
    }
}
