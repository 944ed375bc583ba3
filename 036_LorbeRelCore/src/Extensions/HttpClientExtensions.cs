/*
 * Extension helpers that send GET, HEAD, POST, PUT and PATCH requests through an HttpClient, read
 * JSON bodies and turn failures into LorbeRelApiException. On the gzip GET path, GetGzipAsync
 * calls GetGzipAsyncFullResponse, checks the status and deserializes with ReadAsJsonAsync. On a
 * failure that IsLorbeRelApiException accepts, it builds the exception with
 * WrapLorbeRelApiException. That wrapper reads the body through SafeReadAsStringAsync and
 * GetLimitedSizeResponseContent, and it passes the endpoint through DesensitizeLink, which masks
 * token segments with DesensitizeSegment. The form helpers differ in who disposes the request
 * content and whether it stays reachable from the response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Shared;

namespace LorbeRel.Core.Extensions
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// The HTTP status code for Too Many Requests, public so callers can compare it with
        /// (int)response.StatusCode.
        /// </summary>
        public const int TooManyRequestsResponseCode = 429;

        // 262144 characters represent a little bit more than 256 kilo bytes of memory.
        private const int MaxHttpResponseCharactersToKeep = 256 * 1024;

        /// <summary>
        /// A non-success status throws HttpRequestException before the body is read. The action
        /// runs only after deserialization succeeds, and the response is disposed on return, so the
        /// action must not keep it.
        /// </summary>
        public static async Task<T> GetAsync<T>(
            this HttpClient client,
            string uri,
            CancellationToken token,
            Action<HttpResponseMessage> action = null)
        {
            using (HttpResponseMessage response = await client.GetAsync(uri, token))
            {
                response.EnsureSuccessStatusCode();
                var jsonObject = await response.Content.ReadAsJsonAsync<T>();
                action?.Invoke(response);
                return jsonObject;
            }
        }

        /// <summary>
        /// Builds the PATCH request by hand from HttpMethod("PATCH") and sends the dictionary as
        /// form-urlencoded content.
        /// </summary>
        public static async Task<HttpResponseMessage> PatchAsync(this HttpClient client, string uri, IDictionary<string, string> content, CancellationToken token)
        {
            var encodedContent = new FormUrlEncodedContent(content);

            var request = new HttpRequestMessage(new HttpMethod("PATCH"), uri)
            {
                Content = encodedContent
            };

            return await client.SendAsync(request, token);
        }

        public static async Task<T> GetGzipAsync<T>(this HttpClient client, string uri, CancellationToken token, Action<HttpResponseMessage> action = null)
        {
            HttpResponseMessage response = await GetGzipAsyncFullResponse(client, uri, token, action);
            if (response == null)
            {
                throw new InvalidDataException($"GetGzipAsyncFullResponse didn't receive response trying to invoke GET on: [{uri}] uri.");
            }

            try
            {
                response.EnsureSuccessStatusCode();
                var jsonObject = await response.Content.ReadAsJsonAsync<T>();
                return jsonObject;
            }
            catch (Exception e) when (IsLorbeRelApiException(e))
            {
                // The response is passed in so the status code, the endpoint and a trimmed body
                // are kept. Exceptions that IsLorbeRelApiException rejects, such as
                // TaskCanceledException, pass through unwrapped.
                LorbeRelApiException melranexApiException = await WrapLorbeRelApiException(e, response);

                throw melranexApiException;
            }
        }

        public static async Task<HttpResponseMessage> GetGzipAsyncFullResponse(this HttpClient client, string uri, CancellationToken token, Action<HttpResponseMessage> action = null)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                request.Headers.Add("Accept-Encoding", "gzip");
                HttpResponseMessage response = await client.SendAsync(request, token);
                action?.Invoke(response);
                return response;
            }
            catch (Exception e) when (IsLorbeRelApiException(e))
            {
                // Rewraps the error as a LorbeRelApiException with the original as its inner
                // exception; one that was already a LorbeRelApiException nests one level deeper.
                // No response is attached here, so the body and status code are absent.
                throw new LorbeRelApiException(e.Message, e);
            }
        }

        public static async Task<HttpResponseMessage> PostFormUrlEncodedContentAsync(this HttpClient client, string uri, IDictionary<string, string> content, CancellationToken token)
        {
            var encodedContent = new FormUrlEncodedContent(content);

            HttpResponseMessage response = await client.PostAsync(uri, encodedContent, token);
            content = new Dictionary<string, string>();
            encodedContent.Dispose();
            encodedContent = new FormUrlEncodedContent(new KeyValuePair<string, string>[0]); //clear content
            // Detaches the sent form from the returned response, so the field values cannot be
            // read back through response.RequestMessage. Reassigning the parameter leaves the
            // caller's dictionary untouched.
            response.RequestMessage.Content = null;

            return response;
        }

        public static async Task<HttpResponseMessage> PostFormUrlEncodedContentAsync(
            this HttpClient client,
            string uri,
            ByteArrayContent byteArrayContent,
            CancellationToken token)
        {
            HttpResponseMessage result;
            // Takes ownership of byteArrayContent: its Content-Type is overwritten with
            // form-urlencoded and it is disposed when the using block ends, so the caller must not
            // reuse it.
            using (HttpContent content = byteArrayContent)
            {
                content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                result = await client.PostAsync(uri, content, token);
            }

            result.RequestMessage.Content.Dispose();
            return result;
        }

        public static async Task<HttpResponseMessage> PutFormUrlEncodedContentAsync(this HttpClient client, string uri, IDictionary<string, string> content, CancellationToken token)
        {
            return await client.PutAsync(uri, new FormUrlEncodedContent(content), token);
        }

        public static async Task<HttpResponseMessage> PostFormUrlEncodedContentAsync(this HttpClient client, string uri, string fieldKey, string fieldValue, CancellationToken token)
        {
            return await client.PostAsync(uri, new FormUrlEncodedContent(new Dictionary<string, string> {
                        { fieldKey, fieldValue }
                    }), token);
        }

        public static async Task<HttpResponseMessage> PostFormUrlEncodedContentIdempotentAsync(this HttpClient client, string uri, string fieldKey, string fieldValue, CancellationToken token, Action<HttpResponseMessage> action = null)
        {
            var requestContent = new FormUrlEncodedContent(new Dictionary<string, string> {
                        { fieldKey, fieldValue }
                    });
            // A new Guid is generated on every call, so calling this method again for a retry
            // sends a different Idempotency-Key.
            requestContent.Headers.Add("Idempotency-Key", Guid.NewGuid().ToString());
            HttpResponseMessage response = await client.PostAsync(uri, requestContent, token);
            action?.Invoke(response);
            return response;
        }

        public static async Task<HttpResponseMessage> PostAsJsonAsync(this HttpClient client, string uri, object data, CancellationToken token)
        {
            // Serialized with JsonConvert's default settings. The Content-Type set next replaces
            // StringContent's text/plain and carries no charset parameter.
            var content = new StringContent(JsonConvert.SerializeObject(data));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            return await client.PostAsync(uri, content, token);
        }

        public static async Task<HttpResponseMessage> HeadAsync(this HttpClient client, string uri, CancellationToken token)
        {
            var request = new HttpRequestMessage(HttpMethod.Head, uri);
            return await client.SendAsync(request, token);
        }

        /// <summary>
        /// Deserializes straight from the stream without building a string. An empty body yields
        /// null for reference types, which EnsureContentReturned can then reject.
        /// </summary>
        public static async Task<T> ReadAsJsonAsync<T>(this HttpContent content)
        {
            using (Stream stream = await content.ReadAsStreamAsync())
            {
                using (var streamReader = new StreamReader(stream))
                {
                    using (JsonReader textReader = new JsonTextReader(streamReader))
                    {
                        return new JsonSerializer().Deserialize<T>(textReader);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null both for null content and for any failure while reading, including already
        /// disposed content, so error paths can call it without another try/catch.
        /// </summary>
        public static async Task<string> SafeReadAsStringAsync(this HttpContent content)
        {
            try
            {
                if (content != null)
                {
                    return await content.ReadAsStringAsync();
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A null list and an empty list throw the same HttpRequestException.
        /// </summary>
        public static void EnsureContentReturned<T>(this IList<T> response)
        {
            if (response == null || !response.Any())
            {
                throw new HttpRequestException("Server did not send response body");
            }
        }

        public static void EnsureContentReturned<T>(this T response)
        {
            if (response == null)
            {
                throw new HttpRequestException("Server did not send response body");
            }
        }

        /// <summary>
        /// Gathers what is known about a failed call into one LorbeRelApiException: the message and
        /// inner exception, the endpoint with token segments masked, the status code (0 when there
        /// is no response), a trimmed body and extra data. Headers are kept only for endpoints
        /// containing /v1/servers, with set-cookie dropped and multiple values joined by ", ". The
        /// bonusInfo pairs are added after the headers.
        /// </summary>
        public static async Task<LorbeRelApiException> WrapLorbeRelApiException(Exception exception, HttpResponseMessage response = null, params KeyValuePair<string, object>[] bonusInfo)
        {
            string responseContent = null;
            bool hasContent = false;
            string apiEndpoint = response?.RequestMessage?.RequestUri.ToString();
            int? responseCode = (int?)response?.StatusCode;
            if (response?.Content != null)
            {
                try
                {
                    // Passing the exception as JsonReaderException, or as null for any other type,
                    // decides whether the trimmed body is centred on the parse error or simply cut
                    // from its start.
                    responseContent = await response.Content.GetLimitedSizeResponseContent(exception as JsonReaderException);
                    hasContent = true;
                }
                catch (ObjectDisposedException)
                {
                    // Content might have been already disposed since the response has been changed during OAuth.
                    // Dispose can happen after response message was copied to InvalidTokenException but before in content in acceessed.
                    // Just catch exception since content will be accessded later too
                }
            }

            var additionalContent = new Dictionary<string, object>();

            if (response?.Headers != null && apiEndpoint.ContainsIgnoringCase("/v1/servers"))
            {
                foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                {
                    if (!header.Key.EqualsIgnoringCase("set-cookie"))
                    {
                        additionalContent.Add(header.Key, string.Join(", ", header.Value));
                    }
                }
            }

            if (bonusInfo != null)
            {
                additionalContent.AddRange(bonusInfo);
            }

            var lorbeRelApiException = new LorbeRelApiException(
                exception.Message, exception, responseContent, DesensitizeLink(apiEndpoint), responseCode ?? 0, hasContent, additionalContent);

            return lorbeRelApiException;
        }

        /// <summary>
        /// HttpRequestException is compared by exact type, so subclasses such as
        /// BlockedEndpointException are not treated as API errors. The other three types match
        /// together with their subclasses.
        /// </summary>
        public static bool IsLorbeRelApiException(this Exception exception)
        {
            return exception is InvalidDataException
                   || exception.GetType() == typeof(HttpRequestException)
                   || exception is JsonReaderException
                   || exception is LorbeRelApiException;
        }

        /// <summary>
        /// Does nothing when the exception has no AdditionalContent dictionary; otherwise the pairs
        /// go into that existing dictionary.
        /// </summary>
        public static void AddBonusContentToException(this LorbeRelApiException exception, params KeyValuePair<string, object>[] bonusInfo)
        {
            Dictionary<string, object> additionalContent = exception.AdditionalContent;
            if (additionalContent == null)
            {
                return;
            }

            additionalContent.AddRange(bonusInfo);
        }

        /// <summary>
        /// Keeps at most 262144 characters. Without a parse error it returns the first 262144. With
        /// one, it joins the 131072 characters before LinePosition with up to 131072 characters
        /// from LinePosition on, using LinePosition as an offset into the whole string. Example:
        /// 400000 characters with LinePosition 300000 give characters 168928 to 299999 plus 300000
        /// to 399999, 231072 in all.
        /// </summary>
        public static async Task<string> GetLimitedSizeResponseContent(this HttpContent content, JsonReaderException e = null)
        {
            var responseContent = await content.SafeReadAsStringAsync();

            if (responseContent == null)
            {
                return null;
            }

            if (responseContent.Length <= MaxHttpResponseCharactersToKeep)
            {
                return responseContent;
            }

            if (e == null)
            {
                return responseContent.Substring(0, MaxHttpResponseCharactersToKeep);
            }

            var halfCharactersToKeep = MaxHttpResponseCharactersToKeep / 2;

            var charactersToSkipAtStart = e.LinePosition - halfCharactersToKeep;
            var firstPartOfResponse =
                responseContent.Substring(charactersToSkipAtStart > 0 ? charactersToSkipAtStart : 0, halfCharactersToKeep);

            var charactersToKeepAtEnd = responseContent.Length - e.LinePosition;
            var lastPartOfResponse = responseContent.Substring(
                e.LinePosition,
                charactersToKeepAtEnd > halfCharactersToKeep ? halfCharactersToKeep : responseContent.Length - e.LinePosition);

            return firstPartOfResponse + lastPartOfResponse;
        }

        public static string Desensitize(this Uri uri)
        {
            return DesensitizeLink(uri.ToString());
        }

        /// <summary>
        /// Null or empty input comes back unchanged. Otherwise the exchange token segment is masked
        /// first, then the verifier token segment, each step working on the result of the one
        /// before.
        /// </summary>
        public static string DesensitizeLink(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return uri;
            }

            var desensitizedUri = uri;
            if (uri.ContainsIgnoringCase(Consts.ExchangeTokenSegment))
            {
                desensitizedUri = DesensitizeSegment(Consts.ExchangeTokenSegment, desensitizedUri);
            }

            if (uri.ContainsIgnoringCase(Consts.VerifierTokenSegment))
            {
                desensitizedUri = DesensitizeSegment(Consts.VerifierTokenSegment, desensitizedUri);
            }

            return desensitizedUri;
        }

        public static string DesensitizeLink(Uri uri)
        {
            return DesensitizeLink(uri.ToString());
        }

        private static string DesensitizeSegment(string segmentName, string uri)
        {
            // Replaces the text running from segmentName up to the next argument separator with
            // segmentName=segmentName_placeholder. Example: with segment S followed by value text
            // v, "…Sv<sep>rest" becomes "…S=S_placeholder<sep>rest". Replace acts on every copy of
            // the matched text in the URI, not only the first.
            var segmentStartPosition = uri.IndexOf(segmentName, StringComparison.Ordinal);
            if (segmentStartPosition == -1)
            {
                return uri;
            }

            string stringStartingFromSegment = uri.Substring(segmentStartPosition);

            string resultUri;
            if (stringStartingFromSegment.Contains(Consts.UriArgumentSeparator))
            {
                string segmentStringMatch = stringStartingFromSegment.Substring(0,
                    stringStartingFromSegment.IndexOf(Consts.UriArgumentSeparator, StringComparison.Ordinal));

                resultUri = uri.Replace(segmentStringMatch, $"{segmentName}={segmentName}_placeholder");
            }
            else
            {
                // Remove keeps only the text before the segment, so everything after it is dropped
                // before the placeholder is appended.
                resultUri = uri.Remove(segmentStartPosition) + $"{segmentName}={segmentName}_placeholder";
            }

            return resultUri;
        }
    }
}
