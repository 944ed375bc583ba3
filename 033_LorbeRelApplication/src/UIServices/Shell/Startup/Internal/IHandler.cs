using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Shell.Startup.Internal;

/// <summary>
/// A contract that pairs a handler's Type with an execution that takes an ExecutionSource and a
/// token.
/// </summary>
internal interface IHandler
{
    Type HandlerType { get; }

    Task Execute(ExecutionSource executionSource, CancellationToken token);
}
