/*
 * Registers the authentication services with the Singletons() helper. Each implementation is
 * paired with the interface its consumers resolve, covering API login, OAuth flow handling,
 * persistent token storage, the authenticated API client, MFA information and the token service.
 */
using Autofac;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Infrastructure.Authentication;
using LorbeRel.Shared.AutoFac;

namespace LorbeRel.Configuration.Ioc.Infrastructure
{
    internal class AuthenticationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<LorbeRelApiAuthenticator, IAuthenticator>()
                .Add<OAuthFlowHandler>(null, true)
                .Add<PersistentUserTokenProvider, IUserTokenProvider>()
                .Add<AuthenticatedLorbeRelApiClient, IAuthenticatedLorbeRelApiClient>()
                .Add<MFAInformationProvider, IMfaInformationProvider>()
                .Add<BrareVan.LorbeRel.Security.Tokens.TokenService, BrareVan.LorbeRel.Security.Contracts.Tokens.ITokenService>()
                ;
        }
    }
}
