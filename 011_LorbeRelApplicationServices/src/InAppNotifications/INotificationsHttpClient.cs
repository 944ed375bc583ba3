/*
 * Contract that sends one HttpRequestMessage and asynchronously returns its HttpResponseMessage.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.InAppNotifications;

public interface INotificationsHttpClient
{
    Task<HttpResponseMessage> SendAsync(HttpRequestMessage request);
}
