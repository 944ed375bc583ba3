using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Autofac;

namespace LorbeRel.Tests.Application;

public class EventFacadeTests
{
    public sealed record ServerPicked(string Name) : IBaseEvent;

    public sealed class ContainerHandler : IEventHandler<ServerPicked>
    {
        public static readonly List<string> Seen = new();

        public Task Handle(ServerPicked @event, CancellationToken cancellationToken)
        {
            Seen.Add("container:" + @event.Name);
            return Task.CompletedTask;
        }
    }

    public sealed class SubscribedHandler : ISubscribedEventHandler<ServerPicked>
    {
        public readonly List<string> Seen = new();

        public Task Handle(ServerPicked @event, CancellationToken cancellationToken)
        {
            Seen.Add("subscribed:" + @event.Name);
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task PublishedEventReachesContainerAndSubscribedHandlers()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration
        {
            Assemblies = new[] { typeof(EventFacadeTests).Assembly },
        }));
        builder.RegisterType<SubscribedHandler>().SingleInstance();
        using var container = builder.Build();
        var subscribed = container.Resolve<SubscribedHandler>();
        var facade = container.Resolve<IEventFacade>();

        await facade.Publish(new ServerPicked("de1"));

        Assert.Contains("container:de1", ContainerHandler.Seen);
        Assert.Equal(new[] { "subscribed:de1" }, subscribed.Seen);

        container.Dispose();
        await new InProcessEventFacade().Publish(new ServerPicked("de2"));
        Assert.Single(subscribed.Seen);
    }
}
