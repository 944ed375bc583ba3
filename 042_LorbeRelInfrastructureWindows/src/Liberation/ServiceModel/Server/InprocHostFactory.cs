// Stand-in: a WCF net.tcp server is not served on .NET here (no server-side service model package is
// served), so the host this factory creates opens no endpoint. The client app's single-instance mutex
// still keeps one instance running, but the arguments a second launch forwards to the first through
// InprocChannelFactory are not delivered (its call fails as a refused connection).
using System;

namespace Liberation.ServiceModel.Server
{
    /// <summary>
    /// Hosts a service of type T at an endpoint name on this machine ("lorberel-app/initialization"),
    /// the address InprocChannelFactory connects to.
    /// </summary>
    public class InprocHostFactory
    {
        public SafeServiceHost Create<T>(string endpoint) where T : class
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                throw new ArgumentException("An endpoint name is required.", nameof(endpoint));
            }

            return new SafeServiceHost(null);
        }
    }
}
