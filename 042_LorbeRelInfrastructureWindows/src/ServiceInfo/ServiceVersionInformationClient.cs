/*
 * Fetches the service's version by forwarding GetVersion to the gRPC version-information client
 * and passing its result through unchanged.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Infrastructure.ServiceInfo;
using LorbeRel.ServiceProxy.ServiceInfo;

namespace LorbeRel.Infrastructure.Windows.ServiceInfo
{
    public class ServiceVersionInformationClient : IServiceVersionInformationClient
    {
        private readonly IServiceVersionInformationGrpc _serviceVersionInformationGrpc;

        public ServiceVersionInformationClient(IServiceVersionInformationGrpc serviceVersionInformationGrpc)
        {
            _serviceVersionInformationGrpc = serviceVersionInformationGrpc;
        }

        /// <summary>
        /// Failures from the gRPC call reach the caller, because nothing is caught here.
        /// </summary>
        public async Task<Version> GetVersion()
            => await _serviceVersionInformationGrpc.GetVersion();
    }
}
