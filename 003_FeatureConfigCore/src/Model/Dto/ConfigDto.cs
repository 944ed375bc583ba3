/*
 * One feature config as deserialized from JSON: name, value type name and raw settings.
 */
using FeatureConfig.Core.Model.Dto;
using Newtonsoft.Json.Linq;
namespace FeatureConfig.Core.Model.Dto
{
    public class ConfigDto
    {
        public string Feature { get; set; }
        public string Type { get; set; }
        public SettingDto[] Settings { get; set; }        
    }
}
