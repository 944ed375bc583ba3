using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Commands.Decorators;

namespace LorbeRel.Application.Commands;

internal class CommandFactory : ICommandFactory
{
    private readonly ILoggerFactory _loggerFactory;

    public CommandFactory(ILoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
    }

    public IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func)
        => Create<object>(name, (_, token) => func(token));

    public IAsyncRelayCommand<T> Create<T>(string name, Func<T?, CancellationToken, Task> func)
    {
        var commandToDecorate = CreateCommandToDecorate(func, null);

        return Decorated(commandToDecorate, name);
    }

    public IAsyncRelayCommand<T> Create<T>(string name, Func<T?, CancellationToken, Task> func, Predicate<T?> canExecute)
    {
        var commandToDecorate = CreateCommandToDecorate(func, canExecute);

        return Decorated(commandToDecorate, name);
    }

    public IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func, Func<bool> canExecute)
        => Create<object>(name, (_, token) => func(token), _ => canExecute());

    private static AsyncRelayCommand<T> CreateCommandToDecorate<T>(Func<T?, CancellationToken, Task> func, Predicate<T?>? canExecute) =>
        canExecute == null ? new AsyncRelayCommand<T>(func) : new AsyncRelayCommand<T>(func, canExecute);

    private IAsyncRelayCommand<T> Decorated<T>(IAsyncRelayCommand<T> commandToDecorate, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentNullException(nameof(name));
        }

        var withErrorHandling = new SafeAsyncCommand<T>(_loggerFactory.CreateLogger<SafeAsyncCommand<T>>(), commandToDecorate);
        var loggingCommand = GetLoggingCommand(withErrorHandling, name);
        return new LoggingAsyncCommand<T>(loggingCommand);
    }

    private IAsyncRelayCommand<T> GetLoggingCommand<T>(IAsyncRelayCommand<T> command, string name)
    {
#if DEBUG
        return new DebugLoggingAsyncCommand<T>(name, _loggerFactory.CreateLogger<DebugLoggingAsyncCommand<T>>(), command);
#endif

        return command;
    }
}
