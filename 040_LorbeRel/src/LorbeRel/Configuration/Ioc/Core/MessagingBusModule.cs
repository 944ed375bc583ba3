/*
 * Registers the in-process messaging stack with Autofac: message processing and retry, handler
 * resolution and execution, event validation, serialization and storage, an in-memory
 * IMessagingBus, the event session id provider, and the actions store repository with its helper.
 * Other modules' components reach these pieces through the interfaces named here.
 */
using Autofac;
using LorbeRel.Application;
using LorbeRel.Application.Services.MessageQueue;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Actions;
using LorbeRel.Infrastructure.ActionSourcing;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Infrastructure.EventSourcing;
using LorbeRel.Infrastructure.EventSourcing.Validation;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Core;

internal class MessagingBusModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Each interface in this chain is paired with exactly one class, so registration order
        // does not change which implementation a resolve returns.
        builder.Singletons()
            .Add<ContainerResolver, IContainerResolver>()
            .Add<MessageProcessor, IMessageProcessor>()
            .Add<MessageRetryProcessor, IMessageRetryProcessor>()
            .Add<MessageCenter>(null, true)
            .Add<MessageHandlerExecutor, IMessageHandlerExecutor>()
            .Add<MessageHandlerResolver, IMessageHandlerResolver>()
            .Add<EventValidator, IEventValidator>()
            .Add<EventSerializer, IEventSerializer>()
            .Add<EventStoreInServiceRepository, IEventStoreRepository>()
            .Add<InMemoryMessagingBus, IMessagingBus>()
            .Add<EventSessionIdProvider, IEventSessionIdProvider>()
            .Add<ActionsStoreRepository, IActionsStoreRepository>()
            .Add<ActionsStoreRepositoryHelper, IActionsStoreHelper>();
    }
}
