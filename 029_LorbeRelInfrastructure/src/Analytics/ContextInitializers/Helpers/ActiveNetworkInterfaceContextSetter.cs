/*
 * Works out one connection category from the machine's adapters and stores it in the analytics
 * context. TrySettingActiveNetworkInterface calls the static GetActiveNetworkInterfaceType and
 * hands the value to the context. If reading the adapters fails, it logs a warning instead of
 * throwing. The static method touches no instance state, so it can also be called on its own.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using BridaLia.Package.Interfaces;
using moose.bridalia;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;

/// <summary>
/// Records in the analytics context which kind of network the device reaches the internet through:
/// the first working adapter with a default gateway (loopback and tunnel adapters aside) decides
/// between Wi-Fi, Ethernet, cellular and other; none means no network.
/// </summary>
public class ActiveNetworkInterfaceContextSetter : IActiveNetworkInterfaceContextSetter
{
    private readonly IBridaLiaContext _analyticsContext;
    private readonly ILogger<ActiveNetworkInterfaceContextSetter> _logger;

    public ActiveNetworkInterfaceContextSetter(IBridaLiaContext analyticsContext, ILogger<ActiveNetworkInterfaceContextSetter> logger)
    {
        _analyticsContext = analyticsContext;
        _logger = logger;
    }

    public Task TrySettingActiveNetworkInterface()
    {
        try
        {
            _analyticsContext.CurrentStateActiveNetworkInterface(GetActiveNetworkInterfaceType());
        }
        catch (Exception e) when (e is NetworkInformationException or InvalidOperationException)
        {
            _logger.LogWarning(e, "Failed to read the active network interface");
        }

        // Everything above runs synchronously, so the returned task has always completed already.
        return Task.CompletedTask;
    }

    public static BridaliaNetworkInterfaceType GetActiveNetworkInterfaceType()
    {
        // When several adapters qualify, the first one in GetAllNetworkInterfaces order wins: with
        // Wi-Fi and Ethernet both up and both with a gateway, whichever is listed first decides.
        // An adapter that is up but has no gateway address is skipped.
        var active = NetworkInterface.GetAllNetworkInterfaces()
            .Where(adapter => adapter.OperationalStatus == OperationalStatus.Up)
            .Where(adapter => adapter.NetworkInterfaceType is not (NetworkInterfaceType.Loopback or NetworkInterfaceType.Tunnel))
            .FirstOrDefault(adapter => adapter.GetIPProperties().GatewayAddresses.Any());

        // FirstOrDefault yields null when no adapter qualifies, and the null arm maps that to
        // None. Any adapter type not listed here, such as Ppp, falls to Other.
        return active?.NetworkInterfaceType switch
        {
            null => BridaliaNetworkInterfaceType.BridaliaNetworkInterfaceTypeNone,
            NetworkInterfaceType.Wireless80211 => BridaliaNetworkInterfaceType.BridaliaNetworkInterfaceTypeWifi,
            NetworkInterfaceType.Ethernet or NetworkInterfaceType.Ethernet3Megabit or NetworkInterfaceType.FastEthernetT
                or NetworkInterfaceType.FastEthernetFx or NetworkInterfaceType.GigabitEthernet
                => BridaliaNetworkInterfaceType.BridaliaNetworkInterfaceTypeEthernet,
            NetworkInterfaceType.Wwanpp or NetworkInterfaceType.Wwanpp2 => BridaliaNetworkInterfaceType.BridaliaNetworkInterfaceTypeCellular,
            _ => BridaliaNetworkInterfaceType.BridaliaNetworkInterfaceTypeOther,
        };
    }
}
