/*
 * Contract holding the latest WiFiEvaluation, with async calls to evaluate Wi-Fi security from
 * network type and state and to show a notification when the network is unsecure.
 */
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Wifi;
using System.Threading.Tasks;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.CurrentNetwork;

namespace LorbeRel.Application.Services.WiFi;

public interface IWifiSecManager
{
    WiFiEvaluation WifiSecurityStatus { get; }

    Task EvaluateWifiSecurity(NetworkType networkType, NetworkState state);
    Task ShowWifiSecNotificationIfWifiIsUnsecure();
}
