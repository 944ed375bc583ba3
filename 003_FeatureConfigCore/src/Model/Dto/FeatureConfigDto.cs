/*
 * Root of the JSON document: schema version and feature configs.
 */
using Newtonsoft.Json.Linq;

namespace FeatureConfig.Core.Model.Dto
{
    public class FeatureConfigDto
    {
        public int Version { get; set; }
        public ConfigDto[] Configs { get; set; }
    }
}
