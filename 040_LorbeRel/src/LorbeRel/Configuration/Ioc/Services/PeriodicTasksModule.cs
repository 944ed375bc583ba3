/*
 * Registers the periodic task services through the Singletons and Transients helpers, then
 * registers IPeriodicTask as built by the resolved factory.
 */
using System;
using Autofac;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Services;

internal class PeriodicTasksModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<PeriodicTasksTimesStorage, ITimesStorage>()
            .Add<PeriodicTasksTimeManager>();

        builder.Transients()
            .Add<PeriodicTaskFactory, IPeriodicTaskFactory>();

        // Each resolve of IPeriodicTask asks the factory for a task, passing TimeSpan.MaxValue as
        // its argument.
        builder.Register(context => context.Resolve<IPeriodicTaskFactory>().Create(TimeSpan.MaxValue))
            .As<IPeriodicTask>();
    }
}
