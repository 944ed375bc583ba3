/*
 * JSON contract for a country and its cities, mapped by Newtonsoft.Json to lower-case keys.
 */
namespace LorbeRel.Core.Models.Countries
{
    /// <summary>
    /// Represents a country.
    /// </summary>
    public class Country
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        /// <summary>
        /// Starts as an empty array rather than null, so a payload without a cities key still
        /// yields an empty array.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "cities")]
        public CountryCity[] Cities { get; set; } = System.Array.Empty<CountryCity>();
    }
}
