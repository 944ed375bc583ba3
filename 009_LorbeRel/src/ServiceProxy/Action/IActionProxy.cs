/*
 * Request-reply WCF contract that stores an action given as JSON under a Guid, returns actions as
 * strings, and removes one by Guid.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Action
{
    [ServiceContract]
    public interface IActionProxy
    {
        [OperationContract(IsOneWay = false)]
        Task UpsertAction(string actionJson, Guid actionGuid);
        [OperationContract(IsOneWay = false)]
        Task<string[]> GetActions();
        [OperationContract(IsOneWay = false)]
        Task RemoveAction(Guid actionGuid);
    }
}
