/*
 * Holds a module's FrameworkElement together with its zone properties and relays lifecycle calls.
 * Each lifecycle method checks the current data context for the matching aware interface, and
 * returns a completed task when it is absent. Disposing the decorator disposes the data context if
 * it is disposable, never the element itself.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// Wraps a module's view with the properties its zone needs; lifecycle calls go to the view's data
/// context when it takes part in them.
/// </summary>
public class ViewDecorator<T> : INotifyPropertyChanged, IDisposable
{
    private FrameworkElement _content;

    public ViewDecorator(FrameworkElement content, T properties)
    {
        _content = content;
        Properties = properties;
    }

    public FrameworkElement Content
    {
        get => _content;
        protected set
        {
            // Only the same instance is skipped; a different element always raises the change
            // notification.
            if (ReferenceEquals(_content, value))
            {
                return;
            }

            _content = value;
            OnPropertyChanged();
        }
    }

    public T Properties { get; }

    /// <summary>
    /// Null when either the content or its DataContext is null, which turns every lifecycle call
    /// into a no-op.
    /// </summary>
    public object? DataContext => _content?.DataContext;

    public event PropertyChangedEventHandler? PropertyChanged;

    public virtual Task OnInitialize(CancellationToken ct)
        => DataContext is IInitializeAware aware ? aware.OnInitialize(ct) : Task.CompletedTask;

    public virtual Task OnActivate(CancellationToken ct)
        => DataContext is IActivateAware aware ? aware.OnActivate(ct) : Task.CompletedTask;

    public virtual Task OnDeactivate(CancellationToken ct)
        => DataContext is IDeactivateAware aware ? aware.OnDeactivate(ct) : Task.CompletedTask;

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    public virtual void Dispose()
    {
        (DataContext as IDisposable)?.Dispose();
        // Suppresses finalization for any derived type that adds a finalizer.
        GC.SuppressFinalize(this);
    }
}
