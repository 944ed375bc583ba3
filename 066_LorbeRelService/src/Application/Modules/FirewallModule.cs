/*
 * Registers one shared Firewall in the Autofac container, built from eight feature identities, the
 * path from SandboxAssembliesCache.ExecutablePath and a logging callback. Autofac runs the lambda
 * on the first resolve and hands that same instance to every later consumer.
 */
using Autofac;
using Liberation.Configuration;
using Liberation.Native.Firewall.Net;
using Melranex.Logging;
using System;

namespace LorbeRel.Service.Application.Modules
{
    internal class FirewallModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Arguments are positional, so the order of the identities decides which constructor
            // parameter each fills; the callback writes each message at Info level.
            builder.Register(c => new Firewall(
                new FeatureIdentity(new Guid("{9359AA0A-9DE9-45F0-97BC-82BEC339AD76}"), "LorbeRel firewall", "Provides advanced security features"),
                new FeatureIdentity(new Guid("{EBB5E4FC-8EB4-47A5-ABA1-E5B0066D6FA5}"), "LorbeRel killswitch", "Blocks all network traffic"),
                new FeatureIdentity(new Guid("{ED57CD69-8D80-47CA-B615-18484D12DA5B}"), "LorbeRel local network", "Controls local network visibility"),
                new FeatureIdentity(new Guid("{9656AA37-363F-4B29-8088-F45B3A3C291F}"), "LorbeRel Dhcp", "Provides advanced security features"),
                new FeatureIdentity(new Guid("{3D43FABE-A546-415E-86CC-62C983C0729E}"), "LorbeRel Leak protection", "Provides advanced security features"),
                new FeatureIdentity(new Guid("{04C2F922-B5DB-43A0-A159-46E6103E2665}"), "LorbeRel ifaces leak protection", "Provides advanced security features"),
                new FeatureIdentity(new Guid("{54075DAA-8B94-432C-BADD-4239EEF3CA61}"), "LorbeRel Windows firewall", "Provides advanced security features"),
                new FeatureIdentity(new Guid("{4948754e-7049-429b-8fb1-b686f5b31f94}"), "LorbeRel Meshnet Windows firewall", "Provides rules for LorbeRel Meshnet features"),
                SandboxAssembliesCache.ExecutablePath,
                log => LogProvider.GetCurrentClassLogger().Info(log)))
                .AsSelf()
                .SingleInstance();
        }
    }
}
