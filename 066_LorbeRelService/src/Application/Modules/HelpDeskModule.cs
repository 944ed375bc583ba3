using Autofac;
using Liberation.HelpDesk;
using Liberation.HelpDesk.Zendesk;
using BrareVan.LorbeRel.Http.Resiliency;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.Infrastructure.Windows.HttpHandlers;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Extensions;
using LorbeRel.Service.HelpDesk;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// Registers help-desk ticket support backed by a Zendesk API client.
/// </summary>
internal class HelpDeskModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<HelpDeskManager>()
            .Add<HelpDeskClient, IHelpDeskClient>();

        // The HTTP client is built inside the factory, so it is created on first resolve and kept
        // because of SingleInstance.
        builder.Register(c =>
        {
            var context = c.Resolve<IComponentContext>();
            // Base address is fixed to the help-desk URL; requests use the certificate validator,
            // a custom DNS resolver, and a handler for connection changes.
            return new ZendeskApi(
                BrareVan.LorbeRel.Http.HttpClientBuilder.Create(context)
                    .WithCertificateValidator(context.Resolve<ICertificateValidator>())
                    .WithFixedBaseAddress(ConstResources.HelpDeskUrl)
                    .WithCustomDnsResolver(new DnsResolvingHandler())
                    .WithConnectionChangingHandler(context.Resolve<IConnectionChangingCallbackHandler>())
                    .WithDefaultServiceHeader(context)
                    .Build());
        }).As<IHelpDesk>()
        .SingleInstance();
    }
}
