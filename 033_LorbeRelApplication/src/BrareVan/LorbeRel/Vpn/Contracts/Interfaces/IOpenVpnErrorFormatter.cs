using LorbeRel.Core.Messages.Connection;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

/// <summary>
/// Turns a VPN manager error into the text the user is shown (ConnectionErrors handler).
/// </summary>
public interface IOpenVpnErrorFormatter
{
    string GetFormattedError(VpnManagerErrorOccurred error);
}
