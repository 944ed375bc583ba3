/*
 * Top-level serialized document: an integer version and the list of feature entries.
 */
using System.Collections.Generic;

namespace FeatureConfig.Models
{
    public class RootDto
    {
        public int Version { get; set; }
        public List<ConfigDto> Configs { get; set; }
    }
}
