/*
 * Json.NET contract that links a user to one Service, nested under the service key, along with
 * nullable creation, update and expiry timestamps.
 */
using System;
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Users.Contracts
{
    public class UserService
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("expires_at")]
        public DateTime? ExpiresAt { get; set; }

        [JsonProperty("service")]
        public Service Service { get; set; }
    }
}
