/*
 * Wraps a ViewDecorator as a Caliburn.Micro screen for a shell zone. The screen's initialize,
 * activate and deactivate stages are forwarded to the decorator on the dispatcher. Changes to the
 * decorator's Content are re-raised as a change of View, so bindings pick up the new element.
 * Disposal detaches that listener and disposes the decorator.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones;

public abstract class BaseZoneContentViewModel<T> : Screen, IZoneContentViewModel
{
    private bool _disposed;
    private readonly ViewDecorator<T> _viewDecorator;
    private readonly IDispatcher _dispatcher;

    protected BaseZoneContentViewModel(ViewDecorator<T> viewDecorator, IDispatcher dispatcher)
    {
        _viewDecorator = viewDecorator;
        _dispatcher = dispatcher;
    }

    public System.Windows.FrameworkElement View => _viewDecorator.Content;

    protected override async Task OnInitializeAsync(CancellationToken ct)
    {
        // This is a weak subscription filtered to Content changes. It is added before the
        // decorator initializes, so a Content swap made during initialization is still reported.
        PropertyChangedEventManager.AddHandler(_viewDecorator, OnViewPropertyChanged, nameof(_viewDecorator.Content));
        // Nothing runs after this await, so the continuation can run on any thread.
        await _dispatcher.InvokeAsync(() => _viewDecorator.OnInitialize(ct)).ConfigureAwait(false);
    }

    protected override Task OnActivateAsync(CancellationToken ct)
        => _dispatcher.InvokeAsync(() => _viewDecorator.OnActivate(ct));

    protected override Task OnDeactivateAsync(bool close, CancellationToken ct)
        => _dispatcher.InvokeAsync(() => _viewDecorator.OnDeactivate(ct));

    private void OnViewPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        NotifyOfPropertyChange(nameof(View));
    }

    protected virtual void Dispose(bool disposing)
    {
        // Makes repeated Dispose calls harmless, so the listener is removed and the decorator
        // disposed only once.
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            PropertyChangedEventManager.RemoveHandler(_viewDecorator, OnViewPropertyChanged, nameof(_viewDecorator.Content));
            _viewDecorator.Dispose();
        }

        _disposed = true;
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        Dispose(true);
    }
}
