/*
 * Contract for choosing the endpoint, meaning host, port, scheme and timeout, for one request.
 */
using FeatureConfig.Resiliency;

namespace FeatureConfig.Interfaces
{
    public interface IResiliencyUrlProvider
    {
        ResiliencyUrl Get();
    }
}
