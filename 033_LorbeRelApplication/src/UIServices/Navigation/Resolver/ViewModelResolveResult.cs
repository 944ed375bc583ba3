using System;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.NavigationCallbacks;

namespace LorbeRel.Application.UIServices.Navigation.Resolver;

/// <summary>
/// A view model resolved by name. A screen the container does not register is built in its own
/// lifetime scope; that scope is the Owner, and disposing the result releases it.
/// </summary>
internal sealed class ViewModelResolveResult : IDisposable
{
    public ViewModelResolveResult(string name, Screen viewModel, IDisposable? owner = null)
    {
        Name = name;
        ViewModel = viewModel;
        Owner = owner;
    }

    public string Name { get; }

    public Screen ViewModel { get; }

    /// <summary>
    /// Null for a view model the container shares (a registered singleton): it is never disposed
    /// by navigation.
    /// </summary>
    public IDisposable? Owner { get; }

    public IOnNavigatedTo? NavigatedTo => ViewModel as IOnNavigatedTo;

    public IOnNavigatedFrom? NavigatedFrom => ViewModel as IOnNavigatedFrom;

    public void Dispose() => Owner?.Dispose();
}
