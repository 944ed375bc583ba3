/*
 * JSON contract holding one refer-a-friend link, read from the url key.
 */
namespace LorbeRel.Core.Models.Authentication.Contracts
{
    public class ReferAFriendUrl
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
    }
}
