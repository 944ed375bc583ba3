/*
 * Chooses at random, on each call, one of five fixed endpoints, each with a 3-second request
 * timeout. Because every choice is independent and uniform, consecutive retries may hit the same
 * endpoint, and each endpoint is picked about one time in five.
 */
using FeatureConfig.Interfaces;
using System;

namespace FeatureConfig.Resiliency
{
    public class ResiliencyUrlProvider : IResiliencyUrlProvider
    {
        private const int Timeout = 3; // Timeout per endpoint in seconds
        private readonly Random _random;
        private readonly ResiliencyUrl[] _urls;

        public ResiliencyUrlProvider()
        {
            // Seeded with the current millisecond (0 to 999), so instances created at the same
            // millisecond value produce the same sequence of choices.
            _random = new Random(DateTime.Now.Millisecond);
            _urls = new[]
            {
                new ResiliencyUrl("https://downloads.cdn.example")
                {
                    RequestTimeout = TimeSpan.FromSeconds(Timeout)
                },
                new ResiliencyUrl("https://downloads.mirror-a.example")
                {
                    RequestTimeout = TimeSpan.FromSeconds(Timeout)
                },
                new ResiliencyUrl("https://downloads.mirror-b.example")
                {
                    RequestTimeout = TimeSpan.FromSeconds(Timeout)
                },
                new ResiliencyUrl("https://downloads.mirror-c.example")
                {
                    RequestTimeout = TimeSpan.FromSeconds(Timeout)
                },
                new ResiliencyUrl("https://downloads.mirror-d.example")
                {
                    RequestTimeout = TimeSpan.FromSeconds(Timeout)
                },
            };
        }

        public ResiliencyUrl Get()
        {
            // Next(5) returns 0 to 4, so each of the five entries can be chosen.
            var index = _random.Next(_urls.Length);
            return _urls[index];
        }
    }
}
