/*
 * Captures timing and request details of one API call for a notification event. Derived types
 * supply either the HttpResponseMessage or the raw values (duration, status code, protocol
 * version, URL). Both constructors fill the host, the DNS time and the duration. They also build
 * an ApiRequestParameters whose fields, filters, limit and offset strings come from the matching
 * GetQueryParameter overload.
 */
using BrareVan.FendaTo.BridaLia.Models;
using LorbeRel.Core.Extensions;

using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Web;
using FendaTo.BridaLia.Models;

namespace LorbeRel.Core.Models.Notifications;

public abstract class ApiRequestEventBase : Event
{
    protected ApiRequestEventBase(int dnsResolutionTime, HttpResponseMessage responseMessage, string responseSummary)
    {
        // With no request message attached, the duration falls back to 0 and the host to an empty
        // string.
        RequestDuration = responseMessage.RequestMessage?.GetRequestDuration() ?? 0;
        ApiHostName = responseMessage.RequestMessage?.RequestUri.Host ?? string.Empty;
        DnsResolutionTime = dnsResolutionTime;

        // TransferProtocol is built from the version's text, so an HTTP 2.0 response gives
        // "http/2.0".
        ApiRequestParameters = new ApiRequestParameters
        {
            TransferProtocol = $"http/{responseMessage.Version}",
            ResponseSummary = responseSummary,
            RequestFields = GetQueryParameter("fields", responseMessage),
            RequestFilters = GetQueryParameter("filters", responseMessage),
            Limits = GetQueryParameter("limit", responseMessage),
            Offset = GetQueryParameter("offset", responseMessage),
            ResponseCode = (int)responseMessage.StatusCode,
        };
    }

    /// <summary>
    /// Used when no HttpResponseMessage is at hand. url.Query keeps its leading '?', which
    /// HttpUtility.ParseQueryString skips when parsing.
    /// </summary>
    protected ApiRequestEventBase(int dnsResolutionTime, int requestDuration, int statusCode, Version transferProtocol,
        Uri url, string responseSummary)
    {
        RequestDuration = requestDuration;
        ApiHostName = url.Host;
        DnsResolutionTime = dnsResolutionTime;

        ApiRequestParameters = new ApiRequestParameters
        {
            TransferProtocol = $"http/{transferProtocol}",
            ResponseSummary = responseSummary,
            RequestFields = GetQueryParameter("fields", url.Query),
            RequestFilters = GetQueryParameter("filters", url.Query),
            Limits = GetQueryParameter("limit", url.Query),
            Offset = GetQueryParameter("offset", url.Query),
            ResponseCode = statusCode,
        };
    }

    public string ApiHostName { get; }

    public int DnsResolutionTime { get; }

    public int RequestDuration { get; }

    public ApiRequestParameters ApiRequestParameters { get; }

    /// <summary>
    /// Rebuilds the query pairs of the response's request whose keys start with paramName, ignoring
    /// case, as "key=value" joined by '&amp;'. Matching is by prefix, so "limit" also picks up a
    /// key such as "limits". Values without a key (a bare "x" in the query) are appended whatever
    /// paramName is. Values come back decoded and are not re-encoded. For
    /// "?fields=a&amp;fields=b&amp;limit=5&amp;x" and "fields", the loop builds
    /// "fields=a&amp;fields=b&amp;x&amp;", and TrimEnd turns that into
    /// "fields=a&amp;fields=b&amp;x". Any exception while parsing yields an empty string.
    /// </summary>
    private static string GetQueryParameter(string paramName, HttpResponseMessage message)
    {
        try
        {
            if (message.RequestMessage == null)
            {
                return string.Empty;
            }

            NameValueCollection queryParams = HttpUtility.ParseQueryString(message.RequestMessage.RequestUri.Query);

            var matchingKeys = queryParams.AllKeys.Where(key =>
                key == null || key.StartsWith(paramName, StringComparison.OrdinalIgnoreCase));

            string result = string.Empty;

            foreach (string? key in matchingKeys)
            {
                foreach (string? val in queryParams.GetValuesSafe(key))
                {
                    if (key == null)
                    {
                        result += val;
                    }
                    else
                    {
                        result += key + "=" + val;
                    }

                    result += "&";
                }
            }

            return result.TrimEnd('&');
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Same matching and joining as the response-based overload, but reads a raw query string; a
    /// null query gives an empty string.
    /// </summary>
    private static string GetQueryParameter(string paramName, string query)
    {
        try
        {
            if (query == null)
            {
                return string.Empty;
            }

            NameValueCollection queryParams = HttpUtility.ParseQueryString(query);

            var matchingKeys = queryParams.AllKeys.Where(key =>
                key == null || key.StartsWith(paramName, StringComparison.OrdinalIgnoreCase));

            string result = string.Empty;

            foreach (string? key in matchingKeys)
            {
                foreach (string? val in queryParams.GetValuesSafe(key))
                {
                    if (key == null)
                    {
                        result += val;
                    }
                    else
                    {
                        result += key + "=" + val;
                    }

                    result += "&";
                }
            }

            return result.TrimEnd('&');
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}
