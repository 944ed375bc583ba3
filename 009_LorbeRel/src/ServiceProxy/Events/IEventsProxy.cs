/*
 * Two contracts with the same five event operations: JSON events saved by type or as unprocessed,
 * read back as string arrays, and unprocessed ones cleared.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Events
{
    /// <summary>
    /// Same operations as IEventsProxy but without WCF attributes, so it can be implemented over a
    /// different transport.
    /// </summary>
    public interface IEventsGrpc
    {
        Task SaveEvent(string eventJson, string eventType);
        Task SaveUnprocessedEvent(string eventJson);
        Task<string[]> GetEvents(string eventType);
        Task<string[]> GetUnprocessedEvents();
        Task ClearUnprocessedEvents();
    }
    
    [ServiceContract]
    public interface IEventsProxy
    {
        [OperationContract(IsOneWay = false)]
        Task SaveEvent(string eventJson, string eventType);
        [OperationContract(IsOneWay = false)]
        Task SaveUnprocessedEvent(string eventJson);
        [OperationContract(IsOneWay = false)]
        Task<string[]> GetEvents(string eventType);
        [OperationContract(IsOneWay = false)]
        Task<string[]> GetUnprocessedEvents();
        [OperationContract(IsOneWay = false)]
        Task ClearUnprocessedEvents();
    }
}
