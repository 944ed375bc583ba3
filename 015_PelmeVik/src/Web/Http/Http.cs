/*
 * Keeps one process-wide HttpClient. Each Configure overload disposes the current client and
 * replaces it. Client creates a default one on first read if none has been configured yet.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Melranex.Common.Interfaces;

namespace PelmeVik.Web.Http;

internal static class Http
{
    private static HttpClient? _httpClient;
    private static readonly object _clientLock = new object();
    public static HttpClient Client
    {
        get
        {
            // First use is locked so that concurrent callers share a single client.
            if (_httpClient != null)
                return _httpClient;

            lock (_clientLock)
            {
                // Checked again inside the lock, so two threads that both passed the first check
                // still create only one client.
                if (_httpClient == null)
                    Configure();
                return _httpClient;
            }
        }
    }

    public static void Configure()
    {
        _httpClient?.Dispose();
        _httpClient = new HttpClient(new LimitedLeaseHttpClientHandler());
    }

    public static void Configure(HttpClientHandler httpClientHandler, bool disposeHandler)
    {
        _httpClient?.Dispose();
        _httpClient = new HttpClient(httpClientHandler, disposeHandler);
    }

    public static void Configure(IDnsResolver dnsResolver)
    {
        _httpClient?.Dispose();
        _httpClient = new HttpClient(new LimitedLeaseHttpClientHandler(dnsResolver));
    }

    public static void Configure(IDnsResolver dnsResolver, int leaseLifetime)
    {
        _httpClient?.Dispose();
        _httpClient = new HttpClient(new LimitedLeaseHttpClientHandler(dnsResolver, leaseLifetime));
    }

    public static void Configure(IDnsResolver dnsResolver, string appName, Version appVersion)
    {
        // Unlike the other overloads, this one adds a user agent of the form
        // appName_sandbox/version, e.g. Viewer_sandbox/2.1.0. appVersion must not be null, since
        // ToString is called on it.
        _httpClient?.Dispose();
        _httpClient = new HttpClient(new LimitedLeaseHttpClientHandler(dnsResolver));

        // Create user agent to look pretty in traffic data
        _httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue($"{appName}_sandbox", appVersion.ToString()));
    }
}
