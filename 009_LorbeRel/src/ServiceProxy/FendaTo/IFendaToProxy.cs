/*
 * Request-reply WCF contract with two bool-returning calls: one starts a worker from a database
 * location and a send-events flag, the other toggles event sending.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.FendaTo
{
    [ServiceContract]
    public interface IFendaToProxy
    {
        [OperationContract(IsOneWay = false)]
        Task<bool> StartFendaToWorker(string analyticsDatabaseLocation, bool sendEvents);

        [OperationContract(IsOneWay = false)]
        Task<bool> ToggleEventSend(bool doSentEvents);
    }
}
