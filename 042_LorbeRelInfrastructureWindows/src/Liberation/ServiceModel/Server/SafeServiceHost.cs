using System;

namespace Liberation.ServiceModel.Server
{
    /// <summary>
    /// A service host that the service's restart-on-demand management closes as a group; the hosts it
    /// held were WCF hosts, which this build does not serve (the IPC server serves the services now).
    /// Disposing closes the host once. The app's single-instance host (InprocHostFactory) is one too.
    /// </summary>
    public class SafeServiceHost : IDisposable
    {
        private readonly IDisposable? _host;
        private bool _disposed;

        public SafeServiceHost(IDisposable? host)
        {
            _host = host;
        }

        /// <summary>
        /// Opens nothing: no WCF server is served on this .NET, so the host has no endpoint to open
        /// (see InprocHostFactory). It only refuses a disposed host.
        /// </summary>
        public void Open(TimeSpan timeout)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(SafeServiceHost));
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _host?.Dispose();
        }
    }
}
