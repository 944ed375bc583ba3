/*
 * WCF contract matching the plain session interface: one request-reply call generates a Guid, and
 * another returns the session Guid.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Session
{
    [ServiceContract]
    public interface ISessionProxy
    {
        [OperationContract(IsOneWay = false)]
        Task<Guid> GenerateGuid();
        [OperationContract(IsOneWay = false)]
        Task<Guid> GetSession();
    }
}
