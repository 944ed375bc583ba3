using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Autofac;
using BrareVan.LorbeRel.Http.Resiliency;
using BrareVan.LorbeRel.Infrastructure.Http;
using LorbeRel.Core.Interfaces.Certificates;

namespace BrareVan.LorbeRel.Http;

/// <summary>
/// Builds an HttpClient step by step; the header configuration steps run in order when Build is
/// called and their result becomes the client's agent header.
/// </summary>
public sealed class HttpClientBuilder
{
    private readonly List<Action<HttpAgentHeaderConfiguration>> _headerConfigs = new();
    private readonly List<DelegatingHandler> _handlers = new();
    private ICertificateValidator _certificateValidator;
    private Uri _baseAddress;

    /// <summary>
    /// The context is what the header steps resolve their values from; they capture it themselves.
    /// </summary>
    public static HttpClientBuilder Create(IComponentContext context) => new();

    public HttpClientBuilder WithHeaderConfig(Action<HttpAgentHeaderConfiguration> configure)
    {
        _headerConfigs.Add(configure);
        return this;
    }

    /// <summary>
    /// Server certificate chains are accepted only when the validator accepts them.
    /// </summary>
    public HttpClientBuilder WithCertificateValidator(ICertificateValidator certificateValidator)
    {
        _certificateValidator = certificateValidator;
        return this;
    }

    public HttpClientBuilder WithFixedBaseAddress(string baseAddress)
    {
        _baseAddress = new Uri(baseAddress);
        return this;
    }

    /// <summary>
    /// The handler resolves each request's host before it is sent.
    /// </summary>
    public HttpClientBuilder WithCustomDnsResolver(DelegatingHandler dnsResolvingHandler)
    {
        _handlers.Add(dnsResolvingHandler);
        return this;
    }

    /// <summary>
    /// Requests wait while the VPN connection is changing.
    /// </summary>
    public HttpClientBuilder WithConnectionChangingHandler(IConnectionChangingCallbackHandler connectionChangingCallbackHandler)
    {
        _handlers.Add(new ConnectionChangingHandler(connectionChangingCallbackHandler));
        return this;
    }

    public HttpClient Build()
    {
        var configuration = new HttpAgentHeaderConfiguration();
        foreach (var configure in _headerConfigs)
        {
            configure(configuration);
        }

        var clientHandler = new HttpClientHandler();
        if (_certificateValidator != null)
        {
            clientHandler.ServerCertificateCustomValidationCallback =
                (_, _, chain, errors) => _certificateValidator.ValidateRootCertificate(chain, errors);
        }

        // The handlers run in the order they were added, the first one outermost.
        HttpMessageHandler handler = clientHandler;
        for (var i = _handlers.Count - 1; i >= 0; i--)
        {
            _handlers[i].InnerHandler = handler;
            handler = _handlers[i];
        }

        var client = new HttpClient(handler);
        if (_baseAddress != null)
        {
            client.BaseAddress = _baseAddress;
        }

        if (!string.IsNullOrEmpty(configuration.Version))
        {
            client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("LorbeRel", configuration.Version));
        }

        var origin = configuration.IsApp ? "app" : "service";
        client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue($"({origin}; {configuration.UpdateChannel})"));
        return client;
    }
}
