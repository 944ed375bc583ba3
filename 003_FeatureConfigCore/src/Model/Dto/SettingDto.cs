/*
 * One setting as deserialized: Value is an object whose CLR type follows the JSON token, the
 * filters are raw comma-separated strings, and Additional is a JObject.
 */
namespace FeatureConfig.Core.Model.Dto
{
    public class SettingDto
    {
        public object Value { get; set; }
        public int Weight { get; set; }
        public string Os { get; set; }
        public string Architecture { get; set; }
        public string AppVersion { get; set; }
        public string Channel { get; set; }
        public Newtonsoft.Json.Linq.JObject Additional { get; set; }
    }
}
