/*
 * Password change body in which the new and current passwords go out under bracketed JSON key
 * names.
 */
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Users.Contracts
{
    public class PasswordChangeRequest
    {
        [JsonProperty("password[new]")] 
        public string Password { get; set; }

        [JsonProperty("password[current]")] 
        public string CurrentPassword { get; set; }
    }
}
