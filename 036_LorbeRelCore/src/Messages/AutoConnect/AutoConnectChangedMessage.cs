/*
 * An immutable message with two flags set once: whether the network allows auto-connect and
 * whether the Wi-Fi is trusted.
 */
namespace LorbeRel.Core.Messages.AutoConnect
{
    public struct AutoConnectChangedMessage
    {
        public AutoConnectChangedMessage(bool isNetworkAutoConnectable, bool isWifiTrusted)
        {
            IsNetworkAutoConnectable = isNetworkAutoConnectable;
            IsWifiTrusted = isWifiTrusted;
        }

        public bool IsNetworkAutoConnectable { get; }

        public bool IsWifiTrusted { get; }
    }
}
