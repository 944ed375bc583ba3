using System.Reflection;
using Autofac;
using Autofac.Features.Variance;
using MediatR;
using MediatR.Courier;
using LorbeRel.Infrastructure.Messaging;

namespace LorbeRel.Shared.Modules;

/// <summary>
/// Registers the mediator, the courier that in-process subscribers use, and every MediatR handler
/// of the given assemblies. Handlers of a base notification type also receive derived ones.
/// </summary>
public class MediatorModule : Autofac.Module
{
    private readonly Assembly[] _assemblies;

    public MediatorModule(Assembly[] assemblies)
    {
        _assemblies = assemblies;
    }

    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterSource(new ContravariantRegistrationSource());

        builder.RegisterType<CustomMediator>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterInstance(new CourierOptions { CaptureThreadContext = false });
        builder.RegisterType<MediatRCourier>()
            .As<ICourier>()
            .As<INotificationHandler<INotification>>()
            .SingleInstance();

        builder.RegisterAssemblyTypes(_assemblies)
            .AsClosedTypesOf(typeof(INotificationHandler<>));
        builder.RegisterAssemblyTypes(_assemblies)
            .AsClosedTypesOf(typeof(IRequestHandler<,>));
        builder.RegisterAssemblyTypes(_assemblies)
            .AsClosedTypesOf(typeof(IRequestHandler<>));
    }
}
