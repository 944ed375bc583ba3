/*
 * Registers the services behind URL generation and rotation. The URL provider, generator and
 * available-URL container are shared. A default rotator is registered as one shared instance, and
 * a separate named rotator is built over the same container with the "downloads" argument.
 */
using Autofac;
using Melranex.LibNudler;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Infrastructure.Resiliency;
using LorbeRel.Shared.AutoFac;

namespace LorbeRel.Configuration.Ioc.Infrastructure
{
    internal class ResiliencyModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<NudlerUrlProvider, IUrlGenerator>()
                .Add<NudlerGenerator, INudlerGenerator>()
                .Add<AvailableUrlContainer, IAvailableUrlContainer>()
                ;

            // This named registration has no SingleInstance, so each resolve by name builds a new
            // rotator. Requests made without the name still get the default rotator registered
            // below.
            builder.Register(c =>
            {
                var rotator = new ResiliencyUrlRotator(c.Resolve<IComponentContext>().Resolve<IAvailableUrlContainer>(), "downloads");
                return rotator;
            }).Named<IResiliencyUrlRotator>("DownloadsResiliencyUrlRotator");

            // One shared instance answers requests for both IResiliencyUrlRotator and
            // IResiliencyUrlGeneric.
            builder.RegisterType<ResiliencyUrlRotator>()
                .As<IResiliencyUrlRotator>()
                .As<IResiliencyUrlGeneric>()
                .SingleInstance();

            builder.RegisterType<ResiliencyHandlerExceptionValidator>()
                .As<IResiliencyHandlerExceptionValidator>();
        }
    }
}
