/*
 * WCF request-reply call that clears feature configs under a given user app data folder and
 * returns a bool.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.SelfHealing
{
    [ServiceContract]
    public interface ISelfHealingProxy
    {
        [OperationContract(IsOneWay = false)]
        Task<bool> ClearFeatureConfigsForUser(string userAppDataFolder);
    }
}
