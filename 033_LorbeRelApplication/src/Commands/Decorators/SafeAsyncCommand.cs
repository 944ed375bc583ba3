/*
 * A wrapper that awaits the wrapped command and catches whatever it throws. Cancellation is logged
 * at information level and anything else at error level with the exception, so callers awaiting
 * this command do not see the failure.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Commands.Decorators;

internal sealed class SafeAsyncCommand<T> : BaseAsyncCommand<T>
{
    private readonly ILogger _logger;

    public SafeAsyncCommand(ILogger logger, IAsyncRelayCommand<T> decoratedCommand)
        : base(decoratedCommand) => _logger = logger;

    public override async Task ExecuteAsync(T? parameter)
    {
        try
        {
            await DecoratedCommand.ExecuteAsync(parameter);
        }
        catch (OperationCanceledException)
        {
            // This catch must come before the general Exception catch, which would otherwise also
            // match cancellations and log them as errors.
            _logger.LogInformation("Cancelled");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error executing command");
        }
    }
}
