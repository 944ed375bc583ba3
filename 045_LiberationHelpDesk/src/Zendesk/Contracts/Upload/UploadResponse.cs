/*
 * The upload reply; the client reads only Token from it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Upload
{
    public class UploadResponse
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// Because the property is get-only, Json.NET fills the existing list rather than assigning
        /// a new one.
        /// </summary>
        [JsonProperty("attachments")]
        public List<Attachment> Attachments { get; } = new List<Attachment>();
    }
}
