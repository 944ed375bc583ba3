/*
 * Registers the Telio and meshnet types with an Autofac container builder through the Singletons()
 * chain, mapping each class to its interface. TelioBase is the one type built by hand, because its
 * constructor takes two feature-flag getters besides its resolved queue and analytics
 * dependencies.
 */
using Autofac;
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Telio.Handlers;
using Liberation.Vpn.Telio.Management;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.Telio.Meshnet;
using Liberation.Vpn.Telio.Meshnet.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Shared.AutoFac;

namespace LorbeRel.Service.Application
{
    public class LiberationConfigModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.Singletons()

                .AddContext<ITelioBase>(c =>
                {
                    // The context passed as c is valid only while this registration resolves, so
                    // an IComponentContext is resolved from it for the lambdas below to use later.
                    var context = c.Resolve<IComponentContext>();
                    // The two flag getters are lambdas, so the feature config is resolved and read
                    // only when TelioBase invokes them, not when TelioBase is constructed.
                    return new TelioBase(
                        context.Resolve<ITelioMessageQueue>(),
                        context.Resolve<ITelioAnalytics>(),
                        () => context.Resolve<ILorbeRelServiceFeatureConfig>().TelioAdapterStatusByLuidEnabled(),
                        () => context.Resolve<ILorbeRelServiceFeatureConfig>().UseTelioFallbackFromAssembly()
                    );
                })

                .Add<MeshnetManager, IMeshnetManager>()
                .Add<MeshnetConnector, IMeshnetConnector>()
                .Add<TelioConnector, ITelioConnector>()
                .Add<TelioMessageQueue, ITelioMessageQueue>()
                .Add<HandleTelioErrors, IHandleTelioErrors>()
                .Add<TelioAnalytics, ITelioAnalytics>()
                .Add<RouteManager, IRouteManager>()
                .Add<HandleNetworkManagementErrors, IHandleNetworkManagementErrors>()
                ;
        }
    }
}
