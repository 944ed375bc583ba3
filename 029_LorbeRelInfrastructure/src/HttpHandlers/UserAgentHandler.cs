using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.HttpHandlers
{
    /// <summary>
    /// Sets the app's User-Agent on every request that passes through it.
    /// </summary>
    public class UserAgentHandler : DelegatingHandler
    {
        private readonly string _userAgent;

        public UserAgentHandler(string userAgent)
        {
            _userAgent = userAgent;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.UserAgent.Clear();
            request.Headers.TryAddWithoutValidation("User-Agent", _userAgent);
            return base.SendAsync(request, cancellationToken);
        }
    }
}
