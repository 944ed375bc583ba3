/*
 * Exposes the WPF application's Deactivated event and the dispatcher's ShutdownStarted event
 * through an interface. It subscribes in the constructor and forwards each raise with the original
 * sender and args. Dispose detaches both subscriptions.
 */
using LorbeRel.Core.Interfaces.Application;
using System;
using System.Windows;

namespace LorbeRel.Application.Core.Services.Application
{
    public class ApplicationEvents : IApplicationEvents, IDisposable
    {
        public ApplicationEvents()
        {
            // Requires System.Windows.Application.Current to exist at construction, so this must
            // be created after the WPF Application object.
            System.Windows.Application.Current.Deactivated += OnDeactivated;
            System.Windows.Application.Current.Dispatcher.ShutdownStarted += OnShutdownStarted;
        }

        public event EventHandler Deactivated;
        public event EventHandler ShutdownStarted;

        private void OnDeactivated(object sender, EventArgs args) => Deactivated?.Invoke(sender, args);

        private void OnShutdownStarted(object sender, EventArgs args) => ShutdownStarted?.Invoke(sender, args);

        public void Dispose()
        {
            System.Windows.Application.Current.Deactivated -= OnDeactivated;
            System.Windows.Application.Current.Dispatcher.ShutdownStarted -= OnShutdownStarted;
        }
    }
}
