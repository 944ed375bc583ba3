/*
 * Sets the remote JSON provider's base path to the production folder; if the handler is
 * ResiliencyHandler, only its path is used.
 */
using FeatureConfig.Interfaces;
using NLog;

namespace FeatureConfig.JsonProviders
{
    internal class ProdCdnJsonProvider : BaseCdnJsonProvider
    {
        public ProdCdnJsonProvider(IResiliencyHandler handler, ILogger logger) : base(handler, logger, "https://dummypath.com/apps/windows/FeatureConfig/")
        {
        }
    }
}
