using System.Net.Http;
using Autofac;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// Registers the HTTP client factory the service's downloads and checks create their clients from.
/// </summary>
internal class HttpInfrastructureModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Register(_ => new ServiceCollection()
                .AddHttpClient()
                .BuildServiceProvider()
                .GetRequiredService<IHttpClientFactory>())
            .As<IHttpClientFactory>()
            .SingleInstance();
    }
}
