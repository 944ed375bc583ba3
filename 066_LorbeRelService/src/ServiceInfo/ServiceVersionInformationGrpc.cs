/*
 * Reports the service version to clients by reading the entry assembly's version from the injected
 * sandbox assemblies cache provider. The class holds no state beyond that dependency, and the
 * version is read again on each call.
 */
using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Liberation.Configuration;
using LorbeRel.ServiceProxy.ServiceInfo;

namespace LorbeRel.Service.ServiceInfo
{
    /// <summary>
    /// The class using by a gRPC service to allow getting a service version. 
    /// </summary>
    public class ServiceVersionInformationGrpc : IGrpcService<IServiceVersionInformationGrpc>,  IServiceVersionInformationGrpc
    {
        /// <summary>
        /// The only source of the version; GetVersion delegates to it and wraps the result in a
        /// completed task.
        /// </summary>
        private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
        public ServiceVersionInformationGrpc(ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
        {
            // Stored as given; a null provider would only fail when GetVersion is first called.
            _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        }

        /// <summary>
        /// Get service version 
        /// </summary>
        /// <returns>Returns service version.</returns>
        public async Task<Version> GetVersion() => 
            await Task.FromResult(_sandboxAssembliesCacheProvider.EntryAssemblyVersionObject());
    }
}
