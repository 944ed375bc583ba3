/*
 * Model-side root holding the version and the typed Config array, mirroring FeatureConfigDto.
 */
using FeatureConfig.Core.Model;
using FeatureConfig.Core.Model.Dto;
using Newtonsoft.Json.Linq;
using System;

namespace FeatureConfig.Core.Model
{
    public class FeatureConfigs
    {
        public int Version { get; set; }
        public Config[] Configs { get; set; }        
    }
}
