using System;
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Users.Contracts
{
    public class ServicesCredentials
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("valsalia_private_key")]
        public string ValsaLiaPrivateKey { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        /// <summary>
        /// Json.NET binds constructor parameters by name, so privateKey does not match
        /// "valsalia_private_key". That property is filled afterwards by its setter.
        /// </summary>
        [JsonConstructor]
        public ServicesCredentials(string username, string password, string privateKey)
        {
            // Null inputs become empty strings.
            Username = username ?? string.Empty;
            Password = password ?? string.Empty;
            ValsaLiaPrivateKey = privateKey ?? string.Empty;
        }
    }
}
