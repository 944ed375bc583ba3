/*
 * A base wrapper for an IAsyncRelayCommand<T>. Every member except the typed ExecuteAsync passes
 * straight through to the wrapped command, so a subclass only writes that override and chains by
 * awaiting DecoratedCommand. The untyped Execute and ExecuteAsync convert their argument to T and
 * end in that override.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace LorbeRel.Application.Commands.Decorators;

internal abstract class BaseAsyncCommand<T> : IAsyncRelayCommand<T>
{
    protected readonly IAsyncRelayCommand<T> DecoratedCommand;

    public BaseAsyncCommand(IAsyncRelayCommand<T> decoratedCommand)
    {
        DecoratedCommand = decoratedCommand;
        // Raising the wrapped command's property changes again with this as sender lets bindings
        // on the outer wrapper see changes such as IsRunning.
        DecoratedCommand.PropertyChanged += (_, args)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(args.PropertyName));
    }

    public virtual bool CanExecute(object? parameter) => DecoratedCommand.CanExecute(parameter);

    public virtual void Execute(object? parameter) => ExecuteAsync(parameter);

    public virtual Task ExecuteAsync(object? parameter)
    {
        T? argument = GetCommandArgument(parameter);
        return ExecuteAsync(argument);
    }

    public abstract Task ExecuteAsync(T? parameter);

    public void Execute(T? parameter) => ExecuteAsync(parameter);

    /// <summary>
    /// Handlers subscribe both to the wrapped command and to WPF's RequerySuggested, so CanExecute
    /// is queried again on either signal. Remove mirrors add so that unsubscribing detaches from
    /// both.
    /// </summary>
    public event EventHandler? CanExecuteChanged
    {
        add
        {
            DecoratedCommand.CanExecuteChanged += value;
            CommandManager.RequerySuggested += value;
        }
        remove
        {
            DecoratedCommand.CanExecuteChanged -= value;
            CommandManager.RequerySuggested -= value;
        }
    }

    public void NotifyCanExecuteChanged() => DecoratedCommand.NotifyCanExecuteChanged();

    public event PropertyChangedEventHandler? PropertyChanged;
    public void Cancel() => DecoratedCommand.Cancel();

    public Task ExecutionTask => DecoratedCommand.ExecutionTask;

    public bool CanBeCanceled => DecoratedCommand.CanBeCanceled;

    public bool IsCancellationRequested => DecoratedCommand.IsCancellationRequested;

    public bool IsRunning => DecoratedCommand.IsRunning;

    public bool CanExecute(T? parameter) => DecoratedCommand.CanExecute(parameter);

    /// <summary>
    /// A parameter that is not of type T, including null, becomes default(T). For T = int, the
    /// string "5" yields 0.
    /// </summary>
    private static T? GetCommandArgument(object? parameter) => parameter is T argument ? argument : default;
}
