/*
 * JSON contract for an access token that maps snake_case keys such as user_id and renew_token onto
 * properties through Newtonsoft.Json attributes.
 */
using Newtonsoft.Json;
using System;

namespace LorbeRel.Core.Models.Authentication.Contracts
{
    public class AccessToken
    {
        [JsonProperty("user_id")]
        public int UserId { get; set; }
        /// <summary>
        /// A missing key leaves the property at default(DateTime), which is DateTime.MinValue.
        /// </summary>
        [JsonProperty("expires_at")]
        public DateTime ExpiresAt { get; set; }
        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
        [JsonProperty("renew_token")]
        public string RenewToken { get; set; }
    }
}
