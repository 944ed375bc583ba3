/*
 * Tracks whether the client talks to the service over gRPC or WCF and starts or stops the WCF
 * hosts to match. The class itself implements IGrpcService for its own interface.
 */
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Service.RestartOnDemand;
using System.Threading.Tasks;

namespace LorbeRel.Service.VpnService
{
    public class ClientCommunicationProtocol : IGrpcService<IClientCommunicationProtocol>, IClientCommunicationProtocol
    {
        private bool _useGrpc;

        private IWcfServiceManagement _wcfServiceManagement;

        public ClientCommunicationProtocol(IWcfServiceManagement wcfServiceManagement)
        {
            _wcfServiceManagement = wcfServiceManagement;
        }

        public Task SetClientProtocol(bool usesGrpc)
        {
            // Hosts change only on a real switch: moving to gRPC stops and disposes the WCF hosts,
            // and moving back starts them again. Repeating the current value does nothing. The
            // flag starts false, so a first call with false leaves WCF untouched.
            if (usesGrpc != _useGrpc)
            {
                if (usesGrpc)
                {
                    _wcfServiceManagement.Stop();
                }
                else
                {
                    _wcfServiceManagement.Start();
                }
            }
            _useGrpc = usesGrpc;
            return Task.CompletedTask;
        }

        public Task<bool> UsesGrpc()
        {
            return Task.FromResult(_useGrpc);
        }

        public async Task<bool> Ping()
        {
            return true;
        }
    }
}
