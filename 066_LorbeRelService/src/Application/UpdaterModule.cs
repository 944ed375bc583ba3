/*
 * Registers the updater's health checker, registration checker and installer as container
 * singletons when the module loads. It also registers a URL resolver that is built here.
 */
using Autofac;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Updates;
using LorbeRel.Service.HealthCheck;
using LorbeRel.Service.Updater;
using LorbeRel.Shared.AutoFac;

namespace LorbeRel.Service.Application
{
    public class UpdaterModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // AddInstance hands out this single pre-built resolver instead of letting the
            // container construct one.
            builder.Singletons()
                .Add<UpdaterServiceHealthChecker>()
                .Add<UpdaterServiceRegistrationChecker>(null, false, false, true)
                .Add<UpdaterServiceInstaller, IUpdaterServiceInstaller>()
                .AddInstance<IUpdateUrlResolver>(new UpdateUrlResolver(string.Empty));
        }
    }
}
