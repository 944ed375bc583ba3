/*
 * Json.NET contract for a service record, which can point to a parent service through a nullable
 * ParentId.
 */
using System;
using Newtonsoft.Json;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Core.Models.Users.Contracts
{
    public class Service
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("parent_id")]
        public int? ParentId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Type comes from the identifier key, and DefaultValueStringEnumConverter turns that JSON
        /// text into a ServiceType.
        /// </summary>
        [JsonConverter(typeof(DefaultValueStringEnumConverter))]
        [JsonProperty("identifier")]
        public ServiceType Type { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }
    }
}
