/*
 * Callback contract through which the service notifies clients one-way, without waiting, when a
 * meshnet client's IP address connects or disconnects.
 */
using System.Net;
using System.ServiceModel;

namespace LorbeRel.ServiceProxy.Meshnet
{
    [ServiceContract]
    public interface IMeshnetEventsCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnClientConnected(IPAddress ipClient);

        [OperationContract(IsOneWay = true)]
        void OnClientDisconnected(IPAddress ipClient);
    }
}
