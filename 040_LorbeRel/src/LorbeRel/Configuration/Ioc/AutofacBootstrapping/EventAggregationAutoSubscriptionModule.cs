/*
 * Hooks every component registration attached while this module is active, so that each
 * registration's resolve pipeline gets a HandleResolvingMiddleWare step when the pipeline is
 * built.
 */
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using LorbeRel.Configuration.Ioc.ResolutionMiddleware;

namespace LorbeRel.Configuration.Ioc.AutofacBootstrapping
{
    public sealed class EventAggregationAutoSubscriptionModule : Module
    {
        protected override void AttachToComponentRegistration(IComponentRegistryBuilder componentRegistry,
            IComponentRegistration registration)
        {
            // A new middleware instance is created each time this event fires.
            registration.PipelineBuilding += (sender, pipeline) =>
            {
                pipeline.Use(new HandleResolvingMiddleWare());
            };
        }
    }
}
