/*
 * A contract for building named async commands whose bodies receive a CancellationToken. The
 * untyped overloads take no parameter and an optional parameterless canExecute. The generic
 * overloads take a T? parameter and an optional predicate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;

namespace LorbeRel.Application.Commands;

public interface ICommandFactory
{
    IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func);

    IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func, Func<bool> canExecute);

    IAsyncRelayCommand<T> Create<T>(string name, Func<T?, CancellationToken, Task> func);

    IAsyncRelayCommand<T> Create<T>(string name, Func<T?, CancellationToken, Task> func, Predicate<T?> canExecute);
}
