/*
 * Describes one stored file in an upload reply: its numeric id, name, download URL, MIME type and
 * size.
 */
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Upload
{
    public class Attachment
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("content_url")]
        public string ContentUrl { get; set; }
        
        [JsonProperty("content_type")]
        public string ContentType { get; set; }
        
        [JsonProperty("size")]
        public int Size { get; set; }    
    }
}
