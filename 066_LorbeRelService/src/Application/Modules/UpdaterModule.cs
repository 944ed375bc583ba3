using System.Diagnostics.CodeAnalysis;
using Autofac;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Service.HealthCheck;
using LorbeRel.Service.Updater;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

[SuppressMessage("ReSharper", "UnusedType.Local", Justification = "Used by autofac")]
internal class UpdaterModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // UpdaterServiceHealthChecker is the after-startup step that starts the hourly watch. The
        // others are built only when first resolved.
        builder.Singletons()
            .Add<UpdaterServiceHealthChecker, IAfterStartup>()
            .Add<UpdaterServiceRegistrationChecker>(autoActivate: false)
            .Add<UpdaterServiceInstaller, IUpdaterServiceInstaller>(autoActivate: false)
            .Add<DefaultUpdaterUrlResolver, IUpdateUrlResolver>(autoActivate: false);
    }
}
