using System;
using System.Linq;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Autofac.Core.Resolving.Pipeline;
using BrareVan.Communication.InProcess.EventHandlers;

namespace BrareVan.Communication.InProcess.Autofac;

/// <summary>
/// Registers the in-process event facade, the handler classes of the configured assemblies, and
/// the middleware that subscribes every resolved subscribed handler.
/// </summary>
public class InProcessMessagingModule : Module
{
    private readonly InProcessMessagingConfiguration _configuration;

    public InProcessMessagingModule(InProcessMessagingConfiguration configuration)
    {
        _configuration = configuration;
    }

    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterInstance(_configuration);
        builder.RegisterType<InProcessEventFacade>()
            .As<IEventFacade>()
            .AsSelf()
            .SingleInstance();

        // A handler class that another module already registers keeps that registration (and its
        // lifetime); these are only the defaults for handler classes nothing else registers.
        builder.RegisterAssemblyTypes(_configuration.Assemblies)
            .Where(t => !t.IsAbstract && HandlerTypes.IsResolvedHandler(t))
            .AsSelf()
            .WithMetadata(HandlerTypes.ScannedMetadataKey, true)
            .PreserveExistingDefaults();
    }

    /// <summary>
    /// Called for every registration of the container, so every component's instances pass the
    /// subscribing middleware.
    /// </summary>
    protected override void AttachToComponentRegistration(
        IComponentRegistryBuilder componentRegistry,
        IComponentRegistration registration)
    {
        registration.PipelineBuilding += (_, pipeline) => pipeline.Use(new SubscribedHandlerMiddleware());
    }

    /// <summary>
    /// Subscribes each newly resolved subscribed handler and unsubscribes it when the scope it
    /// was resolved from ends.
    /// </summary>
    private sealed class SubscribedHandlerMiddleware : IResolveMiddleware
    {
        public PipelinePhase Phase => PipelinePhase.Activation;

        public void Execute(ResolveRequestContext context, Action<ResolveRequestContext> next)
        {
            next(context);

            var instance = context.Instance;
            if (instance == null || instance is InProcessEventFacade || !HandlerTypes.IsSubscribedHandler(instance.GetType()))
            {
                return;
            }

            var facade = context.Resolve<InProcessEventFacade>();
            facade.SubscribeHandler(instance);
            context.ActivationScope.Disposer.AddInstanceForDisposal(
                new SubscriptionToken(() => facade.UnsubscribeHandler(instance)));
        }
    }

    private sealed class SubscriptionToken : IDisposable
    {
        private Action _dispose;

        public SubscriptionToken(Action dispose) => _dispose = dispose;

        public void Dispose()
        {
            _dispose?.Invoke();
            _dispose = null;
        }
    }
}
