using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Infrastructure.HttpHandlers
{
    /// <summary>
    /// Logs each request's method and address (tokens masked), its status code and how long it
    /// took; a failed send is logged and rethrown.
    /// </summary>
    public class LoggingHandler : DelegatingHandler
    {
        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var address = request.RequestUri?.Desensitize();
            var stopwatch = Stopwatch.StartNew();
            try
            {
                var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                _log.Info("{method} {address} returned {status} in {elapsed}ms", request.Method, address, (int)response.StatusCode, stopwatch.ElapsedMilliseconds);
                return response;
            }
            catch (Exception ex)
            {
                _log.Info("{method} {address} failed after {elapsed}ms: {error}", request.Method, address, stopwatch.ElapsedMilliseconds, ex.Message);
                throw;
            }
        }
    }
}
