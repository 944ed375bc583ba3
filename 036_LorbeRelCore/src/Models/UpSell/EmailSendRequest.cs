/*
 * Builds the JSON body that asks for an app invite to be sent by email, with the receiver address
 * as its parameter.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.UpSell
{
    public class EmailSendRequest
    {
        public EmailSendRequest(string email)
        {
            Channel = "email";
            Type = "app_invite";
            // Starts with a single "receiver" entry, but the dictionary is settable and can take
            // more.
            Parameters = new Dictionary<string, string>()
            {
                { "receiver", email }
            };
        }

        [JsonPropertyName("channel")]
        public string Channel { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("parameters")]
        public Dictionary<string, string> Parameters { get; set; }
    }
}
