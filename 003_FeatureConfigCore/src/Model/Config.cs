/*
 * Holds one feature config with typed Setting objects, the model-side counterpart of ConfigDto.
 */
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;
using System;

namespace FeatureConfig.Core.Model
{
    public class Config
    {
        public string Feature { get; set; }
        public string Type { get; set; }
        public Setting[] Settings { get; set; }        
    }
}
