using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Messages.Connection;

namespace BrareVan.LorbeRel.Vpn.Helpers;

/// <summary>
/// The user-facing text of a VPN manager error is the message the VPN manager gave it (what the
/// connection error handler showed before this formatter existed).
/// </summary>
public class OpenVpnErrorFormatter : IOpenVpnErrorFormatter
{
    public string GetFormattedError(VpnManagerErrorOccurred error) => error.ErrorMessage;
}
