/*
 * Autofac resolve middleware that subscribes each newly activated instance implementing any
 * IHandle<> to the event facade. It ties the matching unsubscribe to disposal of the lifetime
 * scope resolved through the request. Instances with no IHandle<> interface pass through
 * untouched.
 */
using Autofac;
using Autofac.Core.Resolving.Pipeline;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using System;
using System.Linq;

namespace LorbeRel.Configuration.Ioc.ResolutionMiddleware
{
    public class HandleResolvingMiddleWare : IResolveMiddleware
    {
        public void Execute(ResolveRequestContext context, Action<ResolveRequestContext> next)
        {
            // The rest of the pipeline runs first, so context.Instance holds the activated object
            // before it is inspected.
            next(context);

            if (context != null && !IsIHandle(context.Instance))
            {
                return;
            }

            var scope = context.Resolve<Autofac.ILifetimeScope>();
            var aggregator = context.Resolve<IEventFacade>();

            aggregator.Subscribe(context.Instance);

            var unsubscribeAction = new DisposableAction(() =>
            {
                aggregator.Unsubscribe(context.Instance);
            });

            // Disposing that scope runs the action, so the facade stops holding the instance once
            // the scope ends.
            scope.Disposer.AddInstanceForDisposal(unsubscribeAction);
        }

        /// <summary>
        /// The Activation phase runs once for each instance created (a registration's pipeline
        /// takes no Sharing-phase middleware), so a shared instance is subscribed once.
        /// </summary>
        public PipelinePhase Phase =>
            PipelinePhase.Activation;

        /// <summary>
        /// The check compares open generic definitions, so a class that handles both
        /// IHandle&lt;A&gt; and IHandle&lt;B&gt; still matches once and is subscribed once.
        /// </summary>
        private bool IsIHandle(object instance) =>
            instance.GetType()
                .GetInterfaces()
                .Any(i =>
                    i.IsGenericType &&
                    i.GetGenericTypeDefinition() == typeof(IHandle<>));
    }
}
