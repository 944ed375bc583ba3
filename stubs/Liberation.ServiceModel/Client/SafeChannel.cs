using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Threading.Tasks;
using ServiceWire.NamedPipes;

namespace Liberation.ServiceModel.Client
{
    /// <summary>
    /// One proxy channel to a host's pipe. As a WCF channel opens on its first call, the pipe is
    /// connected when Proxy is first read; no host listening there is an EndpointNotFoundException.
    /// Closing never throws.
    /// </summary>
    public class SafeChannel<TProxy> where TProxy : class
    {
        private readonly NpEndPoint _endpoint;
        private NpClient<TProxy>? _client;

        public SafeChannel(NpEndPoint endpoint)
        {
            _endpoint = endpoint;
        }

        public TProxy Proxy => (_client ??= Connect()).Proxy;

        /// <summary>
        /// Runs the call; an exception isRecoverable accepts is answered by retry's result, any other is rethrown.
        /// </summary>
        public async Task<T> SafeExecute<T>(Func<TProxy, Task<T>> call, Func<Exception, bool> isRecoverable,
            Func<Task<T>> retry)
        {
            try
            {
                return await call(Proxy);
            }
            catch (Exception e) when (isRecoverable(e))
            {
                return await retry();
            }
        }

        public Task CloseAsync()
        {
            _client?.Dispose();
            _client = null;
            return Task.CompletedTask;
        }

        private NpClient<TProxy> Connect()
        {
            try
            {
                return new NpClient<TProxy>(_endpoint);
            }
            catch (TargetInvocationException e) when (e.InnerException is TimeoutException or IOException)
            {
                throw new EndpointNotFoundException($"No host listens at {_endpoint.PipeName}.", e.InnerException);
            }
        }
    }
}
