/*
 * WCF contract with a single one-way operation that passes an X509Certificate2 to the service, so
 * callers get no reply.
 */
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Certificates
{
    [ServiceContract]
    public interface ICertificatesProxy
    {
        [OperationContract(IsOneWay = true)]
        Task AddTrustedCertificate(X509Certificate2 cert);
    }
}
