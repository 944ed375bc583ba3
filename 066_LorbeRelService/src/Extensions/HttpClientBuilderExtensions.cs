/*
 * Adds a header configuration to an HttpClientBuilder that marks requests as coming from the
 * service rather than the app. The headers include the entry assembly's version and the saved
 * update channel.
 */
using Autofac;
using Liberation.Configuration;
using BrareVan.LorbeRel.Http;
using LorbeRel.Service.Settings.Storage;

namespace LorbeRel.Service.Extensions
{
    internal static class HttpClientBuilderExtensions
    {
        public static HttpClientBuilder WithDefaultServiceHeader(this HttpClientBuilder builder, IComponentContext context)
        {
            return builder.WithHeaderConfig(configuration =>
            {
                // Settings are resolved and loaded inside the configuration callback, not when the
                // extension method is called.
                configuration.UpdateChannel = context.Resolve<ISettingsStorage>().Load().UpdateChannel;
                configuration.Version = SandboxAssembliesCache.EntryAssemblyVersion();
                configuration.IsApp = false;
            });
        }
    }
}
