using System.Collections.Generic;
using DraviRel.Telio.Results;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioFeaturesBuilder
    {
        private readonly Dictionary<string, object> _features = new Dictionary<string, object>();

        public TelioFeaturesBuilder AddLana(string eventPath, bool isProd)
        {
            _features["lana"] = new TelioLanaFeature(eventPath, isProd);
            return this;
        }

        public TelioFeaturesBuilder AddNurse(string fingerprint)
        {
            _features["nurse"] = new TelioNurseFeature(fingerprint);
            return this;
        }

        public TelioFeaturesBuilder AddPaths(bool udpHolePuchEnabled)
        {
            _features["paths"] = new TelioPathsFeature(udpHolePuchEnabled);
            return this;
        }

        public string BuildJsonConfig()
            => _features.ToJson();

        public override string ToString()
            => BuildJsonConfig();
    }
}
