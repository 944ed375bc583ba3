/*
 * JSON contract with redirect_uri and attempt fields, mapped by Newtonsoft.Json to settable string
 * properties.
 */
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.OAuth.Contracts
{
    public class LoginContract
    {
        [JsonProperty("redirect_uri")]
        public string RedirectUri { get; set; }

        [JsonProperty("attempt")]
        public string Attempt { get; set; }
    }
}
