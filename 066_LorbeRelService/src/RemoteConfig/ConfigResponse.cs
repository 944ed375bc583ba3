/*
 * Wraps a string-to-string configuration map, empty unless replaced.
 */
using System.Collections.Generic;

namespace LorbeRel.Service.RemoteConfig
{
    public class ConfigResponse
    {
        public IDictionary<string, string> Configuration { get; set; } = new Dictionary<string, string>();
    }
}
