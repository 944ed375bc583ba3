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
            .Add<ValidAccessTokenProvider, IValidAccessTokenProvider>()
            // The account's MFA status (also the analytics context, a user-change step and the
            // handler of MfaStatusUpdated) and the MFA page it opens.
            .Add<global::LorbeRel.Application.Services.Mfa.MfaService, global::BrareVan.LorbeRel.Security.Contracts.Models.Authentication.IMfaService>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.Services.Mfa.MfaUrlProvider, global::LorbeRel.Core.Interfaces.IMfaUrlProvider>();
    }
}
