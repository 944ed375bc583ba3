/*
 * Body for the tag call, serialized as a JSON object with a "tags" array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Liberation.HelpDesk.Zendesk.Contracts.Tags
{
    public class TagsDto
    {
        [JsonProperty("tags")]
        public List<string> Tags { get; set; } = new List<string>();
    }
}
