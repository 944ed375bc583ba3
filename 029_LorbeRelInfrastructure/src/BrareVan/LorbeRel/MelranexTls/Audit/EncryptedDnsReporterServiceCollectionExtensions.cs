using System;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.MelranexTls.Audit;

public static class EncryptedDnsReporterServiceCollectionExtensions
{
    /// <summary>
    /// Makes the given reporter the one the encrypted DNS resolver reports to.
    /// </summary>
    public static IServiceCollection AddEncryptedDnsReporter(this IServiceCollection services,
        Func<IServiceProvider, IEncryptedDnsReporter> reporterFactory)
    {
        return services.AddSingleton(reporterFactory);
    }
}
