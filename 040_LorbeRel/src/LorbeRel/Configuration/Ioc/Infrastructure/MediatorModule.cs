/*
 * Wires MediatR into Autofac with three pieces: an IServiceProvider that resolves through the
 * container, the custom mediator and courier as shared services, and a notification handler
 * registration for each concrete UI event type. Each of those handler registrations forwards to
 * the courier, so an IUiEvent published through the mediator reaches the courier. When the
 * container has already been disposed, the provider returns an empty handler list instead of
 * throwing.
 */
using System;
using System.Linq;
using Autofac;
using MediatR;
using MediatR.Courier;
using LorbeRel.Logging;
using LorbeRel.Application.Core;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Infrastructure.Messaging;
using LorbeRel.Shared.AutoFac;

namespace LorbeRel.Configuration.Ioc.Infrastructure
{
    internal class MediatorModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(context =>
            {
                // The context passed to this delegate is valid only during the current resolve, so
                // a lasting IComponentContext is captured for the provider to use later.
                var componentContext = context.Resolve<IComponentContext>();
                // return an instance of the ServiceFactory class.
                return (IServiceProvider)new ResolvingServiceProvider(t =>
                {
                    try
                    {
                        return componentContext.Resolve(t);
                    }
                    catch (ObjectDisposedException)
                    {
                        // This relies on the requested type being generic, as with
                        // IEnumerable<INotificationHandler<X>>. That request then gets an empty
                        // INotificationHandler<X>[], so publishing X finds no handlers.
                        var type = t.GenericTypeArguments.First();
                        LogProvider.GetCurrentClassLogger().Warn("Container disposed, returning empty for {type}", type);
                        return Array.CreateInstance(type, 0);
                    }
                });
            });

            

            builder.Singletons()
                .Add<CustomMediator, IMediator>()
                .AddInstance(new CourierOptions() 
                { 
                    CaptureThreadContext = false 
                })
                .Add<MediatRCourier, ICourier>(null, false, true)
                ;

            RegisterMediatrCourier(builder);

        }

        /// <summary>
        /// MediatR 12 takes an IServiceProvider where older versions took a ServiceFactory delegate.
        /// </summary>
        private sealed class ResolvingServiceProvider(Func<Type, object> resolve) : IServiceProvider
        {
            public object GetService(Type serviceType) => resolve(serviceType);
        }

        private static void RegisterMediatrCourier(ContainerBuilder builder)
        {
            var notificationType = typeof(IUiEvent);
            var handlerInterfaceType = typeof(INotificationHandler<>);

            var assemblies = new[]
            {
                BridaLialicationCoreAssembly.Value,
                LorbeRelCoreAssembly.Value
            };
            // GetInterfaces also returns inherited interfaces, so a class that gets IUiEvent
            // through a base class or a derived interface is found as well.
            var notifications = assemblies
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && !t.IsAbstract && t.GetInterfaces().Any(i => i == notificationType));

            foreach (var messageType in notifications)
            {
                // Each event type X gets an INotificationHandler<X> that resolves to the one
                // shared MediatRCourier, so MediatRCourier must be resolvable by its own type.
                builder.Register(context =>
                    {
                        return context.Resolve<MediatRCourier>();
                    })
                    .As(handlerInterfaceType.MakeGenericType(messageType))
                    .SingleInstance();
            }
        }
    }
}
