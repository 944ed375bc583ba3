/*
 * Contract for sending HTTP requests through a handler, with a write-only flag for VPN connection
 * changes.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Resiliency
{
    public interface IResiliencyHandler
    {
        bool VpnChangingConnection { set; }
        Task<HttpResponseMessage> SendRequest(HttpRequestMessage request, CancellationToken cancellationToken);
    }
}
