/*
 * JSON result holding an MFA status, read from "status" through SafeStringToEnumConverter rather
 * than the default enum handling.
 */
using Newtonsoft.Json;
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Authentication.Contracts
{
    public class MultifactorAuthenticationStatusResult
    {
        [JsonProperty("status")]
        [JsonConverter(typeof(SafeStringToEnumConverter))]
        public MultifactorAuthenticationStatus Status { get; set; }
    }
}
