/*
 * Walks each top-level handler chain in the builder, including every success and error successor,
 * and registers each type it names with the Autofac container, then hands back the same builder as
 * the ordered list.
 */
using Autofac;

namespace LorbeRel.Application.UIServices.Shell.Startup.Internal.Extensions;

internal static class StartupViewHandlerBuilderExtensions
{
    public static IStartupViewHandlersOrdered Build(
        this StartupViewHandlerBuilder handlerBuilder,
        ContainerBuilder containerBuilder)
    {
        foreach (var handler in handlerBuilder.Handlers)
        {
            RegisterHandler(handler, containerBuilder);
        }

        return handlerBuilder;
    }

    private static void RegisterHandler(Handler handler, ContainerBuilder containerBuilder)
    {
        if (handler == null)
        {
            return;
        }

        // IfNotRegistered lets one type appear in several chains, and SingleInstance gives every
        // position that names it one shared instance.
        containerBuilder.RegisterType(handler.HandlerType)
            .IfNotRegistered(handler.HandlerType)
            .AsSelf()
            .AsImplementedInterfaces()
            .SingleInstance();

        RegisterHandler(handler.SuccessHandler, containerBuilder);
        RegisterHandler(handler.ErrorHandler, containerBuilder);
    }
}
