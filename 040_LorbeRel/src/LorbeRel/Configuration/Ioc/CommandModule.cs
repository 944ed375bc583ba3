using Autofac;
using LorbeRel.Application.Commands.Login;
using LorbeRel.Application.Services.Authentication;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc
{
    public class CommandModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // NotifyUserLoggedInCommand and LogoutHandler are singletons, so every resolve shares
            // one instance for the container's lifetime.
            builder.Singletons().Add<NotifyUserLoggedInCommand>()
                .Add<LogoutHandler, ILogoutHandler, LorbeRel.Core.Contracts.Interfaces.Startup.IAfterInit>(null, false, true);
            // The logout flow after UserUnauthenthicated is run by StartupViewProcessor, which handles that event itself.
        }
    }
}
