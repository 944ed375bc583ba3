using System.Collections.Generic;

namespace LorbeRel.Application.UIServices.Shell.Startup.Internal;

/// <summary>
/// A contract exposing a sequence of Handler entries, the type ShellViewModelModule chains.
/// </summary>
internal interface IStartupViewHandlersOrdered
{
    IEnumerable<Handler> Handlers { get; }
}
