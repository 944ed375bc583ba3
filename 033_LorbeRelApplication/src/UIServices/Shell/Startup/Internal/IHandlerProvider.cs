using System.Collections.Generic;

namespace LorbeRel.Application.UIServices.Shell.Startup.Internal;

/// <summary>
/// A contract exposing a sequence of IHandler objects; ShellViewModelModule registers
/// HandlerProvider for it.
/// </summary>
internal interface IHandlerProvider
{
    IEnumerable<IHandler> Handlers { get; }
}
