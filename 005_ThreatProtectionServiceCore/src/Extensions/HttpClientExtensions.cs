/*
 * Posts a string dictionary as a form-urlencoded body and reads HTTP bodies as JSON. The post
 * returns its response with the request content cleared, and the read loads the whole body as text
 * before passing it to the shared JSON helper.
 */
using System.Text.Json;
using ThreatProtectionService.Core.Helpers;

namespace ThreatProtectionService.Core.Extensions;

public static class HttpClientExtensions
{
    public static async Task<HttpResponseMessage> PostFormUrlEncodedContentAsync(this HttpClient client, string uri,
        IDictionary<string, string> content, CancellationToken token)
    {
        var encodedContent = new FormUrlEncodedContent(content);
        var response = await client.PostAsync(uri, encodedContent, token);
        content = new Dictionary<string, string>();
        encodedContent.Dispose();
        encodedContent = new FormUrlEncodedContent(new KeyValuePair<string, string>[]{});
        if (null != response.RequestMessage)
        {
            // Drops the form body from the request that stays attached to the response, so holders
            // of the response cannot read the posted values back.
            response.RequestMessage.Content = null;
        }

        return response;
    }

    public static async Task<T?> ReadAsJsonAsync<T>(this HttpContent content)
    {
        return TextJsonUtilities.DeserializeJson<T>(await content.ReadAsStringAsync());
    }
}
