using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.WifiSec;

/// <summary>
/// The app scanner's verdict on one network: the network with the security flags it was rated.
/// </summary>
public class WiFiNetworkEvaluation : global::Melranex.WiFiSec.WiFiNetworkEvaluation
{
    /// <summary>
    /// Secure (no flag) or the weaknesses found, e.g. CipherWeak | AuthorizationWeak.
    /// </summary>
    public WiFiEvaluation Evaluation { get; init; }
}
