/*
 * WCF contract for reading a remote configuration value by key, where the caller waits for the
 * reply.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.RemoteConfig
{
    [ServiceContract]
    public interface IRemoteConfigProxy
    {
        [OperationContract(IsOneWay = false)]
        Task<string> GetValue(string key, string defaultValue);
    }
}
