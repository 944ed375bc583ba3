using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Autofac;
using BrareVan.LorbeRel.Infrastructure.Http;

namespace BrareVan.LorbeRel.Http;

/// <summary>
/// Builds an HttpClient step by step; the header configuration steps run in order when Build is
/// called and their result becomes the client's agent header.
/// </summary>
public sealed class HttpClientBuilder
{
    private readonly List<Action<HttpAgentHeaderConfiguration>> _headerConfigs = new();

    /// <summary>
    /// The context is what the header steps resolve their values from; they capture it themselves.
    /// </summary>
    public static HttpClientBuilder Create(IComponentContext context) => new();

    public HttpClientBuilder WithHeaderConfig(Action<HttpAgentHeaderConfiguration> configure)
    {
        _headerConfigs.Add(configure);
        return this;
    }

    public HttpClient Build()
    {
        var configuration = new HttpAgentHeaderConfiguration();
        foreach (var configure in _headerConfigs)
        {
            configure(configuration);
        }

        var client = new HttpClient();
        if (!string.IsNullOrEmpty(configuration.Version))
        {
            client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("LorbeRel", configuration.Version));
        }

        var origin = configuration.IsApp ? "app" : "service";
        client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue($"({origin}; {configuration.UpdateChannel})"));
        return client;
    }
}
