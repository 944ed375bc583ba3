/*
 * Same as the production provider but with a test folder as the base path; with ResiliencyHandler,
 * the host is replaced per request.
 */
using FeatureConfig.Interfaces;
using NLog;

namespace FeatureConfig.JsonProviders
{
    internal class QaCdnJsonProvider : BaseCdnJsonProvider
    {
        public QaCdnJsonProvider(IResiliencyHandler handler, ILogger logger) : base(handler, logger, "https://dummypath.com/apps/tests/windows/FeatureConfig/")
        {
        }
    }
}
