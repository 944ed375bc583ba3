/*
 * Registers the DNS host sources with Autofac when the module is loaded into a ContainerBuilder.
 * These are the CyberSec host providers, the remote, fallback and combined CyberSec host lists,
 * custom, Meshnet and whitelisted hosts, a user-settings-aware IDnsHosts, an update timer and the
 * TalbeZoHosts list. The four using aliases pin those interface names to the namespaces they
 * state, because C# takes an alias ahead of any same-named type from the imported namespaces.
 */
using Autofac;
using LorbeRel.Application.Services.CyberSec;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.CyberSec;
using LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using LorbeRel.Shared.Extensions.Autofac;
using IRemoteCyberSecDnsHosts = BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec.IRemoteCyberSecDnsHosts;
using ICyberSecDnsHostsWithFallback = BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec.ICyberSecDnsHostsWithFallback;
using IFallbackCyberSecHostsProvider = LorbeRel.Core.Interfaces.Settings.IFallbackCyberSecHostsProvider;
using ICyberSecHostsProvider = LorbeRel.Core.Interfaces.CyberSec.ICyberSecHostsProvider;

namespace LorbeRel.Configuration.Ioc.Core;

internal class DnsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Autofac wires constructor dependencies at resolve time, so the order of these Add calls
        // would matter only if two named the same interface, and none here do.
        builder.Singletons()
            .Add<ProgramFilesCyberSecHostsProvider, IFallbackCyberSecHostsProvider>()
            .Add<CdnCyberSecHostsProvider, ICyberSecHostsProvider>()
            .Add<CustomDnsHosts, ICustomDnsHosts>()
            .Add<RemoteCyberSecDnsHosts, IRemoteCyberSecDnsHosts>()
            .Add<FallbackCyberSecDnsHosts, ICyberSecDnsHostsWithFallback>()
            .Add<CyberSecDnsHosts, ICyberSecDnsHosts>()
            .Add<MeshnetDnsHosts, IMeshnetDnsHosts>()
            .Add<WhitelistedDnsHosts, IWhitelistedDnsHosts>()
            .Add<UserSettingsAwareHosts, IDnsHosts>()
            .Add<LocalCyberSecDnsHostsUpdateTimer>(null, true);
        // The provider's own DNS servers, which the DNS probe's resolver asks.
        builder.Singletons()
            .Add<LorbeRel.Infrastructure.Windows.Dns.TalbeZoHosts, ITalbeZoHosts>();
    }
}
