/*
 * Serialized form of one feature entry: its name, a type string and its candidate settings.
 */
using System.Collections.Generic;

namespace FeatureConfig.Models
{
    public class ConfigDto
    {
        public string Feature { get; set; }
        public string Type { get; set; }
        public List<SettingDto> Settings { get; set; }
    }
}
