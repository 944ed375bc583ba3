using System;

namespace Liberation.ServiceModel.Server
{
    /// <summary>
    /// A service host that the service's restart-on-demand management closes as a group; the hosts it
    /// held were WCF hosts, which this build does not serve (the IPC server serves the services now).
    /// Disposing closes the host once.
    /// </summary>
    public class SafeServiceHost : IDisposable
    {
        private readonly IDisposable _host;
        private bool _disposed;

        public SafeServiceHost(IDisposable host)
        {
            _host = host;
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
