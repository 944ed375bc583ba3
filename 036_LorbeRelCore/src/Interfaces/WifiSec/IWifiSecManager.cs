/*
 * Evaluates Wi-Fi security asynchronously from a network type and state, exposes the resulting
 * evaluation, and can show a warning notification.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.CurrentNetwork;

namespace LorbeRel.Core.Interfaces.WifiSec
{
    public interface IWifiSecManager
    {
        WiFiEvaluation WifiSecurityStatus { get; }
        Task EvaluateWifiSecurity(NetworkType networkType, NetworkState state);
        void ShowWifiSecNotificationIfWifiIsUnsecure();
    }
}
