/*
 * Wraps an absolute endpoint address and exposes its host, port and scheme separately, plus a
 * per-request timeout that defaults to 30 seconds. The constructor throws if the string is not a
 * valid absolute URI.
 */
using System;

namespace FeatureConfig.Resiliency
{
    public class ResiliencyUrl
    {
        private readonly Uri _uri;
        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(30);

        public ResiliencyUrl(string baseUrl)
        {
            _uri = new Uri(baseUrl);
        }

        public string BaseUrl => _uri.Host;

        public int Port => _uri.Port;

        public string Scheme => _uri.Scheme;

        public override string ToString()
        {
            return _uri.ToString();
        }
    }
}
