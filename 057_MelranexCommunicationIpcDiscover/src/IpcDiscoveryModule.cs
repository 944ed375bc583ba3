/*
 * Autofac module that registers pipe discovery and the pub-sub host as container-wide singletons.
 */
using Autofac;
using Melranex.Communication.Ipc.Discovery.PubSub;

namespace Melranex.Communication.Ipc.Discovery;

/// <summary>
/// Register discovery and also the pubsub
/// </summary>
public class IpcDiscoveryModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);
        // SingleInstance makes every resolver share one discovery instance, with its channel list
        // and events.
        builder.RegisterType<PipeDiscovery>().As<IPipeDiscovery>().SingleInstance();
        builder.RegisterType<PubSubHost>().AsImplementedInterfaces().SingleInstance();
    }
}
