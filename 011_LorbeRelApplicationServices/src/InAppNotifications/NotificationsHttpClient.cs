/*
 * Forwards each request to one HttpClient whose timeout is disabled, so calls wait until completed
 * or failed.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.InAppNotifications;

internal class NotificationsHttpClient : INotificationsHttpClient
{
    private readonly HttpClient _client = new() { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

    public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        => await _client.SendAsync(request);
}
