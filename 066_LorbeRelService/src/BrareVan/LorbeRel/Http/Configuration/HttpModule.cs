using Autofac;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using LorbeRel.Service.Authorization;

namespace BrareVan.LorbeRel.Http.Configuration;

/// <summary>
/// Registers the service's HTTP authorization piece the parts hold: the token renewer.
/// </summary>
public class HttpModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<TokenRenewer>().As<ITokenRenewer>().SingleInstance();
    }
}
