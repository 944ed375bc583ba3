using System;
using System.Net.Http;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// Registers the HTTP client factory the service's downloads and checks create their clients from,
/// with the downloads address as their base address.
/// </summary>
internal class HttpInfrastructureModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Relative addresses (the OpenVPN templates) are taken from the downloads address the
        // service's resources give.
        builder.Register(_ => new ServiceCollection()
                .AddHttpClient(string.Empty, client => client.BaseAddress = new Uri(ConstResources.DownloadsBaseUrl))
                .Services
                .BuildServiceProvider()
                .GetRequiredService<IHttpClientFactory>())
            .As<IHttpClientFactory>()
            .SingleInstance();
    }
}
