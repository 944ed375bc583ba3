namespace LorbeRel.Core.Contracts.Models.Navigation;

/// <summary>
/// The user's answer to the prompt offered when the app closes while the VPN is connected.
/// </summary>
public enum StayConnectedToVpnDialogResult
{
    Cancel,
    StayConnected,
    Disconnect,
}
