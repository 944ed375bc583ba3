/*
 * Always returns the same single endpoint with a 3-second timeout, building a new ResiliencyUrl on
 * each call, so retries never switch hosts.
 */
using FeatureConfig.Interfaces;
using System;

namespace FeatureConfig.Resiliency
{
    public class SingleUrlProvider : IResiliencyUrlProvider
    {
        private const int Timeout = 3; // Timeout per endpoint in seconds

        public ResiliencyUrl Get()
        {
            return new ResiliencyUrl("https://downloads.cdn.example")
            {
                RequestTimeout = TimeSpan.FromSeconds(Timeout)
            };
        }
    }
}
