/*
 * Json.NET contract for a user account: its id, username and email, plus nullable creation, update
 * and password-expiry timestamps that stay null when the JSON omits them.
 */
using System;
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Users.Contracts
{
    public class User
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("password_expires_at")]
        public DateTime? PasswordExpiresAt { get; set; }
    }
}
