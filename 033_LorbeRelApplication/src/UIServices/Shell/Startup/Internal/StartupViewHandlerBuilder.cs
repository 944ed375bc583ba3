/*
 * Collects top-level handler chains in the order of the Then calls, which is also the order they
 * later run in; ThenAfterLogout<T> adds a node limited to logout runs, while Then<T> keeps the
 * default Always.
 */
using System.Collections.Generic;
using LorbeRel.Application.UIServices.Shell.Startup;

namespace LorbeRel.Application.UIServices.Shell.Startup.Internal;

internal class StartupViewHandlerBuilder : IStartupViewHandlersOrdered
{
    private readonly IList<Handler> _handlers = new List<Handler>();

    public StartupViewHandlerBuilder Then(Handler handler)
    {
        _handlers.Add(handler);
        return this;
    }

    public StartupViewHandlerBuilder Then<T>()
    {
        var handler = Handler.Of<T>();
        return Then(handler);
    }

    public StartupViewHandlerBuilder ThenAfterLogout<T>()
    {
        var handler = Handler.Of<T>();
        handler.OnlyWhen(ExecutionType.AfterLogout);
        return Then(handler);
    }

    public IEnumerable<Handler> Handlers => _handlers;
}
