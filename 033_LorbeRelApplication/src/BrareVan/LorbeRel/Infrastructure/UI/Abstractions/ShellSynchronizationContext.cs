using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// The UI (shell) thread's synchronization context; null until the WPF application exists.
/// </summary>
public static class ShellSynchronizationContext
{
    public static SynchronizationContext? Current =>
        System.Windows.Application.Current is { } application
            ? new DispatcherSynchronizationContext(application.Dispatcher)
            : null;
}
