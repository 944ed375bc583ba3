/*
 * Fetches text from a configured endpoint with the supplied HttpClient and returns the whole
 * response body as a single diagnostics line.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace Liberation.Diagnostics.Diagnostics
{
    public class VpnDiagnostics : IDiagnostics
    {
        private readonly HttpClient _httpClient;
        private readonly string _vpnInfoEndpoint;

        public VpnDiagnostics(HttpClient httpClient, string vpnInfoEndpoint)
        {
            _httpClient = httpClient;
            _vpnInfoEndpoint = vpnInfoEndpoint;
        }

        public async Task<IEnumerable<string>> Output()
        {
            var vpnInfoResult = await _httpClient.GetAsync(_vpnInfoEndpoint);
            // A non-success status throws HttpRequestException here, so the task faults instead of
            // returning the body.
            vpnInfoResult.EnsureSuccessStatusCode();
            var json = await vpnInfoResult.Content.ReadAsStringAsync();
            return new[] { json };
        }
    }
}
