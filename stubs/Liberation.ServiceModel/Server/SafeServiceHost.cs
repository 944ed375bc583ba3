using System;
using ServiceWire.NamedPipes;

namespace Liberation.ServiceModel.Server
{
    /// <summary>
    /// A service host that the service's restart-on-demand management closes as a group, and the
    /// app's single-instance host (InprocHostFactory). Open starts listening on the host's pipe;
    /// disposing closes the host once.
    /// </summary>
    public class SafeServiceHost : IDisposable
    {
        private readonly NpHost? _host;
        private bool _disposed;

        public SafeServiceHost(NpHost? host)
        {
            _host = host;
        }

        public void Open(TimeSpan timeout)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(SafeServiceHost));
            }

            _host?.Open();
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
