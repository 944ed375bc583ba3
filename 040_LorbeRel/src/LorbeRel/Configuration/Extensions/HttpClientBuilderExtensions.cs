/*
 * Sets the default headers that the app's HTTP agent sends. The header-config delegate fills in
 * the update channel name from the container, the entry assembly version and an app flag.
 */
using Autofac;
using LorbeRel.Core.Interfaces.Updates;
using Liberation.Configuration;
using BrareVan.LorbeRel.Http;
using BrareVan.LorbeRel.Infrastructure.Http;

namespace LorbeRel.Configuration.Extensions;

internal static class HttpClientBuilderExtensions
{
	public static HttpClientBuilder WithDefaultAppHeader(this HttpClientBuilder builder, IComponentContext context)
	{
		return builder.WithHeaderConfig(delegate(HttpAgentHeaderConfiguration configuration)
		{
			// The update channel is resolved inside the delegate, not when WithDefaultAppHeader is
			// called, so the captured context must still be usable when the builder runs it.
			configuration.UpdateChannel = context.Resolve<IUpdateChannel>().Name();
			configuration.Version = SandboxAssembliesCache.EntryAssemblyVersion();
			configuration.IsApp = true;
		});
	}
}
