/*
 * JSON contract for one city of a country, with its coordinates and a DNS name.
 */
namespace LorbeRel.Core.Models.Countries
{
    public class CountryCity
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Coordinates are kept as strings, so callers must parse them before any numeric use.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "latitude")]
        public string Latitude { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "longitude")]
        public string Longitude { get; set; }

        /// <summary>
        /// Maps the snake_case dns_name key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "dns_name")]
        public string DnsName { get; set; }
    }
}
