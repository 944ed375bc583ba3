/*
 * Serves ICertificatesGrpc over IPC, passing each certificate a caller sends to the certificates
 * repository.
 */
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.ServiceProxy.Certificates;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace LorbeRel.Service.Certificates;

public sealed class CertificatesGrpc : IGrpcService<ICertificatesGrpc>, ICertificatesGrpc
{
    private readonly ICertificatesRepository _certificatesRepository;

    public CertificatesGrpc(ICertificatesRepository certificatesRepository)
    {
        _certificatesRepository = certificatesRepository;
    }

    public async Task AddTrustedCertificate(X509Certificate2 cert)
    {
        // The certificate is built anew from its raw bytes, so the repository holds its own
        // X509Certificate2, apart from the caller's object and its disposal.
        var copy = new X509Certificate2(cert.RawData);

        _certificatesRepository.AddCertificate(copy, true);
        // This gives the async method an await; all the work above runs synchronously.
        await Task.CompletedTask;
    }
}
