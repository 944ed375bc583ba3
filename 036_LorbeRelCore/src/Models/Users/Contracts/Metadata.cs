/*
 * Json.NET contracts in which a UserAlert holds a group, an identifier and a list of name/value
 * Metadata entries; each public field maps to a lowercase JSON key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Users.Contracts
{
    public class Metadata
    {
        [JsonProperty("name")]
        public string Name;

        [JsonProperty("value")]
        public string Value;
    }

    public class UserAlert
    {
        [JsonProperty("group")]
        public string Group;

        [JsonProperty("identifier")]
        public string Identifier;

        [JsonProperty("metadata")]
        public List<Metadata> Metadata;
    }
}
