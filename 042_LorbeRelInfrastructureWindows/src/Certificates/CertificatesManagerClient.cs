/*
 * Adds a trusted certificate through the service, choosing between a gRPC call and an in-process
 * channel proxy call according to a feature flag read on each invocation.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.ServiceProxy.Certificates;

namespace LorbeRel.Infrastructure.Windows.Certificates
{
    public class CertificatesManagerClient : ICertificatesManagerClient
    {
        private readonly InprocChannelFactory _channelFactory;
        private readonly ICertificatesGrpc _certificatesGrpc;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;
        private const string Endpoint = "lorberel-service/CertificatesManager";

        public CertificatesManagerClient(
            InprocChannelFactory channelFactory,
            ICertificatesGrpc certificatesGrpc,
            IGrpcFeatureFlag grpcFeatureFlag)
        {
            _channelFactory = channelFactory;
            _certificatesGrpc = certificatesGrpc;
            _grpcFeatureFlag = grpcFeatureFlag;
        }

        public async Task AddTrustedCertificate(X509Certificate2 cert)
        {
            // These are local functions, so no channel is created and no gRPC call is made here;
            // they run only when GrpcWithFallback.ExecuteAsync calls them.
            Task TcpFunction() => _channelFactory.Create<ICertificatesProxy>(Endpoint).Proxy.AddTrustedCertificate(cert);

            Task GrpcFunction() => _certificatesGrpc.AddTrustedCertificate(cert);

            // The flag is awaited on every call rather than cached, so a change takes effect on
            // the next certificate added.
            bool isGrpcEnabled = await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled();

            await GrpcWithFallback.ExecuteAsync(GrpcFunction, TcpFunction, isGrpcEnabled);
        }
    }
}
