/*
 * Builds stored settings models from proxy settings with static overloads that copy fields by
 * hand. Instance overloads build client-facing proxies from tunnel events and status by passing
 * enum-like values to the injected AutoMapper mapper. Each event and status overload reads the
 * connection proxy from the connection's Tag with an as cast, so a missing connection or a Tag of
 * another type gives null. Durations are never computed here; callers supply them.
 */
using System;
using AutoMapper;
using Liberation.Vpn.VPN;
using VpnProtocol = LorbeRel.Core.Models.Vpn.VpnProtocol;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Service.Contracts.Models;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.ServiceProxy.SplitTunneling;
using LorbeRel.Shared;

namespace LorbeRel.Service.Contracts.Configuration;

/// <summary>
/// Converts service-proxy settings into the contract models the service stores and applies, and
/// (as an instance, over the service's enum maps) the tunnel's events into the proxies sent to clients.
/// </summary>
public class ProxyContractsMapper
{
    private readonly IMapper _mapper;

    /// <summary>
    /// Stored without a null check, so a null mapper fails only at the first instance Map call. The
    /// mapper needs maps for each proxy type those overloads request.
    /// </summary>
    public ProxyContractsMapper(IMapper mapper)
    {
        _mapper = mapper;
    }

    /// <summary>
    /// Only the flag and the whitelist carry over; each path string is wrapped in its own
    /// WhitelistedApp.
    /// </summary>
    public static InternetKillSwitchSettings Map(InternetKillSwitchSettingsProxy settings)
    {
        return new InternetKillSwitchSettings()
        {
            IsEnabled = settings.Enabled,
            WhitelistedApps = settings.WhitelistApps.SelectToArray(path => new WhitelistedApp(path))
        };
    }

    /// <summary>
    /// Each kill switch application becomes one AppInfo, keeping the proxy's order.
    /// </summary>
    public static KillSwitchSettings Map(KillSwitchSettingsProxy settings)
    {
        // Unlike the split tunneling overload, this one leaves DisplayName and IconPath unset.
        return new KillSwitchSettings
        {
            IsEnabled = settings.Enabled,
            Apps = settings.Applications.SelectToArray(a => new AppInfo
            {
                Name = a.Name,
                Path = a.Path,
                StartupArgs = a.StartupArgs,
                AppType = a.AppType
            })
        };
    }

    /// <summary>
    /// The proxy's flag and mode are named differently from the targets: SplitTunnelingEnabled
    /// becomes IsEnabled and ServiceSplitTunnelingMode becomes Mode.
    /// </summary>
    public static SplitTunnelingSettings Map(SplitTunnelingSettingsProxy settings)
    {
        return new SplitTunnelingSettings
        {
            IsEnabled = settings.SplitTunnelingEnabled,
            Mode = settings.ServiceSplitTunnelingMode,
            Apps = settings.Apps.SelectToArray((SplitTunnelingApplicationProxy a) => new AppInfo
            {
                Path = a.Path,
                Name = a.Name,
                DisplayName = a.DisplayName,
                StartupArgs = a.StartupArgs,
                IconPath = a.IconPath,
                AppType = a.AppType
            })
        };
    }

    public VpnProtocol Map(VpnProtocolProxy protocol)
    {
        return _mapper.Map<VpnProtocol>(protocol);
    }

    /// <summary>
    /// The connection proxy is the one the service put in the tunnel connection's Tag.
    /// </summary>
    public VpnErrorOccuredArgsProxy Map(VpnErrorOccuredEventArgs args, TimeSpan vpnConnectionDuration)
    {
        // Only the error type goes through the mapper; the message and library version are passed
        // through unchanged.
        return new VpnErrorOccuredArgsProxy(
            new VpnErrorProxy(_mapper.Map<VpnErrorTypeProxy>(args.Error.ErrorType), args.Error.Message),
            args.Connection?.Tag as VpnConnectionProxy,
            _mapper.Map<VpnStateProxy>(args.State),
            vpnConnectionDuration,
            args.LibraryVersion);
    }

    public VpnConnectionStatusProxy Map(VpnStatus status, TimeSpan vpnConnectionDuration)
    {
        return new VpnConnectionStatusProxy(status.Connection?.Tag as VpnConnectionProxy, _mapper.Map<VpnStateProxy>(status.State), vpnConnectionDuration);
    }

    /// <summary>
    /// Here the state is passed before the connection, the reverse of the error proxy's order.
    /// </summary>
    public VpnStateChangedArgsProxy Map(VpnStatusChangedEventArgs args, TimeSpan vpnConnectionDuration)
    {
        return new VpnStateChangedArgsProxy(_mapper.Map<VpnStateProxy>(args.Status.State), args.Status.Connection?.Tag as VpnConnectionProxy, vpnConnectionDuration, args.LibraryVersion);
    }

    public VpnReconnectOnErrorOccurredEventArgsProxy Map(VpnReconnectOnErrorOccurredEventArgs args)
    {
        return new VpnReconnectOnErrorOccurredEventArgsProxy(args.ErrorText, _mapper.Map<VpnReconnectErrorTypeProxy>(args.VpnReconnectErrorType));
    }
}
