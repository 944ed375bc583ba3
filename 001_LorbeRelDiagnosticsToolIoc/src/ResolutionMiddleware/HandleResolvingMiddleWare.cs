/*
 * Autofac resolve middleware that subscribes resolved Caliburn.Micro IHandle<> implementers to the
 * event aggregator. After the rest of the pipeline builds an instance, it checks the instance's
 * interfaces and subscribes it. It then adds a DisposableAction to the current lifetime scope, so
 * disposing that scope unsubscribes the instance.
 */
using System;
using System.Linq;
using Autofac;
using Autofac.Core.Resolving.Pipeline;
using Caliburn.Micro;

namespace LorbeRel.DiagnosticsTool.Ioc.ResolutionMiddleware
{
    public class HandleResolvingMiddleWare : IResolveMiddleware
    {
        public void Execute(ResolveRequestContext context, Action<ResolveRequestContext> next)
        {
            // Calls next first so that context.Instance holds the built object before it is
            // inspected.
            next(context);

            if (context != null && IsIHandle(context.Instance) == false)
            {
                return;
            }

            var scope = context.Resolve<ILifetimeScope>();

            var aggregator = context.Resolve<IEventAggregator>();
            aggregator.Subscribe(context.Instance);

            var disposableAction = new DisposableAction(() => aggregator.Unsubscribe(context.Instance));
            scope.Disposer.AddInstanceForDisposal(disposableAction);
        }

        public PipelinePhase Phase => PipelinePhase.Sharing;

        /// <summary>
        /// This is true for any closed IHandle&lt;T&gt;, whatever the message type, because only
        /// the generic definition is compared.
        /// </summary>
        private bool IsIHandle(object instance) =>
            instance.GetType().GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>));
    }

}
