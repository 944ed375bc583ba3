using System;
using System.Collections.Generic;
using Autofac;
using Caliburn.Micro;
using LorbeRel.Startup;

namespace LorbeRel.Configuration.Ioc.AutofacBootstrapping
{
    /// <summary>
    /// Caliburn.Micro bootstrapper backed by Autofac: Configure builds the container from
    /// ConfigureContainer (plus the event-aggregation auto-subscription), and Caliburn's IoC
    /// resolves through it. Resolve opens a short-lived lifetime scope; ResolveWithoutLifeTimeScope
    /// resolves from the root container.
    /// </summary>
    public abstract class AutofacBootstrapper : BootstrapperBase
    {
        private MelranexContainer _melranexContainer;

        protected IContainer Container { get; private set; }

        protected abstract void ConfigureContainer(ContainerBuilder builder);

        protected override void Configure()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<EventAggregationAutoSubscriptionModule>();
            ConfigureContainer(builder);
            Container = builder.Build();
            _melranexContainer = new MelranexContainer(Container);
        }

        protected override object GetInstance(Type service, string key) => _melranexContainer.GetInstance(service, key);

        protected override IEnumerable<object> GetAllInstances(Type service) => _melranexContainer.GetAllInstances(service);

        protected override void BuildUp(object instance) => _melranexContainer.BuildUp(instance);

        protected T Resolve<T>() => _melranexContainer.Resolve<T>();

        protected T ResolveWithoutLifeTimeScope<T>() => _melranexContainer.ResolveWithoutLifeTimeScope<T>();

        protected override void OnExit(object sender, EventArgs e)
        {
            _melranexContainer?.Dispose();
            base.OnExit(sender, e);
        }
    }
}
