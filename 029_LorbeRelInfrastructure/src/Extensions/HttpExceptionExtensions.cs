/*
 * Turns an exception and an optional HTTP response into a LorbeRelApiException carrying the
 * endpoint, status code, a size-limited body and extra key/value details. The
 * HttpResponseException overload unwraps to its inner exception and response, then uses the
 * general overload. IsLorbeRelApiException classifies which exception types count as API failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LorbeRel.Core;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Extensions;

public static class HttpExceptionExtensions
{
    public static Task<LorbeRelApiException> WrapLorbeRelApiException(
        this HttpResponseException exception,
        params KeyValuePair<string, object>[] bonusInfo)
    {
        return WrapLorbeRelApiException(exception.InnerException, exception.Response, bonusInfo);
    }

    public static async Task<LorbeRelApiException> WrapLorbeRelApiException(
        this Exception exception,
        HttpResponseMessage? response = null,
        params KeyValuePair<string, object>[] bonusInfo)
    {
        string? responseContent = null;
        bool hasContent = false;

        // Endpoint and code stay null when there is no response; the code then becomes 0 in the
        // result.
        var apiEndpoint = response?.RequestMessage?.RequestUri.ToString();
        
        var responseCode = (int?)response?.StatusCode;

        if (response?.Content != null)
        {
            try
            {
                responseContent = await response.Content.GetLimitedSizeResponseContent(exception as JsonReaderException);
                hasContent = true;
            }
            catch (ObjectDisposedException)
            {
                // Object disposed, skip content
            }
        }

        var bonusInfoDictionary = new Dictionary<string, object>();
        // Response headers are copied only for URLs containing "/v1/servers", case-insensitively,
        // and Set-Cookie headers are left out; multi-valued headers are joined with ", ".
        if (response?.Headers != null && apiEndpoint.ContainsIgnoringCase("/v1/servers"))
        {
            foreach (var responseHeader in response.Headers)
            {
                if (!responseHeader.Key.EqualsIgnoringCase("set-cookie"))
                {
                    bonusInfoDictionary.Add(responseHeader.Key, string.Join(", ", responseHeader.Value));
                }
            }
        }

        // Caller-supplied entries are added after the headers.
        if (bonusInfo != null)
        {
            bonusInfoDictionary.AddRange(bonusInfo);
        }

        return new LorbeRelApiException(
            exception.Message,
            exception,
            responseContent,
            LorbeRel.Core.Extensions.HttpClientExtensions.DesensitizeLink(apiEndpoint),
            responseCode ?? 0,
            hasContent,
            bonusInfoDictionary);
    }

    public static bool IsLorbeRelApiException(this Exception exception)
    {
        return exception is InvalidDataException ||
            exception.GetType() == typeof(HttpRequestException) ||
            exception is JsonException ||
            exception is LorbeRelApiException;
    }
}
