/*
 * The outermost wrapper in the factory's chain. It calls LoggingTraceIdContext.ForceSet before
 * awaiting the wrapped command, so that call runs ahead of every inner wrapper and the command
 * body.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;

namespace LorbeRel.Application.Commands.Decorators;

internal sealed class LoggingAsyncCommand<T> : BaseAsyncCommand<T>
{
    public LoggingAsyncCommand(IAsyncRelayCommand<T> decoratedCommand)
        : base(decoratedCommand)
    {
    }

    public override async Task ExecuteAsync(T? parameter)
    {
        LoggingTraceIdContext.ForceSet();
        await DecoratedCommand.ExecuteAsync(parameter);
    }
}
