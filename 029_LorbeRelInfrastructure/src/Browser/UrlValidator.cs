using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Infrastructure.Browser;

/// <summary>
/// Checks addresses before the app opens them. A valid address is an absolute http or https one;
/// a trusted address is also https and on one of the app's own domains (the hosts of the API,
/// account and CDN addresses in Consts, or their subdomains).
/// </summary>
public class UrlValidator : IUrlValidator
{
    private static readonly string[] TrustedDomains =
        new[] { Consts.DefaultBaseUrl, Consts.OrderPageDefaultURL, Consts.FeatureConfigBasePath }
            .Select(url => RegistrableDomain(new Uri(url).Host))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();

    public bool TryValidateTrustedUrl(string url, [NotNullWhen(returnValue: true)] out Uri? validUri)
    {
        if (TryValidateUrl(url, out var uri) &&
            uri.Scheme == Uri.UriSchemeHttps &&
            TrustedDomains.Any(domain => IsSameOrSubdomain(uri.Host, domain)))
        {
            validUri = uri;
            return true;
        }

        validUri = null;
        return false;
    }

    public bool TryValidateUrl(string url, [NotNullWhen(returnValue: true)] out Uri? validUri)
    {
        if (!string.IsNullOrWhiteSpace(url) &&
            Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri) &&
            (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp) &&
            !string.IsNullOrEmpty(uri.Host))
        {
            validUri = uri;
            return true;
        }

        validUri = null;
        return false;
    }

    private static bool IsSameOrSubdomain(string host, string domain) =>
        host.Equals(domain, StringComparison.OrdinalIgnoreCase) ||
        host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The last two labels of the host ("api.vpn-service.example" gives "vpn-service.example").
    /// </summary>
    private static string RegistrableDomain(string host)
    {
        var labels = host.Split('.');
        return labels.Length <= 2 ? host : string.Join(".", labels[^2], labels[^1]);
    }
}
