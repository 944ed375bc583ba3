// Stand-in for Liberation.ServiceModel's host factory: the object is served across processes on this
// machine over a ServiceWire named pipe named after the endpoint (its '/' made '.', which a pipe name on
// every platform takes), where InprocChannelFactory's channels reach it.
using System;
using System.Linq;
using System.ServiceModel;
using ServiceWire.NamedPipes;

namespace Liberation.ServiceModel.Server
{
    /// <summary>
    /// Hosts a service of type T at an endpoint name on this machine ("lorberel-app/initialization"),
    /// the address InprocChannelFactory connects to. One instance of T serves every call, on each of
    /// its service contracts.
    /// </summary>
    public class InprocHostFactory
    {
        public SafeServiceHost Create<T>(string endpoint) where T : class
        {
            if (string.IsNullOrEmpty(endpoint))
            {
                throw new ArgumentException("An endpoint name is required.", nameof(endpoint));
            }

            var service = Activator.CreateInstance(typeof(T), nonPublic: true);
            var host = new NpHost(PipeName(endpoint));
            var addService = typeof(NpHost).GetMethods().Single(m => m.Name == nameof(NpHost.AddService) && m.IsGenericMethod);
            foreach (var contract in typeof(T).GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)))
            {
                addService.MakeGenericMethod(contract).Invoke(host, new[] { service });
            }

            return new SafeServiceHost(host);
        }

        internal static string PipeName(string endpoint) => endpoint.Replace('/', '.');
    }
}
