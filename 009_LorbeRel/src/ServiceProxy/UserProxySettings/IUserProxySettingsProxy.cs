/*
 * WCF contract matching the plain user proxy settings interface, with every call request-reply, so
 * callers receive the bool result or the possibly null settings.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.ServiceProxy.UserProxySettings
{
    [ServiceContract]
    public interface IUserProxySettingsProxy
    {
        [OperationContract(IsOneWay = false)]
        Task<ProxySettings?> GetProxySettings(string userSecurityId);

        /// <summary>
        /// Takes the same arguments as ApplyProxySettings below; the two differ only by operation
        /// name.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<bool> ApplyAndStorePreviousProxySettings(string userSecurityId, string proxyServer, bool proxyEnabled);

        [OperationContract(IsOneWay = false)]
        Task<bool> RestoreProxySettings(string userSecurityId);

        [OperationContract(IsOneWay = false)]
        Task<bool> ApplyProxySettings(string userSecurityId, string proxyServer, bool proxyEnabled);
    }
}
