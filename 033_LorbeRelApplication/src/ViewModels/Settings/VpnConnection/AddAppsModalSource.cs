/*
 * Two sources for the add-apps modal: split tunneling or the app kill switch.
 */
namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public enum AddAppsModalSource
{
    SplitTunneling,
    AppKillSwitch
}
