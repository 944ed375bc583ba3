using Autofac;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using LorbeRel.Configuration.Ioc.Infrastructure;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.Security;

/// <summary>
/// The client's security layer: the sign-in and token services (AuthenticationModule) and the
/// valid-token provider built on them, each one shared instance for the life of the container.
/// </summary>
public class SecurityModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterModule<AuthenticationModule>();

        builder.Singletons()
            .Add<ValidAccessTokenProvider, IValidAccessTokenProvider>();
    }
}
