/*
 * VPN state of a server entry, with Unknown as the zero default value.
 */
namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Models
{
    public enum ServerVpnState
    {
        Unknown = 0,
        Disconnected,
        Connected,
    }
}
