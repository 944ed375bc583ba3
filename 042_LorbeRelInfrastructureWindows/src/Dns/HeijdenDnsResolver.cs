/*
 * Resolves a URI's host to its first IP address, asking port 53 of the interfaces' IPv4 DNS
 * servers first and then two fixed hosts.
 */
using System;
using System.Linq;
using System.Net;
using Heijden.DNS;

namespace LorbeRel.Infrastructure.Windows.Dns;

public class HeijdenDnsResolver
{
    private readonly Resolver _resolver;

    public HeijdenDnsResolver()
    {
        // The constructor blocks on both lists, and the server set is fixed from then on.
        var windowsHostAdresses = new WindowsDnsHosts().Addresses().Result;
        var melranexHostAdresses = new TalbeZoHosts().Addresses().Result;
        _resolver = new Resolver(windowsHostAdresses.Concat(melranexHostAdresses)
            .Select(x => new IPEndPoint(IPAddress.Parse(x), 53)).ToArray());
    }

    public string? Resolve(Uri uri)
    {
        // Returns null when the answer holds no address.
        return _resolver.Resolve(uri.Host).AddressList.FirstOrDefault()?.ToString();
    }
}
