/*
 * Holds an IP address with its ISP name and ASN, all fixed at construction. Empty yields a fresh
 * blank instance, and IsLoaded reports false for it.
 */
namespace LorbeRel.Core.Models.IP;

public class IpInsightsInformation
{
    public IpInsightsInformation(string ip, string ispName, string ispAsn)
    {
        Ip = ip;
        IspName = ispName;
        IspAsn = ispAsn;
    }

    public string Ip { get; }
    public string IspName { get; }

    public string IspAsn { get; }

    /// <summary>
    /// The ASN is not checked, so it may be blank while this is true.
    /// </summary>
    public bool IsLoaded => !string.IsNullOrEmpty(Ip) && !string.IsNullOrEmpty(IspName);

    public static IpInsightsInformation Empty => new(string.Empty, string.Empty, string.Empty);
}
