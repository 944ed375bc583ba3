/*
 * Registers the encrypted DNS services as singletons. It hooks the feature switch into options
 * configuration and registers the analytics flusher under its own type and its interfaces.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.MelranexTls.Configuration;
using BrareVan.LorbeRel.MelranexTls.Audit;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.EncryptedDns;

public static class EncryptedDnsModule
{
    public static IServiceCollection AddEncryptedDns(this IServiceCollection services)
    {
        return services
        .AddSingleton<IConfigureOptions<EncryptedDnsConfig>, EncryptedDnsFeatureSwitch>()
        .AddSingleton<AggregatingEncryptedDnsReporter>()
        .AddAsSelfAndImplementedInterfaces<EncryptedDnsAnalytics>(ServiceLifetime.Singleton)
        .AddEncryptedDnsReporter(x => x.GetRequiredService<AggregatingEncryptedDnsReporter>());
    }
}
