/*
 * Declares a gRPC server lifecycle contract: Create, Start and Stop.
 */
namespace ThreatProtectionService.Core.Interfaces.gRPC
{
    public interface IGrpcServer
    {
        void Create();

        void Start();

        void Stop();
    }
}
