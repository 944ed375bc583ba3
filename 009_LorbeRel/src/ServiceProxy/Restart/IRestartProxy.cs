/*
 * One-way WCF call requesting a restart after an update; the caller receives no reply.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Restart
{
    [ServiceContract]
    public interface IRestartProxy
    {
        [OperationContract(IsOneWay = true)]
        Task RestartAfterUpdate();
    }
}
