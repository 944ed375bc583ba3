/*
 * A wrapper that the factory adds only in DEBUG builds. It runs each execution inside a logging
 * scope holding the command name, a fresh execution id, the UTC start time and the argument, and
 * it logs debug lines before and after with the elapsed milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Commands.Decorators;

internal sealed class DebugLoggingAsyncCommand<T> : BaseAsyncCommand<T>
{
    private readonly string _name;
    private readonly ILogger<DebugLoggingAsyncCommand<T>> _logger;

    public DebugLoggingAsyncCommand(string name, ILogger<DebugLoggingAsyncCommand<T>> logger, IAsyncRelayCommand<T> decoratedCommand)
        : base(decoratedCommand)
    {
        _name = name;
        _logger = logger;
    }

    public override async Task ExecuteAsync(T? parameter)
    {
        using var _ = _logger.BeginScope(new Dictionary<string, object?>
        {
            ["UiCommand.Name"] = _name,
            ["UiCommand.ExecutionId"] = Guid.NewGuid().ToString(),
            ["UiCommand.Started"] = DateTimeOffset.UtcNow,
            ["UiCommand.Argument"] = parameter
        });
        _logger.LogDebug("Executing command {Cmd}", _name);
        var st = Stopwatch.StartNew();

        // If this await throws, the finish line is not logged. In the factory's chain the wrapped
        // command is SafeAsyncCommand, which catches the exception before it reaches this point.
        await DecoratedCommand.ExecuteAsync(parameter);

        st.Stop();
        _logger.LogDebug("Finished executing {Cmd}, took {Time}ms", _name, st.ElapsedMilliseconds);
    }
}
