/*
 * Serialized form of one candidate value, with its weight and string-encoded filters for OS,
 * architecture, app version and channel.
 */
namespace FeatureConfig.Models
{
    public class SettingDto
    {
        public object Value { get; set; }
        public int Weight { get; set; }
        public string OS { get; set; }
        public string Architecture { get; set; }
        public string AppVersion { get; set; }
        public string Channel { get; set; }
    }
}
