using System;
using System.Net.Http;

namespace LorbeRel.Infrastructure.HttpHandlers
{
    /// <summary>
    /// Builds an HttpClient for one base address over a chain of handlers: the first handler given
    /// is the outermost, the inner handler sends the request.
    /// </summary>
    public static class HttpClientFactory
    {
        public static HttpClient Create(string baseUrl, HttpMessageHandler innerHandler, params DelegatingHandler[] handlers)
        {
            var pipeline = innerHandler ?? new HttpClientHandler();
            for (var i = handlers.Length - 1; i >= 0; i--)
            {
                handlers[i].InnerHandler = pipeline;
                pipeline = handlers[i];
            }

            return new HttpClient(pipeline) { BaseAddress = new Uri(baseUrl) };
        }
    }
}
